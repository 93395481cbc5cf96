/*
 * Carries no data. Receivers re-read SelectedTemplateUrl from the template selector.
 */
namespace DalveRo.SP.Module.Creation.Event {

    internal sealed class TemplateSelectedEvent {
    }
}
