/*
 * Keeps every cached version for one cache id. The newest version is the current item, and it is
 * the only one that may carry a pin. Adding an item drops each held version at or above the new
 * one, makes the new item current, and returns the dropped file paths. Removing an item re-sorts
 * by version and makes the last item current. The cache id comes from the added item, so Match and
 * IsInContainer need at least one AddItem call first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache.Core
{
    [DataContract]
    internal sealed partial class CacheItemCollection : ICacheItemCollection
    {
        [DataMember(Name = "id")]
        ICacheId fCacheId;
        [DataMember(Name = "items")]
        List<ICacheItem> fItems = new List<ICacheItem>();
        [DataMember(Name = "current")]
        string fCurrentItemKey = "";
        /// <summary>
        /// This field has no DataMember, so the pin setting is not part of the serialized form and
        /// starts out false.
        /// </summary>
        bool fPinned;

        public ICacheId Id
        {
            get { return fCacheId; }
        }

        public ICacheItem CurrentItem
        {
            get
            {
                // An empty key means no current item has been chosen yet, so one is taken from the
                // sorted list; with no items the key stays empty and the lookup yields null.
                _InitializeCurrentItem();
                return _FindItemByKey(fCurrentItemKey);
            }
        }

        public IEnumerable<string> AllFilePaths
        {
            get { return fItems.Select(i => i.FilePath).ToArray(); }
        }

        public bool IsEmpty
        {
            get { return !fItems.Any(); }
        }

        public bool Pinned
        {
            set
            {
                fPinned = value;
                _UpdatePin();
            }
        }

        public bool Match(ICacheId cacheId)
        {
            return fCacheId.Match(cacheId);
        }

        public IEnumerable<string> AddItem(ICacheItem item)
        {
            IEnumerable<string> result = _AddItem(item);
            _UpdatePin();

            return result;
        }

        public ICacheItem RemoveItem(ICacheItem item)
        {
            // A null or unknown item removes nothing and yields null, but the current key is still
            // recomputed from the newest remaining version.
            bool result = fItems.Remove(item);
            _UpdateCurrentItem();

            return result ? item : null;
        }

        public ICacheItem RemoveItem(ISpCacheItemData dataItem)
        {
            VersionInfo version = new VersionInfo(dataItem.Version);
            // When no item has this version, null is passed on and nothing is removed.
            ICacheItem item = fItems.FirstOrDefault(i => i.MatchByVersion(version));
            return RemoveItem(item);
        }

        public ICacheItem FindItemByFilePath(string filepath)
        {
            return fItems.FirstOrDefault(item => item.MatchByFilePath(filepath));
        }

        public bool IsInContainer(string containerPath)
        {
            return fCacheId.IsInContainer(containerPath);
        }

        void _InitializeCurrentItem()
        {
            if (String.IsNullOrEmpty(fCurrentItemKey))
            {
                _UpdateCurrentItem(); 
            }
        }

        void _UpdateCurrentItem()
        {
            // CompareVersion is used as an ascending order, so the last element is the highest
            // version; for example, versions 1, 3, 2 sort to 1, 2, 3, and 3 becomes current.
            fItems.Sort((x, y) => x.CompareVersion(y));
            ICacheItem lastItem = fItems.LastOrDefault();
            fCurrentItemKey = lastItem != null ? lastItem.Key : String.Empty;
        }

        void _UpdatePin()
        {
            // Unpinning every item first leaves at most the current item pinned, so the pin moves
            // to a newer version when one is added.
            _UnpinAll();
            _UpdatePinOnCurrentItem();
        }

        void _UnpinAll()
        {
            fItems.ForEach(item => { item.Unpin(); });
        }

        void _UpdatePinOnCurrentItem()
        {
            ICacheItem currentItem = CurrentItem;
            if (currentItem != null)
            {
                _UpdatePin(currentItem);
            }
        }

        void _UpdatePin(ICacheItem item)
        {
            if (fPinned)
            {
                item.Pin();
                return;
            }
            item.Unpin();
        }

        IEnumerable<string> _AddItem(ICacheItem item)
        {
            IEnumerable<string> files = _RemoveItemsNotOlderThan(item);
            _AddItemImpl(item);
            return files;
        }

        IEnumerable<string> _RemoveItemsNotOlderThan(ICacheItem item)
        {
            // Example: with versions 1, 2 and 3 held, a new version 2 removes 2 and 3 and keeps 1;
            // the array copy lets fItems be changed while the matches are removed.
            var removed = fItems.Where(i => i.CompareVersion(item) >= 0).ToArray();
            removed.ToList().ForEach(i => fItems.Remove(i));
            // A file the new item reuses holds the new content, so it is not handed out for deletion.
            return removed.Select(i => i.FilePath).Where(path => !item.MatchByFilePath(path)).ToArray();
        }

        void _AddItemImpl(ICacheItem item)
        {
            fItems.Add(item);
            // The collection takes the id of the latest added item.
            fCacheId = item.CacheId;
            fCurrentItemKey = item.Key;
        }

        public ICacheItem _FindItemByKey(string key)
        {
            return fItems.FirstOrDefault(item => item.MatchByKey(key));
        }
    }
}
