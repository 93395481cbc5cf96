/*
 * Reports a recycle-bin refresh as the bin plus an exception, both stored as given, so a
 * subscriber can check Error for a failed refresh.
 */
using System;

using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Event
{
    public sealed class RecycleBinUpdatedEvent
    {
        #region Constructor

        public RecycleBinUpdatedEvent(ISpRecycleBin recycleBin, Exception ex)
        {
            RecycleBin = recycleBin;
            Error = ex;
        }

        #endregion

        #region Public Properties

        public ISpRecycleBin RecycleBin { get; private set; }

        public Exception Error { get; private set; }

        #endregion
    }
}
