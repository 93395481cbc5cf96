/*
 * Stores cached items in groups, one CacheItemCollection per cache id, and exposes the current
 * version of each group as a display snapshot. Adding routes an item to its group and creates the
 * group on first use. Removals return the file paths of items no longer held, and a group left
 * with no items is dropped. Pinning is forwarded by cache id to the matching group, and ids with
 * no group are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache.Core
{
    [DataContract]
    sealed class CacheViewStorage : ICacheStorage
    {
        [DataMember(Name = "storage")]
        readonly List<ICacheItemCollection> fStorage = new List<ICacheItemCollection>();

        public IEnumerable<ISpCacheItemData> ItemsData
        {
            // This is evaluated lazily, so each enumeration builds fresh snapshots of the current
            // items at that moment.
            get { return fStorage.Select(coll => new CacheItemData(coll.CurrentItem)); }
        }

        public IEnumerable<string> AddItem(ICacheItem item)
        {
            // A new group joins the list before it receives the item, and the item's id then
            // becomes the group id, so later lookups match the group.
            return _FindOrAddItemGroup(item.CacheId).AddItem(item);
        }

        public IEnumerable<string> RemoveItem(ICacheItem item)
        {
            ICacheItemCollection itemGroup = _FindItemGroup(item.CacheId);
            if (itemGroup == null)
            {
                // An unknown id yields an empty array rather than null.
                return new string[0];
            }

            ICacheItem removedItem = itemGroup.RemoveItem(item);
            _RemoveItemGroupIfEmpty(itemGroup);

            // Only the removed item's own path is returned, even when its removal changes the
            // group's current item.
            return removedItem != null ? new[] { removedItem.FilePath } : new string[0];
        }

        public IEnumerable<string> RemoveItem(ISpCacheItemData dataItem)
        {
            ICacheItemCollection itemGroup = _FindItemGroup(dataItem.CacheId);
            if (itemGroup == null)
            {
                return new string[0];
            }

            ICacheItem removedItem = itemGroup.RemoveItem(dataItem);
            _RemoveItemGroupIfEmpty(itemGroup);

            return removedItem != null ? new[] { removedItem.FilePath } : new string[0];
        }

        public IEnumerable<string> RemoveItems(ICacheId cacheId)
        {
            ICacheItemCollection itemGroup = _FindItemGroup(cacheId);
            if (itemGroup != null)
            {
                fStorage.Remove(itemGroup);
                // The group is already detached, so its paths are returned without changing its
                // items.
                return itemGroup.AllFilePaths;
            }
            return new string[0];
        }

        public IEnumerable<string> RemoveItems(string containerPath)
        {
            // The list is copied first because each RemoveItems call removes a group from fStorage
            // during the scan. The final ToArray runs the removals now rather than on a later
            // enumeration.
            return fStorage.ToArray()
                .Where(g => g.IsInContainer(containerPath))
                .SelectMany(k => RemoveItems(k.Id))
                .ToArray();
        }

        public ICacheItem FindCurrentItemById(ICacheId cacheId)
        {
            ICacheItemCollection itemGroup = _FindItemGroup(cacheId);
            if (itemGroup != null)
            {
                return itemGroup.CurrentItem;
            }
            return null;
        }

        public ICacheItem FindCurrentItemByKey(ICacheId cacheId, string key)
        {
            ICacheItem item = FindCurrentItemById(cacheId);
            // An item is returned only when the key belongs to the current version; an older
            // version with that key yields null.
            if (item == null || !item.MatchByKey(key))
            {
                return null;
            }
            return item;
        }

        public ICacheItem FindItemByPath(string filepath)
        {
            // Groups are scanned in order, and the scan stops at the first group that holds the
            // path.
            return fStorage.Select(g => g.FindItemByFilePath(filepath)).FirstOrDefault(item => item != null);
        }

        public void PinItems(IEnumerable<ICacheId> cacheIds)
        {
            cacheIds.ForEach(_PinItem);
        }

        public void UnpinItems(IEnumerable<ICacheId> cacheIds)
        {
            cacheIds.ForEach(_UnpinItem);
        }

        public void Reset()
        {
            // Clears every group without reporting their file paths.
            fStorage.Clear();
        }

        public bool IsPathInUse(string path)
        {
            return false;
        }

        ICacheItemCollection _FindOrAddItemGroup(ICacheId cacheId)
        {
            ICacheItemCollection result = _FindItemGroup(cacheId);
            if (result == null)
            {
                result = new CacheItemCollection();
                fStorage.Add(result);
            }

            return result;
        }

        ICacheItemCollection _FindItemGroup(ICacheId cacheId)
        {
            return fStorage.FirstOrDefault(g => g.Match(cacheId));
        }

        void _RemoveItemGroupIfEmpty(ICacheItemCollection itemGroup)
        {
            if (itemGroup != null && itemGroup.IsEmpty)
            {
                fStorage.Remove(itemGroup);
            }
        }

        void _PinItem(ICacheId cacheId)
        {
            ICacheItemCollection itemGroup = _FindItemGroup(cacheId);
            if (itemGroup != null)
            {
                itemGroup.Pinned = true;
            }
        }

        void _UnpinItem(ICacheId cacheId)
        {
            ICacheItemCollection itemGroup = _FindItemGroup(cacheId);
            if (itemGroup != null)
            {
                itemGroup.Pinned = false;
            }
        }
    }
}
