using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Autofac;
using Autofac.Extras.AggregateService;
using Castle.DynamicProxy;
using DalveRo.DS;
using DalveRo.DS.CancelCheckout;
using DalveRo.DS.Checkin;
using DalveRo.DS.Checkout;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Connect;
using DalveRo.DS.Create;
using DalveRo.DS.Delete;
using DalveRo.DS.Explore;
using DalveRo.DS.Export;
using DalveRo.DS.Fetch;
using DalveRo.DS.Import;
using DalveRo.DS.MyFiles;
using DalveRo.DS.Organize;
using DalveRo.DS.Pages;
using DalveRo.DS.Property;
using DalveRo.DS.Select;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;
using DalveRo.Log;

namespace DS.Tests
{
    /// <summary>
    /// A view that stands for a WPF window or page: it holds its view model, as IView does.
    /// </summary>
    public interface ITestView
    {
        object Model { get; }
    }

    internal sealed class TestView<T> : IView<T>, ITestView
    {
        public TestView(T vm) => ViewModel = vm;
        public T ViewModel { get; }
        public object Model => ViewModel;
    }

    /// <summary>
    /// App.Initialize (017) as the tests start it: App._Wire's Bootstraps into one builder in its
    /// order, less what can't load under Mono: the WPF application start, 022's Images and the
    /// WPF views. 017's Bootstrap.Wire names its views beside their models, so it is written out
    /// here line for line with each view a TestView of its model, the view service a Dialogs and
    /// the shell's pickers ShellAnswers. Then App's own _Resolve runs on App with that container.
    /// </summary>
    internal static class AppStart
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public static IContainer Initialize(App app, AppData data, Dialogs dialogs, ShellAnswers shell)
        {
            var builder = new ContainerBuilder();
            Wire(builder, dialogs, shell);
            // Common.Bootstrap.Wire less its icon lookup.
            builder.RegisterType<DalveRo.DS.Common.Log4NetLogger>().As<IXLogger>().SingleInstance();
            builder.RegisterType<Nls>().As<INls>().WithParameter("path", data.NlsPath).SingleInstance();
            DalveRo.DS.Author.Bootstrap.Wire(builder, data);
            DalveRo.DS.Host.Bootstrap.Wire(builder, data);
            DalveRo.DS.Command.Bootstrap.Wire(builder, data);
            DalveRo.DS.Query.Bootstrap.Wire(builder, data);
            DalveRo.DS.Dfs.Bootstrap.Wire(builder, data);
            var container = builder.Build();
            typeof(App).GetField("fContainer", Private).SetValue(app, container);
            Invoke(app, "_Resolve", data);
            return container;
        }

        /// <summary>
        /// App._ShutDown less the WPF application.
        /// </summary>
        public static void ShutDown(App app)
        {
            ((IPubSub)typeof(App).GetField("fPubSub", Private).GetValue(app)).Purge();
            ((IDisposable)typeof(App).GetField("fRouter", Private).GetValue(app)).Dispose();
            ((IContainer)typeof(App).GetField("fContainer", Private).GetValue(app)).Dispose();
        }

