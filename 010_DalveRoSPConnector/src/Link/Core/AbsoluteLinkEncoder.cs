/*
 * Produces and reads prefixed absolute-style links by wrapping NixLinkEncoder. Outgoing ids and
 * link values are first made server-relative by the nix encoder and then put behind LinkPrefix.
 * Incoming prefixed ids have the prefix stripped before the nix encoder rebuilds a full locator
 * from them.
 */
using System;
using DalveRo.SP.Connector.Link;
using DalveRo.SP.Connector.Link.Core;
using DalveRo.Library.Extension;
// ReSharper disable InconsistentNaming

namespace DalveRo.SP.Connector.Link.Core
{
    internal sealed class AbsoluteLinkEncoder : ILinkEncoder
    {
        private const string LinkPrefix = "/SharePoint/";

        private readonly NixLinkEncoder fNixLinkEncoder = new NixLinkEncoder();

        public string ToResourceId(string resourceId, string siteLocation)
        {
            var nixResourceId = fNixLinkEncoder.ToResourceId(resourceId, siteLocation);
            return LinkPrefix.AddPathSeg(nixResourceId);
        }

        public string ToLinkValue(string serverRelativePath, string siteLocation)
        {
            var nixLink = fNixLinkEncoder.ToLinkValue(serverRelativePath, siteLocation);
            return LinkPrefix.AddPathSeg(nixLink);
        }

        public bool Recognize(string resourceId)
        {
            return resourceId.StartsWith(LinkPrefix);
        }

        public string ToResourceLocator(string resourceId, string siteLocation)
        {
            if (Recognize(resourceId))
            {
                // Starting at LinkPrefix.Length - 1 keeps the prefix's closing slash, so
                // "/SharePoint/lib/a.xml" (prefix length 12) becomes "/lib/a.xml", the slash-led
                // form the nix encoder works with.
                var nixResourceId = resourceId.Substring(LinkPrefix.Length - 1);
                return fNixLinkEncoder.ToResourceLocator(nixResourceId, siteLocation);
            }

            // Ids without the prefix pass through unchanged.
            return resourceId;
        }
    }
}
