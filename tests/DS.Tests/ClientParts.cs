using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using DalveRo.DS.Common;
using DalveRo.DS.Connector;
using DalveRo.Kit.Events;
using DalveRo.Log;

namespace DS.Tests
{
    /// <summary>
    /// The client's shared parts joined as App.Initialize and App.Connect (017) join them: one
    /// container from the Bootstraps of 022, 031, 015 and 021 on one event aggregator, and the
    /// connector (009) connected to that aggregator. The logger records what the parts log.
    /// </summary>
    public sealed class ClientParts : IDisposable
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        public ClientParts(object author = null)
        {
            dynamic data = new ExpandoObject();
            data.nlsPath = Path.Combine(Bin, "nls");
            data.dqlPath = Path.Combine(Bin, "dql");
            data.addinPath = Bin;
            data.author = author;
            var appData = new AppData(data);

            var builder = new ContainerBuilder();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterType<PubSub>().As<IPubSub>();
            // Common.Bootstrap.Wire less its icon lookup (WPF images don't load under Mono).
            builder.RegisterType<Nls>().As<INls>().WithParameter("path", appData.NlsPath).SingleInstance();
            builder.RegisterInstance(Log).As<IXLogger>();
            DalveRo.DS.Author.Bootstrap.Wire(builder, appData);
            DalveRo.DS.Host.Bootstrap.Wire(builder, appData);
            DalveRo.DS.Dfs.Bootstrap.Wire(builder, appData);
            Container = builder.Build();
            DalveRo.DS.Author.Bootstrap.Resolve(Container);
            DalveRo.DS.Host.Bootstrap.Resolve(Container);
            DalveRo.DS.Dfs.Bootstrap.Resolve(Container);

            Bus = Container.Resolve<IPubSub>();
            Connector = new Connector();
            Connector.AsConnectable().Connect(Log, Container.Resolve<IEventAggregator>(), null, Container.Resolve<INls>());
        }

        public IContainer Container { get; }
        public IPubSub Bus { get; }
        public Connector Connector { get; }
        public RecordingLogger Log { get; } = new RecordingLogger();

        /// <summary>
        /// The shipped dalvero_dfs.xml, as the build copies it beside the connector.
        /// </summary>
        public static string ShippedConfig => Path.Combine(Bin, "config", "dalvero_dfs.xml");

        /// <summary>
        /// A config folder for the stand-in from the shipped file, with a one-minute timeout and
        /// the given custom property's content added.
        /// </summary>
        public static string ConfigFolder(StandIn standIn, string property = null, params XElement[] content)
        {
            var folder = standIn.ConfigFolder(ShippedConfig);
            var file = Path.Combine(folder, "dalvero_dfs.xml");
            var doc = XDocument.Load(file);
            Func<string, XElement> prop = name => doc.Descendants("Property").Single(p => (string)p.Attribute("name") == name);
            prop("XMDS_Timeout").SetAttributeValue("value", "1");
            if (property != null) prop(property).Add(content);
            doc.Save(file);
            return folder;
        }

        public void Dispose()
        {
            Bus.Purge();
            Container.Dispose();
        }
    }

    public sealed class RecordingLogger : IXLogger
    {
        public List<string> Errors { get; } = new List<string>();
        public string FilePath { get; set; }
        public bool IsEnabled { set { } }
        public bool IsPerSession { set { } }
        public void Debug(string message) { }
        public void Warn(string message) { }
        public void Info(string message) { }
        public void Error(string message) => Errors.Add(message);
        public void Error(Exception ex) => Errors.Add(ex.Message);
    }
}
