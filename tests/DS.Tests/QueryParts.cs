using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Autofac;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Connector;
using DalveRo.DS.Query.Docbase;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DS.Tests
{
    /// <summary>
    /// The client as App.Initialize (017) starts it (see AppStart) and App.Connect connects the
    /// repository connector (009) to it, on a main thread whose queue runs what the parts hand
    /// back to it while a test waits. The connector is configured for the stand-in, with the
    /// cache file (XMDS_Garredex_INI) in the client's folder, where the runtime notes its
    /// transfers (GARREDEX_INI). The editor's author object is a RecordingAuthor.
    /// </summary>
    public sealed class QueryParts : IDisposable
    {
        /// <summary>
        /// The session user (033's DfSession) is one per process, so these tests run one at a time.
        /// </summary>
        public const string Collection = "DS query and command parts";

        private const string CacheSetting = "GARREDEX_INI";
        private readonly MainThread fMain = new MainThread();
        private readonly SynchronizationContext fPrevious = SynchronizationContext.Current;
        private readonly string fPreviousCache = Environment.GetEnvironmentVariable(CacheSetting);
        private readonly DalveRo.DS.App fApp = new DalveRo.DS.App();

        /// <summary>
        /// addin: the XMDS_Addin setting's content; cacheFile: another cache file than the
        /// client folder's.
        /// </summary>
        public QueryParts(StandIn standIn, XElement addin = null, string cacheFile = null)
        {
            StandIn = standIn;
            Work = standIn.Folder + "-client";
            Directory.CreateDirectory(Work);
            CacheFile = cacheFile ?? Path.Combine(Work, "garredex.ini");
            Environment.SetEnvironmentVariable(CacheSetting, CacheFile);
            SynchronizationContext.SetSynchronizationContext(fMain);

            dynamic data = new ExpandoObject();
            data.nlsPath = Path.Combine(ClientParts.Bin, "nls");
            data.dqlPath = Path.Combine(ClientParts.Bin, "dql");
            data.imgPath = Work;
            data.cmsPath = Path.Combine(Work, "cms");
            data.idMapPath = Path.Combine(Work, "idmap.json");
            data.debugPath = Work;
            data.addinPath = ClientParts.Bin;
            data.logPath = LogPath;
            data.author = Author;
            Container = AppStart.Initialize(fApp, new AppData(data), Dialogs, Shell);
            Bus = Container.Resolve<IPubSub>();

            Connector = Connect();
            var config = addin == null ? ClientParts.ConfigFolder(standIn) : ClientParts.ConfigFolder(standIn, "XMDS_Addin", addin);
            var file = Path.Combine(config, "dalvero_dfs.xml");
            var doc = XDocument.Load(file);
            doc.Descendants("Property").Single(p => (string)p.Attribute("name") == "XMDS_Garredex_INI").Value = CacheFile;
            doc.Save(file);
            Connector.ConfigureAdapter(config);
        }

        public StandIn StandIn { get; }
        public string Work { get; }
        public IContainer Container { get; }
        public IPubSub Bus { get; }
        public Connector Connector { get; }
        public RecordingAuthor Author { get; } = new RecordingAuthor();
        public Dialogs Dialogs { get; } = new Dialogs();
        public ShellAnswers Shell { get; } = new ShellAnswers();

        /// <summary>
        /// The editor's cache file (garredex.ini) the settings name.
        /// </summary>
        public string CacheFile { get; }

        public string LogPath => Path.Combine(Work, "ds.log");

        /// <summary>
        /// What the client has logged.
        /// </summary>
        public string LogText => File.Exists(LogPath) ? File.ReadAllText(LogPath) : "";

        public T Resolve<T>() => Container.Resolve<T>();

        /// <summary>
        /// A connector connected as App.Connect connects it, less the images.
        /// </summary>
        public Connector Connect()
        {
            var connector = new Connector();
            connector.AsConnectable().Connect(Resolve<IXLogger>(), Container.Resolve<IEventAggregator>(), null, Resolve<INls>());
            return connector;
        }

        /// <summary>
        /// Logs in and returns the cabinets the object depot then holds.
        /// </summary>
        public CabinetsUpdated Login() => Await<CabinetsUpdated>(() => StartLogin(StandIn.Password));

        /// <summary>
        /// Starts a login as the login page does (DocbaseProvider.LoginRepository).
        /// </summary>
        public void StartLogin(string password)
        {
            Resolve<IDocbaseProvider>().LoginRepository(new {
                Location = StandIn.Location, Docbroker = "", HostName = "", UserName = StandIn.User, Password = password,
                RepoName = StandIn.Repository.Name, Domain = "", AutoLogin = true, RepoNames = new[] { StandIn.Repository.Name }
            }.ToDynamic());
        }

        /// <summary>
        /// Starts a job and runs the main thread until the event of type T (that matches) comes;
        /// an OperationFailed for the job ends the wait with its errors.
        /// </summary>
        public T Await<T>(Action start, Func<T, bool> match = null, int seconds = 60) where T : class
        {
            T found = null;
            OperationFailed failed = null;
            var pubsub = Resolve<IPubSub>();
            pubsub.SubscribeAlive<T>(e => { if (found == null && (match == null || match(e))) found = e; });
            if (typeof(T) != typeof(OperationFailed))
                pubsub.SubscribeAlive<OperationFailed>(e => failed = e);
            try
            {
                start();
                var until = DateTime.UtcNow.AddSeconds(seconds);
                while (found == null && failed == null)
                {
                    fMain.RunOne(50);
                    if (DateTime.UtcNow > until) throw new TimeoutException(typeof(T).Name + " did not come. " + LogText);
                }
                if (found == null)
                    throw new InvalidOperationException("OperationFailed: " + string.Join("; ", failed.Errors));
                fMain.RunAll();
                return found;
            }
            finally
            {
                pubsub.Purge();
            }
        }

        /// <summary>
        /// Browses a folder as the panes do (FetchFolder, forced) and returns its children.
        /// </summary>
        public ICmsObject[] Browse(string folderPath)
        {
            var folder = Object(folderPath);
            return Await<FolderUpdated>(() => Bus.Publish(new FetchFolder { FolderId = folder.Id, IsForced = true, Trigger = "browse" }))
                .SyncResult.UpdatedChildren.ToArray();
        }

        /// <summary>
        /// Starts an operation and waits for its completion event, which the object depot hands
        /// on as an IPendingEvent once it has taken in the changes.
        /// </summary>
        public T Done<T>(Action start) where T : class, IPendingEvent
        {
            return (T)Await<IPendingEvent>(start, e => e is T);
        }

        /// <summary>
        /// The object the depot holds at a repository path.
        /// </summary>
        public ICmsObject Object(string path)
        {
            var o = StandIn.Repository.ByPath(path);
            return Resolve<DalveRo.DS.Query.Depot.IObjectDepot>().Find(new CmsId(o.Get("i_chronicle_id"), o.Id));
        }

        public void Dispose()
        {
            Bus.Purge();
            AppStart.ShutDown(fApp);
            Environment.SetEnvironmentVariable(CacheSetting, fPreviousCache);
            SynchronizationContext.SetSynchronizationContext(fPrevious);
            fMain.Dispose();
            if (Directory.Exists(Work)) Directory.Delete(Work, true);
        }

        /// <summary>
        /// The program's UI thread: what the parts post to it runs while a test waits.
        /// </summary>
        private sealed class MainThread : SynchronizationContext, IDisposable
        {
            private readonly BlockingCollection<Action> fQueue = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state) => fQueue.Add(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Post(d, state);

            public void RunOne(int ms)
            {
                if (fQueue.TryTake(out var work, ms)) work();
            }

            public void RunAll()
            {
                while (fQueue.TryTake(out var work, 100)) work();
            }

            public void Dispose() => fQueue.Dispose();
        }
    }
}
