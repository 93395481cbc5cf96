using System.IO;
using System.Linq;
using Autofac;
using DalveRo.SPO.App.Fetch;
using DalveRo.SPO.Domain.Author;
using DalveRo.SPO.Domain.Fetch;
using Xunit;

namespace SPO.Tests
{
    /// <summary>View a file: its content lands in the view cache (DocCache), which then answers Runner's CheckFileSiteOrigin.</summary>
    public class QueryContentTests
    {
        [Fact]
        public void ViewFiles_CacheTheirContentUnderDistinctNames_AndTheCacheKnowsTheirSite()
        {
            using (var sp = new QueryStandIn(QueryBrowseTests.Seed))
            {
                var session = sp.Session();
                var docs = Browsed.Docs(sp, session);
                // Fetching the Sub folder by its id within the same entry yields its children;
                // Single fails the test unless Sub holds exactly one, the a.xml that shares its
                // name with the root file.
                var sub = sp.Ask<ContainerUpdated>(new FetchFolder("test", new FetchArgs { ObjectId = docs["Sub"].Id, EntryId = docs.Entry.EntryId }));
                var a = docs["a.xml"];
                var subA = sub.SyncResult.UpdatedChildren.Single();
                var fetch = sp.Scope.Resolve<IFetch>();

                // Each package carries the object's current VStamp, and the fetch is started
                // inside the Ask delegate so that Ask can wait for the FetchDone that follows.
                var done = sp.Ask<FetchDone>(() => { var pkgs = new[] { a, subA }.Select(o => new FetchFilePackage(o, null, null, o.Id.VStamp)).ToArray(); fetch.StartFetch(new FetchFiles(null, pkgs, session), pkgs, session); });

                // A null Errors list counts as no errors.
                Assert.Empty(done.Errors ?? new System.Exception[0]);
                // The order of the returned ChronicleIds is not asserted, so both sides are sorted
                // before comparing.
                Assert.Equal(new[] { a.ChronicleId, subA.ChronicleId }.OrderBy(x => x), done.ChronicleIds.OrderBy(x => x));
                // Both are named a.xml: the cache keeps them apart, each with its own content.
                var paths = new[] { a, subA }.Select(o => _ViewPath(sp, o.ChronicleId)).ToArray();
                Assert.NotEqual(paths[0], paths[1]);
                Assert.Equal("<topic>alpha beta</topic>", File.ReadAllText(paths[0]));
                Assert.Equal("<topic>alpha two</topic>", File.ReadAllText(paths[1]));

                var check = new CheckFileSiteOrigin(sp.SiteUrl, a.ChronicleId);
                var elsewhere = new CheckFileSiteOrigin("https://other.example/sites/s", a.ChronicleId);
                // Publish returns the bus, so both checks go out in one chained call on the main
                // thread, and the handler writes FromSite onto each message.
                sp.OnMain(() => sp.Bus.Publish(check).Publish(elsewhere));
                Assert.True(check.FromSite);
                Assert.False(elsewhere.FromSite);
            }
        }

        [Fact]
        public void FetchAndValidateByUrl_OfAFileWhoseNameHasASpace_FindIt()
        {
            using (var sp = new QueryStandIn(site => { QueryBrowseTests.Seed(site); File.WriteAllText(Path.Combine(site, "Docs", "a b.xml"), "<topic>spaced</topic>"); }))
            {
                var session = sp.Session();
                var ab = Browsed.Docs(sp, session)["a b.xml"];
                var fetch = sp.Scope.Resolve<IFetch>();
                // The space stays unencoded in the URL, so the lookup has to match it against the
                // stored name as written.
                var url = sp.SiteUrl + "/Docs/a b.xml";

                var done = sp.Ask<FetchDone>(() => fetch.StartFetch(new FetchFileByUrl("test", url, null), url, session));

                Assert.Empty(done.Errors ?? new System.Exception[0]);
                Assert.Equal(ab.ChronicleId, done.ChronicleId);
                // Validating by the same URL must resolve to the same chronicle id that the fetch
                // did.
                var status = sp.Ask<FetchStatusDone>(() => fetch.StartValidate(new FetchStatusByUrl("test", url, null), url, session));
                Assert.Equal(ab.ChronicleId, status.ChronicleId);
            }
        }

        /// <summary>
        /// Publishes a FindFilePath request on the main thread and returns the ViewingPath that its
        /// handler writes into the request.
        /// </summary>
        static string _ViewPath(QueryStandIn sp, string chronicleId)
        {
            var find = new DalveRo.SPO.Domain.Connector.FindFilePath { ChronicleId = chronicleId };
            sp.OnMain(() => sp.Bus.Publish(find));
            return find.ViewingPath;
        }
    }
}
