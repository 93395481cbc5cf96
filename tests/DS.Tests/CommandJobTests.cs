using System.IO;
using System.Linq;
using System.Text;
using DalveRo.DS.Command;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Query;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// 032's write operations as the sagas call them (I*.Process with the packages the menus
    /// build) or as the menus start them, against the stand-in; 033's object depot takes in what
    /// they change.
    /// </summary>
    [Collection(QueryParts.Collection)]
    public class CommandJobTests
    {
        /// <summary>
        /// One document, /Docs/intro.xml with content v1, which the tests below check out, edit,
        /// revert or move.
        /// </summary>
        private static StandIn Seed() => StandIn.Start(r => r.AddDocument("/Docs", "intro.xml", "<topic>v1</topic>"));

        private static string Text(StandIn s, string path) => Encoding.UTF8.GetString(s.Repository.ReadContent(s.Repository.ByPath(path)));

        /// <summary>
        /// Checks out one object and returns its local file. Done waits until the depot has taken
        /// in the checkout, and Single fails if anything other than exactly one document came back.
        /// </summary>
        private static string Checkout(QueryParts parts, string path) =>
            parts.Done<CheckoutDone>(() => parts.Resolve<ICheckout>().Process("t", new[] { new CheckoutPackage(parts.Object(path)) })).Docs.Single().FilePath;

        [Fact]
        public void CheckinStoresTheEditedFileAsANewVersion()
        {
            using (var standIn = Seed())
            using (var parts = new QueryParts(standIn))
            {
                // Login and Browse must come first, because Object looks the path up in the depot,
                // which holds only what has been fetched.
                parts.Login();
                parts.Browse("/Docs");
                var file = Checkout(parts, "/Docs/intro.xml");
                File.WriteAllText(file, "<topic>v2</topic>");

                // A major version from 1.0 gives 2.0. AsCurrent adds the CURRENT label and
                // VersionLabel adds approved, which the Version string below lists in that order.
                var pkg = new CheckinPackage(parts.Object("/Docs/intro.xml"), file) { VersionMode = CmsVersion.Major, VersionLabel = "approved", AsCurrent = true };
                parts.Done<CheckinDone>(() => parts.Resolve<ICheckin>().Process("t", new[] { pkg }));

                Assert.Equal("<topic>v2</topic>", Text(standIn, "/Docs/intro.xml"));
                var current = parts.Object("/Docs/intro.xml");
                Assert.Equal(CmsLock.CheckedIn, current.Lock);
                Assert.Equal("2.0,CURRENT,approved", current.Version);
            }
        }

        [Fact]
        public void CancelCheckoutReleasesTheLockAndKeepsTheVersion()
        {
            using (var standIn = Seed())
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                parts.Browse("/Docs");
                Checkout(parts, "/Docs/intro.xml");

                parts.Done<CancelCheckoutDone>(() => parts.Resolve<IRevert>().Process("t", new[] { new RevertPackage(parts.Object("/Docs/intro.xml")) }));

                // The lock owner is cleared to an empty string, and since nothing was checked in,
                // the version stays 1.0.
                Assert.Equal("", standIn.Repository.ByPath("/Docs/intro.xml").Get("r_lock_owner"));
                Assert.Equal(CmsLock.CheckedIn, parts.Object("/Docs/intro.xml").Lock);
                Assert.Equal("1.0,CURRENT", parts.Object("/Docs/intro.xml").Version);
            }
        }

        [Fact]
        public void CopyAndMoveTakeWhatTheClipboardHolds()
        {
            using (var standIn = StandIn.Start(r => { r.AddDocument("/Docs", "intro.xml", "<topic/>"); r.AddFolder("/Docs/Copies"); r.AddFolder("/Archive"); }))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var doc = parts.Browse("/Docs").Single(o => o.Name == "intro.xml");
                var clipboard = parts.Resolve<IClipboard>();
                // The menu's actions on the selection; App's Router starts 017's Organize saga for
                // each: the clipboard keeps the item, copy and move take it.
                ExecuteAction Action(string action, ICmsObject target, CmsId parent) =>
                    new ExecuteAction { Action = action, Ids = new[] { target.Id }, Current = new[] { true }, ParentId = parent };

                // No completion event is awaited here. What the clipboard holds shows only through
                // the copy below.
                parts.Bus.Publish(Action("AddToClipboard", doc, parts.Object("/Docs").Id));
                parts.Await<CopyHereDone>(() => parts.Bus.Publish(Action("CopyHere", parts.Object("/Docs/Copies"), null)));
                Assert.Equal("<topic/>", Text(standIn, "/Docs/Copies/intro.xml"));

                // The copy left the item on the clipboard, so the move takes the same document,
                // and afterwards the clipboard is empty.
                parts.Await<MoveHereDone>(() => parts.Bus.Publish(Action("MoveHere", parts.Object("/Archive"), null)));
                Assert.NotNull(standIn.Repository.ByPath("/Archive/intro.xml"));
                Assert.Null(standIn.Repository.ByPath("/Docs/intro.xml"));
                Assert.True(clipboard.IsEmpty);
            }
        }

        /// <summary>
        /// Import with IgnoreDuplicates keeps the map and drops the topic it links, in either order.
        /// </summary>
        [Fact]
        public void PathAnalyzerDropsALinkedInputWhateverItsPlace()
        {
            // Each run gets a folder of its own, named with a GUID in N format (32 hex digits),
            // which the finally block removes.
            var dir = Path.Combine(Path.GetTempPath(), "ds-pa-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var topic = Path.Combine(dir, "a.dita");
                var map = Path.Combine(dir, "m.ditamap");
                File.WriteAllText(topic, "<topic/>");
                File.WriteAllText(map, "<map><topicref href=\"a.dita\"/></map>");
                var analyzer = new DalveRo.DS.Common.PathAnalyzer();
                // With href as the reference attribute, the map's topicref links the map to
                // a.dita.
                analyzer.SetRefAttrNames(new[] { "href" });

                Assert.Equal(new[] { map }, analyzer.Consolidate(new[] { map, topic }));
                Assert.Equal(new[] { map }, analyzer.Consolidate(new[] { topic, map }));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
