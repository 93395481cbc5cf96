using System.Web;

namespace Renrilio.Garredex.FS.DataModel.Core.Utils
{
    /// <summary>
    /// Reads the single-sign-on credentials a web front end passes on: the user name from a
    /// request header, the token from a cookie.
    /// </summary>
    public static class SsoIdentityUtil
    {
        public const string USER_NAME_HEADER = "CT_REMOTE_USER";
        public const string PASSWORD_COOKIE = "CTSESSION";

        public static string GetUserNameHeaderValue(HttpRequest request)
        {
            return request.Headers[USER_NAME_HEADER];
        }

        /// <summary>
        /// Null when the request has no cookie of that name.
        /// </summary>
        public static string GetCookieValue(string name, HttpRequest request)
        {
            return request.Cookies[name]?.Value;
        }

        public static string GetPasswordCookieName()
        {
            return PASSWORD_COOKIE;
        }
    }
}
