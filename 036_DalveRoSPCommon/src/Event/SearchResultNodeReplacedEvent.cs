/*
 * Announces that the search result node with Id replaces the nodes in RemovedIds, along with the
 * originating Source. The id list is stored as given, without a null check.
 */
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Event
{
    public sealed class SearchResultNodeReplacedEvent
    {
        #region Constructor

        public SearchResultNodeReplacedEvent(IXId xid, IEnumerable<IXId> xids, object source)
        {
            Id = xid;
            RemovedIds = xids;
            Source = source;
        }

        #endregion

        #region Public Properties

        public IXId Id { get; private set; }

        public IEnumerable<IXId> RemovedIds { get; private set; }

        public object Source { get; private set; }

        #endregion
    }
}
