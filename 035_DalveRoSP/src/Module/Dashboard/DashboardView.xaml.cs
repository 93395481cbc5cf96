/*
 * Code-behind for the dashboard window. The container injects the site view and the search-plan
 * manager view through named dependencies, and control initialization places each one in its own
 * host control. The window also lists the UI resource names to preload and appends those of the
 * search-plan manager view.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using DalveRo.SP.Search;
using DalveRo.SP.View;

namespace DalveRo.SP.Module.Dashboard
{
    internal partial class DashboardView : XMetroWindow
    {
        #region [ Constructors ]

        public DashboardView()
        {
            InitializeComponent();
        }

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Named registration, with a public setter for injection and a private getter. Both views
        /// must be injected before _InitializeControlsCore runs, or the hosts get null content.
        /// </summary>
        [Dependency("DashboardSiteView")]
        public Object SiteView
        {
            private get;
            set;
        }

        [Dependency("DashboardSearchPlanManagerView")]
        public Object SearchView
        {
            private get;
            set;
        }

        protected override String _ViewNameCore
        {
            get { return "DashboardView"; }
        }
        
        protected override String[] _UxNamesToPreloadCore
        {
            get
            {
                // This window's own names come first, followed by the search-plan manager's names,
                // with no duplicate removal.
                return new[]
                {
                    "uxViewGridLine", "uxPagination",
                    "uxAddFilter", "uxClearFilter", "uxClearFilters", "uxApplyFilters",
                    "uxQuickFilterValueHint", "uxPageHint", "uxAddFilesHint", "uxAddFolderHint", "uxCreateFolderHint", "uxNewFolderNameHint",
                    "uxExportToTitleHint", "uxSelectFolderHint", "uxCheckinRequestedHint", "uxCheckinRequestedHelpHint", "uxLinkAttrsToUpdateHint",
                    "uxLinkAttrsToUpdateHelpHint", "uxImportSchemasHelpHint", "uxMoveToRecycleBinHint", "uxPermanentDelectionHint"
                }
                .Concat(SearchPlanManagerViewResources.UxNamesToPreload)
                .ToArray();
            }
        }

        #endregion

        #region [ Methods ]

        protected override void _InitializeControlsCore()
        {
            uxSiteHost.Content = SiteView;
            uxSearchHost.Content = SearchView;
        }

        /// <summary>
        /// Left empty, so this window sets no initial focus.
        /// </summary>
        protected override void _InitializeFocusCore()
        {
        }

        #endregion
    }
}
