/*
 * Names of the cache folders and files, plus checks for whether a path lies inside the edit or
 * view cache folder.
 */
namespace DalveRo.SP.Common.Model {
    public static class SpName {
        public static readonly string EditFolder = "xmsp_edit";
        public static readonly string ViewFolder = "xmsp_view";
        public static readonly string CacheDataFile = "cache.data";
        public static readonly string CacheJsonFile = "cache.json";

        public static readonly string SharePoint = "SharePoint";
        public static readonly string ConnectorFolder = @"DalveRo\XMConector_Cache";

        /// <summary>
        /// The folder name must sit between backslashes and is matched case-sensitively.
        /// "C:\c\xmsp_edit\a.xml" matches, but a path ending in "\xmsp_edit" does not.
        /// </summary>
        public static bool IsInEditFolder(string filepath) { return !string.IsNullOrEmpty(filepath) && filepath.Contains(@"\" + EditFolder + @"\"); }
        public static bool IsInViewFolder(string filepath) { return !string.IsNullOrEmpty(filepath) && filepath.Contains(@"\" + ViewFolder + @"\"); }
        public static bool IsInCacheFolder(string filepath) { return IsInEditFolder(filepath) || IsInViewFolder(filepath); }
    }
}
