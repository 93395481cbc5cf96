/*
 * Runs the write operations, resolved through sp.Op<T>(), against a CommandStandIn site whose
 * library holds a.xml, b.xml and a folder Sub containing c.xml. Every operation is started with a
 * fresh Cmd, its packages and sp.Session. Its outcome arrives as a done event (CheckinDone,
 * RenameDone, ObjectsDeleted and so on), which sp.Await captures and returns. Packages are built
 * from the name-keyed map that sp.Children returns for the library. Results are read back through
 * sp.File for checkout state, version and comment, and through sp.Text for content.
 */
using System.IO;
using System.Linq;
using DalveRo.Kit.Cms;
using DalveRo.SPO.App.Checkin;
using DalveRo.SPO.App.Delete;
using DalveRo.SPO.App.Organize;
using DalveRo.SPO.App.RecycleBin;
using DalveRo.SPO.App.Rename;
using DalveRo.SPO.App.Publish;
using DalveRo.SPO.App.Retract;
using DalveRo.SPO.App.Revert;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Copy;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Move;
using DalveRo.SPO.Domain.RecycleBin;
using DalveRo.SPO.Domain.Rename;
using DalveRo.SPO.Domain.Publish;
using DalveRo.SPO.Domain.Retract;
using DalveRo.SPO.Domain.Revert;
using Microsoft.SharePoint.Client;
using Xunit;

namespace SPO.Tests
{
    /// <summary>The write operations (043) resolved from the wired container, against the stand-in site.</summary>
    public class CommandTests
    {
        /// <summary>
        /// The version label the assertions compare comes from the list item's _UIVersionString
        /// field, for example "1.1" after a minor checkin.
        /// </summary>
        static string Version(Microsoft.SharePoint.Client.File f) => (string)f.ListItemAllFields["_UIVersionString"];

        [Fact]
        public void Checkin_UploadsTheEditAsANewVersion_ThenPublishRetractAndRevertMoveTheVersions()
        {
            using (var sp = new CommandStandIn())
            {
                // Maps each child's name to its library object; the packages below are built from
                // these entries and their ChronicleIds.
                var docs = sp.Children(sp.Library);
                sp.CheckOut("a.xml");
                var edit = Path.Combine(sp.Sp.AppDir, "a.xml");
                System.IO.File.WriteAllText(edit, "<topic>edited</topic>");
                var pkg = new CheckinPackage(docs["a.xml"], edit) { VersionMode = CmsVersionMode.Minor, Comment = "first edit" };

                var done = sp.Await<CheckinDone>(() => sp.Op<ICheckin>().StartProcess(new Cmd(), new[] { pkg }, sp.Session));
                Assert.Empty(done.Errors);
                // ChronicleIds lists only the objects that were checked in, here just a.xml.
                Assert.Equal(new[] { docs["a.xml"].ChronicleId }, done.ChronicleIds);
                var a = sp.File("a.xml");
                Assert.Equal(CheckOutType.None, a.CheckOutType);
                // A minor checkin of the seeded file yields 1.1 and keeps the given comment, and
                // it also clears the checkout.
                Assert.Equal(("1.1", "first edit"), (Version(a), a.CheckInComment));
                Assert.Equal("<topic>edited</topic>", sp.Text("a.xml"));

                // Publishing turns the 1.1 draft into 2.0, and retracting with a null argument
                // brings it back to 1.1.
                sp.Await<PublishDone>(() => sp.Op<IPublish>().StartProcess(new Cmd(), new[] { new PublishPackage(docs["a.xml"]) }, sp.Session, "go"));
                Assert.Equal("2.0", Version(sp.File("a.xml")));
                sp.Await<RetractDone>(() => sp.Op<IRetract>().StartProcess(new Cmd(), new[] { new RetractPackage(docs["a.xml"]) }, sp.Session, null));
                Assert.Equal("1.1", Version(sp.File("a.xml")));

                sp.CheckOut("b.xml");
                // b.xml is overwritten in the site directory while it is checked out; the revert
                // must discard that and leave the checked-in gamma content.
                System.IO.File.WriteAllText(Path.Combine(sp.Sp.SiteDir, "Docs", "b.xml"), "<topic>unsaved</topic>");
                var reverted = sp.Await<RevertDone>(() => sp.Op<IRevert>().StartProcess(new Cmd(), new[] { new RevertPackage(docs["b.xml"], null) }, sp.Session));
                Assert.Equal(new[] { docs["b.xml"].ChronicleId }, reverted.ChronicleIds);
                Assert.Equal(CheckOutType.None, sp.File("b.xml").CheckOutType);
                Assert.Equal("<topic>gamma</topic>", sp.Text("b.xml"));
            }
        }

