/*
 * Requests a sync of search results. RemovedResultIds lists results to drop, and
 * UpdatedViewDataItems pairs ids with their new view data. Both sequences are stored as given,
 * without copying or null checks.
 */
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Event
{
    public sealed class SearchResultSyncRequestedEvent
    {
        #region Constructor

        public SearchResultSyncRequestedEvent(IEnumerable<IXId> removedResultIds, IEnumerable<System.Tuple<IXId, IXViewData>> updatedViewData)
        {
            RemovedResultIds = removedResultIds;
            UpdatedViewDataItems = updatedViewData;
        }

        #endregion

        #region Public Properties

        public IEnumerable<IXId> RemovedResultIds { get; private set; }

        public IEnumerable<System.Tuple<IXId, IXViewData>> UpdatedViewDataItems { get; private set; }

        #endregion
    }
}
