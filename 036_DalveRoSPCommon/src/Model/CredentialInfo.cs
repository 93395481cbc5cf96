using System;
using System.Diagnostics.CodeAnalysis;

namespace DalveRo.SP.Common.Model {
    public sealed class CredentialInfo : IUserInfo {
        [SuppressMessage("ReSharper", "MemberInitializerValueIgnored")]
        public CredentialInfo(string loginName, string password) {
            _InitializeWithLoginName(loginName);
            Password = password;
        }

        [SuppressMessage("ReSharper", "MemberInitializerValueIgnored")]
        public string UserName { get; private set; }

        [SuppressMessage("ReSharper", "MemberInitializerValueIgnored")]
        public string DomainName { get; private set; }

        public string LoginName { get { return string.Join(@"\", DomainName, UserName); } }

        [SuppressMessage("ReSharper", "MemberInitializerValueIgnored")]
        public string Password { get; private set; }

        public AuthMode AuthMode { get { return AuthMode.Credential; } }
        public bool IsValid { get { return !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password); } }

        public void Accept(IUserInfoVisitor visitor) { visitor.Visit(this); }

        private void _InitializeWithLoginName(string loginName) {
            // With one backslash, both parts are taken from the login. With none, the domain comes
            // from the current Windows user. With two or more, neither part is set and IsValid
            // stays false.
            var tokens = loginName.Split('\\');
            if (tokens.Length == 2){
                DomainName = tokens[0].ToUpperInvariant();
                UserName = tokens[1];
            } else if (tokens.Length == 1) {
                DomainName = Environment.UserDomainName.ToUpperInvariant();
                UserName = tokens[0];
            }
        }
    }
}
