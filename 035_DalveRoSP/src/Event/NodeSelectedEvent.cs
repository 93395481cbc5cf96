/*
 * Event payload naming a selected node view model and the object that published it, both fixed
 * when constructed.
 */
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Event {
  internal sealed class NodeSelectedEvent {
    public NodeSelectedEvent(object source, IXNodeViewModel node) {
      Source = source;
      Node = node;
    } // NodeSelectedEvent


    public object Source { get; private set; } // Source
    public IXNodeViewModel Node { get; private set; } // Node
  } // class - NodeSelectedEvent
} // namespace - DalveRo.SP.Event
