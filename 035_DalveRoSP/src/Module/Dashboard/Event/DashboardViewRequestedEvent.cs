/*
 * Message asking the dashboard to show the site or search view. It can also ask to restore the
 * saved container layout or carry a search request.
 */
using System;
using DalveRo.SP.Module.Dashboard.Common;

namespace DalveRo.SP.Module.Dashboard.Event
{
    internal sealed class DashboardViewRequestedEvent
    {
        #region [ Constructors ]

        public DashboardViewRequestedEvent(ViewMode viewMode)
        {
            ViewMode = viewMode;
        }

        #endregion

        #region [ Properties ]

        public ViewMode ViewMode { get; private set; }

        public Boolean ShouldApplyMemento { get; set; }

        public Object SearchRequest { get; set; }

        #endregion
    }
}
