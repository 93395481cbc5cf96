/*
 * Works out the local cache folders for the configured site and passes the base folder to
 * EnsureFolder. Reload rereads the site and the cache folder setting from the config. The root
 * path is computed before the base path, which extends it.
 */
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;
using System.Diagnostics.CodeAnalysis;

namespace DalveRo.SP.Common.Model {
    public sealed class SpCacheConfig : ISpCacheConfig {
        public SpCacheConfig(ISpConfig spConfig) {
            fConfig = spConfig;
            Reload();
        }

        public string CacheRootFolderPath { get; private set; }
        public string CacheBaseFolderPath { get; private set; }

        public void Reload() {
            fSiteLocation = fConfig.SiteLocation;
            fConfigCacheBaseFolderPath = fConfig.CacheFolder;
            _EnsureCacheBaseFolder();
        }

        private void _EnsureCacheBaseFolder() {
            _InitializeCacheBaseFolderPath();
            CacheBaseFolderPath.EnsureFolder();
        }

        private void _InitializeCacheBaseFolderPath() { 
            _InitializeCacheRootFolderPath();
            CacheBaseFolderPath = CacheRootFolderPath.AddFolderSeg(SpName.SharePoint, fSiteLocation.ToLocalName());
        }

        private void _InitializeCacheRootFolderPath() { 
            // With no configured cache folder, the root lies under the common application data
            // folder in SpName.ConnectorFolder. Otherwise the configured folder is used, with a
            // trailing backslash added.
            CacheRootFolderPath = string.IsNullOrEmpty(fConfigCacheBaseFolderPath)
                ? ShellExtensions.CommonAppDataFolder.AddFolderSeg(SpName.ConnectorFolder)
                : fConfigCacheBaseFolderPath.EnsureEndBackSlash();
        }

        private readonly ISpConfig fConfig;
        private string fSiteLocation;
        private string fConfigCacheBaseFolderPath;
    }
}
