using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;

using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Library.Log;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Cache.Core
{
    /// <summary>
    /// SpCacheFileManager does: 
    /// 1. Manage folder and manifest for cache item
    /// 2. Serialize cacheitem data and load it back from disk
    /// 
    /// 
    /// Note: only current user's data is provided. 
    /// You must call InitializeCurrentUserCache once after the constructor is called.
    /// </summary>
    internal sealed class CacheFileManager : ICacheFileManager, IResetable
    {
        #region -- Construction -------------------------------------------
        /// <summary>
        /// Current folder paths stay null until InitializeCurrentUserCache is called with a
        /// non-empty user name.
        /// </summary>
        public CacheFileManager(IXLogger logger, ISpCacheConfig config)
        {
            fLogger = logger;
            fConfig = config;
        }

        public void Reset()
        {
            _CurrentUserName = string.Empty;
        }
        #endregion

        #region -- Public Members -------------------------------------------
        #region -- Public Members: ICacheFileManager -------------------------------------------
        /// <summary> Note: old cache scheme </summary>
        public string OldManifestFilePath
        {
            get
            {
                // The old cache scheme used the Windows login name in lower case, which may differ
                // from the user name passed to InitializeCurrentUserCache.
                var username = System.Environment.UserName.ToLower();
                return fConfig.CacheRootFolderPath.AddPathSeg(username, SpName.CacheDataFile);
            }
        }

        /// <summary>
        /// Cache Root = ...../_cache/
        /// </summary>
        public string CurrentCacheFolderPath { get; private set; }

        /// <summary>
        /// Current cache manifest
        /// (legacy) cachedata.js
        /// </summary>
        public string CurrentCacheManifestPath
        {
            get { return CurrentCacheFolderPath + SpName.CacheJsonFile; }
        }

        /// <summary>
        /// Current update cache folder 
        /// _cache/edit/
        /// </summary>
        public string CurrentEditFolder
        { get { return (CurrentCacheFolderPath + SpName.EditFolder).EnsureEndBackSlash(); } }

        /// <summary>
        /// Current printsafe cache folder for current user
        /// _cache/view/
        /// </summary>
        public string CurrentViewFolder
        { get { return (CurrentCacheFolderPath + SpName.ViewFolder).EnsureEndBackSlash(); } }

        /// <summary>
        /// Return true if OldManifestFile is found
        /// </summary>
        public bool ShouldImportOldCache { get { return File.Exists(OldManifestFilePath); } }

        /// <summary>
        /// Should call once 
        /// right after construction!!!
        /// </summary>
        public void InitializeCurrentUserCache(string username)
        {
            // An empty user name leaves all folder paths untouched and creates no folders.
            if (string.IsNullOrEmpty(username)) return;

            _CurrentUserName = username;
            // The backup runs before the folder path is set, so on first start it is skipped; on a
            // reload it backs up the manifest of the previous folder.
            BackupManifestFile();
            _EnsureCurrentUserCacheFolder(username);
        }

        /// <summary>
        /// Load cacheiteminfo with newtonsoft.json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="converters"></param>
        /// <returns></returns>
        public T LoadManifest<T>(params Newtonsoft.Json.JsonConverter[] converters) where T : class
        {
            // Returns null when no manifest exists, so a first run starts with an empty cache.
            if (!File.Exists(CurrentCacheManifestPath)) return null;

            return CurrentCacheManifestPath.FromJsonFile2<T>(converters);
        }

        /// <summary>
        /// Save cacheitem with newtonsoft.json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        public void SaveManifest<T>(T obj) where T : class
        {
            // The manifest file is created first, so the write below does not fail on a missing
            // file.
            _EnsureCurrentUserCacheManifest();
            obj.ToJsonFile2(CurrentCacheManifestPath);
        }

        /// <summary>
        /// Save data to file
        /// </summary>
        /// <param name="node"></param>
        /// <param name="data"></param>
        /// <returns> item1: full filepath </returns>
        public Tuple<string, string> SaveToFile(IXNode node, byte[] data)
        {
            string rFilePath = _CreateFilePath(node);
            string filepath = rFilePath.SaveAsFile(data);

            // Returns the full path and the same path relative to the user cache folder; the
            // relative one is what gets written to the manifest.
            return new Tuple<string, string>(filepath, CurrentCacheFolderPath.MakeRelativeFilePath(filepath));
        }
        #endregion

        #region -- Public Members: IFileManager -------------------------------------------

        /// <summary>
        /// Remove file by filepath
        /// </summary>
        /// <param name="filepath"></param>
        public void RemoveFile(string filepath)
        {
            filepath.RemoveFile();
        }

        public void RemoveFiles(IEnumerable<string> filepaths)
        {
            filepaths.ForEach(s => s.RemoveFile());
        }

        public void PurgeEditCache()
        {
            CurrentEditFolder.DeleteAll();
        }

        public void PurgeViewCache()
        {
            CurrentViewFolder.DeleteAll();
        }

        /// <summary>
        /// Backup manifest file
        /// </summary>
        public void BackupManifestFile()
        {
            // This guard skips the backup until the user folder is known; any failure during
            // backup is swallowed.
            if(!string.IsNullOrEmpty(CurrentCacheFolderPath))
            Language.NoThrow(() => CurrentCacheManifestPath.BackupFile());
        }

        /// <summary>
        /// Just backup a text file
        /// Images will not be backed up
        /// </summary>
        public void BackupFile(string filepath)
        {
            filepath.BackupFile();
        }

        public string Backup()
        {
            using (ZipFile zip = new ZipFile())
            {
                string filepath = _BackupZipFilePath;
                // The zip is written next to the user cache folder, not inside it, so the archive
                // never contains itself.
                zip.AddDirectory(CurrentCacheFolderPath);   // you don't need to worry no folder name gets under \_cache
                zip.Save(filepath);

                return filepath;
            }
        }
        #endregion

        public void Reload()
        {
            fConfig.Reload();


            // After the config reloads, the folders are rebuilt for the same user, so a changed
            // base folder takes effect.
            InitializeCurrentUserCache(_CurrentUserName);
        }
        #endregion

        #region -- Private Members -------------------------------------------
        string _CurrentUserName { get; set; }
        
        string _BackupZipFilePath
        {
            get
            {
                // For example, ".../_cache/bob\" becomes ".../_cache/bob.<timestamp>.zip".
                return String.Join(".", new[] { CurrentCacheFolderPath.EnsureNoEndBackSlash(), string.Empty.Timestampfy(), "zip" });
            }
        }

        /// <summary>
        /// Create or modifiy current user folder
        /// </summary>
        /// <param name="username"></param>
        void _EnsureCurrentUserCacheFolder(string username)
        {
            // The user folder name is lower-cased, so user names that differ only in case share a
            // folder.
            CurrentCacheFolderPath = fConfig.CacheBaseFolderPath.AddFolderSeg(username.ToLower());

            // create user cache root folder
            CurrentCacheFolderPath.EnsureFolder();
            // canonical structure
            CurrentEditFolder.EnsureFolder();
            CurrentViewFolder.EnsureFolder();

        }

        /// <summary>
        /// Jam backup cache bug...
        /// </summary>
        void _EnsureCurrentUserCacheManifest()
        {
            CurrentCacheManifestPath.EnsureFile();
        }

        /// <summary>
        /// Creates filepath for node
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        string _CreateFilePath(IXNode node)
        {
            // This cast throws if the node is not an SpNode.
            var spNode = (SpNode)node;
            // Lock status is refreshed first, because it decides which folder receives the file.
            spNode.UpdateLockStatus();
            var filepath = spNode.IsLockedByMe ? CurrentEditFolder : CurrentViewFolder;

            return filepath + spNode.UniqueName;

        }
        #endregion

        #region -- File Private -------------------------------------------
        readonly IXLogger fLogger;
        readonly ISpCacheConfig fConfig;
        #endregion
    }
}
