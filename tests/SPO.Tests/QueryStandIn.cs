using System;
using System.Dynamic;
using System.IO;
using System.Threading;
using Autofac;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Settings;

namespace SPO.Tests
{
    /// <summary>
    /// The read side as Runner wires it (the root services, then the SharePoint and Query
    /// Bootstraps' Wire and Resolve), over a SharePoint stand-in site in a temp folder that the
    /// test seeds. The site answers at its own host, added to SPSTANDIN_SITES.
    /// </summary>
    sealed class QueryStandIn : IDisposable
    {
        static readonly object Sites = new object();

        public QueryStandIn(Action<string> seed)
        {
            SiteDir = Directory.CreateDirectory(Path.Combine(fTemp.Path, "site")).FullName;
            seed(SiteDir);
            SiteUrl = $"https://t{Guid.NewGuid():N}.example/sites/s";
            lock (Sites)
            {
                var sites = Environment.GetEnvironmentVariable("SPSTANDIN_SITES");
                Environment.SetEnvironmentVariable("SPSTANDIN_SITES", $"{sites};{SiteUrl}={SiteDir}".TrimStart(';'));
            }
            var env = new EnvData(_Env());
            var builder = new ContainerBuilder();
            builder.Register(c => new SeriLogger(env.CmsLogPath)).As<IXLogger2>().SingleInstance();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterType<PubSub>().As<IPubSub>().As<IPublisher>();
            builder.Register(c => new Nls(env.NlsDir)).As<INls>().SingleInstance();
            builder.Register(c => new Settings { FilePath = env.CmsCfgPath }).As<ISettings>().SingleInstance();
            DalveRo.SPO.SharePoint.Bootstrap.Wire(builder, env);
            DalveRo.SPO.Query.Bootstrap.Wire(builder, env);
            Scope = builder.Build().BeginLifetimeScope();
            DalveRo.SPO.SharePoint.Bootstrap.Resolve(Scope);
            DalveRo.SPO.Query.Bootstrap.Resolve(Scope, env);
            Bus = Scope.Resolve<IPubSub>();
        }

        readonly TempDir fTemp = new TempDir();

        /// <summary>The editor's UI thread: messages are published there and the providers' continuations come back to it.</summary>
        public MainThread Main { get; } = new MainThread();

        public string SiteDir { get; }
        public string SiteUrl { get; }
        public string AppDir => fTemp.Path;
        public ILifetimeScope Scope { get; }
        public IPubSub Bus { get; }

        /// <summary>A session of alice on the site's root web, as the connect dialog makes it.</summary>
        public Session Session() => new Session
        {
            WebUrl = SiteUrl, SiteRelativeUrl = "/sites/s", WebRelativeUrl = "/sites/s",
            UserName = "alice@tenant.example", Password = "secret", Platform = Platform.Online,
        };

        /// <summary>Runs an action on the main thread and waits for it.</summary>
        public void OnMain(Action action) => Main.Send(_ => action(), null);

        /// <summary>Publishes on the main thread and waits for the first T that matches; fails after 20 s.</summary>
        public T Ask<T>(object message, Func<T, bool> match = null) =>
            Ask(() => typeof(IPublisher).GetMethod(nameof(IPublisher.Publish)).MakeGenericMethod(message.GetType()).Invoke(Bus, new[] { message }),
                match, message.GetType().Name);

        /// <summary>Starts a job on the main thread and waits for the first T that matches.</summary>
        public T Ask<T>(Action start, Func<T, bool> match = null, string what = "the start")
        {
            T result = default;
            using (var done = new ManualResetEventSlim())
            {
                var token = Bus.SubscribeOne<T>(e => { if (!done.IsSet && (match == null || match(e))) { result = e; done.Set(); } });
                try
                {
                    OnMain(start);
                    if (!done.Wait(TimeSpan.FromSeconds(20))) throw new TimeoutException("No " + typeof(T).Name + " after " + what);
                }
                finally { Bus.Unsubscribe<T>(token); }
            }
            return result;
        }

        /// <summary>The host's folders and files under the temp folder; the data files ship with 047.</summary>
        dynamic _Env()
        {
            string Dir(string name) => Directory.CreateDirectory(Path.Combine(AppDir, name)).FullName;
            var part = Path.Combine(Root, "047_DalveRoSPOQuery");
            dynamic env = new ExpandoObject();
            env.DpiAware = false; env.OwnerHwnd = 0L; env.Author = null; env.StylePath = null;
            env.NlsDir = Path.Combine(part, "nls");
            env.CmsLogPath = Path.Combine(Dir("log"), "spo.log");
            env.CmsCfgPath = Path.Combine(AppDir, "settings.json");
            env.CmsXmlAppPath = null; env.CmsTransferDir = Dir("transfer");
            env.CmsUserDataPath = Path.Combine(AppDir, "userdata.json");
            env.CmsCacheDir = Dir("cache"); env.CmsDatDir = Dir("dat"); env.CmsWorkSetsDir = Dir("worksets");
            env.CmsQueryPlansDir = Dir("plans");
            env.CmsQueryFieldsPath = Path.Combine(part, "data", "QueryFields.xml");
            env.CmsPropViewFieldsPath = Path.Combine(AppDir, "PropViewFields.xml");
            File.Copy(Path.Combine(part, "data", "PropViewFields.xml"), (string)env.CmsPropViewFieldsPath);
            env.CmsViewHintFieldsPath = Path.Combine(part, "data", "ViewHintFields.xml");
            env.CreationSchemePath = Path.Combine(AppDir, "creation.json");
            env.CmsWebsPath = Path.Combine(AppDir, "webs.json"); env.CmsListsPath = Path.Combine(AppDir, "lists.json");
            env.CmsWebFieldsDir = Dir("webfields"); env.CmsListFieldsDir = Dir("listfields");
            env.CmsListCtsDir = Dir("listcts"); env.CmsListViewsDir = Dir("listviews");
            env.TemplateRecentPath = Path.Combine(AppDir, "recent.json"); env.TemplateLocalDir = Dir("templates");
            env.TemplateRemotePath = Path.Combine(AppDir, "remote.json");
            return env;
        }

        /// <summary>The checkout: the first folder above the test assembly that holds the parts.</summary>
        static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "047_DalveRoSPOQuery"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        public void Dispose()
        {
            Bus.Purge();
            Scope.Dispose();
            Main.Dispose();
            fTemp.Dispose();
        }
    }

    /// <summary>A thread that runs what is posted to it in order, with itself as its synchronization context.</summary>
    sealed class MainThread : SynchronizationContext, IDisposable
    {
        readonly System.Collections.Concurrent.BlockingCollection<Action> fQueue = new System.Collections.Concurrent.BlockingCollection<Action>();
        readonly Thread fThread;

        public MainThread()
        {
            fThread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var work in fQueue.GetConsumingEnumerable()) work();
            }) { IsBackground = true };
            fThread.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => fQueue.Add(() => { try { d(state); } catch (Exception) { } });

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == fThread) { d(state); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                fQueue.Add(() => { try { d(state); } catch (Exception x) { error = x; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) throw new InvalidOperationException("On the main thread: " + error.Message, error);
        }

        /// <summary>On this thread: runs what is posted until done holds, as a modal dialog's loop does.</summary>
        public void RunUntil(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(20);
            while (!done())
            {
                if (DateTime.Now > end) throw new TimeoutException("The dialog was never closed");
                if (fQueue.TryTake(out var work, 50)) work();
            }
        }

        public void Dispose() => fQueue.CompleteAdding();
    }
}
