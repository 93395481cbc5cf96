using System;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Models
{
    /// <summary>
    /// A repository object held in the local cache.
    /// </summary>
    public interface ICacheItem
    {
        ICmsObject Object { get; }
        string FilePath { get; } // File path in cache area
        string Name { get; }
    }
}
