/*
 * Tests that a login against a seeded test site opens the session and makes the Documents node
 * available, that a login to a site whose folder was deleted fails and still requires login, and
 * how a work package's token reports cancellation.
 */
using System.Linq;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Domain.Session;
using Xunit;

namespace SP.Tests
{
    public class SpDomainSessionTests
    {
        [Fact]
        public void Login_FetchesTheRootWebAndOpensTheSession()
        {
            using (var site = new SpTestSite())
            {
                // A seeded document gives the site a Documents node, which the test then expects
                // after login.
                site.Seed("Documents/a.xml");

                var done = site.Login();

                Assert.Equal(site.Url, done.ConnectionInfo.SiteLocation);
                Assert.False(site.Resolve<ISessionManager>().IsLoginRequired(site.Url));
                Assert.NotNull(site.Node("Documents"));
            }
        }

        [Fact]
        public void Login_ToASiteTheServerDoesNotKnow_Fails()
        {
            using (var site = new SpTestSite())
            {
                site.Seed("Documents/a.xml");
                // Deleting the site's folder recursively leaves the server without the site, so
                // the login must fail.
                System.IO.Directory.Delete(site.SiteDir, true);

                var failed = site.Await<LoginFailedEvent>(() => site.Resolve<ISessionManager>().Login(site.LoginRequest("alice")));

                Assert.NotEmpty(failed.Messages);
                Assert.True(site.Resolve<ISessionManager>().IsLoginRequired(site.Url));
            }
        }

        /// <summary>
        /// The login's work package still answers for its token once the work is cancelled or
        /// finished, as a login still running polls it.
        /// </summary>
        [Fact]
        public void WorkPackage_TellsCancellationAfterCancelAndFinish()
        {
            var work = new DalveRo.Library.Work.UnitOfWork();
            var cancelled = work.Start();
            work.Cancel();
            // A second Start after Cancel yields a new package.
            var finished = work.Start();
            work.Finish();

            // The first token stays cancelled after the later Finish, while Finish leaves the
            // second token uncancelled.
            Assert.True(cancelled.Token.IsCancellationRequested);
            Assert.False(finished.Token.IsCancellationRequested);
        }
    }
}
