/*
 * Event class with no payload; receiving an instance of the type is the whole message.
 */
namespace DalveRo.SP.Module.Creation.Event
{
    internal sealed class FocusOnFileNameRequestedEvent
    {
    }
}
