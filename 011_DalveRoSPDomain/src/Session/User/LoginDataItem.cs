/*
 * A single remembered login: site, login name, auth mode and active flag. ToXml writes them as an
 * Item element whose child names are the ones LoginData.Load reads back. A freshly constructed
 * item has empty strings and Windows auth rather than nulls.
 */
using System.Xml.Linq;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Session.User {
    internal sealed class LoginDataItem {

        public LoginDataItem() {
            SiteLocation = string.Empty;
            LoginName = string.Empty;
            AuthMode = AuthMode.Windows;
        }

        public string SiteLocation { get; set; }
        public string LoginName { get; set; }
        public AuthMode AuthMode { get; set; }
        public bool IsActive { get; set; }

        public XElement ToXml() {
            return new XElement("Item",
                new XElement("SiteLocation", SiteLocation),
                new XElement("LoginName", LoginName),
                new XElement("AuthMode", AuthMode),
                new XElement("IsActive", IsActive));
        }

        public bool Match(LoginDataItem aItem) {
            // Identity is site plus login name, both compared ignoring case; a null argument never
            // matches.
            return aItem != null && SiteLocation.MatchIgnoreCase(aItem.SiteLocation) && LoginName.MatchIgnoreCase(aItem.LoginName);
        }

        public void Activate(LoginDataItem aItem) {
            // Only the auth mode is copied, because Match has already established that site and
            // login name agree.
            AuthMode = aItem.AuthMode;
            IsActive = true;
        }

    }
}
