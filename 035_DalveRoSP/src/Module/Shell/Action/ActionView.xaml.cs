/*
 * Window subclass that plugs into XMetroWindow's load sequence. It names itself "ActionView", so
 * its preloaded hint names are looked up under that prefix. Its handlers pass the injected
 * L10NService and PubSub to the embedded uxSiteInlineView, and clear PubSub again on unload. Once
 * the base load steps finish, it calls Initialize on a DataContext that implements IInitializable.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using DalveRo.Library;
using DalveRo.Library.Feature;

namespace DalveRo.SP.Module.Shell.Action
{
    internal partial class ActionView : View.XMetroWindow
    {
        public ActionView()
        {
            InitializeComponent();
        }

        // Shared services
        [Microsoft.Practices.Unity.Dependency]
        public IPubSub PubSub { get; set; }

        #region Overrides
        protected override string _ViewNameCore
        {
            get
            {
                return "ActionView";
            }
        }

        protected override string[] _UxNamesToPreloadCore
        {
            get
            {
                // Each name becomes a window resource under its own name; for example
                // "uxCloseHint" is read from "ActionView_uxCloseHint", or from "View_uxCloseHint"
                // when the first lookup starts with "__".
                return new string[] 
                { 
                    "uxAddFilesHint",
                    "uxAddFolderHint",
                    "uxCreateFolderHint",
                    "uxNewFolderNameHint",

                    "uxExportToTitleHint",
                    "uxSelectFolderHint",

                    "uxCheckinRequestedHint",
                    "uxCheckinRequestedHelpHint",
                    "uxLinkAttrsToUpdateHint",
                    "uxLinkAttrsToUpdateHelpHint",

                    "uxImportSchemasHelpHint",

                    "uxMoveToRecycleBinHint",
                    "uxPermanentDelectionHint",

                    "uxRestoreRecycledItemsHint",
                    "uxDeleteRecycledItemsHint",

                    "uxSearchHint",
                    "uxSearchTextHint",

                    "uxCloseHint",
                };
            }
        }

        protected override void _NotifyWindowLoadedCore()
        {
            // Runs as the last base load step, after resources, controls, focus and the close
            // binding; a DataContext without IInitializable is left alone.
            IInitializable initializable = DataContext as IInitializable;
            if (initializable != null)
            {
                /* Invoked for partial ViewModel specialization, 
                 * partial initialization
                 */
                initializable.Initialize();
            }
        }

        protected override void _ShutDownCore()
        {
            base._ShutDownCore();
        }
        #endregion

        private void _OnActionViewLoaded(object sender, RoutedEventArgs e)
        {
            uxSiteInlineView.L10NService = L10NService;
            uxSiteInlineView.PubSub = PubSub;
        }
        
        private void _OnActionViewUnloaded(object sender, RoutedEventArgs e)
        {
            // Null check makes a repeated unload harmless: the first one unsubscribes and clears
            // PubSub, and later ones skip the block.
            if (PubSub != null)
            {
                PubSub.UnsubscribeAll();
                PubSub = null;
            }
        }
    }
}
