/*
 * Defines the public cache contract for the rest of the program, which is closed through
 * IShutDown. Most queries and removals take an OpenMode argument beside the cache id, while
 * file-path lookups, pinning and the web URL members do not. Items are added from a path and
 * SpContent and are then addressed by ICacheId, in one overload together with an IXId.
 */
using System.Collections.Generic;
using DalveRo.Library.Model;
using DalveRo.Library.Feature;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data
{
    public interface ISpCacheProvider : IShutDown
    {
        // Caching operations
        void AddItem(string nixPath, SpContent content);
        bool HasItem(ICacheId cacheId, OpenMode openMode);
        bool HasItem(ICacheId cacheId, IXId xid, OpenMode openMode);
        
        bool CanRecoverFromFilePath(string filepath);
        string QueryCacheFolderPath(OpenMode openMode);
        string QueryItemKey(ICacheId cacheId, OpenMode openMode);
        string QueryFreshItemKey(ICacheId cacheId, OpenMode openMode);
        string QueryCachedFilePath(ICacheId cacheId, OpenMode openMode);
        string QueryFreshItemFilePath(ICacheId cacheId, OpenMode openMode);
        VersionData QueryVersionData(ICacheId cacheId, OpenMode openMode);
        ICacheId QueryCacheIdFromFilePath(string filepath);
        XLockStatus QueryLockStatusFromFilePath(string filepath);
        void RemoveItem(ICacheId cacheId, OpenMode openMode);
        void RemoveItems(IEnumerable<ICacheId> cacheIds, OpenMode openMode);
        void RemoveItems(IEnumerable<ISpCacheItemData> dataItems, OpenMode openMode);
        /// <summary>
        /// RemoveAll comes in three forms: by cache id, by OpenMode alone or by container path.
        /// Only the container-path form matches ICacheDataManager.RemoveItems.
        /// </summary>
        void RemoveAll(ICacheId cacheId);
        void RemoveAll(OpenMode openMode);
        void RemoveAll(string containerPath);
        void PinViewItems(IEnumerable<ICacheId> cacheIds);
        void UnpinViewItems(IEnumerable<ICacheId> cacheIds);

        // Management operations
        IEnumerable<ISpCacheItemData> QueryCacheItemsData(OpenMode openMode);

        // SP web service operations
        IEnumerable<string> WebUrls { get; }
        /// <summary>
        /// AddWebUrl takes a single url and AddWebUrls takes a set; the set form has the same shape
        /// as ICacheMetaStorage.AddWebUrls.
        /// </summary>
        void AddWebUrls(IEnumerable<string> urls);
        void AddWebUrl(string url);
        string FindWebUrl(string url);
        bool HasWebUrl(string url);
        void DeleteWebUrl(string url);

        // Maintenance
        string Backup();
    }
}
