/*
 * Payload-free signal asking for a logout.
 */
namespace DalveRo.SP.Common.Event
{
    public sealed class LogoutRequestedEvent
    { }
}
