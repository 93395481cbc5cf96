/*
 * Asks for a site's cache to be reloaded. ShouldSaveAndCloseDocuments defaults to false and can be
 * set before publishing.
 */
namespace DalveRo.SP.Common.Event
{
    public sealed class ReloadCacheRequestedEvent
    {
        #region Constructor

        public ReloadCacheRequestedEvent(string siteLocation)
        {
            SiteLocation = siteLocation;
        }

        #endregion

        #region Public Properties

        public string SiteLocation { get; private set; }

        public bool ShouldSaveAndCloseDocuments { get; set; }

        #endregion
    }
}
