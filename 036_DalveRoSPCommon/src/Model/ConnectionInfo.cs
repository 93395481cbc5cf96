/*
 * Holds the connection settings for one site and maps URLs and paths against SiteLocation. Every
 * helper here reads SiteLocation, so it must be set before any of them is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DalveRo.Library.Extension;

namespace DalveRo.SP.Common.Model {
    public sealed class ConnectionInfo {
        public string SiteLocation { get; set; }
        public IEnumerable<string> SiteLocationCandidates {
            get {
                // new Uri throws if SiteLocation is null or not an absolute URI; the Candidates
                // sequence is handed back in reverse order.
                var candidates = new Uri(SiteLocation).Candidates();
                candidates = candidates.Reverse();
                return candidates;
            }
        }
        public string OrigLocation { get; set; }
        public string SiteCollectionLocation { get; set; }
        public string HostLocation { get; set; }
        public IUserInfo UserInfo { get; set; }
        public ICredentials Credentials { get; set; }
        public Version ServerVersion { get; set; }

        public bool MatchSiteLocation(string siteLocation) { return SiteLocation != null && siteLocation != null && SiteLocation.IndexOf(siteLocation, StringComparison.CurrentCulture) == 0; }
        public string ToAbsoluteUrl(string urlOrPath) { return urlOrPath.StartsWithIgnoreCase(SiteLocation) ? urlOrPath : SiteLocation.ConcatUrlSegment(urlOrPath); }
        public string ToNixPath(string url) { return ToAbsoluteUrl(url).ToNixPath(SiteLocation); }
    }
}
