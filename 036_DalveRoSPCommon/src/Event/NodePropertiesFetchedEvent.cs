/*
 * Carries the field values fetched for a node together with the id of its list; both are fixed
 * after construction.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Event
{
    public sealed class NodePropertiesFetchedEvent
    {
        #region Constructor

        public NodePropertiesFetchedEvent(IXId listId, IXData fieldValues)
        {
            ListId = listId;
            FieldValues = fieldValues;
        }

        #endregion

        #region Public Properties

        public IXId ListId { get; private set; }

        public IXData FieldValues { get; private set; }

        #endregion
    }
}
