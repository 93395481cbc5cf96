/*
 * Pairs a cached CMS object with its local file path; Name is null when there is no object.
 */
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Query.Cache
{
    internal sealed class CacheItem : ICacheItem
    {
        #region Properties

        public ICmsObject Object { get; set; }

        public string FilePath { get; set; }

        public string Name => Object?.Name;

        #endregion
    }
}
