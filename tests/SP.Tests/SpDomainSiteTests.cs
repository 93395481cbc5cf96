/*
 * Drives the SP site operator against a seeded test site and checks each node command by its
 * effect on the site's files or server values. Browse seeds the given files, logs in and expands
 * the web and the Documents library, so every test starts with the library loaded; tests that
 * target a subfolder expand it themselves before acting. Commands go through site.Command with a
 * target path, an optional SpActionInfo and, for pastes, a destination path, and Succeeded fails
 * the test on any error response. Recycle-bin commands are dispatched straight to the resolved
 * ISiteOperator, and their RecycleBinUpdatedEvent is captured with site.Await.
 */
using System.IO;
using System.Linq;
using DalveRo.Library.Model;
using DalveRo.SP;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using Xunit;

namespace SP.Tests
{
    /// <summary>Browsing and the node commands the site operator routes to the data provider.</summary>
    public class SpDomainSiteTests
    {
        /// <summary>
        /// The order matters: files are seeded before Login, and the web ("") is expanded before
        /// the library, so that the Documents node exists when a command names it.
        /// </summary>
        static SpTestSite Browse(params string[] files)
        {
            var site = new SpTestSite();
            foreach (var file in files) site.Seed(file);
            site.Login();
            site.Expand("");
            site.Expand("Documents");
            return site;
        }

        /// <summary>
        /// The exception text becomes the assertion message, so a failed command reports its cause
        /// and not only that HasError was true.
        /// </summary>
        static void Succeeded(DalveRo.SP.Common.Message.IExecuteNodeActionResponse response) =>
            Assert.False(response.HasError, response.Exception?.ToString());

        /// <summary>What the clipboard paste into Documents/Guides carries.</summary>
        static SpActionInfo Paste(SpTestSite site) =>
            new SpActionInfo { FromLocation = site.ServerUrl("Documents/a.xml"), ToLocation = site.ServerUrl("Documents/Guides") };

        [Fact]
        public void Browse_WalksWebsListsAndFolders()
        {
            using (var site = Browse("Documents/Guides/intro.xml", "Documents/a.xml"))
            {
                // Nested items are only asserted after their folder is expanded, the same way
                // Browse expanded the web and the library.
                site.Expand("Documents/Guides");

                Assert.NotNull(site.Node("Documents/a.xml"));
                Assert.NotNull(site.Node("Documents/Guides/intro.xml"));
            }
        }

        [Fact]
        public void Rename_GivesTheDocumentItsNewName()
        {
            using (var site = Browse("Documents/a.xml"))
            {
                // Only ModifiedName is supplied; the result is checked on the site's files, where
                // the new name must exist and the old one must be gone.
                Succeeded(site.Command(ActionKeys.RenameDoc, "Documents/a.xml", new SpActionInfo { ModifiedName = "b.xml" }));

                Assert.True(File.Exists(site.SiteFile("Documents/b.xml")));
                Assert.False(File.Exists(site.SiteFile("Documents/a.xml")));
            }
        }

        [Fact]
        public void Move_TakesTheDocumentIntoTheFolder()
        {
            using (var site = Browse("Documents/a.xml", "Documents/Guides/keep.xml"))
            {
                // keep.xml is seeded only so the Guides folder exists, and expanding it makes the
                // paste destination a loaded node.
                site.Expand("Documents/Guides");
                // MoveHere and the Copy test's Paste send the same Paste info, so only the action
                // key decides whether the source file is removed or kept.
                Succeeded(site.Command(ActionKey.MoveHere, "Documents/a.xml", Paste(site), "Documents/Guides"));

                Assert.True(File.Exists(site.SiteFile("Documents/Guides/a.xml")));
                Assert.False(File.Exists(site.SiteFile("Documents/a.xml")));
            }
        }

