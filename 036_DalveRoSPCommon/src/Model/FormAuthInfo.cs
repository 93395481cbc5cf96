/*
 * Holds a forms-login user name and password with no domain, answering the same IUserInfo members
 * as the credential type and reporting AuthMode.Form to visitors.
 */
using System.Diagnostics.CodeAnalysis;

namespace DalveRo.SP.Common.Model {
    public sealed class FormAuthInfo : IUserInfo {
        [SuppressMessage("ReSharper", "MemberInitializerValueIgnored")]
        public FormAuthInfo(string username, string password) {
            UserName = username;
            Password = password;
        }

        [SuppressMessage("ReSharper", "MemberInitializerValueIgnored")]
        public string UserName { get; private set; }

        public string DomainName { get { return string.Empty; } }

        /// <summary>
        /// The user name is used exactly as given, so a backslash in it is not split off as a
        /// domain.
        /// </summary>
        public string LoginName { get { return UserName; } }

        [SuppressMessage("ReSharper", "MemberInitializerValueIgnored")]
        public string Password { get; private set; }

        public AuthMode AuthMode { get { return AuthMode.Form; } }
        public bool IsValid { get { return !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password); } }

        public void Accept(IUserInfoVisitor visitor) { visitor.Visit(this); }
    }
}
