/*
 * Provides canned login-request events that pair a site address with either domain-style
 * credentials or form-authentication credentials. Only LoginEvent is public. It returns the second
 * variant, and the other variants are private. Each read builds a new event object. Variants
 * ending in S repeat their base variant over https.
 */
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common
{
    public static class TestData
    {
        #region Properties

        /// <summary>
        /// Changing which private property this returns switches the scenario every caller gets.
        /// </summary>
        public static LoginRequestedEvent LoginEvent { get { return LoginRequestedEvent2; } }

        static LoginRequestedEvent LoginRequestedEvent1
        {
            get
            {
                return new LoginRequestedEvent
                {
                    SiteLocation = "http://testvm.example/sites/TestSite",
                    UserInfo = new CredentialInfo(@"testdomain\testuser1", "<password>")
                };
            }
        }

        static LoginRequestedEvent LoginRequestedEvent2
        {
            get
            {
                return new LoginRequestedEvent
                {
                    SiteLocation = "http://portal.example",
                    UserInfo = new FormAuthInfo("form_user", "<password>")
                };
            }
        }

        /// <summary>
        /// The same form login as the second variant, but over https.
        /// </summary>
        static LoginRequestedEvent LoginRequestedEvent2S
        {
            get
            {
                return new LoginRequestedEvent
                {
                    SiteLocation = "https://portal.example",
                    UserInfo = new FormAuthInfo("form_user", "<password>")
                };
            }
        }

        /// <summary>
        /// Uses domain credentials against the same portal that the second variant reaches with
        /// form authentication.
        /// </summary>
        static LoginRequestedEvent LoginRequestedEvent3
        {
            get
            {
                return new LoginRequestedEvent
                {
                    SiteLocation = "http://portal.example",
                    UserInfo = new CredentialInfo(@"portal\testuser0", "<password>")
                };
            }
        }

        static LoginRequestedEvent LoginRequestedEvent3S
        {
            get
            {
                return new LoginRequestedEvent
                {
                    SiteLocation = "https://portal.example",
                    UserInfo = new CredentialInfo(@"portal\testuser0", "<password>")
                };
            }
        }

        #endregion Properties
    }
}
