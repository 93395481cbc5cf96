/*
 * Carries the sort orders requested for a node list, given at construction and readable afterwards
 * but not replaceable.
 */
using System.Collections.Generic;

using DalveRo.Library.Model;

namespace DalveRo.SP.Module.Dashboard.Site.Event
{
  internal sealed class SortNodeListRequestedEvent
  {
    public SortNodeListRequestedEvent(IEnumerable<IOrderInfo> sortInfo)
    {
      SortInfo = sortInfo;
    }

    public IEnumerable<IOrderInfo> SortInfo { get; private set; }
  }
}
