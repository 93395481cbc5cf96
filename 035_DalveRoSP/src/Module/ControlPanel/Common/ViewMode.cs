/*
 * Control-panel page kinds, one for each page held by the dashboard view model.
 */
namespace DalveRo.SP.Module.ControlPanel.Common {

  internal enum ViewMode {
    Selector,
    Template,
    Cache,
    Setting,
    Log
  }
}
