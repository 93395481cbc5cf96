/*
 * Converts between resource ids, link values, cache ids and locators for one site. A single
 * default encoder, chosen in the constructor or replaced by UpdateDefaultRefMode, shapes every
 * outgoing id and link value. Incoming ids are matched against all three encoders, so any of the
 * stored forms can be turned back into a locator. Every conversion passes SiteLocation to an
 * encoder.
 */
using System.Collections.Generic;
using System.Linq;

using DalveRo.Library.Extension;
using DalveRo.SP.Common.Extension;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Connector.Link.Core;

namespace DalveRo.SP.Connector.Link.Core
{
    internal sealed class LinkConverter : ILinkConverter
    {
        /// <summary>
        /// Lookup order is Id, Absolute, Nix; only the first encoder that recognizes an id converts
        /// it, so this order decides ties.
        /// </summary>
        private readonly List<ILinkEncoder> fLinkEncoders = new List<ILinkEncoder>();
        private ILinkEncoder fLinkEncoder;

        private string fSiteLocation;

        public LinkConverter(ILinkEncoder linkEncoder)
        {
            fLinkEncoder = linkEncoder;

            _InitializeAllEncoders();
        }

        public string SiteLocation
        {
            get { return fSiteLocation; }
            // Stored with an end slash so SameSiteLocation and the encoders see one form whether
            // or not the caller supplied the slash.
            set { fSiteLocation = ((value).EnsureEndSlash()); }
        }

        public bool HasSiteLocation => !string.IsNullOrEmpty(SiteLocation);


        public string ToResourceLocator(string resourceId, string documentResourceId)
        {
            resourceId = resourceId ?? string.Empty;
            // Without a document context, or with an empty id, no conversion is done and the id
            // comes back as given.
            if (string.IsNullOrEmpty(resourceId) || string.IsNullOrEmpty(documentResourceId))
            {
                return resourceId;
            }

            foreach (var encoder in fLinkEncoders.Where(encoder => encoder.Recognize(resourceId)))
            {
                return encoder.ToResourceLocator(resourceId, SiteLocation);
            }

            return resourceId;
        }

        public string ToResourceId(string resourceId, string documentResourceId)
        {
            // documentResourceId is not used here; only the default encoder decides the form.
            return fLinkEncoder.ToResourceId(resourceId, SiteLocation);
        }

        public string ToLinkValue(string folderPath, string relativePath)
        {
            // The end slash keeps folder and relative path separated, e.g. "lib" and "a.xml" join
            // as "lib/a.xml" rather than "liba.xml".
            var path = folderPath.EnsureEndSlash() + relativePath;
            return fLinkEncoder.ToLinkValue(path, SiteLocation);
        }

        public ICacheId ToCacheId(string absoluteUrl)
        {
            return new CacheId(absoluteUrl.ToNixPath(SiteLocation));
        }

        public bool SameSiteLocation(string siteLocation)
        {
            return SiteLocation.MatchIgnoreCase(siteLocation.EnsureEndSlash());
        }

        public void UpdateDefaultRefMode(string refModeValue)
        {
            var refMode = refModeValue.ToRefMode();
            fLinkEncoder = _CreateEncoder(refMode);
        }

        private static ILinkEncoder _CreateEncoder(SpRefMode refMode)
        {
            switch (refMode)
            {
                case SpRefMode.Absolute:
                    return new AbsoluteLinkEncoder();

                case SpRefMode.ServerRelative:
                    return new NixLinkEncoder();

                // Any mode other than Absolute or ServerRelative yields full-URL ids.
                default:
                    return new IdLinkEncoder();
            }
        }

        private void _InitializeAllEncoders()
        {
            fLinkEncoders.Add(new IdLinkEncoder());
            fLinkEncoders.Add(new AbsoluteLinkEncoder());
            fLinkEncoders.Add(new NixLinkEncoder());
        }
    }
}
