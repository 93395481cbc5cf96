// Does the editor's part for the SharePoint Online client, and no more: lays out the env folders,
// creates the COM classes Runner and Adapter, and calls Initialize, Connect, Execute and Shutdown.
// Usage: SPOHost [folder] [site URL]
using System;
using System.Dynamic;
using System.IO;
using System.Linq;
using DalveRo.SPO;
using DalveRo.SPO.Connector;

namespace SPOHost
{
    static class Program
    {
        /// <summary>
        /// The main thread runs in a single-threaded apartment, which WPF and COM objects created
        /// on it need.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // CreateDirectory returns the existing folder if it is already there, so a rerun keeps
            // the earlier layout and its files.
            var root = Directory.CreateDirectory(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "SPOHost")).FullName;
            // Climbs from the binary folder to the nearest ancestor holding the
            // 047_DalveRoSPOQuery folder, whose data files the query settings below read in place.
            var repo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(repo.FullName, "047_DalveRoSPOQuery"))) repo = repo.Parent;
            var data = Path.Combine(repo.FullName, "047_DalveRoSPOQuery", "data");
            var siteUrl = args.Length > 1 ? args[1] : "https://tenant.example/sites/docs";
            string Dir(string name) => Directory.CreateDirectory(Path.Combine(root, name)).FullName;
            // Writes the default text only when the file is missing, so a file edited between runs
            // is kept.
            string FileOf(string name, string text)
            {
                var path = Path.Combine(root, name);
                if (!File.Exists(path)) File.WriteAllText(path, text);
                return path;
            }

            dynamic env = new ExpandoObject();
            env.DpiAware = false;
            env.OwnerHwnd = 0L;
            env.Author = null;
            env.StylePath = FileOf("style.xaml", "<ResourceDictionary xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"/>");
            // The editor's text folder: one file a prefix, holding the texts every part ships for it.
            if (Directory.Exists(Path.Combine(root, "nls"))) Directory.Delete(Path.Combine(root, "nls"), true);
            // The old nls folder was deleted above because the loop below appends; without that,
            // each run would repeat every line.
            env.NlsDir = Dir("nls");
            // Files of the same name in several parts' nls folders are joined into one file of
            // that name, in the order the folders are listed.
            foreach (var part in Directory.GetDirectories(repo.FullName, "0*_DalveRoSPO*").Where(d => Directory.Exists(Path.Combine(d, "nls"))))
                foreach (var file in Directory.GetFiles(Path.Combine(part, "nls")))
                    File.AppendAllLines(Path.Combine(env.NlsDir, Path.GetFileName(file)), File.ReadAllLines(file));
            env.CmsLogPath = Path.Combine(Dir("log"), "spo.log");
            env.CmsCfgPath = FileOf("settings.json", "{}");
            env.CmsXmlAppPath = FileOf("xmlapp.xml", "<Application/>");
            env.CmsTransferDir = Dir("transfer");
            // These paths are not created here; only the folders made through Dir exist
            // beforehand.
            env.CmsUserDataPath = Path.Combine(root, "userdata.json");
            env.CmsCacheDir = Dir("cache");
            env.CmsDatDir = Dir("dat");
            env.CmsWorkSetsDir = Dir("worksets");
            env.CmsQueryPlansDir = Dir("plans");
            env.CmsQueryFieldsPath = Path.Combine(data, "QueryFields.xml");
            // PropViewFields is copied into the root once, so a local edit of the copy survives;
            // the other two field files stay in the data folder.
            env.CmsPropViewFieldsPath = FileOf("PropViewFields.xml", File.ReadAllText(Path.Combine(data, "PropViewFields.xml")));
            env.CmsViewHintFieldsPath = Path.Combine(data, "ViewHintFields.xml");
            env.CreationSchemePath = Path.Combine(root, "creation.json");
            env.CmsWebsPath = Path.Combine(root, "webs.json");
            env.CmsWebFieldsDir = Dir("webfields");
            env.CmsListsPath = Path.Combine(root, "lists.json");
            env.CmsListFieldsDir = Dir("listfields");
            env.CmsListCtsDir = Dir("listcts");
            env.CmsListViewsDir = Dir("listviews");
            env.TemplateRecentPath = Path.Combine(root, "templates.json");
            env.TemplateLocalDir = Dir("templates");
            env.TemplateRemotePath = Path.Combine(root, "remotetemplates.json");

            var runner = new Runner();
            // Initialize takes the env before Connect, which is handed the adapter and the same
            // env.
            Console.WriteLine("Initialize: " + runner.Initialize(env));
            var adapter = new Adapter();
            runner.Connect(adapter, env);

            dynamic check = new ExpandoObject();
            check.action = "CheckFileSiteOrigin";
            check.siteUrl = siteUrl;
            // Format "B" writes the GUID with hyphens inside braces.
            check.chronicleId = Guid.Empty.ToString("B");
            Console.WriteLine("Execute CheckFileSiteOrigin: " + runner.Execute(check));

            // Shutdown follows the single Execute.
            runner.Shutdown();
            Console.WriteLine("Shutdown");
        }
    }
}
