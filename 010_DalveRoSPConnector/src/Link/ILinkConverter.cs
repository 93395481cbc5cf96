/*
 * Contract that LinkPatcher relies on to turn a folder and a relative path into a stored link, and
 * that callers use to map ids, locators and cache ids against one site.
 */
using DalveRo.SP.Common.Model;
using DalveRo.SP.Connector.Model;

namespace DalveRo.SP.Connector.Link
{
    public interface ILinkConverter
    {
        string SiteLocation { get; set; }

        bool HasSiteLocation { get; }

        string ToResourceLocator(string resourceId, string documentResourceId);

        string ToResourceId(string resourceId, string documentResourceId);

        string ToLinkValue(string folderPath, string relativePath);

        ICacheId ToCacheId(string resourceId);

        bool SameSiteLocation(string siteLocation);

        void UpdateDefaultRefMode(string refModeValue);
    }
}
