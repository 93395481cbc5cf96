/*
 * Pairs a list-items query response with the id path of its parent; both are stored as given and
 * fixed after construction.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Common.Event
{
    public sealed class ListItemsQueriedEvent
    {
        #region Constructor

        public ListItemsQueriedEvent(IQueryListItemsResponse response, IXIdPath parentIdPath)
        {
            ParentIdPath = parentIdPath;
            Response = response;
        }

        #endregion

        #region Public Properties

        public IXIdPath ParentIdPath { get; private set; }

        public IQueryListItemsResponse Response { get; private set; }

        #endregion
    }
}
