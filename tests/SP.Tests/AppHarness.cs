using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Domain.Site;
using DalveRo.SP;
using DalveRo.SP.Application;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Connector;
using DalveRo.Wpf.Library.Service;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint.Client;
using File = System.IO.File;

// The SharePoint stand-in finds its sites through one process-wide setting (SPSTANDIN_SITES), which
// each site harness rewrites: the tests run one at a time so that no site drops out of it while
// another test uses it.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SP.Tests
{
    /// <summary>The editor's environment object for the SP client, read by method name.</summary>
    public sealed class AppEnv
    {
        readonly string fRoot;
        readonly object fConfig;

        public AppEnv(string root, object config) { fRoot = root; fConfig = config; }

        public object spConfig() => fConfig;
        public string spLogPath() => Path.Combine(fRoot, "log");
        public string spDir() => fRoot;
        public string dotnetDir() => fRoot;
        public string spImageDir() => fRoot;
        public string spL10NDir() => Path.Combine(fRoot, "nls");
        public string spHelpFile() => Path.Combine(fRoot, "help.chm");
        public string spHelpMapFile() => Path.Combine(fRoot, "help.map");
        public int ownerHwnd() => 0;
        public string spResDataDir() => Path.Combine(fRoot, "res") + "/";
        public string spCmsDir() => Path.Combine(fRoot, "cms") + "/";
    }

    /// <summary>The editor's side of the calls the client makes back (its author connector), recorded.</summary>
    public sealed class EditorStandIn
    {
        public readonly List<string> Calls = new List<string>();

        public object queryDocumentsStatus(string json) { Calls.Add("queryDocumentsStatus " + json); return new Status(); }
        public void saveOpenedDocuments(string json) => Calls.Add("saveOpenedDocuments " + json);
        public void discardOpenedDocuments(string json) => Calls.Add("discardOpenedDocuments " + json);
        public void closeDocumentsNotCached() => Calls.Add("closeDocumentsNotCached");
        public void saveAndCloseOpenedDocuments(string json) => Calls.Add("saveAndCloseOpenedDocuments " + json);
        public void editDocFromRepository(string json) => Calls.Add("editDocFromRepository " + json);
        public void viewDocFromRepository(string json) => Calls.Add("viewDocFromRepository " + json);
        public bool activateAdapter() { Calls.Add("activateAdapter"); return true; }
        public bool deactivateAdapter() { Calls.Add("deactivateAdapter"); return true; }

        public sealed class Status { public bool containUnsavedChanges() => false; }
    }

    /// <summary>The editor's connector core: the locator and list objects the connector hands back.</summary>
    public sealed class CoreStandIn
    {
        public object createCRresourceLocator(string resourceId, int instanceId) => new Locator { resourceId = resourceId, instanceId = instanceId };
        public object createTotalResourceLocation(object locator, object fileLocator, bool flag) => new[] { locator, fileLocator };
        public object createListOfStrings() => new Strings();
        public object createSelectionBasicResult(object unused, object strings) => strings;

        public sealed class Locator { public string resourceId; public int instanceId; }

        public sealed class Strings
        {
            public readonly List<string> Items = new List<string>();
            int fNext;
            public void add(string value) => Items.Add(value);
            public bool hasNext() => fNext < Items.Count;
            public string next() => hasNext() ? Items[fNext++] : null;
        }
    }

    /// <summary>
    /// The SP client started as the editor starts it (XspFactory.LoadConfiguration, the bootstrapper
    /// of CreateApp, IXspApp.Start and its Connector) against a site of the SharePoint stand-in that
    /// the test seeds. Mono has no WPF, so: the view classes, which fail to load once, are loaded
    /// (and failed) up front, after which the registrations that name them run (views are only
    /// registered, never made); the shell is not created; the image service (WPF bitmaps) is left
    /// out; the dialog service is <see cref="Dialogs"/>, which runs a dialog's view model as its
    /// window would; and the message boxes are <see cref="Shell"/>.
    /// </summary>
    sealed class AppHarness : IDisposable
    {
        static int sCount;
        IXNode fRootWeb;
        readonly MainThread fMain = new MainThread();
        readonly List<object> fKeep = new List<object>();

        /// <param name="data">Data files of the client (name, content), e.g. the template list.</param>
        public AppHarness(params Tuple<string, string>[] data)
        {
            Root = Path.Combine(Path.GetTempPath(), "sp-app-" + Guid.NewGuid().ToString("N"));
            SiteDir = Path.Combine(Root, "site");
            Directory.CreateDirectory(SiteDir);
            Directory.CreateDirectory(Path.Combine(Root, "res"));
            foreach (var file in data) File.WriteAllText(Path.Combine(Root, "res", file.Item1), file.Item2);
            Directory.CreateDirectory(Path.Combine(Root, "log"));
            // the texts folder the editor fills with the texts the client ships (036's nls)
            Directory.CreateDirectory(Path.Combine(Root, "nls"));
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nls")))
                File.Copy(file, Path.Combine(Root, "nls", Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(Root, "help.map"), string.Empty);
            Url = "http://app" + Interlocked.Increment(ref sCount) + ".test/sites/docs";
            var sites = Environment.GetEnvironmentVariable("SPSTANDIN_SITES");
            Environment.SetEnvironmentVariable("SPSTANDIN_SITES", (string.IsNullOrEmpty(sites) ? "" : sites + ";") + Url + "=" + SiteDir);
            ConfigFile = Path.Combine(Root, "sharepoint.xml");
            File.WriteAllText(ConfigFile,
                "<CRCLConfiguration><AdapterInstance><Location>" + Url + "</Location><CustomProperties>" +
                "<Property name='cacheFolder' value='" + Path.Combine(Root, "cache") + "'/></CustomProperties></AdapterInstance></CRCLConfiguration>");

            var factory = new XspFactory();
            Env = new AppEnv(Root, factory.LoadConfiguration(Root, ConfigFile));
            Dialogs = new DialogStandIn(this);
            Shell = new ShellStandIn();
            Container = _Bootstrap();
            App = (IXspApp)Container.Resolve(typeof(IXspApp), null);
            App.Start(Editor);
            Connector = App.Connector;
            Connector.SetCoreInstance(new CoreStandIn());
            Connector.SetAdapterInstanceId(7);
            Connector.Configure(null, null, Root);
            Bus = Container.Resolve<IPubSub>();
        }

        public string Root { get; }
        public string SiteDir { get; }
        public string Url { get; }
        public string ConfigFile { get; }
        public AppEnv Env { get; }
        public IUnityContainer Container { get; }
        public IXspApp App { get; }
        public IConnector Connector { get; }
        public IPubSub Bus { get; }
        public EditorStandIn Editor { get; } = new EditorStandIn();
        public DialogStandIn Dialogs { get; }
        public ShellStandIn Shell { get; }

        public T Resolve<T>() => (T)Container.Resolve(typeof(T), null);

        /// <summary>XspBootstrapper.Run, step by step, as XspFactory.CreateApp runs it; no shell.</summary>
        IUnityContainer _Bootstrap()
        {
            var assembly = typeof(XspFactory).Assembly;
            foreach (var part in new[] { assembly, typeof(IImageService).Assembly, typeof(IViewService).Assembly })
                try { part.GetTypes(); } catch (ReflectionTypeLoadException) { }
            var type = assembly.GetType("DalveRo.SP.Application.XspBootstrapper", true);
            var boot = Activator.CreateInstance(type, Env);
            Func<string, object> call = name => type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boot, null);
            Func<string, PropertyInfo> property = name => type.BaseType.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic);
            property("Logger").SetValue(boot, call("CreateLogger"));
            property("ModuleCatalog").SetValue(boot, call("CreateModuleCatalog"));
            call("ConfigureModuleCatalog");
            property("Container").SetValue(boot, call("CreateContainer"));
            call("ConfigureContainer");
            var container = (IUnityContainer)property("Container").GetValue(boot);
            container.RegisterInstance<IImageService>(null);
            container.RegisterInstance<IViewService>(Dialogs);
            container.RegisterInstance<IShellService>(Shell);
            call("ConfigureServiceLocator");
            call("InitializeModules");
            return container;
        }

        /// <summary>Writes a file of the site (a library is a top folder).</summary>
        public string Seed(string sitePath, string content = "<topic/>")
        {
            var path = SiteFile(sitePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public string SiteFile(string sitePath) => Path.Combine(SiteDir, sitePath);

        /// <summary>The resource id the editor uses for a site path.</summary>
        public string Id(string sitePath) => Url + "/" + sitePath;

        /// <summary>Keeps a subscription alive (the bus holds its subscribers weakly) and returns what it collects.</summary>
        public List<TEvent> Collect<TEvent>()
        {
            var seen = new List<TEvent>();
            Action<TEvent> handler = e => { lock (seen) seen.Add(e); };
            fKeep.Add(handler);
            Bus.Subscribe(handler);
            return seen;
        }

        /// <summary>Runs an editor call on the client's main thread, as the editor does.</summary>
        public T OnMain<T>(Func<T> call)
        {
            T result = default(T);
            fMain.Run(() => result = call(), () => true);
            return result;
        }

        /// <summary>Runs a call on the main thread and pumps it until the event comes.</summary>
        public TEvent Await<TEvent>(Action start, Func<TEvent, bool> match = null)
        {
            var seen = Collect<TEvent>();
            fMain.Run(start, () => { lock (seen) return seen.Any(e => match == null || match(e)); });
            lock (seen) return seen.First(e => match == null || match(e));
        }

        /// <summary>Pumps the main thread until the condition holds (a modal window's loop).</summary>
        public void Pump(Func<bool> done) => fMain.Pump(done);

        /// <summary>Logs in with the editor's credentials and waits for the session.</summary>
        public void Login(string user = "alice")
        {
            var sites = Collect<SiteFetchedEvent>();
            Await<LoginCompletedEvent>(() => Connector.Login(@"CONTOSO\" + user, "secret"));
            fRootWeb = sites.Last().RootWeb;
        }

        /// <summary>Opens the folders down to a site path as a folder tree does (e.g. "Documents/Guides").</summary>
        public IXNode Browse(string sitePath)
        {
            var node = fRootWeb;
            var path = "";
            foreach (var segment in ("/" + sitePath).Split('/'))
            {
                path += segment.Length == 0 ? "" : "/" + segment;
                var serverUrl = new Uri(Url).AbsolutePath + path;
                node = path.Length == 0 ? fRootWeb : Resolve<ISiteManager>().FindNodeByIdPath(fRootWeb.CreateIdPath()).FindBy(n => n.MatchByPath(serverUrl));
                var container = node;
                Await<ContainerFetchedEvent>(() => Resolve<ISiteService>().LoadContainer(container.CreateIdPath(), Resolve<IUnitOfWork>().Start(), this));
            }
            return node;
        }

        /// <summary>A node of the loaded tree by its site path (its folder browsed first).</summary>
        public IXNode Node(string sitePath) =>
            Resolve<ISiteManager>().FindNodeByIdPath(fRootWeb.CreateIdPath()).FindBy(n => n.MatchByPath(new Uri(Id(sitePath)).AbsolutePath));

        /// <summary>Who holds a file's check-out on the server (null: nobody).</summary>
        public string CheckedOutTo(string sitePath)
        {
            using (var context = new ClientContext(Url))
            {
                var file = context.Web.GetFileByServerRelativeUrl(new Uri(Id(sitePath)).AbsolutePath);
                context.Load(file, f => f.CheckOutType, f => f.CheckedOutByUser);
                context.ExecuteQuery();
                if (file.CheckOutType == CheckOutType.None) return null;
                context.Load(file.CheckedOutByUser, u => u.LoginName);
                context.ExecuteQuery();
                return file.CheckedOutByUser.LoginName;
            }
        }

        /// <summary>A field value of a file's list item on the server (e.g. "_UIVersionString").</summary>
        public object ServerValue(string sitePath, string field)
        {
            using (var context = new ClientContext(Url))
            {
                var file = context.Web.GetFileByServerRelativeUrl(new Uri(Id(sitePath)).AbsolutePath);
                context.Load(file, f => f.ListItemAllFields);
                context.ExecuteQuery();
                return file.ListItemAllFields[field];
            }
        }

        public void Dispose()
        {
            App.Stop();
            fMain.Dispose();
            try { Directory.Delete(Root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// Stands in for the windows (IViewService): a view model is made as the view service makes
        /// it, and showing the dialog does what its window does, with <see cref="User"/> as the
        /// user, until the view model asks to close.
        /// </summary>
        public sealed class DialogStandIn : IViewService
        {
            readonly AppHarness fApp;
            object fViewModel;

            public DialogStandIn(AppHarness app) { fApp = app; }

            /// <summary>What the user does in the next dialog, given its view model.</summary>
            public Action<object> User { get; set; }

            /// <summary>The view models of the dialogs shown so far.</summary>
            public List<object> Shown { get; } = new List<object>();

            public TView CreateView<TView, TViewModel>() => CreateView<TView>(fApp.Container.Resolve(typeof(TViewModel), null));

            public TView CreateView<TView, TViewModel, TArg>(string parameterName, TArg argument) =>
                CreateView<TView>(fApp.Container.Resolve(typeof(TViewModel), null, new ParameterOverride(parameterName, argument)));

            public TView CreateView<TView>(object viewModel)
            {
                fViewModel = viewModel;
                return default(TView);
            }

            public bool ShowDialog<TWindow>(TWindow view, Action<TWindow> closed = null)
            {
                var viewModel = fViewModel;
                Shown.Add(viewModel);
                var closing = false;
                var closable = viewModel as IClosable;
                if (closable != null) closable.CloseRequested += (s, e) => closing = true;
                // the operation window initializes its view model once it has loaded
                if (typeof(TWindow).Name == "OperationView") ((IInitializable)viewModel).Initialize();
                User?.Invoke(viewModel);
                fApp.Pump(() => closing);
                (viewModel as ICloseAware)?.StartClosing();
                return true;
            }
        }

        /// <summary>Stands in for the message and input boxes: answers as set, records the errors.</summary>
        public sealed class ShellStandIn : IShellService
        {
            public string Input { get; set; }
            public bool Yes { get; set; } = true;
            public List<string> Errors { get; } = new List<string>();

            public bool YesNoMessageBox(string message) => Yes;
            public bool? YesNoCancelMessageBox(string message) => Yes;
            public string InputBox(string message, string title, string defaultValue = "") => Input ?? defaultValue;
            public void ErrorBox(string message, string title) => Errors.Add(message);
            public void PasteToClipboard(IEnumerable<string> lines) { }
        }

        /// <summary>The client's main (UI) thread: work posted to it runs while the test waits.</summary>
        sealed class MainThread : SynchronizationContext, IDisposable
        {
            readonly BlockingCollection<Action> fQueue = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state) => fQueue.Add(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Post(d, state);

            public void Run(Action start, Func<bool> done)
            {
                var previous = Current;
                SetSynchronizationContext(this);
                try
                {
                    start();
                    Pump(done);
                }
                finally { SetSynchronizationContext(previous); }
            }

            public void Pump(Func<bool> done)
            {
                var until = DateTime.UtcNow.AddSeconds(30);
                while (!done())
                {
                    if (fQueue.TryTake(out var work, 50)) work();
                    if (DateTime.UtcNow > until) throw new TimeoutException("The awaited event did not come.");
                }
            }

            public void Dispose() => fQueue.Dispose();
        }
    }
}
