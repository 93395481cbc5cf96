using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autofac;
using Autofac.Extras.AggregateService;
using Castle.DynamicProxy;
using DalveRo.DS;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Pages;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;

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
    /// 017's jobs joined as App joins them, less their WPF: the parts of QueryParts (021, 032,
    /// 033 and the connector on the stand-in) and, in a child scope, 017's registrations of the
    /// sagas, their view factories and view models (Bootstrap.Wire) with stand-in views. App's
    /// Router sends each command the bus carries to its saga. A dialog is "shown" by Dialogs,
    /// which acts as the user and runs the main thread until the dialog asks to close.
    /// </summary>
    public sealed class AppParts : IDisposable
    {
        private readonly ILifetimeScope fScope;
        private readonly Router fRouter;

        public AppParts(StandIn standIn, Action<ContainerBuilder> register = null)
        {
            Parts = new QueryParts(standIn);
            fScope = Parts.Container.BeginLifetimeScope(builder =>
            {
                builder.RegisterAggregateService<IServices>();
                builder.RegisterAggregateService<ISagaServices>();
                builder.RegisterInstance((IViewService)new ProxyGenerator().CreateInterfaceProxyWithoutTarget(typeof(IViewService), Dialogs));
                builder.RegisterInstance((IShellService)new ProxyGenerator().CreateInterfaceProxyWithoutTarget(typeof(IShellService), Shell));
                builder.RegisterType<Router>();
                View<ProgressPageModel>(builder);
                View<ErrorPageModel>(builder);
                register?.Invoke(builder);
            });
            fRouter = fScope.Resolve<Router>();
            // App sets the router up from ConnectorConfigured; these are the connector's defaults.
            fRouter.Setup(new UIConfig(Parts.Resolve<INls>()));
        }

        public QueryParts Parts { get; }

        /// <summary>
        /// What 017 registers, as its Router resolves it.
        /// </summary>
        public T Resolve<T>() => fScope.Resolve<T>();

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
        public Dialogs Dialogs { get; } = new Dialogs();
        public ShellAnswers Shell { get; } = new ShellAnswers();

        /// <summary>
        /// A view model with its stand-in view, as Bootstrap pairs a model with its WPF view.
        /// </summary>
        internal static void View<T>(ContainerBuilder builder)
        {
            builder.RegisterType<T>();
            builder.Register(c => new TestView<T>(c.Resolve<T>())).As<IView<T>>();
        }

        public void Dispose()
        {
            fRouter.Dispose();
            fScope.Dispose();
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

        public void Intercept(IInvocation invocation)
        {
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
    /// The shell's pickers as the user answers them: SelectFiles gives Files.
    /// </summary>
    public sealed class ShellAnswers : IInterceptor
    {
        public string[] Files { get; set; }

        public void Intercept(IInvocation invocation)
        {
            invocation.ReturnValue = invocation.Method.Name == nameof(IShellService.SelectFiles) ? Files : null;
        }
    }
}
