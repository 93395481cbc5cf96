/*
 * Announces a created search result node by id and keeps the originating object in Source; both
 * are fixed after construction.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Event
{
    public sealed class SearchResultNodeCreatedEvent
    {
        #region Constructor

        public SearchResultNodeCreatedEvent(IXId xid, object source)
        {
            Id = xid;
            Source = source;
        }

        #endregion

        #region Public Properties

        public IXId Id { get; private set; }

        public object Source { get; private set; }

        #endregion
    }
}
