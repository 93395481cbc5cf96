/*
 * Carries an acquired site location and its derived host location.
 */
using DalveRo.Library.Extension;

namespace DalveRo.SP.Common.Event
{
    public sealed class SiteLocationAcquiredEvent
    {
        #region Constructor

        public SiteLocationAcquiredEvent(string siteLocation)
        {
            // Null becomes an empty string, so HostLocation, which calls ToHostLocation on every
            // read, never runs on null.
            SiteLocation = siteLocation ?? string.Empty;
        }

        #endregion

        #region Public Properties

        public string SiteLocation { get; private set; }

        public string HostLocation
        {
            get { return SiteLocation.ToHostLocation(); }
        }

        #endregion
    }
}
