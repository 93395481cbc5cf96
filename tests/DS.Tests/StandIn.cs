using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using Renrilio.Garredex.FS.Server;

namespace DS.Tests
{
    /// <summary>
    /// A repository folder in temp, seeded by the test, served by the document-server stand-in on
    /// 127.0.0.1. The repository is "docbase" (unless named) with the user tester / secret.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const string RepositoryName = "docbase";
        public const string User = "tester";
        public const string Password = "secret";

        private StandIn(Action<Repository> seed, string name)
        {
            Folder = Path.Combine(Path.GetTempPath(), "ds-tests-" + Guid.NewGuid().ToString("N"));
            Repository = Repository.Open(Folder, name);
            Repository.AddUser(User, Password, "/Home");
            seed?.Invoke(Repository);
            Server = DocumentServer.Start(Repository);
        }

        public static StandIn Start(Action<Repository> seed = null, string name = RepositoryName)
        {
            return new StandIn(seed, name);
        }

        public string Folder { get; }
        public Repository Repository { get; }
        public DocumentServer Server { get; }

        /// <summary>
        /// What the client's location setting must say.
        /// </summary>
        public string Location => Server.Location;

        /// <summary>
        /// A config folder holding a copy of the given dalvero_dfs.xml with its Location pointed
        /// at the stand-in (for Connector.ConfigureAdapter).
        /// </summary>
        public string ConfigFolder(string shippedConfig)
        {
            var folder = Path.Combine(Folder + "-config");
            Directory.CreateDirectory(folder);
            var doc = XDocument.Load(shippedConfig);
            doc.XPathSelectElement("//Location").SetValue(Location);
            doc.Save(Path.Combine(folder, Path.GetFileName(shippedConfig)));
            return folder;
        }

        public void Dispose()
        {
            Server.Dispose();
            foreach (var folder in new[] { Folder, Folder + "-config" })
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
