/*
 * Which cache sub-view is active, or None.
 */
namespace DalveRo.SP.Module.ControlPanel.Common {

  internal enum CacheViewMode {
    None,
    Edit,
    View,
    Meta
  }

}
