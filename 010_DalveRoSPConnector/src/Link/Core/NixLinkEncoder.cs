/*
 * Expresses resources as server-relative paths. Absolute URLs under the site are cut back to their
 * path, and paths starting with a slash are recognized and rejoined to the site for locators.
 */
using System;

using DalveRo.Library.Extension;

namespace DalveRo.SP.Connector.Link.Core
{
    internal sealed class NixLinkEncoder : ILinkEncoder
    {
        public string ToResourceId(string resourceId, string siteLocation)
        {
            Uri resourceUri;
            return Uri.TryCreate(resourceId, UriKind.Absolute, out resourceUri)
                   && resourceId.StartsWithIgnoreCase(siteLocation)
                ? resourceId.Substring(siteLocation.EnsureNoEndSlash().Length)
                : resourceId ?? string.Empty;
        }

        public string ToLinkValue(string serverRelativePath, string siteLocation)
        {
            var absoluteUri = siteLocation.ConcatUrlSegment(serverRelativePath);
            return ToResourceId(absoluteUri, siteLocation);
        }

        public bool Recognize(string resourceId)
        {
            return resourceId.StartsWithIgnoreCase("/");
        }

        public string ToResourceLocator(string resourceId, string siteLocation)
        {
            return siteLocation.ConcatUrlSegment(resourceId);
        }
    }
}
