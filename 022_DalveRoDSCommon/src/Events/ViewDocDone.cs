/*
 * Adds no members of its own; everything it has comes from PendingEvent.
 */
namespace DalveRo.DS.Common.Events {
    public sealed class ViewDocDone : PendingEvent {
    }
}
