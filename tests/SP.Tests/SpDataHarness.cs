using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Transfer.Core;
using DalveRo.Library.Transfer;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.Library;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Connector.Link.Core;
using DalveRo.SP.Connector.Link;
using DalveRo.SP.Connector.Model;
using DalveRo.SP.Data;
using DalveRo.SP.Domain.Event;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Domain.Session;
using DalveRo.SP.Domain.Site;
using DalveRo.SP.Message;
using DalveRo.SP.Module.Dashboard.Message;
using DalveRo.SP.Module.Operation.Message;
using DalveRo.SP.Profile;
using DalveRo;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint.Client;
using File = System.IO.File;

namespace SP.Tests
{
    /// <summary>
    /// The editor's environment object: the SP parts read its settings by method name.
    /// </summary>
    public sealed class SpTestEnv
    {
        readonly string fRoot;
        readonly ISpConfig fConfig;

        public SpTestEnv(string root, ISpConfig config) { fRoot = root; fConfig = config; }

        public ISpConfig spConfig() => fConfig;
        public string spDir() => fRoot;
        public string dotnetDir() => fRoot;
        public string spImageDir() => fRoot;
        public string spL10NDir() => fRoot;
        public string spHelpFile() => string.Empty;
        public string spHelpMapFile() => string.Empty;
        public int ownerHwnd() => 0;
        public string spResDataDir() => Path.Combine(fRoot, "res") + "/";
        public string spCmsDir() => Path.Combine(fRoot, "cms") + "/";
    }

    /// <summary>
    /// A SharePoint site for one test: a folder the SharePoint stand-in serves at its own URL, a
    /// config and cache folder, and the SP parts registered in a container the way the program's
    /// bootstrapper does (primitives, then the Common, Domain and Data registrations). Work that the
    /// parts hand back to the main thread runs on the test thread while it waits for an event.
    /// </summary>
    sealed class SpTestSite : IDisposable
    {
        static int sCount;
        static readonly Dictionary<string, string> sSites = new Dictionary<string, string>();

        readonly List<object> fKeep = new List<object>();
        readonly MainThread fMain = new MainThread();

        public SpTestSite()
        {
            Root = Path.Combine(Path.GetTempPath(), "sp-tests-" + Guid.NewGuid().ToString("N"));
            SiteDir = Path.Combine(Root, "site");
            Directory.CreateDirectory(SiteDir);
            Directory.CreateDirectory(Path.Combine(Root, "res"));
            Url = "http://sp" + Interlocked.Increment(ref sCount) + ".test/sites/docs";
            lock (sSites)
            {
                sSites[Url] = SiteDir;
                Environment.SetEnvironmentVariable("SPSTANDIN_SITES", string.Join(";", sSites.Select(kv => kv.Key + "=" + kv.Value)));
            }
            CacheDir = Path.Combine(Root, "cache");
            var configFile = Path.Combine(Root, "sharepoint.xml");
            File.WriteAllText(configFile,
                "<CRCLConfiguration><AdapterInstance><Location>" + Url + "</Location><CustomProperties>" +
                "<Property name='cacheFolder' value='" + CacheDir + "'/></CustomProperties></AdapterInstance></CRCLConfiguration>");
            Config = new SpConfig(Root, configFile);

            Container = new UnityContainer();
            // what Prism's UnityBootstrapper and the program's primitives register
            Container.RegisterInstance<ILoggerFacade>(new PrismLogger(Path.Combine(Root, "xmsp.log"), false));
            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            Container.RegisterType<IXLogger, XLogger>();
            Container.RegisterType<IPubSub, PubSub>();
            Container.RegisterSingleton<ISequencer, Sequencer>();
            Container.RegisterInstance(Config, new ContainerControlledLifetimeManager());
            var env = new SpTestEnv(Root, Config);
            try
            {
                DalveRo.SP.Common.Bootstrapper.Register(Container, env);
            }
            catch (TypeLoadException)
            {
                // Under Mono the container stops at the first view service (WPF types do not
                // load); the services after it that the data and domain parts use are registered here.
                Container.RegisterType(typeof(IL10NService), typeof(ISpConfig).Assembly.GetType("DalveRo.SP.Common.Service.Core.L10NService", true),
                    null, new ContainerControlledLifetimeManager());
                Container.RegisterSingleton<ITransferInfoBuilder, TransferInfoBuilder>();
            }
            // the connector's link patching (010) as its bootstrapper registers it for the default mode
            Container.RegisterType<ILinkEncoder, IdLinkEncoder>();
            Container.RegisterSingleton<IAdapterHooks, DummyAdapterHook>();
            Container.RegisterSingleton<ILinkConverter, LinkConverter>();
            Container.RegisterSingleton<ILinkPatcher, LinkPatcher>();
            // the program's display profiles (035), which the node factory fills
            Container.RegisterSingleton<IDisplayProfileManager, DisplayProfileManager>(new InjectionConstructor(
                Container.Resolve<IXLogger>(), Container.Resolve<IPubSub>(), Container.Resolve<ISpDataConfig>()));
            DalveRo.SP.Domain.Bootstrapper.Register(Container, env);
            DalveRo.SP.Data.Bootstrapper.Register(Container, env);
            Bus = Container.Resolve<IPubSub>();
            // the program's controllers take these at start-up, so they listen from then on
            Resolve<ISessionManager>();
            Resolve<ISiteOperator>();
            Resolve<ISearchHistoryManager>();
        }

