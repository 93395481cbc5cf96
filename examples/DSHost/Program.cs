// Does the editor's part for the document-server client, and no more: lays out the folders the
// client reads and writes, creates the COM classes App, Connector and the two panes (Taskman and
// Resman AppSite), and calls them in the editor's order: Initialize, Connect for each (the panes
// too, as an editor that shows its panes first: they build their models at Connect and take the
// settings from ConfigureAdapter), Configure, ConfigureAdapter, SetAdapterInstanceId, Activate,
// then Deactivate, ShutDown and Shutdown.
// Usage: DSHost [folder] [server location, e.g. http://127.0.0.1:8080/services]
using System;
using System.Dynamic;
using System.IO;
using System.Xml.Linq;
using DalveRo.DS;
using DalveRo.DS.Connector;

namespace DSHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var root = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "DSHost"));
            string Dir(string name) => Directory.CreateDirectory(Path.Combine(root, name)).FullName;

            // The connector reads <config>/dalvero_dfs.xml: the shipped one, pointed at the server.
            var config = Dir("config");
            var settings = XDocument.Load(Path.Combine(bin, "config", "dalvero_dfs.xml"));
            if (args.Length > 1) settings.Root.Element("Location")?.SetValue(args[1]);
            settings.Save(Path.Combine(config, "dalvero_dfs.xml"));

            dynamic data = new ExpandoObject();
            data.dpiAware = false;
            data.ownerHwnd = 0L;
            data.stylePaths = "pack://application:,,,/DalveRo.DS;component/styles/Styles.xaml";
            data.imgPath = Dir("img");
            data.nlsPath = Path.Combine(bin, "nls");
            data.dqlPath = Path.Combine(bin, "dql");
            data.debugPath = Dir("debug");
            data.cmsPath = Dir("cms");
            data.idMapPath = Path.Combine(Dir("cms"), "idmap.txt");
            data.addinPath = bin;
            data.logPath = Path.Combine(Dir("log"), "ds.log");
            data.author = null;

            var app = new App();
            app.Initialize(data);
            var connector = new Connector();
            app.Connect(connector.AsConnectable());
            var taskman = new DalveRo.DS.Taskman.AppSite();
            app.Connect(taskman.AsConnectable());
            var resman = new DalveRo.DS.Resman.AppSite();
            app.Connect(resman.AsConnectable());
            connector.Configure(root, config, string.Empty);
            Console.WriteLine("ConfigureAdapter: " + connector.ConfigureAdapter(config));
            connector.SetAdapterInstanceId(1);
            Console.WriteLine("Activate: " + connector.Activate());

            connector.Deactivate();
            connector.ShutDown();
            app.Shutdown();
            taskman.Dispose();
            resman.Dispose();
            Console.WriteLine("Shutdown");
        }
    }
}
