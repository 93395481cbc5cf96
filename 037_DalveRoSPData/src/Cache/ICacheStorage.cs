/*
 * Defines storage for one cache of items. Adding and removing return string sequences, lookups go
 * by id, key or path, and pinning works on sets of ids. Reset is declared here directly instead of
 * being inherited from IResetable as in the manager interfaces.
 */
using System.Collections.Generic;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache
{
    internal interface ICacheStorage
    {
        // Properties
        IEnumerable<ISpCacheItemData> ItemsData { get; }

        // Manipulate items
        IEnumerable<string> AddItem(ICacheItem item);

        IEnumerable<string> RemoveItem(ICacheItem item);
        IEnumerable<string> RemoveItem(ISpCacheItemData dataItem);
        IEnumerable<string> RemoveItems(ICacheId cacheId);
        IEnumerable<string> RemoveItems(string containerPath);

        ICacheItem FindCurrentItemById(ICacheId cacheId);
        ICacheItem FindCurrentItemByKey(ICacheId cacheId, string key);
        ICacheItem FindItemByPath(string filepath);

        void PinItems(IEnumerable<ICacheId> cacheIds);
        void UnpinItems(IEnumerable<ICacheId> cacheIds);

        void Reset();

        bool IsPathInUse(string path);
    }
}
