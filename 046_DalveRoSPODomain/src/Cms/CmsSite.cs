/*
 * Splits a site URL into its host, its server-relative path and a form without the scheme, and
 * treats two sites as equal when their scheme-less forms match, so the http and https forms of one
 * URL compare equal.
 */
using System;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Cms
{
    public sealed class CmsSite : IEquatable<CmsSite>
    {
        public CmsSite (string siteUrl)
        {
            var uri = new Uri(siteUrl);
            SiteUrl = siteUrl;
            SiteRelativeUrl = uri.LocalPath;

            if (SiteRelativeUrl == "/") {
                HostUrl = siteUrl;
                SiteUrlNoScheme = uri.Host;
                return;
            }
            var index = siteUrl.IndexOf('/', siteUrl.IndexOf("://") + 3);
            HostUrl = siteUrl.Substring(0, index);
            SiteUrlNoScheme = uri.Host + uri.AbsolutePath;
        }

        public string SiteUrl { get; }
        public string SiteUrlNoScheme { get; }
        public string HostUrl { get; }
        public string SiteRelativeUrl { get; }
        /// <summary>
        /// Joins onto HostUrl rather than SiteUrl because the argument is already server-relative.
        /// </summary>
        public string ToUrl(string serverRelativeUrl)
            => this.HostUrl.ConcatUrlSegment(serverRelativeUrl);

        public bool Equals(CmsSite other) => SiteUrlNoScheme == other?.SiteUrlNoScheme;

        override public bool Equals(object obj) => Equals(obj as CmsSite);

        override public int GetHashCode() => SiteUrlNoScheme.GetHashCode();

        public static bool operator ==(CmsSite x, CmsSite y)
        {
            if (x is null && y is null) return true;
            if (x is null && !(y is null)) return false;
            if (!(x is null) && y is null) return false;
            return x.Equals(y);
        }
        public static bool operator !=(CmsSite x, CmsSite y) => !(x == y);
    }
}
