/*
 * Checks what the connector service reports for a document URL: the account holding its check-out,
 * or its server id. It also checks that checking in a document another user holds fails and leaves
 * both the lock and the stored content as they were. Each test builds its own SpTestSite, seeds
 * files, logs in and checks a file out under a second account before it asks.
 */
using System.IO;
using DalveRo.SP;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data;
using Xunit;

namespace SP.Tests
{
    /// <summary>What the editor asks about a document by URL: who holds it and its id; and what a lock refuses.</summary>
    public class SpDataLockTests
    {
        [Fact]
        public void LockStatusAndId_NameTheHolderAndTheDocument()
        {
            using (var site = new SpTestSite())
            {
                site.Seed("Documents/a.xml");
                site.Seed("Documents/b.xml");
                site.Login();
                // The second account checks a.xml out, so the lock query has a holder to report,
                // while b.xml stays free for the empty-answer cases below.
                site.CheckOutAs("bob", "Documents/a.xml");
                var service = site.Resolve<ISpConnectorService>();

                Assert.Equal(@"CONTOSO\bob", service.QueryLockingAccount(new SpLocator(site.Url + "/Documents/a.xml")));
                // A document nobody holds answers an empty string, not null, since Assert.Equal
                // would fail on null here.
                Assert.Equal(string.Empty, service.QueryLockingAccount(new SpLocator(site.Url + "/Documents/b.xml")));
                Assert.Equal(site.ServerUrl("Documents/b.xml"), service.QueryResourceId(new SpLocator(site.Url + "/Documents/b.xml")));
                // A URL with no file behind it also yields an empty id instead of throwing.
                Assert.Equal(string.Empty, service.QueryResourceId(new SpLocator(site.Url + "/Documents/none.xml")));
            }
        }

        [Fact]
        public void Checkin_OfAFileAnotherUserHolds_IsRefused()
        {
            using (var site = new SpTestSite())
            {
                site.Seed("Documents/a.xml", "<topic>v1</topic>");
                site.Login();
                site.CheckOutAs("bob", "Documents/a.xml");

                // The check-in runs as the logged-in user against a file the second account holds.
                var response = site.Resource(ActionKeys.CheckinDoc, "Documents/a.xml", new SpActionInfo { VersionMode = VersionMode.Major });

                Assert.True(response.HasError);
                Assert.Equal(@"CONTOSO\bob", site.CheckedOutTo("Documents/a.xml"));
                // Comparing the text on disk shows the refused check-in wrote nothing to the
                // stored file.
                Assert.Equal("<topic>v1</topic>", File.ReadAllText(site.SiteFile("Documents/a.xml")));
            }
        }
    }
}
