using System.IO;
using System.Linq;
using DalveRo.DS.Command;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Query.Cache;
using DalveRo.DS.Query.Fetch;
using DalveRo.DS.Query.Repository;
using DalveRo.DS.Query.Search;
using DalveRo.Kit.Events;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// 033's read jobs as the panes and sagas drive them (queries on the bus, the providers the
    /// container wires), against the stand-in.
    /// </summary>
    [Collection(QueryParts.Collection)]
    public class QueryJobTests
    {
        [Fact]
        public void AVirtualDocumentListsItsChildrenInTheirOrder()
        {
            // z.xml is added and linked before a.xml, so a name-sorted listing would give a, z;
            // the assertion below expects z, a, the order the children were linked in.
            using (var standIn = StandIn.Start(r =>
            {
                r.AddDocument("/Docs", "book.xml", "<map/>");
                r.AddDocument("/Docs", "z.xml", "<topic/>");
                r.AddDocument("/Docs", "a.xml", "<topic/>");
                r.AddVdmChild("/Docs/book.xml", "/Docs/z.xml");
                r.AddVdmChild("/Docs/book.xml", "/Docs/a.xml");
            }))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var book = parts.Browse("/Docs").Single(o => o.Name == "book.xml");
                Assert.True(book.IsVdm());

                // Await runs the publish and returns the VdmUpdated event it leads to, whose
                // children are then checked.
                var updated = parts.Await<VdmUpdated>(() => parts.Bus.Publish(new FetchVdm { VdmId = book.Id, IsCurrent = true, Trigger = "v" }));

                Assert.Equal(new[] { "z.xml", "a.xml" }, updated.SyncResult.UpdatedChildren.Select(o => o.Name));
            }
        }

        [Fact]
        public void ASavedSearchIsListedAndRunsItsStoredQuery()
        {
            // The stored query is a full-text search for "welcome" over dm_document, and only
            // intro.xml contains that word, so other.xml must not come back.
            var welcome = new ExpressionSet();
            welcome.AddExpression(new FullTextExpression("welcome"));
            using (var standIn = StandIn.Start(r =>
            {
                r.AddDocument("/Docs", "intro.xml", "<topic>welcome aboard</topic>");
                r.AddDocument("/Docs", "other.xml", "<topic>goodbye</topic>");
                r.AddSavedSearch("/Home", "welcomes", new SavedQuery { RichQuery = new RichQuery(new StructuredQuery { ObjectType = "dm_document", RootExpressionSet = welcome }) });
            }))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                // The select dialog's search page asks for the list and runs the chosen one.
                var saved = parts.Await<SavedSearchesReady>(() => parts.Bus.Publish(new FetchSearches())).Searches.Single();
                Assert.Equal("welcomes", saved.Name);

                // The saved search is run through ISearch, not published on the bus; the
                // QueryExecuted event it leads to carries the objects found.
                var done = parts.Await<QueryExecuted>(() => parts.Resolve<ISearch>().Execute(saved, default));

                Assert.Equal(new[] { "intro.xml" }, done.Objects.Select(o => o.Name));
            }
        }

        [Fact]
        public void FetchOfAnOlderVersionBringsTheCurrentOne()
        {
            // AddVersion gives intro.xml a second version, so its chronicle holds one version that
            // is not current.
            using (var standIn = StandIn.Start(r =>
            {
                r.AddDocument("/Docs", "intro.xml", "<topic>v1</topic>");
                r.AddVersion("/Docs/intro.xml", "<topic>v2</topic>");
            }))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var first = standIn.Repository.Versions(standIn.Repository.ByPath("/Docs/intro.xml").Get("i_chronicle_id")).First(v => !standIn.Repository.IsCurrent(v));

                var done = parts.Await<FetchDone>(() => parts.Resolve<IFetch>().Process("f", new[] { new FetchPackage(first.Id) }));

                Assert.Equal(standIn.Repository.ByPath("/Docs/intro.xml").Id, done.ObjectId);
                // Asking for the older version yields the current one: the expected label is 1.1
                // marked CURRENT, and the empty lock owner shows it is not checked out.
                Assert.Equal("1.1,CURRENT", done.Object.Version);
                Assert.Equal("", done.LockOwner);
            }
        }

        [Fact]
        public void PropertiesAreReadAndTheChangedOnesWrittenBack()
        {
            using (var standIn = StandIn.Start(r => r.AddDocument("/Docs", "intro.xml", "<topic/>")))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var doc = parts.Browse("/Docs").Single();

                var ready = parts.Await<PropertiesReady>(() => parts.Resolve<IRepositoryProvider>().FetchProperties(doc.Id.ObjectId, true));
                // The fetched items include object_name, which must match the document's name.
                Assert.Equal("intro.xml", ready.Items.Single(i => i.Name == "object_name").Value);

                var pkg = new PropertiesPackage { Object = doc };
                pkg.Collect(new DalveRo.Kit.Models.KeyObject("title", "Introduction"));
                // Only the title is collected into the package, so that is the one property
                // written back; Done waits for PropertiesUpdateDone.
                parts.Done<PropertiesUpdateDone>(() => parts.Resolve<DalveRo.DS.Command.IProperty>().Process("p", pkg));

                // Both the repository and the parts' cached copy of the object must show the new
                // title.
                Assert.Equal("Introduction", standIn.Repository.ByPath("/Docs/intro.xml").Get("title"));
                Assert.Equal("Introduction", parts.Object("/Docs/intro.xml").Data["title"]);
            }
        }

        [Fact]
        public void MyFilesAreTheFilesCheckedOutFromThisRepository()
        {
            // A fresh temp path keeps runs apart; both QueryParts share it, so the second sees
            // what the first noted.
            var cache = Path.Combine(Path.GetTempPath(), "ds-tests-" + System.Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                // A check-out from another repository, noted in the same cache file.
                using (var other = StandIn.Start(r => { r.AddDocument("/Docs", "a.xml", "<a/>"); r.AddDocument("/Docs", "elsewhere.xml", "<b/>"); }, "other"))
                using (var parts = new QueryParts(other, cacheFile: cache))
                {
                    parts.Login();
                    parts.Browse("/Docs");
                    // This check-out from the repository named "other" is noted in the shared
                    // cache file, and the later query must leave it out.
                    parts.Done<CheckoutDone>(() => parts.Resolve<ICheckout>().Process("t", new[] { new CheckoutPackage(parts.Object("/Docs/elsewhere.xml")) }));
                }
                using (var standIn = StandIn.Start(r => r.AddDocument("/Docs", "intro.xml", "<topic/>")))
                using (var parts = new QueryParts(standIn, cacheFile: cache))
                {
                    parts.Login();
                    parts.Browse("/Docs");
                    var file = parts.Done<CheckoutDone>(() => parts.Resolve<ICheckout>().Process("t", new[] { new CheckoutPackage(parts.Object("/Docs/intro.xml")) })).Docs.Single().FilePath;

                    var query = new FindMyFiles();
                    parts.Bus.Publish(query);
                    // The items are read right after Publish with no wait, so FindMyFiles is
                    // filled during Publish; Single fails if elsewhere.xml from the other
                    // repository were listed.
                    var item = query.Items.Single();
                    Assert.Equal("intro.xml", item.Name);
                    Assert.Equal(file, item.FilePath);

                    // Checked in, it is no longer a working file.
                    parts.Done<CheckinDone>(() => parts.Resolve<ICheckin>().Process("t", new[] { new CheckinPackage(parts.Object("/Docs/intro.xml"), file) }));
                    // A new FindMyFiles is published because the first one already holds the
                    // earlier items.
                    parts.Bus.Publish(query = new FindMyFiles());
                    Assert.Empty(query.Items);
                }
            }
            finally
            {
                // Deleted in finally so the temp file goes even when an assertion fails.
                File.Delete(cache);
            }
        }
    }
}
