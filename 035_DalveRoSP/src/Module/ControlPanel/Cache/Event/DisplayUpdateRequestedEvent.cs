/*
 * A payload-less signal; ConfigCacheViewModel answers it by refreshing its whole display.
 */
namespace DalveRo.SP.Module.ControlPanel.Cache.Event
{
  internal sealed class DisplayUpdateRequestedEvent {}
}
