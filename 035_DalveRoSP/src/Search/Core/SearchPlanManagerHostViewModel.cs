/*
 * Hosts the search plan manager as a standalone dialog. The public constructor reads the
 * requesting event and starts either an ad hoc search or the plan list, choosing the dialog title
 * to match. The private constructor marks the inner view model as standalone and routes its close
 * request to this host. Closing shuts the inner view model down before the base closing logic
 * runs.
 */
using System.Linq.Expressions;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Search.Core
{
    internal sealed class SearchPlanManagerHostViewModel : ViewModelBase, ISearchPlanManagerHostViewModel
    {
        #region Constructor

        /// <summary>
        /// The chained private constructor runs first, so the inner view model is already
        /// standalone when a search or the plan list is started.
        /// </summary>
        public SearchPlanManagerHostViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider,
                                              ISearchPlanManagerViewModel searchPlanManagerViewModel, ManageSearchPlansRequestedEvent evt)
            : this(xspProvider, prismProvider, searchPlanManagerViewModel)
        {
            if (evt.AdhocSearch)
            {
                SearchPlanManagerViewModel.StartNewSearch(evt.Source, evt.ManageSearchPlansRequest);
                DialogTitle = L10NService[NlsKey.AdhocSearch];
            }
            else
            {
                SearchPlanManagerViewModel.ShowSearchPlans(evt.Source, evt.ManageSearchPlansRequest);
                DialogTitle = L10NService[NlsKey.ManageSearches];
            }
        }

        /// <summary>
        /// Holding and configuring the inner view model is kept apart from the mode choice.
        /// </summary>
        private SearchPlanManagerHostViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider,
                                               ISearchPlanManagerViewModel searchPlanManagerViewModel)
            : base(xspProvider, prismProvider)
        {
            SearchPlanManagerViewModel = searchPlanManagerViewModel;
            _Initialize();
        }

        #endregion

        #region ISearchPlanHostViewModel

        public string DialogTitle
        {
            get { return fDialogTitle; }
            private set { SetValue(ref fDialogTitle, value, () => DialogTitle); }
        }

        public ISearchPlanManagerViewModel SearchPlanManagerViewModel { get; private set; }

        #endregion

        /// <summary>
        /// Shutting down first lets the inner view model prompt about unsaved plans before the
        /// dialog closes.
        /// </summary>
        public override bool StartClosing()
        {
            SearchPlanManagerViewModel.ShutDown();
            return base.StartClosing();
        }

        private void _Initialize()
        {
            SearchPlanManagerViewModel.IsStandalone = true;
            // A close requested by the inner view model becomes this host's close notification.
            SearchPlanManagerViewModel.CloseBehavior = _NotifyClose;
        }

        #region Fields

        private string fDialogTitle;

        #endregion
    }
}
