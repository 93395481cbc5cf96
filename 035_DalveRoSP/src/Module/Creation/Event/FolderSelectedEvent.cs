/*
 * Carries no data. Receivers read the selected path from the folder selector.
 */
namespace DalveRo.SP.Module.Creation.Event {

	internal sealed class FolderSelectedEvent {
    }
}