        [Fact]
        public void Copy_LeavesTheOriginalAndAddsTheCopy()
        {
            using (var site = Browse("Documents/a.xml", "Documents/Guides/keep.xml"))
            {
                site.Expand("Documents/Guides");
                Succeeded(site.Command(ActionKey.Paste, "Documents/a.xml", Paste(site), "Documents/Guides"));

                Assert.True(File.Exists(site.SiteFile("Documents/Guides/a.xml")));
                Assert.True(File.Exists(site.SiteFile("Documents/a.xml")));
            }
        }

        [Fact]
        public void NewFolder_IsMadeInTheLibrary()
        {
            using (var site = Browse("Documents/a.xml"))
            {
                // The folder is created on the library node itself, and it shows up as a directory
                // rather than as a file.
                Succeeded(site.Command(ActionKeys.CreateFolder, "Documents", new SpActionInfo { NewName = "Specs" }));

                Assert.True(Directory.Exists(site.SiteFile("Documents/Specs")));
            }
        }

        [Fact]
        public void RenameFolder_GivesAFolderWithAnAmpersandItsNewName()
        {
            using (var site = Browse("Documents/R&D/a.xml"))
            {
                // The & in the folder name has to get through path handling; a.xml turning up
                // under Research shows the contents went with the renamed folder.
                Succeeded(site.Command(ActionKeys.RenameFolder, "Documents/R&D", new SpActionInfo { ModifiedName = "Research" }));

                Assert.True(File.Exists(site.SiteFile("Documents/Research/a.xml")));
                Assert.False(Directory.Exists(site.SiteFile("Documents/R&D")));
            }
        }

        [Fact]
        public void Publish_MakesTheDraftAMajorVersion()
        {
            using (var site = Browse("Documents/a.xml"))
            {
                // The checkout's response is not asserted; only the checkin and publish steps must
                // succeed.
                site.Command(ActionKeys.CheckoutDoc, "Documents/a.xml");
                Succeeded(site.Command(ActionKeys.CheckinDoc, "Documents/a.xml", new SpActionInfo { VersionMode = VersionMode.Minor }));
                Assert.Equal("1.1", site.ServerValue("Documents/a.xml", "_UIVersionString"));

                Succeeded(site.Command(ActionKeys.PublishDoc, "Documents/a.xml", new SpActionInfo { Comment = "release" }));

                Assert.Equal("2.0", site.ServerValue("Documents/a.xml", "_UIVersionString"));
            }
        }

        [Fact]
        public void Delete_SendsTheDocumentToTheRecycleBin_WhereItCanBeRestored()
        {
            using (var site = Browse("Documents/a.xml"))
            {
                Succeeded(site.Command(ActionKeys.DeleteDoc, "Documents/a.xml"));
                Assert.False(File.Exists(site.SiteFile("Documents/a.xml")));

                // The bin contents arrive as an event rather than in the response, so the dispatch
                // runs inside Await, which returns the event it raises.
                var bin = site.Await<RecycleBinUpdatedEvent>(() => site.Resolve<DalveRo.SP.Domain.Site.ISiteOperator>().DispatchCommand(site.Request(ActionKeys.FetchRecycleBin, "")));
                var item = Assert.Single(bin.RecycleBin.Items);
                Assert.Equal("a.xml", item.Name);

                // The restore names the recycled item by its HeadId under the key "item", and
                // FromLocation is the site's server-relative path.
                var restore = site.Request(ActionKeys.RestoreRecycledItems, "", new SpActionInfo
                {
                    FromLocation = "/sites/docs",
                    KeyValues = new[] { new System.Collections.Generic.KeyValuePair<string, object>("item", item.HeadId) }
                });
                bin = site.Await<RecycleBinUpdatedEvent>(() => site.Resolve<DalveRo.SP.Domain.Site.ISiteOperator>().DispatchCommand(restore));

                // A restore that works empties the bin and puts the file back at its old path.
                Assert.Empty(bin.RecycleBin.Items);
                Assert.True(File.Exists(site.SiteFile("Documents/a.xml")));
            }
        }
    }
}
