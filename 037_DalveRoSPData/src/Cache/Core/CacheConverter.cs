/*
 * Migrates the old cache scheme into the current manifest format. Convert reads the records of the
 * old manifest, turns each usable record into a CacheItem and adds it to a new CacheDataManager's
 * edit cache. It then saves that manager as the current manifest, and only after that backs up and
 * deletes the old manifest file. The file manager must already be initialised for the current
 * user, because the edit folder and cache folder paths come from it. A record that cannot be
 * converted is logged and skipped, and does not stop the migration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DalveRo.Library.Log;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache.Core
{
    internal sealed class CacheConverter : ICacheConverter
    {
        public CacheConverter(IXLogger logger)
        {
            fLogger = logger;
        }

        #region -- Public Members -------------------------------------------
        /// <summary>
        /// The order matters. If SaveManifest throws, Convert stops before the old manifest is
        /// removed, so the old data stays in place.
        /// </summary>
        public void Convert(string siteLocation, ICacheFileManager fileManager)
        {
            var records = _LoadOldManifest(fileManager);
            var dataManager = _LoadCacheDataManager(records, siteLocation, fileManager);

            _CreateManifestFile(dataManager, fileManager);
            _RemoveOldManifestFile(fileManager);
        }
        #endregion

        #region -- Function -------------------------------------------

        /// <summary>
        /// Load old manifest
        /// </summary>
        /// <param name="fileManager"></param>
        /// <returns></returns>
        static IEnumerable<CacheRecord> _LoadOldManifest(ICacheFileManager fileManager)
        {
            // CacheRecordManager is given the folder that holds the old manifest, with a trailing
            // backslash, and not the file path itself.
            var recordManager = new CacheRecordManager(Path.GetDirectoryName(fileManager.OldManifestFilePath).EnsureEndBackSlash());
            var xrecords = recordManager.Records;

            // Cast is deferred, so a record that is not a CacheRecord fails only when
            // _LoadCacheDataManager enumerates the sequence, outside the per-record try block.
            return xrecords.Cast<CacheRecord>();
        }

        /// <summary>
        /// Build CacheDataManager from CacheRecord
        /// </summary>
        /// <param name="records"></param>
        /// <param name="fileManager"></param>
        /// <returns></returns>
        CacheDataManager _LoadCacheDataManager(IEnumerable<CacheRecord> records, string siteLocation, ICacheFileManager fileManager)
        {

            var dataManager = new CacheDataManager();

            // Records whose file path contains "_v." are dropped before this function runs, and
            // null results from it are filtered out before AddEditItem.
            var func = _CreateCacheItemFunc(siteLocation, fileManager);

            // for internal use only, old cache scheme
            records.Where(r => !r.FilePath.Contains("_v."))
                .Select(func)   // create cache item
                .Where(item => item != null)
                .ForEach(dataManager.AddEditItem);

            return dataManager;
        }

        /// <summary>
        /// Create cachedata which can generate a cacheItem
        /// </summary>
        /// <param name="siteLocation"></param>
        /// <param name="fileManager"></param>
        /// <returns></returns>
        Func<CacheRecord, CacheItem> _CreateCacheItemFunc(string siteLocation, ICacheFileManager fileManager)
        {
            // The folder properties are read again for every record, so they reflect the file
            // manager's state at the moment of enumeration.
            return (CacheRecord record) => _CreateCacheItem(record, siteLocation, fileManager.CurrentEditFolder, fileManager.CurrentCacheFolderPath);
        }

        CacheItem _CreateCacheItem(CacheRecord record, string siteLocation, string editCacheFolder, string cacheFolder)
        {
            try
            {
                var filepath = record.FilePath.OverwriteFileInFolder(editCacheFolder);
                // An empty result means the record's file could not be placed in the edit folder,
                // so no item is produced.
                if (string.IsNullOrEmpty(filepath)) return null;

                // The cache id comes from the record's LatestId resolved against the site
                // location. An empty path skips the record.
                var nixPath = record.LatestId.ToNixPath(siteLocation);
                if (string.IsNullOrEmpty(nixPath)) return null;

                return _CreateCacheItemImpl(record, cacheFolder, nixPath, filepath);
            }
            catch (Exception ex)
            {
                // Any failure for a single record is logged and turned into null, so the remaining
                // records are still converted.
                fLogger.Error(ex);
                return null;
            }
        }

        static CacheItem _CreateCacheItemImpl(CacheRecord record, string cacheFolder, string nixPath, string copiedFilePath)
        {
            // Migrated items start with an empty Key, Undefined version mode, no lock and an empty
            // web URL. Only RelativeFilePath is stored in the manifest, because FilePath carries
            // no serialization attribute.
            return new CacheItem()
            {
                CacheId = new CacheId(nixPath),
                Key = string.Empty,
                Version = new VersionInfo(record.Version),
                VersionMode = VersionMode.Undefined,
                LockStatus = XLockStatus.NoLock,
                RelativeWebUrl = string.Empty,
                FilePath = copiedFilePath,
                RelativeFilePath = cacheFolder.MakeRelativeFilePath(copiedFilePath), // for serialize
            };
        }

        static void _CreateManifestFile(CacheDataManager dataManager, ICacheFileManager fileManager)
        {
            fileManager.SaveManifest(dataManager);
        }

        static void _RemoveOldManifestFile(ICacheFileManager fileManager)
        {

            var filepath = fileManager.OldManifestFilePath;

            // The old manifest is backed up before it is deleted, so its content survives the
            // removal.
            filepath.BackupFile();       // backup
            fileManager.RemoveFile(filepath);

        }
        #endregion

        #region -- File Private -------------------------------------------
        readonly IXLogger fLogger;
        #endregion


    }
}
