/*
 * Control-panel dashboard holding the five page view models and an inline-view-displayed flag.
 */
using DalveRo.SP.Module.ControlPanel.Base;

namespace DalveRo.SP.Module.ControlPanel.Dashboard {

  internal interface IConfigDashboardViewModel {
    bool InlineViewDisplayed { get; set; }

    IConfigViewModel Selector { get; }

    IConfigViewModel Template { get; }

    IConfigViewModel Cache { get; }

    IConfigViewModel Setting { get; }

    IConfigViewModel Log { get; }
  }

}
