using System.Dynamic;
using System.IO;
using System.Reflection;
using Autofac;
using Autofac.Extras.AggregateService;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO;
using DalveRo.SPO.Connector;
using DalveRo.SPO.Domain;
using Xunit;

namespace SPO.Tests
{
    /// <summary>
    /// The COM start (039) as the editor drives it. Initialize merges the editor's style into WPF,
    /// and its _Wire registers WPF types (039's Images, ShellService and ViewService, 041's windows)
    /// that do not load under Mono. So the test wires the rest in Runner's order into Runner's
    /// scope, runs Runner's own _Resolve, then calls Connect, Execute and Shutdown.
    /// </summary>
    public class RunnerTests
    {
        [Fact]
        public void Runner_WiresEveryPartFromTheEnv_AndExecuteTellsWhichSiteACachedFileCameFrom()
        {
            using (var app = new AppStandIn())
            {
                // An earlier session viewed a.xml: it is in the edit cache folder the runner gets.
                var uid = app.Children(app.Library)["a.xml"].ChronicleId;
                Assert.Equal(uid, app.Adapter.DoFetch(uid, true, false));
                var env = HostEnv.Create(Path.Combine(app.Dir, "runner"));
                env.CmsCacheDir = app.CacheDir;

                var runner = new Runner();
                var data = new EnvData(env);
                var builder = new ContainerBuilder();
                builder.RegisterAggregateService<IServices>();
                builder.Register(c => new SeriLogger(data.CmsLogPath)).As<IXLogger2>().SingleInstance();
                builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
                builder.Register(c => new Nls(data.NlsDir)).As<INls>().SingleInstance();
                builder.Register(c => new Settings { FilePath = data.CmsCfgPath }).As<ISettings>().SingleInstance();
                builder.RegisterType<PubSub>().As<IPublisher>().As<IPubSub>();
                DalveRo.SPO.App.Bootstrap.Wire(builder, data);
                DalveRo.SPO.Author.Bootstrap.Wire(builder, data);
                DalveRo.SPO.SharePoint.Bootstrap.Wire(builder, data);
                DalveRo.SPO.Command.Bootstrap.Wire(builder, data);
                DalveRo.SPO.Connector.Bootstrap.Wire(builder, data);
                DalveRo.SPO.View.Bootstrap.Wire(builder, data);
                DalveRo.SPO.Query.Bootstrap.Wire(builder, data);
                DalveRo.SPO.TaskSet.Bootstrap.Wire(builder, data);
                DalveRo.SPO.WorkSet.Bootstrap.Wire(builder, data);
                typeof(Runner).GetField("fScope", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(runner, builder.Build().BeginLifetimeScope());
                typeof(Runner).GetMethod("_Resolve", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(runner, new object[] { data });
                var adapter = new Adapter();
                runner.Connect(adapter, env);

                Assert.Equal("{\"FromSite\":true}", runner.Execute(Args("CheckFileSiteOrigin", app.SiteUrl, uid)));
                Assert.Equal("{\"FromSite\":false}", runner.Execute(Args("CheckFileSiteOrigin", "https://elsewhere.example/sites/s", uid)));
                Assert.True(File.Exists(adapter.GetCachedFilePath(uid, false)));
                Assert.Equal(string.Empty, runner.Execute(Args("SaveData")));

                runner.Shutdown();
                Assert.True(File.Exists((string)env.CmsCfgPath));
            }
        }

        static object Args(string action, string siteUrl = null, string chronicleId = null)
        {
            dynamic args = new ExpandoObject();
            args.action = action;
            args.siteUrl = siteUrl;
            args.chronicleId = chronicleId;
            return args;
        }
    }
}
