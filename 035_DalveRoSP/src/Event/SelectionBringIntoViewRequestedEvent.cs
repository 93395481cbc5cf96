/*
 * Message object that carries a single settable node, typed as object.
 */
namespace DalveRo.SP.Event
{
    internal sealed class SelectionBringIntoViewRequestedEvent
    {
        public object Node { get; set; }
    }
}
