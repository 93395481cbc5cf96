/*
 * Event payload naming a selected container view model and the object that raised it. Both are
 * fixed at construction and read-only afterwards.
 */
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Event {
  internal sealed class ContainerSelectedEvent {
    public ContainerSelectedEvent(object source, IXContainerViewModel container) {
      Source = source;
      Container = container;
    } // ContainerSelectedEvent


    public object Source { get; private set; } // Source
    public IXContainerViewModel Container { get; private set; } // Container
  } // class - ContainerSelectedEvent
} // namespace - DalveRo.SP.Event