        private static void Invoke(App app, string method, params object[] args)
        {
            try
            {
                typeof(App).GetMethod(method, Private).Invoke(app, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// 017 Bootstrap.Wire.
        /// </summary>
        private static void Wire(ContainerBuilder builder, Dialogs dialogs, ShellAnswers shell)
        {
            builder.RegisterInstance((IShellService)new ProxyGenerator().CreateInterfaceProxyWithoutTarget(typeof(IShellService), shell));
            builder.RegisterAggregateService<DalveRo.DS.IServices>();
            builder.RegisterAggregateService<DalveRo.DS.ISagaServices>();
            builder.RegisterAggregateService<DalveRo.DS.Checkin.ISagaServices>();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterType<PubSub>().As<IPublisher>().As<IPubSub>();
            builder.RegisterInstance((IViewService)new ProxyGenerator().CreateInterfaceProxyWithoutTarget(typeof(IViewService), dialogs));
            builder.RegisterType<Router>();
            View<ProgressPageModel>(builder);
            View<ErrorPageModel>(builder);
            builder.RegisterType<ConnectSaga>();
            builder.RegisterType<DalveRo.DS.Connect.ViewFactory>();
            View<ConnectViewModel>(builder);
            View<ConnectPageModel>(builder);
            View<LoginPageModel>(builder);
            builder.RegisterType<CreateSaga>();
            builder.RegisterType<DalveRo.DS.Create.ViewFactory>();
            View<CreateViewModel>(builder);
            View<CreatePageModel>(builder);
            builder.RegisterType<ImportSaga>();
            builder.RegisterType<DalveRo.DS.Import.ViewFactory>();
            View<ImportViewModel>(builder);
            View<ImportPageModel>(builder);
            builder.RegisterType<DeleteSaga>();
            builder.RegisterType<DalveRo.DS.Delete.ViewFactory>();
            View<DeleteViewModel>(builder);
            View<DeletePageModel>(builder);
            builder.RegisterType<CheckoutSaga>();
            builder.RegisterType<DalveRo.DS.Checkout.ViewFactory>();
            View<CheckoutViewModel>(builder);
            View<DalveRo.DS.Checkout.OneDocPageModel>(builder);
            View<MultiDocsPageModel>(builder);
            builder.RegisterType<CheckinSaga>();
            builder.RegisterType<DalveRo.DS.Checkin.ViewFactory>();
            View<CheckinViewModel>(builder);
            View<CheckinPageModel>(builder);
            builder.RegisterType<CancelCheckoutSaga>();
            builder.RegisterType<DalveRo.DS.CancelCheckout.ViewFactory>();
            View<RevertViewModel>(builder);
            View<DalveRo.DS.CancelCheckout.OneDocPageModel>(builder);
            View<WarningPageModel>(builder);
            builder.RegisterType<SelectSaga>();
            builder.RegisterType<DalveRo.DS.Select.ViewFactory>();
            View<SelectViewModel>(builder);
            View<DalveRo.DS.Select.BrowserPageModel>(builder);
            View<DalveRo.DS.Select.TreePageModel>(builder);
            View<ListPageModel>(builder);
            builder.RegisterType<ObjectMenu>();
            builder.RegisterType<ObjectTree>();
            builder.RegisterType<ObjectTreeMenu>();
            builder.RegisterType<ObjectList>();
            builder.RegisterType<ObjectListMenu>();
            View<DalveRo.DS.Select.SearchPageModel>(builder);
            View<ResultsPageModel>(builder);
            builder.RegisterType<FetchSaga>();
            builder.RegisterType<DalveRo.DS.Fetch.ViewFactory>();
            View<FetchViewModel>(builder);
            builder.RegisterType<PropertySaga>();
            builder.RegisterType<DalveRo.DS.Property.ViewFactory>();
            View<PropertyViewModel>(builder);
            View<PropertyPageModel>(builder);
            builder.RegisterType<MyFilesSaga>();
            builder.RegisterType<DalveRo.DS.MyFiles.ViewFactory>();
            View<MyFilesViewModel>(builder);
            View<MyFilesPageModel>(builder);
            builder.RegisterType<OrganizeSaga>();
            builder.RegisterType<DalveRo.DS.Organize.ViewFactory>();
            View<OrganizeViewModel>(builder);
            View<ClipboardPageModel>(builder);
            View<CopyPageModel>(builder);
            builder.RegisterType<ExploreSaga>();
            builder.RegisterType<DalveRo.DS.Explore.ViewFactory>();
            View<ExploreViewModel>(builder);
            View<DalveRo.DS.Explore.SearchPageModel>(builder);
            View<DalveRo.DS.Explore.BrowserPageModel>(builder);
            View<DalveRo.DS.Explore.TreePageModel>(builder);
            builder.RegisterType<ExportSaga>();
            builder.RegisterType<DalveRo.DS.Export.ViewFactory>();
            View<ExportViewModel>(builder);
        }

        /// <summary>
        /// A view model with its stand-in view, as Bootstrap pairs a model with its WPF view.
        /// </summary>
        private static void View<T>(ContainerBuilder builder)
        {
            builder.RegisterType<T>();
            builder.Register(c => new TestView<T>(c.Resolve<T>())).As<IView<T>>();
        }
    }

    /// <summary>
    /// 017's jobs as the program drives them, on the parts App starts (QueryParts): App's Router
    /// sends each command the bus carries to its saga. A dialog is "shown" by Dialogs, which acts
    /// as the user and runs the main thread until the dialog asks to close.
    /// </summary>
    public sealed class AppParts : IDisposable
    {
        public AppParts(StandIn standIn)
        {
            Parts = new QueryParts(standIn);
        }

        public QueryParts Parts { get; }

        /// <summary>
        /// What App's container holds, resolved as its Router resolves it.
        /// </summary>
        public T Resolve<T>() => Parts.Resolve<T>();

        /// <summary>
        /// Logs in and hands back the cabinet of that name.
        /// </summary>
        public ICmsObject Login(string cabinet) => Parts.Login().SyncResult.UpdatedChildren.Single(o => o.Name == cabinet);

        /// <summary>
        /// The object of that name in the folder, fetched as the panes fetch a folder.
        /// </summary>
        public ICmsObject Browse(ICmsObject folder, string name) => Parts.Await<FolderUpdated>(() =>
            Parts.Bus.Publish(new FetchFolder { FolderId = folder.Id, IsForced = true, Trigger = "browse" }))
            .SyncResult.UpdatedChildren.Single(o => o.Name == name);
        public Dialogs Dialogs => Parts.Dialogs;
        public ShellAnswers Shell => Parts.Shell;

        public void Dispose()
        {
            Parts.Dispose();
        }
    }

    /// <summary>
    /// The view service as a modal dialog: while the dialog is open, the user (User) is shown the
    /// dialog's view model and the page it shows, until User says it has acted on each, and the
    /// main thread runs; when the dialog asks to close, its view model is closed as the window
    /// does.
    /// </summary>
    public sealed class Dialogs : IInterceptor
    {
        public Func<object, bool> User { get; set; } = _ => true;

        /// <summary>
        /// How many dialogs were shown.
        /// </summary>
        public int Shown { get; private set; }

        public void Intercept(IInvocation invocation)
        {
            Shown++;
            var model = ((ITestView)invocation.Arguments[0]).Model;
            var closable = (IClosable)model;
            var closed = false;
            closable.RequestClose += (s, e) => closed = true;
            var acted = new HashSet<object>();
            // The dialog's loop runs the main thread's queue, as a modal window's loop does: the
            // queue of QueryParts' main thread (RunOne), which the parts post their results to.
            var main = SynchronizationContext.Current;
            var runOne = main?.GetType().GetMethod("RunOne") ?? throw new InvalidOperationException("No main thread to run");
            var until = DateTime.UtcNow.AddSeconds(60);
            while (!closed)
            {
                var page = (model.GetType().GetProperty("ContentPage")?.GetValue(model) as ITestView)?.Model;
                foreach (var seen in new[] { model, page })
                {
                    if (seen != null && !closed && !acted.Contains(seen) && User(seen)) acted.Add(seen);
                }
                if (!closed) runOne.Invoke(main, new object[] { 20 });
                if (DateTime.UtcNow > until) throw new TimeoutException(model.GetType().Name + " did not close on " + page?.GetType().Name);
            }
            closable.Close();
            invocation.ReturnValue = true;
        }
    }

    /// <summary>
    /// The shell's pickers as the user answers them: SelectFiles gives Files, SelectFolder gives
    /// Folder ("" is a cancelled pick).
    /// </summary>
    public sealed class ShellAnswers : IInterceptor
    {
        public string[] Files { get; set; }
        public string Folder { get; set; } = "";

        public void Intercept(IInvocation invocation)
        {
            invocation.ReturnValue = invocation.Method.Name == nameof(IShellService.SelectFiles) ? Files
                : invocation.Method.Name == nameof(IShellService.SelectFolder) ? Folder : (object)null;
        }
    }
}
