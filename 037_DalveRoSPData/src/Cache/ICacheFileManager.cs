/*
 * Defines the contract for the file side of the cache: per-user folder and manifest paths, loading
 * and saving the manifest, writing and removing item files, and backups and reloads.
 * InitializeCurrentUserCache takes a username, and the Current paths are read-only properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalveRo.Library.Feature;
using DalveRo.Library.X;

namespace DalveRo.SP.Data.Cache
{
    internal interface ICacheFileManager : IResetable
    {
        // Properties
        string OldManifestFilePath { get; }
        string CurrentCacheFolderPath { get; }
        string CurrentCacheManifestPath { get; }
        string CurrentEditFolder { get; }
        string CurrentViewFolder { get; }
        bool ShouldImportOldCache { get; }

        // Methods
        void InitializeCurrentUserCache(string username);
        /// <summary>
        /// Works with any reference type, and converters such as those from
        /// ICacheDataManager.CreateJsonConverters are passed through params.
        /// </summary>
        T LoadManifest<T>(params JsonConverter[] converters) where T : class;
        void SaveManifest<T>(T obj) where T : class;
        System.Tuple<string, string> SaveToFile(IXNode node, byte[] data);
        void RemoveFile(string filepath);
        void RemoveFiles(IEnumerable<string> filepaths);
        void PurgeEditCache();
        void PurgeViewCache();
        void BackupManifestFile();
        void BackupFile(string filepath);

        string Backup();
        void Reload();
    }
}
