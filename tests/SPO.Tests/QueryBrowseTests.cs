using System.IO;
using System.Linq;
using DalveRo.Kit.Cms;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.Query.Depot;
using Microsoft.SharePoint.Client;
using Xunit;

namespace SPO.Tests
{
    /// <summary>Connect to a site and browse it: web, library, folder and file fetches (047 over 054).</summary>
    public class QueryBrowseTests
    {
        /// <summary>
        /// Internal so the other test classes can seed the same library. Sub/a.xml has the same
        /// name as Docs/a.xml, so the folder fetch has to return only the folder's own file.
        /// </summary>
        internal static void Seed(string site)
        {
            Directory.CreateDirectory(Path.Combine(site, "Docs", "Sub"));
            System.IO.File.WriteAllText(Path.Combine(site, "Docs", "a.xml"), "<topic>alpha beta</topic>");
            System.IO.File.WriteAllText(Path.Combine(site, "Docs", "b.xml"), "<topic>gamma</topic>");
            System.IO.File.WriteAllText(Path.Combine(site, "Docs", "Sub", "a.xml"), "<topic>alpha two</topic>");
        }

        [Fact]
        public void FetchEntry_ThenLibraryFolderAndFile_BringTheSiteIntoTheWorkSet()
        {
            using (var sp = new QueryStandIn(Seed))
            {
                var session = sp.Session();
                var web = Browsed.Web(sp, session);
                // web.Entry was set by the EntryFetched subscription in Browsed.Web; lib is the
                // Docs list object taken from the web's children.
                var (entry, lib) = (web.Entry, web.Library);
                Assert.Equal("alice", session.User.Title);

                // Paths kept for the site and for its library name the web and the list they are.
                var (sitePath, libPath) = (new CmsPath(entry.Container, sp.SiteUrl), new CmsPath(lib, sp.SiteUrl));
                using (var ctx = new ClientContext(sp.SiteUrl) { Credentials = new SharePointOnlineCredentials("alice@tenant.example", "x".ToSecure()) })
                {
                    // The list is looked up by its title Docs, the same name the library object
                    // carries.
                    var list = ctx.Web.Lists.GetByTitle("Docs");
                    ctx.Load(ctx.Web);
                    ctx.Load(list);
                    ctx.ExecuteQuery();
                    // The site path has to carry the real web id and the web-relative URL
                    // /sites/s, which matches the session's SiteRelativeUrl.
                    Assert.Equal((ctx.Web.Id.ToString(), "/sites/s"), (sitePath.WebId, sitePath.WebRelativeUrl));
                    Assert.Equal(list.Id.ToString(), libPath.ListId);
                }

                // Unlike CommandStandIn.Children, no Forced flag is set; the entry id ties the
                // fetch to the session.
                var docs = sp.Ask<ContainerUpdated>(new FetchDocumentLibrary("test", new FetchArgs { ObjectId = lib.Id, EntryId = entry.EntryId }));
                // Sorted before comparing, because the test does not rely on the order of the
                // reply.
                Assert.Equal(new[] { "a.xml", "b.xml", "Sub" }, docs.SyncResult.UpdatedChildren.Select(o => o.Name).OrderBy(n => n));
                var sub = docs.SyncResult.UpdatedChildren.Single(o => o.Name == "Sub");

                // The folder is fetched by the id it got in the library reply, under the same
                // entry.
                var inSub = sp.Ask<ContainerUpdated>(new FetchFolder("test", new FetchArgs { ObjectId = sub.Id, EntryId = entry.EntryId }));
                Assert.Equal("a.xml", inSub.SyncResult.UpdatedChildren.Single().Name);

                // Another user checks a.xml out; fetching the file again shows it locked by another.
                var a = docs.SyncResult.UpdatedChildren.Single(o => o.Name == "a.xml");
                using (var bob = new ClientContext(sp.SiteUrl) { Credentials = new SharePointOnlineCredentials("bob@tenant.example", "x".ToSecure()) })
                {
                    bob.Web.GetFileByServerRelativeUrl(a.ServerRelativeUrl).CheckOut();
                    bob.ExecuteQuery();
                }
                // A file fetch also needs the server-relative URL. Its reply is an ObjectsUpdated,
                // and FindUpdated picks the file out by id.
                var file = sp.Ask<ObjectsUpdated>(new FetchFile("test", new FetchArgs { ObjectId = a.Id, EntryId = entry.EntryId, ServerRelativeUrl = a.ServerRelativeUrl }));
                var fetched = file.SyncResult.FindUpdated(a.Id);
                Assert.Equal("a.xml", fetched.Name);
                Assert.Equal(CmsLock.OtLock, fetched.Lock);
            }
        }
    }

