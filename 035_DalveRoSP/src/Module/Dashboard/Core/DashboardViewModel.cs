/*
 * Hosts a dashboard window that switches between a site view and a search-plan manager view by
 * publishing DashboardViewRequestedEvent messages, which it also handles itself. The constructor
 * subscribes its handlers before initializing, so its own handler can receive the first Site
 * request, which restores the saved container layout. Every view request toggles the dialog title
 * between the site title and a localized search-plan title. On closing, it stores the container
 * memento under the site title, shuts down both child view models, saves user data and then shuts
 * itself down.
 */
using System;
using DalveRo.Library;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Dashboard.Common;
using DalveRo.SP.Module.Dashboard.Event;
using DalveRo.SP.Module.Dashboard.Site;
using DalveRo.SP.Module.Dashboard.Site.Event;
using DalveRo.SP.Search;
using DalveRo.SP.UserData;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.Dashboard.Core
{
    internal sealed class DashboardViewModel : ViewModelBase, IDashboardViewModel
    {
        #region [ Fields ]

        private readonly IUserDataManager                   fUserDataManager;
        /// <summary>
        /// Holds the site title and the search-plan title; Toggle is called on every view request,
        /// whichever mode is requested.
        /// </summary>
        private          Toggler<String>                    fDialogTitleHandler;
        private          String                             fDialogTitle;
        /// <summary>
        /// Kept apart from DialogTitle, which changes with the active view, because the memento key
        /// must stay the site title.
        /// </summary>
        private          String                             fSiteDialogTitle;
        
        #endregion

        #region [ Constructors ]

        public DashboardViewModel(IXspServiceProvider             xspProvider,
                                  IPrismServiceProvider           prismProvider,
                                  ISiteViewModel                  site,
                                  ISearchPlanManagerViewModel     search,
                                  IUserDataManager                userDataManager,
                                  ShowDashboardRequestedEvent     evt)
            : base(xspProvider, prismProvider)
        {
            Site = site;
            Search = search;
            fUserDataManager   = userDataManager;

            // Subscribing first lets the request published in _InitializeDashboard reach
            // _OnDashboardViewRequested.
            _SubscribeEvents();
            _InitializeDashboard(evt);
        }

        #endregion

        #region [ Properties ]

        public String DialogTitle
        {
            get { return fDialogTitle; }
            private set { SetValue(ref fDialogTitle, value, () => DialogTitle); }
        }

        public ISiteViewModel Site { get; private set; }

        public ISearchPlanManagerViewModel Search { get; private set; }

        #endregion

        #region [ Methods ]

        #region [ IWindowController methods ]

        public override Boolean StartClosing()
        {
            // The memento is added before the child view models shut down and before
            // _SaveUserData, so it is part of what gets saved.
            _SaveMemento();

            Site.ShutDown();
            Search.ShutDown();
            _SaveUserData();

            ShutDown();

            return base.StartClosing();
        }

        #endregion

        #region [ Event handling methods ]

        private void _OnManageSearchPlansRequested(ManageSearchPlansRequestedEvent evt)
        {
            _SwitchToSearchPlanManager(evt.ManageSearchPlansRequest);
        }

        private void _OnSiteViewCloseRequested(SiteViewCloseRequestedEvent evt)
        {
            _NotifyClose();
        }

        private void _OnDashboardViewRequested(DashboardViewRequestedEvent evt)
        {
            Site.IsSelected = evt.ViewMode == ViewMode.Site;
            Search.IsSelected = evt.ViewMode == ViewMode.Search;
            // The title toggles even when the request is for the view that is already active.
            DialogTitle = fDialogTitleHandler.Toggle();

            // Only the start-up request sets ShouldApplyMemento, so returning from search through
            // _ExitSearch keeps the current layout.
            if (Site.IsSelected && evt.ShouldApplyMemento)
            {
                _ApplyMemento();
            }
        }
        
        #endregion
        
        private void _SubscribeEvents()
        {
            _PubSub.Subscribe<ManageSearchPlansRequestedEvent>(_OnManageSearchPlansRequested);
            _PubSub.Subscribe<SiteViewCloseRequestedEvent>(_OnSiteViewCloseRequested);
            _PubSub.Subscribe<DashboardViewRequestedEvent>(_OnDashboardViewRequested);
        }

        private void _InitializeDashboard(ShowDashboardRequestedEvent evt)
        {
            // The first title comes from the showing event and the second is the localized
            // manage-search-plans title.
            fDialogTitleHandler = new Toggler<String>(evt.DialogTitle, L10NService[NlsKey.ManageSearchPlansTitle]);
            fSiteDialogTitle = evt.DialogTitle;

            Site.Initialize(evt);
            // Closing the search manager publishes a Site request instead of closing the window.
            Search.CloseBehavior = _ExitSearch;

            _PubSub.Publish(new DashboardViewRequestedEvent(ViewMode.Site) { ShouldApplyMemento = true });
        }

        private void _SwitchToSearchPlanManager(Object searchRequest)
        {
            _PubSub.Publish(new DashboardViewRequestedEvent(ViewMode.Search) { SearchRequest = searchRequest });
        }

        private void _ApplyMemento()
        {
            // This looks up by the current DialogTitle, while _SaveMemento uses fSiteDialogTitle;
            // the two keys agree only while the Site view is active, which is the only case that
            // calls this.
            var containerMemento = fUserDataManager.Memento.FindContainerMemento(DialogTitle);

            Site.ContainerCollection.ApplyMemento(containerMemento);
        }

        private void _SaveMemento()
        {
            var containerMemento = Site.ContainerCollection.CreateMemento();
            // Saved under the site title whichever view is active at close.
            fUserDataManager.Memento.AddContainerMemento(fSiteDialogTitle, containerMemento);
        }

        private void _SaveUserData()
        {
            fUserDataManager.Save();
        }

        private void _ExitSearch()
        {
            _PubSub.Publish(new DashboardViewRequestedEvent(ViewMode.Site));
        }

        #endregion
    }
}
