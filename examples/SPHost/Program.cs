// Does the editor's part for the SharePoint client (035), and no more: creates the pane control
// (038's UIHostControl) and XspFactory, calls LoadConfiguration and CreateApp, starts the app with
// the editor's author connector and makes a few connector calls.
// Usage: SPHost [folder] [site URL] [user] [password]   (Windows: the pane and dialogs are WPF)
using System;
using System.IO;
using DalveRo.SP;
using DalveRo.SP.UIHost;

namespace SPHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var root = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "SPHost"));
            var site = args.Length > 1 ? args[1] : "http://sp.example/sites/docs";
            Directory.CreateDirectory(Path.Combine(root, "res"));
            // The texts folder (env.spL10NDir), holding the texts the client ships (036's nls).
            var nls = Directory.CreateDirectory(Path.Combine(root, "nls")).FullName;
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nls")))
                File.Copy(file, Path.Combine(nls, Path.GetFileName(file)), true);
            var configFile = Path.Combine(root, "sharepoint.xml");
            if (!File.Exists(configFile))
                File.WriteAllText(configFile, "<CRCLConfiguration><AdapterInstance><Location>" + site + "</Location></AdapterInstance></CRCLConfiguration>");
            File.AppendAllText(Path.Combine(root, "help.map"), string.Empty);

            var uihost = new UIHostControl();
            var factory = new XspFactory();
            var env = new Env(root, factory.LoadConfiguration(root, configFile));
            var app = factory.CreateApp(env, uihost);
            app.Start(new Author());

            var connector = app.Connector;
            connector.SetAdapterInstanceId(1);
            connector.Configure(null, null, root);
            Console.WriteLine("site: " + connector.SiteLocation);
            if (args.Length > 3)
                Console.WriteLine("login: " + connector.Login(args[2], args[3]));
            Console.WriteLine("login status: " + connector.GetLoginStatus());
            app.Stop();
        }
    }

    /// <summary>What the editor hands the client: its folders and the configuration, read by name.</summary>
    public sealed class Env
    {
        readonly string fRoot;
        readonly object fConfig;

        public Env(string root, object config) { fRoot = root; fConfig = config; }

        public object spConfig() => fConfig;
        public string spLogPath() => Path.Combine(fRoot, "log");
        public string spDir() => AppDomain.CurrentDomain.BaseDirectory;
        public string dotnetDir() => AppDomain.CurrentDomain.BaseDirectory;
        public string spImageDir() => Path.Combine(fRoot, "images");
        public string spL10NDir() => Path.Combine(fRoot, "nls");
        public string spHelpFile() => Path.Combine(fRoot, "help.chm");
        public string spHelpMapFile() => Path.Combine(fRoot, "help.map");
        public int ownerHwnd() => 0;
        public string spResDataDir() => Path.Combine(fRoot, "res") + "\\";
        public string spCmsDir() => Path.Combine(fRoot, "cms") + "\\";
    }

    /// <summary>The editor's side of the calls the client makes back (its author connector).</summary>
    public sealed class Author
    {
        public object queryDocumentsStatus(string json) => new Status();
        public void saveOpenedDocuments(string json) { }
        public void discardOpenedDocuments(string json) { }
        public void closeDocumentsNotCached() { }
        public void saveAndCloseOpenedDocuments(string json) { }
        public void editDocFromRepository(string json) => Console.WriteLine("edit " + json);
        public void viewDocFromRepository(string json) => Console.WriteLine("view " + json);
        public bool activateAdapter() => true;
        public bool deactivateAdapter() => true;
        public object askViewOrEdit() => new Choice();

        public sealed class Status { public bool containUnsavedChanges() => false; }
        public sealed class Choice { public bool isCancelled = false; public bool openForEdit = true; }
    }
}
