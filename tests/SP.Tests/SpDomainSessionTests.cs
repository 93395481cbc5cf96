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
                site.Seed("Documents/a.xml");

                var done = site.Login();

                // The connection is expected to name the site it logged in to.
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
                // Removing the site folder is what makes the server not know the site.
                System.IO.Directory.Delete(site.SiteDir, true);

                var failed = site.Await<LoginFailedEvent>(() => site.Resolve<ISessionManager>().Login(site.LoginRequest("alice")));

                Assert.NotEmpty(failed.Messages);
                // A failed login leaves the site still needing a login.
                Assert.True(site.Resolve<ISessionManager>().IsLoginRequired(site.Url));
            }
        }
    }
}
