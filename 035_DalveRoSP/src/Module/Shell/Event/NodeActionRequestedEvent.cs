/*
 * Wraps a CommandRequestedEvent and carries its result back: NewNode is the output slot, and
 * IsEffective is true only when a source event was supplied.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Module.Shell.Event
{
    internal sealed class NodeActionRequestedEvent
    {
        public NodeActionRequestedEvent(DalveRo.SP.Event.CommandRequestedEvent evt)
        {
            DialogTitle = string.Empty;
            SourceEvent = evt;
        }

        public string DialogTitle { get; private set; }

        public DalveRo.SP.Event.CommandRequestedEvent SourceEvent { get; private set; }

        public IXNode NewNode { get; set; }

        public bool IsEffective
        {
            get
            {
                return SourceEvent != null;
            }
        }
    }
}
