using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using DalveRo.Library.Feature;
using DalveRo.Library.Json;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Cache.Json;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Cache.Core
{
    /// <summary>
    /// CacheDataManager handles all business logic for cache manipulation
    /// </summary>
    [DataContract]
    internal sealed class CacheDataManager : ICacheDataManager, IResetable
    {
        #region -- Public Members -------------------------------------------

        /// <summary>
        /// The converters map the interfaces in the manifest to concrete types; the item converter
        /// needs the manifest folder and site location to rebuild each item.
        /// </summary>
        public JsonConverter[] CreateJsonConverters(string manifestFolder, string siteLocation)
        {
            return new JsonConverter[]
            {

                new JsonCreationConverter<ICacheItemCollection, CacheItemCollection>(),
                new CacheItemJsonConverter(manifestFolder, siteLocation), // used for prepare cacheitem itself
                new JsonCreationConverter<ICacheId, CacheId>(), 
            
            };

        }

        /// <summary>
        /// Get cacheitem
        /// Edit
        /// </summary>
        public IEnumerable<ISpCacheItemData> EditCacheItemsData
        {
            get { return fEditCache.ItemsData; }
        }

        /// <summary>
        /// Get cacheitem
        /// View
        /// </summary>
        public IEnumerable<ISpCacheItemData> ViewCacheItemsData
        {
            get { return fViewCache.ItemsData; }
        }
        #endregion

        #region -- Public Members: Mutation -------------------------------------------
        /// <summary>
        /// In the edit cache, adding replaces any existing item with the same cache id, so each id
        /// holds at most one edit entry.
        /// </summary>
        public void AddEditItem(ICacheItem item)
        {
            fEditCache.AddItem(item);
        }

        /// <summary>
        /// Add to cache
        /// </summary>
        /// <param name="item"></param>
        /// <returns>filepath to be deleted</returns>
        public IEnumerable<string> AddViewItem(ICacheItem item)
        {
            return fViewCache.AddItem(item);
        }

        /// <summary>
        /// Remove a cachaItem and return its filepath
        /// </summary>
        public string RemoveEditItem(ICacheId cacheId)
        {
            // The edit cache holds at most one item per id, so the first path is the only one;
            // null when nothing matched.
            var filepaths = fEditCache.RemoveItems(cacheId);
            return filepaths.FirstOrDefault();
        }

        /// <summary>
        /// Remove a cachaItem and return its filepath
        /// used for view cache
        /// View: remove staled item by removing an old item and its obsolete item (it affects more in this scenario)
        /// </summary>
        public IEnumerable<string> RemoveViewItem(ICacheId cacheId)
        {
            return fViewCache.RemoveItems(cacheId);
        }

        public IEnumerable<string> RemoveViewItem(ISpCacheItemData dataItem)
        {
            return fViewCache.RemoveItem(dataItem);
        }

        /// <summary>
        /// Remove a cachaItem and return its filepath
        /// used for server cache
        /// </summary>
        public IEnumerable<string> RemoveViewItems(ICacheId cacheId)
        {
            return fViewCache.RemoveItems(cacheId);
        }

        /// <summary>
        /// Recover from network economic accident
        /// </summary>
        public void RemoveDanglingItem(ICacheItem cacheItem)
        {
            // Clears the item from both caches, because it is not known which cache holds it.
            fEditCache.RemoveItem(cacheItem);
            fViewCache.RemoveItem(cacheItem);
        }

        /// <summary>
        /// Remove cacheitems from it's printsafe list and finally remove from cache if possible.
        /// </summary>
        /// <param name="containerPath"></param>
        public IEnumerable<string> RemoveItems(string containerPath)
        {
            // Paths from both caches are joined; callers are expected to delete the returned
            // files.
            return fEditCache.RemoveItems(containerPath).Concat(fViewCache.RemoveItems(containerPath));
        }
        #endregion

        #region -- Public Members: Interrogation -------------------------------------------
        /// <summary>
        /// Find current cacheitem, null is possible
        /// From edit cache
        /// </summary>
        /// <param name="cacheId"></param>
        /// <returns></returns>
        public ICacheItem FindCurrentEditItemById(ICacheId cacheId)
        {
            return fEditCache.FindCurrentItemById(cacheId);

        }

        /// <summary>
        /// Find current cacheitem, null is possible
        /// from view cache
        /// </summary>
        /// <param name="cacheId"></param>
        /// <returns></returns>
        public ICacheItem FindCurrentViewItemById(ICacheId cacheId)
        {
            return fViewCache.FindCurrentItemById(cacheId);
        }


        /// <summary>
        /// Find regardless of location
        /// </summary>
        /// <param name="cacheId"></param>
        /// <returns></returns>
        public ICacheItem FindCurrentItemById(ICacheId cacheId)
        {
            // The edit cache wins: a checked-out copy hides any read-only copy with the same id.
            return FindCurrentEditItemById(cacheId) ?? FindCurrentViewItemById(cacheId);
        }

        /// <summary>
        /// Find current cacheitem, null is possible
        /// </summary>
        /// <param name="cacheId"></param>
        /// <returns></returns>
        public ICacheItem FindCurrentViewItemByKey(ICacheId cacheId, string key)
        {
            return fViewCache.FindCurrentItemByKey(cacheId, key);
        }

        /// <summary>
        /// Find cacheitem by path
        /// Priority: Edit, View
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public ICacheItem FindItemByPath(string filepath)
        {
            return _FindEditItemByPath(filepath) ?? _FindViewItemByPath(filepath);
        }

        /// <summary>
        /// Pin this cacheitem
        /// </summary>
        /// <param name="cacheIds"></param>
        public void PinViewItems(IEnumerable<ICacheId> cacheIds)
        {
            fViewCache.PinItems(cacheIds);
        }

        public void UnpinViewItems(IEnumerable<ICacheId> cacheIds)
        {
            fViewCache.UnpinItems(cacheIds);
        }

        public void PurgeEditCache()
        {
            fEditCache.Reset();
        }

        public void PurgeViewCache()
        {
            fViewCache.Reset();
        }

        public void Reset()
        {
            fEditCache.Reset();
            fViewCache.Reset();
        }

        public bool IsPathInUse(string path)
        {
            // Only the edit cache is checked; view items never count as in use.
            return fEditCache.IsPathInUse(path);
        }

        #endregion

        #region -- Private Members -------------------------------------------
        public ICacheItem _FindEditItemByPath(string filepath)
        {
            return fEditCache.FindItemByPath(filepath);
        }

        public ICacheItem _FindViewItemByPath(string filepath)
        {
            return fViewCache.FindItemByPath(filepath);
        }
        #endregion

        #region -- Private Storage -------------------------------------------
        /// <summary>
        /// These names are the JSON keys in the manifest; renaming them would stop existing
        /// manifests from loading.
        /// </summary>
        [DataMember(Name = "edit_cache")]
        ICacheStorage fEditCache = new CacheEditStorage();
        [DataMember(Name = "view_cache")]
        ICacheStorage fViewCache = new CacheViewStorage();
        [DataMember(Name="meta_cache")]
        ICacheMetaStorage fMetaCache = new CacheMetaStorage();


        #endregion

        #region -- Public Members: Meta -------------------------------------------
        public IEnumerable<string> WebUrls { get { return fMetaCache.WebUrls; } }

        /// <summary>
        /// Add sitelocation when program starts
        /// </summary>
        /// <param name="siteLocation"></param>
        public void AddRootWebUrl(string siteLocation)
        {
            fMetaCache.AddWebUrls(new[] { new Uri(siteLocation).LocalPath });
        }

        public void AddWebUrls(IEnumerable<string> webUrls)
        {
            fMetaCache.AddWebUrls(webUrls);
        }

        public string FindWebUrl(string url)
        {
            return fMetaCache.FindWebUrl(url);
        }

        public void DeleteWebUrl(string url)
        {
            fMetaCache.DeleteWebUrl(url);
        }

        public bool HasWebUrl(string url)
        {
            return fMetaCache.HasWebUrl(url);
        }



        #endregion

    }
}