        [Fact]
        public void Checkin_OfAFileAnotherUserHolds_IsRefusedAndLeavesItToThem()
        {
            using (var sp = new CommandStandIn())
            {
                var docs = sp.Children(sp.Library);
                // a.xml is checked out under another account, so the checkin that follows runs as
                // a different user from the holder.
                sp.CheckOut("a.xml", "bob@tenant.example");
                var edit = Path.Combine(sp.Sp.AppDir, "a.xml");
                System.IO.File.WriteAllText(edit, "<topic>mine</topic>");

                var done = sp.Await<CheckinDone>(() => sp.Op<ICheckin>().StartProcess(new Cmd(), new[] { new CheckinPackage(docs["a.xml"], edit) }, sp.Session));

                // The refusal shows up as errors with no ChronicleIds; the file stays Online
                // checked out and its content is untouched.
                Assert.NotEmpty(done.Errors);
                Assert.Empty(done.ChronicleIds);
                Assert.Equal(CheckOutType.Online, sp.File("a.xml").CheckOutType);
                Assert.Equal("<topic>alpha beta</topic>", sp.Text("a.xml"));
            }
        }

        [Fact]
        public void Rename_AFileAndAFolder_AndANameTakenIsRefused()
        {
            using (var sp = new CommandStandIn())
            {
                var docs = sp.Children(sp.Library);
                // A local helper that runs one rename through IRename and returns its RenameDone,
                // so the three cases below read the same way.
                RenameDone Rename(string name, string to) =>
                    sp.Await<RenameDone>(() => sp.Op<IRename>().StartProcess(new Cmd(), new RenamePackage(docs[name]) { NewName = to }, sp.Session));

                // NewRelUrl is the server-relative path in the same library; the content moves
                // with the name and the old name no longer resolves.
                Assert.Equal("/sites/s/Docs/a2.xml", Rename("a.xml", "a2.xml").NewRelUrl);
                Assert.Equal("<topic>alpha beta</topic>", sp.Text("a2.xml"));
                Assert.Null(sp.File("a.xml"));
                Assert.Equal(CheckOutType.None, sp.File("a2.xml").CheckOutType);

                // A folder rename sets IsFolder, and its child c.xml becomes reachable under the
                // new folder path.
                var folder = Rename("Sub", "Sub2");
                Assert.True(folder.IsFolder);
                Assert.Equal("/sites/s/Docs/Sub2", folder.NewRelUrl);
                Assert.Equal("<topic>alpha</topic>", sp.Text("Sub2/c.xml"));

                // a2.xml is already taken, so the rename reports errors and both the existing
                // target and b.xml are left as they were.
                var clash = Rename("b.xml", "a2.xml");
                Assert.NotEmpty(clash.Errors);
                Assert.Equal("<topic>alpha beta</topic>", sp.Text("a2.xml"));
                Assert.NotNull(sp.File("b.xml"));
            }
        }

        [Fact]
        public void Rename_OntoATakenName_LeavesTheFileCheckedIn()
        {
            using (var sp = new CommandStandIn())
            {
                var docs = sp.Children(sp.Library);

                var clash = sp.Await<RenameDone>(() => sp.Op<IRename>().StartProcess(new Cmd(), new RenamePackage(docs["b.xml"]) { NewName = "a.xml" }, sp.Session));

                Assert.NotEmpty(clash.Errors);
                // Even when the rename is refused, b.xml is left without a checkout.
                Assert.Equal(CheckOutType.None, sp.File("b.xml").CheckOutType);
            }
        }

