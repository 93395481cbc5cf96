/*
 * Request payload pairing a node with name/value pairs for its properties to edit. Both are fixed
 * at construction, and the sequence is stored as passed rather than copied.
 */
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.SP.Event {
  internal sealed class NodeEditPropertiesRequested {
    public NodeEditPropertiesRequested(IXNode node, IEnumerable<KeyValuePair<string, object>> keyValues) {
      Node = node;
      KeyValues = keyValues;
    } // NodeEditPropertiesRequested

    public IXNode Node { get; private set; } // Node
    public IEnumerable<KeyValuePair<string, object>> KeyValues { get; private set; } // KeyValues
  } // class - NodeEditPropertiesRequested
} // namespace - DalveRo.SP.Event
