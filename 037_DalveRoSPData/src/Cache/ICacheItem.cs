/*
 * Defines a read-only view of one cached item: its cache id, key, version, file path, edit mode,
 * lock data and version data. It has a matcher for each identity, compares its version with
 * another item's, and changes state only through Pin and Unpin.
 */
using System;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache
{
    internal interface ICacheItem
    {
        // Properties
        ICacheId    CacheId    { get; }
        string      Key        { get; }
        VersionInfo Version    { get; }
        string      FilePath   { get; }
        bool        Pinned     { get; }
        string      NixPath    { get; }
        bool        InEditMode { get; }

        VersionData VersionData { get; }
        XLockStatus LockData    { get; }

        // Matcher
        bool MatchByCacheId(ICacheId cacheId);
        bool MatchByKey(ICacheItem other);
        bool MatchByKey(string key);
        bool MatchByVersion(VersionInfo version);
        bool MatchByFilePath(string filepath);
        bool IsInContainer(string containerPath);

        // Comparison
        int CompareVersion(ICacheItem other);

        // API
        void Pin();
        void Unpin();
    }
}
