/*
 * Defines the internal contract for a manager that keeps two separate caches, edit and view,
 * alongside a set of web URLs, and that can be reset through IResetable. Items enter the edit
 * cache with no result, while view additions and most removals hand strings back to the caller.
 * Lookups answer with ICacheItem, and pinning applies to view items only.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalveRo.Library.Feature;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Cache
{
    internal interface ICacheDataManager : IResetable
    {
        #region Properties

        IEnumerable<ISpCacheItemData> EditCacheItemsData { get; }
        IEnumerable<ISpCacheItemData> ViewCacheItemsData { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Takes a manifest folder and a site location and yields Newtonsoft converters, which fit
        /// the params parameter of ICacheFileManager.LoadManifest.
        /// </summary>
        JsonConverter[] CreateJsonConverters(string manifestFolder, string siteLocation);

        // Edit cache
        void   AddEditItem(ICacheItem item);

        // View cache
        IEnumerable<string> AddViewItem(ICacheItem item);

        string RemoveEditItem(ICacheId cacheId);
        IEnumerable<string> RemoveViewItem(ICacheId cacheId);
        /// <summary>
        /// These overloads take either a cache id or an ISpCacheItemData, the same element type
        /// that the two data properties expose.
        /// </summary>
        IEnumerable<string> RemoveViewItem(ISpCacheItemData dataItem);
        IEnumerable<string> RemoveViewItems(ICacheId cacheId);
        void   RemoveDanglingItem(ICacheItem cacheItem);
        IEnumerable<string> RemoveItems(string containerPath);

        void PinViewItems(IEnumerable<ICacheId> cacheIds);
        void UnpinViewItems(IEnumerable<ICacheId> cacheIds);

        void PurgeEditCache();
        void PurgeViewCache();

        // Check local paths if they are in use
        bool IsPathInUse(string path);

        // Get cache item
        ICacheItem FindCurrentEditItemById(ICacheId cacheId);
        ICacheItem FindCurrentViewItemById(ICacheId cacheId);
        ICacheItem FindCurrentItemById(ICacheId cacheId);
        ICacheItem FindCurrentViewItemByKey(ICacheId cacheId, string key);
        ICacheItem FindItemByPath(string filepath);

        // SP web service operations
        IEnumerable<string> WebUrls { get; }
        void AddRootWebUrl(string siteLocation);
        void AddWebUrls(IEnumerable<string> webUrls);
        string FindWebUrl(string url);
        void DeleteWebUrl(string url);
        bool HasWebUrl(string url);

        #endregion
    }
}