        [Fact]
        public void Delete_RecyclesAFileThatTheBinRestores_AndDeletesAFolderForGood()
        {
            using (var sp = new CommandStandIn())
            {
                var docs = sp.Children(sp.Library);
                // The flag picks the outcome: b.xml (true) ends up in the recycle bin, while Sub
                // (false) is removed without going there.
                var pkgs = new[] { new DeletePackage(docs["b.xml"], true), new DeletePackage(docs["Sub"], false) };
                // The library's Id is passed as the container of the deleted objects.
                var deleted = sp.Await<ObjectsDeleted>(() => sp.Op<IDelete>().StartProcess(new Cmd(), pkgs, sp.Session, sp.Library.Id));
                // The names are sorted before comparing, so the test does not depend on the order
                // in which the deletes are reported.
                Assert.Equal(new[] { "b.xml", "Sub" }, deleted.Objects.Select(o => o.Name).OrderBy(n => n));
                Assert.Null(sp.File("b.xml"));
                Assert.False(Directory.Exists(Path.Combine(sp.Sp.SiteDir, "Docs", "Sub")));

                var bin = sp.Op<IRecycleBin>();
                var items = sp.Await<RecycleBinFetched>(() => bin.Fetch(new Cmd(), sp.Session)).Items.ToArray();
                Assert.Equal("b.xml", items.Single().Name);
                // ContainerPath is the server-relative library path the item was deleted from,
                // which is where the restore puts it back.
                Assert.Equal("/sites/s/Docs", items.Single().ContainerPath);

                // Restore answers with a fresh RecycleBinFetched, whose empty Items show that the
                // item left the bin.
                var after = sp.Await<RecycleBinFetched>(() => bin.Restore(new Cmd(), items, sp.Session));
                Assert.Empty(after.Items);
                Assert.Equal("<topic>gamma</topic>", sp.Text("b.xml"));
            }
        }

        [Fact]
        public void CopyAndMove_IntoAFolder_AndACopyOntoATakenNameGetsAStampedName()
        {
            using (var sp = new CommandStandIn())
            {
                var docs = sp.Children(sp.Library);
                var sub = docs["Sub"];
                // Each call copies a.xml into Sub with default CopyInput, so a second call copies
                // onto a name that is already taken.
                CopyDone Copy() => sp.Await<CopyDone>(() =>
                    sp.Op<ICopy>().StartProcess(new Cmd(), new[] { new CopyPackage(docs["a.xml"], sub) }, sp.Session, new CopyInput()));

                Assert.Empty(Copy().Errors);
                Assert.Equal("<topic>alpha beta</topic>", sp.Text("Sub/a.xml"));
                // The second copy keeps the first one and gets a stamped name starting with a_@_,
                // so Sub then holds two a*.xml files; the original a.xml stays in place.
                Copy();
                var copies = Directory.GetFiles(Path.Combine(sp.Sp.SiteDir, "Docs", "Sub"), "a*.xml").Select(Path.GetFileName).ToArray();
                Assert.Equal(2, copies.Length);
                Assert.Contains(copies, n => n.StartsWith("a_@_"));
                Assert.NotNull(sp.File("a.xml"));

                var moved = sp.Await<MoveDone>(() =>
                    sp.Op<IMove>().StartProcess(new Cmd(), new[] { new MovePackage(docs["b.xml"], sub) }, sp.Session, new MoveInput()));
                Assert.Empty(moved.Errors);
                // RebaseMap pairs each moved object with its new server-relative path; b.xml
                // leaves the library root and its content now sits in Sub.
                Assert.Equal("/sites/s/Docs/Sub/b.xml", moved.RebaseMap.Single().Value);
                Assert.Null(sp.File("b.xml"));
                Assert.Equal("<topic>gamma</topic>", sp.Text("Sub/b.xml"));
            }
        }
    }
}
