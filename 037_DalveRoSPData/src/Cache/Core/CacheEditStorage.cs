/*
 * Holds checked-out cache items in a list, and each add first removes any item with the same cache
 * id. Additions and removals return the file paths of the items they dropped, so the caller can
 * delete those files. Pinning is ignored, and lookups by key fall back to lookup by id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache.Core
{
    /// <summary>
    /// Cache for checkout
    /// </summary>
    [DataContract]
    class CacheEditStorage : ICacheStorage
    {
        [DataMember(Name = "storage")]
        List<ICacheItem> fStorage = new List<ICacheItem>();

        public IEnumerable<ISpCacheItemData> ItemsData
        {
            // A new CacheItemData wrapper is created on each enumeration, so wrappers are not
            // shared between reads.
            get { return fStorage.Select(item => new CacheItemData(item)); }
        }

        public IEnumerable<string> AddItem(ICacheItem item)
        {
            return _ReplaceItem(item);
        }

        public ICacheItem FindCurrentItemById(ICacheId cacheId)
        {
            return fStorage.FirstOrDefault(item => item.MatchByCacheId(cacheId));
        }

        public ICacheItem FindCurrentItemByKey(ICacheId cacheId, string key)
        {
            // The key is ignored. The edit cache keeps a single item per id, so the id alone
            // identifies it.
            return FindCurrentItemById(cacheId);
        }

        public ICacheItem FindItemByPath(string filepath)
        {
            
            return fStorage.FirstOrDefault(item => item.MatchByFilePath(filepath));
        }

        public IEnumerable<string> RemoveItem(ICacheItem item)
        {
            return RemoveItems(item.CacheId);   // only delete edit
        }

        public IEnumerable<string> RemoveItem(ISpCacheItemData dataItem)
        {
            return RemoveItems(dataItem.CacheId);
        }

        public IEnumerable<string> RemoveItems(ICacheId cacheId)
        {
            var item = FindCurrentItemById(cacheId);
            // If no item matched, item is null and List.Remove returns false without changing the
            // list.
            fStorage.Remove(item);

            // Only the removed item's own file is reported. On no match the result is an empty
            // array and never null.
            return item == null ? new string[] { } : new[] { item.FilePath };  // only checkout item
        }

        public IEnumerable<string> RemoveItems(string containerPath)
        {
            // The snapshot lets RemoveItems(cacheId) change fStorage during this query, and the
            // final ToArray forces every removal to run before the method returns.
            return fStorage.ToArray()
                 .Where(item => item.IsInContainer(containerPath))
                 .Select(item => item.CacheId)
                 .SelectMany(RemoveItems)
                 .ToArray();

        }

        public void PinItems(IEnumerable<ICacheId> cacheIds)
        {
            // do nothing
        }

        public void UnpinItems(IEnumerable<ICacheId> cacheIds)
        {
            // we don't pin in edit cache
        }

        public void Reset()
        {
            fStorage.Clear();
        }

        /// <summary>
        /// Determine whether file is in use
        /// Used for validate cacheitem when load it.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsPathInUse(string path)
        {
            // A null or blank path is never reported as in use, even when items exist.
            return !string.IsNullOrWhiteSpace(path) && fStorage.Any(item => item.IsInContainer(path));
        }


        IEnumerable<string> _ReplaceItem(ICacheItem item)
        {
            // The existing item is removed first and the new one appended, so a replaced item
            // moves to the end of the list and its old file path is returned for deletion.
            var filepaths = RemoveItem(item);
            fStorage.Add(item);

            return filepaths;


        }
    }
}
