using System.IO;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.WorkSet;
using Xunit;

namespace SPO.Tests
{
    /// <summary>Work sets (WorkSetProvider): entries saved to a file of the user's come back, with their sessions, in the next run.</summary>
    public class QueryWorkSetTests
    {
        [Fact]
        public void SaveWorkSetAs_ThenOpenWorkSetInANewRun_LoadsTheEntryWithItsSession()
        {
            using (var tmp = new TempDir())
            {
                var file = tmp.File("mine.json");
                using (var sp = new QueryStandIn(QueryBrowseTests.Seed))
                {
                    var docs = Browsed.Web(sp, sp.Session());
                    // Both messages are published in order on the main thread, so the set exists
                    // before it is saved to the file.
                    sp.OnMain(() => sp.Bus
                        .Publish(new SaveWorkSet(null, "workset_1", new[] { docs.Entry.EntryId }))
                        .Publish(new SaveWorkSetAs(null, "workset_1", file)));
                }
                Assert.True(File.Exists(file));

                using (var next = new QueryStandIn(QueryBrowseTests.Seed))
                {
                    // Publishes the open on the main thread and waits up to 20 s for the first
                    // EntryLoaded.
                    var loaded = next.Ask<EntryLoaded>(new OpenWorkSet(null, "workset_1", file));

                    Assert.Equal("workset_1", loaded.WorkSetId);
                    Assert.Equal("site", loaded.Container.Name);
                    Assert.Equal("/sites/s", loaded.Container.ServerRelativeUrl);
                    Assert.Equal("alice@tenant.example", loaded.Session.UserName);
                    Assert.EndsWith("/sites/s", loaded.Session.WebUrl);
                    // The session's user and web come back from the file, but it is not connected.
                    Assert.False(loaded.Session.IsConnected);
                }
            }
        }
    }
}
