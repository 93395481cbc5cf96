/*
 * Pairs a cache view mode with a row predicate; ConfigCacheViewModel publishes it with a predicate
 * built from the captured search text.
 */
using System;

namespace DalveRo.SP.Module.ControlPanel.Cache.Event
{
  internal class FilterCacheItemsRequestedEvent
  {
    public FilterCacheItemsRequestedEvent(Common.CacheViewMode cacheViewMode, Predicate<object> filter)
    {
      CacheViewMode = cacheViewMode;
      Filter = filter;
    }
    public Common.CacheViewMode CacheViewMode { get; private set; }
    public Predicate<object> Filter { get; private set; }
  }
}
