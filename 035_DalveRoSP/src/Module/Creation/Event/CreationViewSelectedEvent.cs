/*
 * Carries a view mode that the new-document view model copies into its ViewMode property.
 */
namespace DalveRo.SP.Module.Creation.Event {

    internal sealed class CreationViewSelectedEvent {

        public CreationViewSelectedEvent(Common.ViewMode viewMode) {
            ViewMode = viewMode;
        }
        public Common.ViewMode ViewMode {
            get;
            private set;
        }
    }
}
