/*
 * Asks for opened documents tied to the adapter identified by AdapterId to be saved and closed.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Event
{
    public sealed class SaveAndCloseOpenedDocumentsRequestedEvent
    {
        #region Constructor

        public SaveAndCloseOpenedDocumentsRequestedEvent(int adapterId)
        {
            AdapterId = adapterId;
        }

        #endregion

        #region Public Properties

        public int AdapterId { get; private set; }

        #endregion
    }
}
