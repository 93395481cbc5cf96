/*
 * Requests that a dashboard be shown. Defaults are the Dashboard role, an empty array of selected
 * URLs, SelectImages false and ActionKey 0.
 */
using System.Collections.Generic;

using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Event
{
    public sealed class ShowDashboardRequestedEvent
    {
        public ShowDashboardRequestedEvent()
        {
            Role = DashboardRole.Dashboard;
            SelectedUrls = new string[0];
        }

        public DashboardRole Role { get; set; }

        public bool SelectImages { get; set; }

        public string DialogTitle { get; set; }

        public int ActionKey { get; set; }

        public IEnumerable<string> SelectedUrls { get; set; }
    }
}
