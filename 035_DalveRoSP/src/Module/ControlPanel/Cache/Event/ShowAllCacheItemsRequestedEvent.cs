/*
 * Asks the list for the given cache view mode to show all items; ConfigCacheViewModel publishes it
 * from ShowAllCommand.
 */
using DalveRo.SP.Module.ControlPanel.Common;

namespace DalveRo.SP.Module.ControlPanel.Cache.Event
{
  internal sealed class ShowAllCacheItemsRequestedEvent
  {
    public ShowAllCacheItemsRequestedEvent(CacheViewMode cacheViewMode)
    {
      CacheViewMode = cacheViewMode;
    }
    public CacheViewMode CacheViewMode { get; private set; }
  }
}
