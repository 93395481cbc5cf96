/*
 * Payload-free request to show the configuration manager.
 */
namespace DalveRo.SP.Common.Event
{
    public sealed class ShowConfigManagerRequestedEvent
    {
        #region Constructor

        public ShowConfigManagerRequestedEvent()
        { }

        #endregion
    }
}
