/*
 * Code-behind for the new-document window. It places the injected template and folder selector
 * views into their content hosts and selects the template tab. It focuses the file-name box when
 * the window loads and whenever a FocusOnFileNameRequestedEvent is published. It drops all its
 * pub/sub subscriptions when the window unloads.
 */
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Library;
using DalveRo.SP.Module.Creation.Event;

namespace DalveRo.SP.Module.Creation.Document {

    internal partial class NewDocumentView : View.XMetroWindow {
        public NewDocumentView() {
            InitializeComponent();
        }
        #region Dependency injection bearers
        [Dependency]
        public IPubSub PubSub {
            set {
                // Only the first injected instance is kept and subscribed, so a repeated injection
                // cannot add a duplicate focus subscription.
                if (fPubSub == null) {
                    fPubSub = value;
                    fPubSub.Subscribe<FocusOnFileNameRequestedEvent>(_OnFocusOnFileNameRequested);
                }
            }
        }
        /// <summary>
        /// Filled by the container with a named registration, then assigned as content in
        /// _InitializeControlsCore. The getter is private.
        /// </summary>
        [Dependency("TemplateSelectorView")]
        public object TemplateSelectorView {
            private get;
            set;
        }
        [Dependency("FolderSelectorView")]
        public object FolderSelectorView {
            private get;
            set;
        }
        #endregion
        #region XMetroWindow members
        protected override string _ViewNameCore {
            get {
                return "NewDocumentView";
            }
        }
        protected override string[] _UxNamesToPreloadCore {
            get {
                return new string[] {
                    "uxSelectTemplateHint", "uxSelectFolderHint", "uxSetupPropertiesHint", "uxConfigTemplateHint",
                    "uxCreateHint", "uxNewFolderNameHint", "uxAddFolderHint", "uxFileNameHint", "uxLocationHint", "uxTemplateHint"
                };
            }
        }
        protected override void _InitializeControlsCore() {
            // The injected properties must already be set by this point, otherwise the hosts
            // receive null content.
            uxTemplateSelector.Content = TemplateSelectorView;
            uxContainerSelector.Content = FolderSelectorView;
            uxTemplateTab.IsSelected = true;
        }
        protected override void _NotifyWindowLoadedCore() {
            base._NotifyWindowLoadedCore();
            uxFileName.Focus();
        }
        #endregion
        #region UI Events
		private void _OnNewDocumentViewMouseUp(object sender, MouseButtonEventArgs e) {
            // A mouse-up handled at window level cancels any pending inline add-folder entry.
            uxAddFolder.Cancel();
        }
		private void _OnNewDocumentViewUnloaded(object sender, RoutedEventArgs e) {
            if (fPubSub != null) {
                // The field is cleared after unsubscribing so the PubSub setter would accept and
                // subscribe a new instance again.
                fPubSub.UnsubscribeAll();
                fPubSub = null;
            }
        }
        #endregion
        #region PubSub Events
        private void _OnFocusOnFileNameRequested(FocusOnFileNameRequestedEvent evt) {
            uxFileName.Focus();
        }
        #endregion
        #region Private
        private IPubSub fPubSub;
        #endregion
    }
}
