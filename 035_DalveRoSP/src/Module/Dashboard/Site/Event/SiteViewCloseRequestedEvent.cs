namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    /// <summary>
    /// Marker event asking the site view to close; it carries no data.
    /// </summary>
    internal sealed class SiteViewCloseRequestedEvent
    {
        #region Constructors
        public SiteViewCloseRequestedEvent()
        {
        }
        #endregion Constructors

    } //End of class SiteViewCloseRequestedEvent

} //End of namespace DalveRo.SP.Module.Dashboard.Site.Event
