using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using DalveRo.SP.Common.Model;
using DalveRo.Library.Extension;

using DalveRo.Library.Json;

namespace DalveRo.SP.Data.Cache.Core
{
    /// <summary>
    /// Only members marked DataMember or JsonProperty reach the manifest; LockStatus, FilePath and
    /// RelativeWebUrl are rebuilt or reset after loading.
    /// </summary>
    [DataContract]
    sealed class CacheItem : ICacheItem
    {
        #region -- Serialized Properties -------------------------------------------
        [DataMember(Name = "id")]
        public ICacheId CacheId { get; set; }

        /// <summary>
        /// Hash node's file path
        /// </summary>
        [DataMember(Name = "key")]
        public string Key { get; set; }

        /// <summary>
        /// */3.0/checkin/0.3
        /// </summary>
        [JsonProperty("ver")]     // Cannot leverage DataMember
        public VersionInfo Version { get; set; }    // cachedata issue

        /// <summary>
        /// This is used to determine which version tab a doc belongs to nor timeline
        /// </summary>
        [JsonProperty("ver_mode")]
        public VersionMode VersionMode { get; set; }   // serialize internal

        public XLockStatus LockStatus { get; set; }

        /// <summary>
        /// Cache filepath for local use
        /// </summary>
        [DataMember(Name = "file")]
        public string RelativeFilePath { get; set; }

        /// <summary>
        /// Printsafe mode: true = printsafe; false = editale;
        /// </summary>
        [DataMember(Name = "pinned")]
        public bool Pinned { get; set; }

        // these properties are just shortcust
        // NixPath hold host ended path
        public string NixPath
        {
            // This throws if CacheId is null.
            get { return CacheId.NixPath; }
        }

        #endregion

        #region -- Query: Data Object Property-------------------------------------------

        public VersionData VersionData {
            get
            {
                return new VersionData(VersionMode, Version);
            }
        }

        public XLockStatus LockData
        {
            get { return LockStatus; }
        }

        public bool InEditMode
        {
            get { return SpName.IsInEditFolder(FilePath); }
        }
        #endregion

        #region -- Query -------------------------------------------

     

        public bool MatchByCacheId(ICacheId cacheId)
        {
            return CacheId.Match(cacheId);
        }

        public bool MatchByKey(ICacheItem other)
        {
            var another = other as CacheItem;
            return another != null && MatchByKey(another.Key);
        }

        public bool MatchByKey(string key)
        {
            return this.Key.MatchIgnoreCase(key);
        }

        public bool MatchByVersion(VersionInfo version)
        {
            return this.Version.Equals(version);
        }

        public bool MatchByFilePath(string filepath)
        {
            return this.FilePath.MatchIgnoreCase(filepath);
        }

        /// <summary>
        /// Check if node is registered in this cache
        /// /forms/abc/def.docx is in /forms/abc
        /// </summary>
        /// <param name="containerPath"></param>
        /// <returns></returns>
        public bool IsInContainer(string containerPath)
        {
            return CacheId.IsInContainer(containerPath);
        }

        public int CompareVersion(ICacheItem other)
        {
            var another = other as CacheItem;
            // Any item that is not a CacheItem compares as older, so this item sorts after it.
            return another == null ? 1 : Version.CompareTo(another.Version);    // null first
        }

        /// <summary>
        /// Pin this item which should not be deleted
        /// </summary>
        public void Pin()
        {
            Pinned = true;
        }

        public void Unpin()
        {
            Pinned = false;
        }
        #endregion

        #region -- Serialize -------------------------------------------

        /// <summary>
        /// Absolute local path
        /// Will be serialized according to "cache_base"
        /// </summary>
        public string FilePath { get; set; }
        public string RelativeWebUrl { get; set; }  // never serialized to cachedata.js


        /// <summary>
        /// Inflate RelativeFilePath to FilePath by inserting the baseFolder.
        /// On the client base folder =.../Workspace/_cache/username, so you have
        /// FilePath = .../Workspace/_cache/username/anotherpath
        /// </summary>
        public void InflateFilePath(string baseFolder)
        {
            // An empty relative path gives an empty FilePath rather than just the base folder, so
            // such an item never matches a real file.
            FilePath = string.IsNullOrEmpty(RelativeFilePath) ? string.Empty : baseFolder.AddPathSeg(RelativeFilePath);
        }
        #endregion


    }
}