        public string Root { get; }
        public string SiteDir { get; }
        public string CacheDir { get; }
        public string Url { get; }
        public ISpConfig Config { get; }
        public IUnityContainer Container { get; }
        public IPubSub Bus { get; }
        public IXNode RootWeb { get; private set; }

        public T Resolve<T>() => Container.Resolve<T>();

        /// <summary>Writes a file of the site (a library is a top folder).</summary>
        public string Seed(string sitePath, string content = "<topic/>")
        {
            var path = Path.Combine(SiteDir, sitePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public string SiteFile(string sitePath) => Path.Combine(SiteDir, sitePath);

        /// <summary>Server-relative URL of a site path.</summary>
        public string ServerUrl(string sitePath) => "/sites/docs/" + sitePath;

        /// <summary>Keeps a subscription alive (the bus holds its subscribers weakly) and returns what it collects.</summary>
        public List<TEvent> Collect<TEvent>()
        {
            var seen = new List<TEvent>();
            Action<TEvent> handler = e => { lock (seen) seen.Add(e); };
            fKeep.Add(handler);
            Bus.Subscribe(handler);
            return seen;
        }

        /// <summary>Runs the start on the main thread and pumps it until the event comes.</summary>
        public TEvent Await<TEvent>(Action start, Func<TEvent, bool> match = null)
        {
            var seen = Collect<TEvent>();
            fMain.Run(start, () => { lock (seen) return seen.Any(e => match == null || match(e)); });
            lock (seen) return seen.First(e => match == null || match(e));
        }

        /// <summary>Writes a data file the product ships (template.xml, search.xml), merged into the site's data folder.</summary>
        public void SeedData(string name, string content) => File.WriteAllText(Path.Combine(Root, "res", name), content);

        /// <summary>What the program does once it knows the site: the data folder and its manifests follow it.</summary>
        public void AcquireSiteLocation() => Bus.Publish(new SiteLocationAcquiredEvent(Url));

        /// <summary>
        /// Runs a search plan on a folder as the search commands ask for it, then loads its result
        /// as the search view does.
        /// </summary>
        public ListItemsQueriedEvent Search(string planId, string folder = "Documents")
        {
            var created = Await<SearchResultNodeCreatedEvent>(() => Bus.Publish(new ExecuteSearchPlanRequestedEvent(
                ((XNodeBase)Node("Documents")).Id, ((XNodeBase)Node(folder)).Id, planId, this)));
            var resultId = (ISearchResultId)created.Id;
            var request = new QueryListItemsRequest(resultId) { WorkPackage = Resolve<IUnitOfWork>().Start(), TaskSeverity = TaskSeverity.High };
            return Await<ListItemsQueriedEvent>(() => Resolve<ISearchHistoryManager>().RefreshSearchResult(resultId, request));
        }

        /// <summary>Logs in through the session manager as the program's session controller does.</summary>
        public LoginCompletedEvent Login(string user = "alice")
        {
            var sites = Collect<SiteFetchedEvent>();
            var done = Await<LoginCompletedEvent>(() => Resolve<ISessionManager>().Login(LoginRequest(user)));
            RootWeb = sites.Last().RootWeb;
            return done;
        }

        /// <summary>The node at a site path (e.g. "Documents/a.xml") in the tree the session holds.</summary>
        public IXNode Node(string sitePath) =>
            Resolve<ISiteManager>().FindNodeByIdPath(RootWeb.CreateIdPath()).FindBy(n => n.MatchByPath(ServerUrl(sitePath)));

        /// <summary>Fetches a container's children as the navigation tree asks on expanding it.</summary>
        public ContainerFetchedEvent Expand(string sitePath)
        {
            var node = sitePath.Length == 0 ? RootWeb : Node(sitePath);
            var request = new RefreshContainerRequest
            {
                Id = ((XNodeBase)node).Id, TaskSeverity = TaskSeverity.High, WorkPackage = Resolve<IUnitOfWork>().Start()
            };
            return Await<ContainerFetchedEvent>(() => Resolve<ISiteOperator>().RefreshContainer(request));
        }

        /// <summary>
        /// Runs a node command on a node as the program's command dispatcher builds it (parent: the
        /// node itself for a creation action, else its folder) and waits for its result.
        /// </summary>
        public IExecuteNodeActionResponse Command(int actionKey, string sitePath, SpActionInfo info = null, string parentPath = null) =>
            Await<NodeActionExecutedEvent>(() => Resolve<ISiteOperator>().DispatchCommand(Request(actionKey, sitePath, info, parentPath))).Response;

        /// <summary>A command on no node (new document, upload): the dialog names the target.</summary>
        public IExecuteNodeActionResponse Command(int actionKey, SpActionInfo info) =>
            Await<NodeActionExecutedEvent>(() => Resolve<ISiteOperator>().DispatchCommand(new ExecuteNodeActionRequest
            {
                ActionKey = actionKey, ProfileName = string.Empty, IdCollection = new IXId[0], NodeDataCollection = new IXNodeData[0],
                ParentIdPath = new XIdPath(), ActionInfo = info
            })).Response;

        public ExecuteNodeActionRequest Request(int actionKey, string sitePath, SpActionInfo info = null, string parentPath = null)
        {
            var idPath = (sitePath.Length == 0 ? RootWeb : Node(sitePath)).CreateIdPath();
            return new ExecuteNodeActionRequest
            {
                ActionKey = actionKey,
                ProfileName = string.Empty,
                IdCollection = new[] { idPath.AnchorId },
                ParentIdPath = parentPath != null ? Node(parentPath).CreateIdPath() : SpActionKey.IsCreationAction(actionKey) ? idPath : idPath.ParentPath,
                ActionInfo = info ?? new SpActionInfo(),
                NodeDataCollection = Resolve<ISiteManager>().FindNodesByIdPath(new[] { idPath }).Select(n => n.CreateNodeData()).ToArray()
            };
        }

        /// <summary>Runs an action the editor asks for on a document by its URL, as the operation controller does.</summary>
        public IExecuteResourceActionResponse Resource(int actionKey, string sitePath, SpActionInfo info = null)
        {
            var request = new ExecuteResourceActionRequest
            {
                ActionKey = actionKey,
                ActionInfo = info ?? new SpActionInfo(),
                Locators = new ISpLocator[] { new SpLocator(Url + "/" + sitePath) }
            };
            return Await<ResourceActionExecutedEvent>(() => Resolve<ISiteOperator>().DispatchResourceAction(request)).Response;
        }

        /// <summary>Reads the server's side of a file through the client library.</summary>
        public string CheckedOutTo(string sitePath)
        {
            using (var context = new ClientContext(Url))
            {
                var file = context.Web.GetFileByServerRelativeUrl(ServerUrl(sitePath));
                context.Load(file, f => f.CheckOutType, f => f.CheckedOutByUser);
                context.ExecuteQuery();
                if (file.CheckOutType == CheckOutType.None) return null;
                context.Load(file.CheckedOutByUser, u => u.LoginName);
                context.ExecuteQuery();
                return file.CheckedOutByUser.LoginName;
            }
        }

        /// <summary>Another user checks a file out, from their own client.</summary>
        public void CheckOutAs(string user, string sitePath)
        {
            using (var context = new ClientContext(Url) { Credentials = new System.Net.NetworkCredential(user, "secret", "CONTOSO") })
            {
                context.Web.GetFileByServerRelativeUrl(ServerUrl(sitePath)).CheckOut();
                context.ExecuteQuery();
            }
        }

        /// <summary>A field value of a file's list item on the server (e.g. "_UIVersionString").</summary>
        public object ServerValue(string sitePath, string field)
        {
            using (var context = new ClientContext(Url))
            {
                var file = context.Web.GetFileByServerRelativeUrl(ServerUrl(sitePath));
                context.Load(file, f => f.ListItemAllFields);
                context.ExecuteQuery();
                return file.ListItemAllFields[field];
            }
        }

        /// <summary>The cached copies of a mode (edit: checked out here, view: fetched to read).</summary>
        public ISpCacheItemData[] Cached(OpenMode mode) => Resolve<ISpCacheProvider>().QueryCacheItemsData(mode).ToArray();

        /// <summary>The local file of the one cached copy of a mode.</summary>
        public string CachedFile(OpenMode mode) => Resolve<ISpCacheProvider>().QueryCachedFilePath(Cached(mode).Single().CacheId, mode);

        public ILoginRequest LoginRequest(string user)
        {
            var connection = new ConnectionInfo { SiteLocation = Url, HostLocation = Url.ToHostLocation() };
            connection.UserInfo = new CredentialInfo(@"CONTOSO\" + user, "secret");
            return new LoginRequest { ConnectionInfo = connection, WorkPackage = Resolve<IUnitOfWork>().Start() };
        }

        public void Dispose()
        {
            fMain.Dispose();
            try { Directory.Delete(Root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>The program's UI thread: callbacks posted to it run while a test waits.</summary>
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
                    var until = DateTime.UtcNow.AddSeconds(30);
                    while (!done())
                    {
                        if (fQueue.TryTake(out var work, 50)) work();
                        if (DateTime.UtcNow > until) throw new TimeoutException("The awaited event did not come.");
                    }
                }
                finally { SetSynchronizationContext(previous); }
            }

            public void Dispose() => fQueue.Dispose();
        }
    }
}

