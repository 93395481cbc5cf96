/*
 * Pairs a CMS object with the file path it is cached under, and derives a format string from that
 * path.
 */
using System;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.MyFiles;

namespace DalveRo.SPO.Query.Cache
{
// ========== internal sealed class CacheItem ========== //

internal sealed class CacheItem : ICacheItem
{
    // ----- ICacheItem ----- //

    public CacheItem(ICmsObject cmsObj, string filepath)
    {
        var o = cmsObj;
        var fp = filepath;
        Object = o;
        FilePath = fp;
    }

    public ICmsObject Object { get; }
    
    public string FilePath { get; }
    
    /// <summary>
    /// Computed on every read from FilePath through GetSimpleExtension, so it always follows the
    /// stored path.
    /// </summary>
    public string Format => FilePath.GetSimpleExtension();
}
}
