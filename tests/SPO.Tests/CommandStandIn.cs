using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using DalveRo.Kit;
using DalveRo.SPO.App.Import;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.WorkSet;
using Microsoft.SharePoint.Client;

namespace SPO.Tests
{
    /// <summary>
    /// The write side as Runner wires it: the App (040) and Command (043) Bootstraps over the read
    /// side of <see cref="QueryStandIn"/>, with the operations' texts (043/nls) beside the read
    /// side's. Alice connects and browses the library as the object tree does, so the operations
    /// get the objects the program hands them.
    /// </summary>
    sealed class CommandStandIn : IDisposable
    {
        public CommandStandIn()
        {
            Sp = new QueryStandIn(Seed);
            var nls = Directory.CreateDirectory(Path.Combine(Sp.AppDir, "nls")).FullName;
            foreach (var part in new[] { "047_DalveRoSPOQuery", "043_DalveRoSPOCommand" })
                foreach (var file in Directory.GetFiles(Path.Combine(Root, part, "nls")))
                    System.IO.File.Copy(file, Path.Combine(nls, Path.GetFileName(file)));
            Scope = Sp.Scope.BeginLifetimeScope(b =>
            {
                b.Register(c => new Nls(nls)).As<INls>().SingleInstance();
                DalveRo.SPO.App.Bootstrap.Wire(b, null);
                DalveRo.SPO.Command.Bootstrap.Wire(b, null);
            });
            // As App.Bootstrap.Resolve does: the editor's application file and the transfer folder.
            var xmlapp = Path.Combine(Sp.AppDir, "xmlapp.xml");
            System.IO.File.WriteAllText(xmlapp, "<Application><Schema><Name>topic</Name></Schema></Application>");
            Scope.Resolve<ImportScheme>(new NamedParameter("xmlappPath", xmlapp), new NamedParameter("importDir", Path.Combine(Sp.AppDir, "transfer")));
            DalveRo.SPO.Command.Bootstrap.Resolve(Scope);

            Session = Sp.Session();
            Sp.Bus.SubscribeOne<EntryFetched>(fEntry = e => Entry = e.EntryId);
            Library = Sp.Ask<WebUpdated>(new FetchEntry(null, Session)).SyncResult.UpdatedChildren.Single(o => o.Name == "Docs");
        }

        /// <summary>The library Docs: a.xml, b.xml and Sub/c.xml.</summary>
        static void Seed(string site)
        {
            Directory.CreateDirectory(Path.Combine(site, "Docs", "Sub"));
            System.IO.File.WriteAllText(Path.Combine(site, "Docs", "a.xml"), "<topic>alpha beta</topic>");
            System.IO.File.WriteAllText(Path.Combine(site, "Docs", "b.xml"), "<topic>gamma</topic>");
            System.IO.File.WriteAllText(Path.Combine(site, "Docs", "Sub", "c.xml"), "<topic>alpha</topic>");
        }

        readonly Action<EntryFetched> fEntry;
        public QueryStandIn Sp { get; }
        public ILifetimeScope Scope { get; }
        public Session Session { get; }
        public string Entry { get; private set; }
        public ICmsObject Library { get; }

        public T Op<T>() => Scope.Resolve<T>();

        /// <summary>The objects in a library or folder, by name, as the object tree fetches them.</summary>
        public IDictionary<string, ICmsObject> Children(ICmsObject container)
        {
            var args = new FetchArgs { ObjectId = container.Id, EntryId = Entry, Forced = true };
            var fetch = container.BaseType == CmsType.Folder ? (object)new FetchFolder("test", args) : new FetchDocumentLibrary("test", args);
            return Sp.Ask<ContainerUpdated>(fetch).SyncResult.UpdatedChildren.ToDictionary(o => o.Name);
        }

        /// <summary>Runs start on the main thread, as a saga does, and waits for the first T it brings.</summary>
        public T Await<T>(Action start) => Sp.Ask<T>(start);

        /// <summary>A context on the site for a user, to set up or read what lands on the server.</summary>
        public ClientContext Ctx(string user = "alice@tenant.example") =>
            new ClientContext(Sp.SiteUrl) { Credentials = new SharePointOnlineCredentials(user, "x".ToSecure()) };

        /// <summary>A file as the server has it now: null when absent.</summary>
        public Microsoft.SharePoint.Client.File File(string path)
        {
            using (var ctx = Ctx())
            {
                var file = ctx.Web.GetFileByServerRelativeUrl("/sites/s/Docs/" + path);
                ctx.Load(file, f => f.Exists);
                ctx.ExecuteQuery();
                return file.Exists ? file : null;
            }
        }

        public string Text(string path) => System.IO.File.ReadAllText(Path.Combine(Sp.SiteDir, "Docs", path));

        public void CheckOut(string path, string user = "alice@tenant.example")
        {
            using (var ctx = Ctx(user))
            {
                ctx.Web.GetFileByServerRelativeUrl("/sites/s/Docs/" + path).CheckOut();
                ctx.ExecuteQuery();
            }
        }

        static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "043_DalveRoSPOCommand"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        public void Dispose()
        {
            Scope.Dispose();
            Sp.Dispose();
        }
    }

    /// <summary>The message an operation answers; the views send the job's command in its place.</summary>
    sealed class Cmd : Message
    {
        public Cmd() : base("test") { }
    }
}
