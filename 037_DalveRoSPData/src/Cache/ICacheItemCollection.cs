/*
 * Defines a group of cache items that share one ICacheId and expose a current item and all file
 * paths. Pinned can only be written, and each removal returns the item it removed.
 */
using System.Collections.Generic;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache
{
    internal interface ICacheItemCollection
    {
        ICacheId Id { get; }
        ICacheItem CurrentItem { get; }
        IEnumerable<string> AllFilePaths { get; }
        bool IsEmpty { get; }
        bool Pinned { set; }

        bool Match(ICacheId cacheId);

        // Manipulate items
        IEnumerable<string> AddItem(ICacheItem item);
        ICacheItem RemoveItem(ICacheItem item);
        ICacheItem RemoveItem(ISpCacheItemData dataItem);

        ICacheItem FindItemByFilePath(string filepath);

        bool IsInContainer(string containerPath);
    }
}
