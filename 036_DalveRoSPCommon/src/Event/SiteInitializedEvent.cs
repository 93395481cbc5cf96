/*
 * Payload-free signal that a site finished initializing.
 */
namespace DalveRo.SP.Common.Event
{
    public sealed class SiteInitializedEvent
    {
        #region Constructor

        public SiteInitializedEvent()
        { }

        #endregion
    }
}
