/*
 * Wraps an accepted OperationRequestedEvent so subscribers receive the original request;
 * OperationController builds its dispatch request from SourceEvent.
 */
namespace DalveRo.SP.Event
{
	#region Event
    internal sealed class OperationAcceptedEvent
    {
        #region Data Member

        public OperationRequestedEvent         SourceEvent      { get; private set; }
        #endregion


        #region Constructor

        public OperationAcceptedEvent(OperationRequestedEvent srcEvent)
        {
            this.SourceEvent = srcEvent;
        }
        #endregion
    }
	#endregion
} // namespace DalveRo.SP.Event
