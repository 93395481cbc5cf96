/*
 * Carries no data. On receipt, the view model refreshes CanCreateFolder and the create command.
 */
namespace DalveRo.SP.Module.Creation.Event {

    internal sealed class DisplayUpdateRequestedEvent {
    }
}
