/*
 * Session holds one connection target: web and site URLs, platform, credential kind, user and
 * password, plus what the current object is (web, list, folder, file). Derived read-only
 * properties give the site URL, auth mode and connected state, and are marked JsonIgnore so only
 * the stored fields are serialized. Create(dynamic) rebuilds a session from deserialized data.
 * Create(ICmsObject) and CreateFor clone an existing session and point it at another object.
 * Update copies a password from another session when both refer to the same site and user.
 */
using Newtonsoft.Json;
using System;
using System.Security;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Connect
{
    using static CmsType;

    public sealed class Session : ISession, IEquatable<ISession>
    {
        //------------------------------------------------------
        //
        //  Properties
        //
        //------------------------------------------------------

        #region Properties

        public string WebUrl { get; set; }

        public string SiteRelativeUrl { get; set; }

        public string WebRelativeUrl { get; set; }

        public string WebId { get; set; }

        [JsonIgnore]
        public string SiteUrl => WebUrl?.ReplaceSuffixInvariant(WebRelativeUrl, SiteRelativeUrl);

        [JsonIgnore]
        public CmsSite Site
        {
            // Each read builds a new CmsSite, so two reads never return the same instance.
            get
            {
                if (SiteUrl != null) return new CmsSite(SiteUrl);
                return null;
            }
        }


        /// <summary>
        /// Not serialized, so only Create(ICmsObject) or a clone sets it; Create(dynamic) leaves it
        /// null.
        /// </summary>
        [JsonIgnore]
        public string ListId { get; set; }

        [JsonIgnore]
        public string FolderRelativeUrl { get; set; }


        public Platform Platform { get; set; }

        public string UserName { get; set; }

        private string fPassword;
        [JsonIgnore]
        public string Password
        {
            get => fPassword;
            // The cached SecureString is dropped only when the value really changes, so
            // SecurePassword is rebuilt from the new text on its next read.
            set
            {
                if (fPassword != value)
                {
                    fPassword = value;
                    fSecurePassword = null;
                }
            }
        }

        public Credential Credential { get; set; }

        [JsonIgnore]
        public WinUser WinUser
        {
            get
            {
                // Null for forms-based or online credentials, and for Windows credentials with no
                // user name.
                if (IsWindowsAuth && UserName.HasValue())
                {
                    return new WinUser(UserName);
                }
                return null;
            }
        }

        private CmsUser fCmsUser;
        public CmsUser User
        {
            get => fCmsUser;
            // Set-once: while a user is held, later assignments, including null, are ignored.
            set
            {
                if (fCmsUser == null)
                {
                    fCmsUser = value;
                }
            }
        }

        private SecureString fSecurePassword;
        [JsonIgnore]
        public SecureString SecurePassword
        {
            // Built lazily from Password and cached until Password changes.
            get
            {
                if (fSecurePassword == null)
                {
                    fSecurePassword = Password.ToSecureString();
                }
                return fSecurePassword;
            }
        }

        /// <summary>
        /// New sessions target a web unless told otherwise.
        /// </summary>
        public CmsType CmsType { get; set; } = Web;

        #endregion

    #region Useful

        [JsonIgnore]
        public CmsAuth AuthType
        {
            // Online takes precedence: a session with Platform.Online and Credential.Windows
            // reports Online. Any other non-Windows credential falls through to FormsBased.
            get
            {
                if (IsOnline)
                {
                    return CmsAuth.Online;
                }
                if (IsWindowsAuth)
                {
                    return CmsAuth.Windows;
                }
                return CmsAuth.FormsBased;
            }
        }

        [JsonIgnore]
        public bool IsOnline => Platform == Platform.Online;

        [JsonIgnore]
        public bool IsWindowsAuth => Credential == Credential.Windows;

        [JsonIgnore]
        public bool IsWeb => CmsType == Web;

        [JsonIgnore]
        public bool IsDocLib => CmsType == List;

        [JsonIgnore]
        public bool IsFolder => CmsType == Folder;

        [JsonIgnore]
        public bool IsDocSet => CmsType == DocumentSet;

        /// <summary>
        /// Depends only on a non-null Password. Password is not serialized, so a session from
        /// Create(dynamic) is not connected until Update or an explicit assignment supplies one.
        /// </summary>
        [JsonIgnore]
        public bool IsConnected => Password != null;

        [JsonIgnore]
        public string Url => WebUrl.MakeAbsoluteUri(WebRelativeUrl);

        #endregion

        #region Testing

        /// <summary>
        /// True once WebRelativeUrl holds a value, whatever the other fields hold.
        /// </summary>
        [JsonIgnore]
        public bool IsInitialized => WebRelativeUrl.HasValue();

        #endregion

        #region IEquatable<ISession>

        /// <summary>
        /// Only WebUrl, Platform, Credential and User are compared; relative URLs, WebId and
        /// CmsType are ignored. Any ISession that is not a Session is unequal.
        /// </summary>
        public bool Equals(ISession other)
        {
            var that = other as Session;
            // A null user on this instance makes the sessions unequal.
            return that != null
                    && WebUrl == that.WebUrl
                    && Platform == that.Platform
                    && Credential == that.Credential
                    && User != null && User.Equals(that.User)
                    ;
        }
        #endregion

        #region ISession

        /// <summary>
        /// WebRelativeUrl must be assigned before Url is read, because Url combines the cloned
        /// WebUrl with the new relative path to give the new WebUrl.
        /// </summary>
        public ISession Create(ICmsObject cmsObj)
        {
            var that = new Session();
            that.CloneFrom(this);

            that.WebRelativeUrl = cmsObj.WebRelativeUrl;
            that.WebUrl = that.Url;

            that.CmsType = cmsObj.BaseType;
            // Types other than File, List and Folder keep the ListId and FolderRelativeUrl copied
            // by CloneFrom.
            switch (that.CmsType)
            {
                case File:
                    that.ListId = null;
                    // For a file this property holds the file's own reference, not a folder path.
                    that.FolderRelativeUrl = cmsObj["FileRef"];
                    break;
                case List:
                case Folder:
                    that.ListId = cmsObj.ChronicleId;
                    that.FolderRelativeUrl = cmsObj["RootFolder.ServerRelativeUrl"];
                    break;
            }
            return that;
        }

        #endregion



        #region For Deserializing

        /// <summary>
        /// Integer fields are cast to the enums. The password is never read, so the result is not
        /// connected, and ListId and FolderRelativeUrl stay null.
        /// </summary>
        public static ISession Create(dynamic d)
        {
            var o = new Session
            {
                WebUrl = d.WebUrl,
                SiteRelativeUrl = d.SiteRelativeUrl,
                WebRelativeUrl = d.WebRelativeUrl,
                WebId = d.WebId,

                CmsType = (CmsType)d.CmsType,

                Platform = (Platform)d.Platform,
                UserName = d.UserName,

                Credential = (Credential)d.Credential,

                User = CmsUser.Create(d.User),
            };
            return o;
        }

        #endregion

        #region Singleton

        /// <summary>
        /// Each access returns a fresh instance, so callers can change it without affecting other
        /// callers.
        /// </summary>
        public static Session Empty => new Session();

        /// <summary>
        /// Platform and Credential are left at their default values here, so these two samples
        /// differ from the on-premise ones only by what is not set.
        /// </summary>
        public static Session TeamSite1 => new Session
        {
            WebUrl = "https://tenant.example/sites/TeamSite1",
            UserName = "admin@tenant.example",
            Password = "<password>",
            WebRelativeUrl = "/sites/TeamSite1",
        };

        public static Session TeamSite2 => new Session
        {
            WebUrl = "https://tenant.example/sites/TeamSite2",
            UserName = "admin@tenant.example",
            Password = "<password>",
            WebRelativeUrl = "/sites/TeamSite2",
        };

        public static Session WingTip => new Session
        {
            WebUrl = "http://wingtipserver",
            UserName = @"WINGTIP\Administrator",
            Password = "<password>",
            WebRelativeUrl = "/",
            Platform = Platform.OnPremise,
            Credential = Credential.Windows,
        };

        public static Session WingTipFba => new Session
        {
            WebUrl = "http://wingtipserver",
            UserName = "fba_admin",
            Password = "<password>",
            WebRelativeUrl = "/",
            Platform = Platform.OnPremise,
            Credential = Credential.FormsBased,
        };

        #endregion

        public Session()
        {
        }

        #region FORM

        /// <summary>
        /// Same as CreateFor with CmsType File.
        /// </summary>
        public ISession CreateForFile(string relativeWebUrl)
        {
            return CreateFor(relativeWebUrl, File);
        }

        /// <summary>
        /// WebId is cleared rather than carried over. WebUrl is recomputed only after the new
        /// relative path is set, as in Create(ICmsObject). ListId and FolderRelativeUrl keep
        /// whatever CloneFrom copied.
        /// </summary>
        public ISession CreateFor(string relativeWebUrl, CmsType cmsType)
        {
            var that = new Session();
            that.CloneFrom(this);

            that.WebRelativeUrl = relativeWebUrl;
            that.WebId = null;
            that.WebUrl = that.Url;

            that.CmsType = cmsType;

            return that;
        }

        #endregion

        #region Switch

        /// <summary>
        /// Fills in a password only when this session has none, the Site values compare equal, and
        /// this session's user is set and equal to the other's. Otherwise nothing changes. The user
        /// parameter is not read.
        /// </summary>
        public void Update(ISession session, CmsUser user)
        {
            if (IsConnected)
            {
                return;
            }
            if (Site != session.Site)
            {
                return;
            }
            if (User == null || !User.Equals(session.User))
            {
                return;
            }
            Password = session.Password;
        }

        #endregion

        #region Match

        public bool Match(ISession session)
        {
            // Needs both a site path match and an exact, case-sensitive user name match.
            return SiteUrl.MatchPath(session.SiteUrl) && UserName == session.UserName;
        }

        public bool Match(CmsSite site)
        {
            // A null site passes a null path to MatchPath.
            return SiteUrl.MatchPath(site?.SiteUrl);
        }

        #endregion
    }
}
