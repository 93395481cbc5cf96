using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Session.User {
	/// <summary>
	/// In-memory list of remembered logins per site; at most one item per site is active
	/// after Activate.
	/// </summary>
	internal sealed class LoginData {

	    private const string ItemPath = "./Item";
	    private readonly List<LoginDataItem> fItems = new List<LoginDataItem>();

	    public void Load(XElement elem) {
            if (elem == null) { return; }
	        // Each Item child becomes one item, with its active flag taken as stored rather than
	        // recomputed.
	        var loginDataItems = from item in ItemPath.FindElementsIn(elem)
	                             select new LoginDataItem {
	                                 SiteLocation = item.ChildElemString("SiteLocation").EnsureEndSlash(),
	                                 LoginName = item.ChildElemString("LoginName"),
	                                 AuthMode = item.ChildElemEnum<AuthMode>("AuthMode"),
	                                 IsActive = item.ChildElemBool("IsActive")
	                             };
	        fItems.AddRange(loginDataItems);
	    }

        public void Save(XElement elem) {
            if (elem == null) { return; }
            var xLoginDataItems = from item in fItems
                                  select item.ToXml();
            // ReplaceAll drops all existing children and attributes of the element before adding
            // the items, so the element ends up holding only the current list.
            elem.ReplaceAll(xLoginDataItems);
        }

	    public LoginDataItem FindActiveLoginData(string siteLocation) {
	        siteLocation = siteLocation.EnsureEndSlash();
	        // Returns the first active item for the site, or null when the site has none.
	        return fItems.FirstOrDefault(item => item.SiteLocation.MatchIgnoreCase(siteLocation) && item.IsActive);
	    }

	    public void Activate(string siteLocation, IUserInfo userInfo) {
	        // Deactivating this site's items first leaves one active login for the site; other
	        // sites keep their active flag.
	        _DeactivateSite(siteLocation);
            // The new item starts inactive; _AddOrActivate decides whether it is added or only
            // used to update an existing entry.
            var aItem = _CreateItem(siteLocation, userInfo);
            _AddOrActivate(aItem);
	    }

	    public void Reset() {
	        fItems.Clear();
	    }

        private void _DeactivateSite(string siteLocation) {
            siteLocation = siteLocation.EnsureEndSlash();
            fItems.ForEach(
                item => {
                    if (item.SiteLocation.MatchIgnoreCase(siteLocation)) { item.IsActive = false; }
                });
        }

        private void _DeactivateAll() {
            fItems.ForEach(
                item => {
                    item.IsActive = false;
                });
        }

        private static LoginDataItem _CreateItem(string siteLocation, IUserInfo userInfo) {
            return new LoginDataItem {
                SiteLocation = siteLocation.EnsureEndSlash(),
                LoginName = userInfo.LoginName,
                AuthMode = userInfo.AuthMode,
            };
        }

        private void _AddOrActivate(LoginDataItem aItem) {
            // Match compares site and login name, not auth mode, so signing in again with another
            // auth mode updates the existing entry instead of adding a second one.
            var item = _Find(aItem);
            if (item == null) {
                aItem.IsActive = true;
                fItems.Add(aItem);
            } else {
                item.Activate(aItem);
            }
        }

        private LoginDataItem _Find(LoginDataItem aItem) {
            return fItems.FirstOrDefault(item => item.Match(aItem));
        }
    }
}
