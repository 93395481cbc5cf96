/*
 * Carries the filter item to be removed. It is set once at construction and is read-only from
 * outside.
 */
using DalveRo.SP.Module.Dashboard.Site.Filter.Core;

namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    internal sealed class RemoveFilterItemRequestedEvent
    {
        public RemoveFilterItemRequestedEvent(FilterItem filterItem)
        {
            FilterItem = filterItem;
        }


        public FilterItem FilterItem { get; private set; }
    }
}
