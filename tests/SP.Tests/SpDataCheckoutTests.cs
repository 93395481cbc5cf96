/*
 * Exercises the document lifecycle against SpTestSite: check out, check in with or without keeping
 * the lock, undo, and a plain fetch. Each test opens a site seeded with one document holding
 * "<topic>v1</topic>" and already logged in. It then checks the server's lock holder, the server's
 * file and the edit or view cache. Resource addresses the document by URL, while Command goes
 * through the site tree and needs its nodes expanded first.
 */
using System.IO;
using System.Linq;
using DalveRo.Library.Model;
using DalveRo.SP;
using DalveRo.SP.Common.Model;
using Xunit;

namespace SP.Tests
{
    /// <summary>Check out, check in, undo and fetch of a document the editor names by URL.</summary>
    public class SpDataCheckoutTests
    {
        /// <summary>
        /// The caller owns the returned site and must dispose it.
        /// </summary>
        static SpTestSite Open()
        {
            var site = new SpTestSite();
            site.Seed("Documents/a.xml", "<topic>v1</topic>");
            site.Login();
            return site;
        }

        [Fact]
        public void CheckoutContent_LocksTheFileAndPutsItInTheEditCache()
        {
            using (var site = Open())
            {
                var response = site.Resource(ActionKeys.CheckoutContent, "Documents/a.xml");

                Assert.False(response.HasError, response.Exception?.ToString());
                // Checkout locks the file to the account the test site logs in with, and copies
                // the server content into the edit cache.
                Assert.Equal(@"CONTOSO\alice", site.CheckedOutTo("Documents/a.xml"));
                Assert.Equal("<topic>v1</topic>", File.ReadAllText(site.CachedFile(OpenMode.Edit)));
            }
        }

        [Fact]
        public void Checkin_UploadsTheEditCopyAndDropsIt()
        {
            using (var site = Open())
            {
                site.Resource(ActionKeys.CheckoutContent, "Documents/a.xml");
                // The edit copy is changed on disk before check-in uploads it.
                File.WriteAllText(site.CachedFile(OpenMode.Edit), "<topic>v2</topic>");

                // Check-in passes a comment and asks for a major version.
                var response = site.Resource(ActionKeys.CheckinDoc, "Documents/a.xml", new SpActionInfo { Comment = "edited", VersionMode = VersionMode.Major });

                Assert.False(response.HasError, response.Exception?.ToString());
                Assert.Null(site.CheckedOutTo("Documents/a.xml"));
                Assert.Equal("<topic>v2</topic>", File.ReadAllText(site.SiteFile("Documents/a.xml")));
                // A successful check-in releases the lock and removes the copy from the edit
                // cache.
                Assert.Empty(site.Cached(OpenMode.Edit));
            }
        }

        [Fact]
        public void CheckinKeepingTheLock_FromTheTree_UploadsTheEditCopyAndChecksTheFileOutAgain()
        {
            using (var site = Open())
            {
                // The tree has to be loaded down to the library before Command can find the
                // document node.
                site.Expand("");
                site.Expand("Documents");
                site.Command(ActionKeys.CheckoutContent, "Documents/a.xml");
                File.WriteAllText(site.CachedFile(OpenMode.Edit), "<topic>v2</topic>");

                var response = site.Command(ActionKeys.CheckinDoc, "Documents/a.xml",
                    new SpActionInfo { Comment = "edited", VersionMode = VersionMode.Major, RetainLockRequested = true });

                Assert.False(response.HasError, response.Exception?.ToString());
                Assert.Equal("<topic>v2</topic>", File.ReadAllText(site.SiteFile("Documents/a.xml")));
                // With RetainLockRequested the upload still happens, and the file ends up checked
                // out to the same account again.
                Assert.Equal(@"CONTOSO\alice", site.CheckedOutTo("Documents/a.xml"));
            }
        }

        [Fact]
        public void UndoCheckout_UnlocksTheFileAndDropsTheEditCopy()
        {
            using (var site = Open())
            {
                site.Resource(ActionKeys.CheckoutContent, "Documents/a.xml");

                // Undo releases the lock and drops the edit copy; the server file is left as it
                // was.
                var response = site.Resource(ActionKeys.CancelCheckoutDoc, "Documents/a.xml");

                Assert.False(response.HasError, response.Exception?.ToString());
                Assert.Null(site.CheckedOutTo("Documents/a.xml"));
                Assert.Empty(site.Cached(OpenMode.Edit));
            }
        }

        [Fact]
        public void Fetch_PutsAReadCopyInTheViewCacheWithoutLocking()
        {
            using (var site = Open())
            {
                var response = site.Resource(ActionKeys.FetchContent, "Documents/a.xml");

                Assert.False(response.HasError, response.Exception?.ToString());
                Assert.Null(site.CheckedOutTo("Documents/a.xml"));
                // A fetch copies the current server content into the view cache and leaves the
                // file unlocked.
                Assert.Equal("<topic>v1</topic>", File.ReadAllText(site.CachedFile(OpenMode.View)));
            }
        }
    }
}