    public class QueryTemplateTests
    {
        [Fact]
        public void CreateTemplates_MakesATemplateOfEachDocumentPicked()
        {
            using (var sp = new QueryStandIn(QueryBrowseTests.Seed))
            {
                var docs = Browsed.Docs(sp, sp.Session());

                // a document, a folder, and an id the depot no longer holds
                var ids = new[] { docs["a.xml"].Id, docs["Sub"].Id, new DalveRo.SPO.Domain.Cms.CmsId("gone") };
                var created = sp.Ask<DalveRo.SPO.Domain.Template.TemplatesCreated>(
                    new DalveRo.SPO.Domain.Template.CreateTemplates("test", new DalveRo.SPO.Domain.Cms.CmsSite(sp.SiteUrl), ids));

                // Of the three ids only the document gives a template; the folder and the unknown
                // id add none.
                Assert.Equal("a.xml", created.Templates.Single().Name);
            }
        }
    }

    /// <summary>What a browse brings: the entry, its library's items and the folder's.</summary>
    sealed class Browsed
    {
        /// <summary>
        /// Filled from the EntryFetched message, not from the WebUpdated reply.
        /// </summary>
        public EntryFetched Entry;
        public DalveRo.SPO.Domain.Cms.ICmsObject Library;
        public DalveRo.SPO.Domain.Cms.ICmsObject[] Items;

        /// <summary>
        /// Only works after Docs, because Web leaves Items null. Single throws when the name is
        /// missing or appears twice.
        /// </summary>
        public DalveRo.SPO.Domain.Cms.ICmsObject this[string name] => Items.Single(o => o.Name == name);

        /// <summary>Connects as the browser does: the site becomes an entry, with its library "Docs".</summary>
        public static Browsed Web(QueryStandIn sp, DalveRo.SPO.Domain.Connect.Session session)
        {
            var b = new Browsed();
            // Subscribed before the fetch is published, so the EntryFetched it brings is not
            // missed.
            sp.Bus.SubscribeOne<EntryFetched>(e => b.Entry = e);
            var web = sp.Ask<WebUpdated>(new FetchEntry(null, session));
            b.Library = web.SyncResult.UpdatedChildren.Single(o => o.Name == "Docs");
            return b;
        }

        /// <summary>Connects and opens the library "Docs".</summary>
        public static Browsed Docs(QueryStandIn sp, DalveRo.SPO.Domain.Connect.Session session)
        {
            var b = Web(sp, session);
            // Reads b.Entry, so it depends on EntryFetched having arrived by the time Web returns.
            var docs = sp.Ask<ContainerUpdated>(new FetchDocumentLibrary("test", new FetchArgs { ObjectId = b.Library.Id, EntryId = b.Entry.EntryId }));
            b.Items = docs.SyncResult.UpdatedChildren.ToArray();
            return b;
        }
    }

    static class TestText
    {
        public static System.Security.SecureString ToSecure(this string s)
        {
            var secure = new System.Security.SecureString();
            // The string is copied character by character; an empty string gives an empty
            // SecureString.
            foreach (var c in s) secure.AppendChar(c);
            return secure;
        }
    }
}
