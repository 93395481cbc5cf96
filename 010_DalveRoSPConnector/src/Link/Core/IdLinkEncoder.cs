/*
 * Leaves resource ids as they are, turning null into an empty string, and builds link values as
 * full URLs by joining the site location with a server-relative path.
 */
using System;

using DalveRo.Library.Extension;

namespace DalveRo.SP.Connector.Link.Core
{
    internal sealed class IdLinkEncoder : ILinkEncoder
    {
        public string ToResourceId(string resourceId, string siteLocation)
        {
            resourceId = resourceId ?? string.Empty;

            return resourceId;
        }

        public string ToLinkValue(string serverRelativePath, string siteLocation)
        {
            return siteLocation.ConcatUrlSegment(serverRelativePath);
        }

        public bool Recognize(string resourceId)
        {
            // Any string that parses as an absolute URI counts as recognized.
            Uri resourceUri;
            return Uri.TryCreate(resourceId, UriKind.Absolute, out resourceUri);
        }

        public string ToResourceLocator(string resourceId, string siteLocation)
        {
            resourceId = resourceId ?? string.Empty;
            return resourceId;
        }
    }
}
