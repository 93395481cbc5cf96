/*
 * Carries an action key and the URLs of the selected items; ConfigCacheViewModel dispatches on the
 * key.
 */
using System.Collections.Generic;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Module.ControlPanel.Cache.Event
{
  internal sealed class CacheCommandRequestedEvent
  {
    public int ActionKey { get; set; }
    public IEnumerable<string> SelectedItemUrls { get; set; }
  }
}
