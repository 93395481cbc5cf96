/*
 * Coordinates the dashboard. It listens on the pub/sub bus for show-dashboard, profile-name,
 * command-accepted and search-field requests. It also serves view-model packets for nodes,
 * containers and search results by querying the site and search-history managers and handing the
 * view data to the view-model provider. Node commands arrive through ExecuteCommand, which runs an
 * optional pre-command hook. It then either handles a few action keys locally or publishes a
 * CommandRequestedEvent carrying version data, a warning message and user data. Profile names
 * picked per list are kept in memory, keyed by list id. Subscriptions are made in the constructor,
 * so the instance must exist before those events are published.
 */
using DalveRo.SP.Common.Base;
using DalveRo.SP.UserData;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Shared.Command;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Domain.Site;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Module.Dashboard.Site;
using DalveRo.SP.ViewModel;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Message;
using DalveRo.SP.Display;
using DalveRo.Library;
using DalveRo.Library.X;
using DalveRo.Library.Work;
using DalveRo.Library.Packet;
using DalveRo.Library.Extension;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.Service;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Search.Event;
using DalveRo.SP.Event;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DalveRo.SP.View;
using DalveRo.SP.Shared.Message;

namespace DalveRo.SP.Module.Dashboard.Core
{
    internal sealed class DashboardController : ModuleControllerBase, IDashboardController, IXNodeViewModelLoadService, ICommandService, ISiteServiceProvider, ISearchServiceProvider
    {
        public DashboardController(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ISiteManager siteManager, ISiteOperator siteOperator, ISearchHistoryManager searchHistoryManager, INodeCommandDispatcher nodeCommandDispatcher, IViewModelProvider viewModelProvider, IMessageProvider messageProvider, ISiteService siteService, ISearchService searchService, IUserDataManager userDataManager)
            : base(xspProvider, prismProvider)
        {
            fSiteManager = siteManager;
            fSiteOperator = siteOperator;
            fSearchHistoryManager = searchHistoryManager;
            fNodeCommandDispatcher = nodeCommandDispatcher;
            fViewModelProvider = viewModelProvider;
            fMessageProvider = messageProvider;
            fSiteService = siteService;
            fSearchService = searchService;
            fUserDataManager = userDataManager;

            // Subscribing here ties the event handlers to construction. Each constructed instance
            // adds its own set of subscriptions.
            _SubscribeEvents();
        }

        public XNodeViewModelPacket CreateNodeViewModelUpdateInfo(IXId xid)
        {
            // Site data is tried first. The search-history manager is asked only when the site
            // manager returns null, so an id known to both resolves to the site view data.
            IXViewData viewData = fSiteManager.QueryNodeViewData(xid) ?? fSearchHistoryManager.QueryResultNodeViewData(xid);
            return new XNodeViewModelPacket { ViewModel = fViewModelProvider.CreateXNodeViewModel(viewData) };
        }

        public XNodeViewModelPacket CreateContainerViewModelUpdateInfo(IXId xid)
        {
            XViewDataPacket viewDataPacket = fSiteManager.QueryContainerViewData(xid);
            return fViewModelProvider.CreateContainerViewModelPacket(viewDataPacket);
        }

        public XNodeViewModelPacket CreateSearchResultViewModelUpdateInfo(IXId xid)
        {
            XViewDataPacket viewDataPacket = fSearchHistoryManager.QuerySearchResultViewData(xid);
            // The packet's built-in sort is disabled before the container packet is built. Site
            // containers in CreateContainerViewModelUpdateInfo do not get this call.
            viewDataPacket.DisableBuildInSort();
            return fViewModelProvider.CreateContainerViewModelPacket(viewDataPacket);
        }



        /// <summary>
        /// This optional hook receives the action key before every dispatch, including selections
        /// that turn out to be empty and therefore do nothing further.
        /// </summary>
        public System.Action<int> NodeListPreCommandAction { get; set; }

        public IXContainerViewModel CreateSearchHistoryViewModel(IEnumerable<ISearchResultId> resultIds)
        {
            // The provider's node factory method and this controller go to the search service,
            // which builds the root from the result ids.
            return fSearchService.CreateRootViewModel(resultIds, fViewModelProvider.CreateXNodeViewModel, this);
        }

        public IXContainerViewModel CreateSearchResultViewModel(IXViewData viewData)
        {
            return fViewModelProvider.CreateXNodeViewModel(viewData) as IXContainerViewModel;
        }

        public void UpdateSelectedProfileName(IXId listId, string profileName)
        {
            // The name is stored for _FindProfileName, which answers ProfileNameRequestedEvent.
            fSelectedProfileInfo.AddOrUpdate(listId, profileName);
        }

        public IEnumerable<ISearchResultId> QuerySearchResultIdsToSave(IEnumerable<IXId> xIds)
        {
            return fSearchHistoryManager.QuerySearchResultIdsToSave(xIds);
        }

        public void ExecuteCommand(IEnumerable<IXNodeViewModel> nodes, int actionKey)
        {
            if (NodeListPreCommandAction != null)
            {
                NodeListPreCommandAction(actionKey);
            }

            _ExecuteCommand(nodes, actionKey);
        }

        public ISiteService SiteService
        {
            get
            {
                return fSiteService;
            }
        }

        public ISearchService SearchService
        {
            get
            {
                return fSearchService;
            }
        }



        private void _OnShowDashboardRequested(ShowDashboardRequestedEvent evt)
        {
            // The display context is disposed once the dialog call returns or throws.
            using (_DisplayContext)
            {
                _ShowDashboardView(evt);
            }
        }

        private void _OnProfileNameRequested(ProfileNameRequestedEvent evt)
        {
            // The answer is written into the event object rather than returned.
            evt.ProfileName = _FindProfileName(evt.XIdPath);
        }

        private void _OnCommandAccepted(CommandAcceptedEvent evt)
        {
            fNodeCommandDispatcher.AcceptCommandRequest(evt);
        }

        private void _OnQuerySearchFieldsRequested(QuerySearchFieldsRequestedEvent evt)
        {
            _QueryList(evt.ListRelativeUrl, evt.WorkPackage);
        }

        private void _SubscribeEvents()
        {
            _PubSub.Subscribe<ShowDashboardRequestedEvent>(_OnShowDashboardRequested);
            _PubSub.Subscribe<ProfileNameRequestedEvent>(_OnProfileNameRequested);
            _PubSub.Subscribe<CommandAcceptedEvent>(_OnCommandAccepted);
            _PubSub.Subscribe<QuerySearchFieldsRequestedEvent>(_OnQuerySearchFieldsRequested);
        }

        private void _ShowDashboardView(ShowDashboardRequestedEvent evt)
        {
            DashboardView view = _ViewService.CreateView<DashboardView, IDashboardViewModel, ShowDashboardRequestedEvent>("evt", evt);
            _ViewService.ShowDialog(view, ViewUtils.DisposeWindow);
        }

        private string _FindProfileName(IXIdPath xIdPath)
        {
            IXId listId = SiteService.QueryListId(xIdPath);
            // If no list is found for the path, the result is an empty string rather than null.
            return listId != null ? fSelectedProfileInfo.FindProfileName(listId) : string.Empty;
        }

        private void _QueryList(string listRelativeUrl, IWorkPackage workPackage)
        {
            fSiteOperator.QueryList(new QueryListRequest { ListRelativeUrl = listRelativeUrl, WorkPackage = workPackage });
        }

        private void _ExecuteCommand(IEnumerable<IXNodeViewModel> nodes, int actionKey)
        {
            // An array argument is reused as-is, so the sequence is enumerated at most once.
            IXNodeViewModel[] nodeArray = nodes as IXNodeViewModel[] ?? nodes.ToArray();
            if (nodeArray.IsEmpty())
            {
                // An empty selection publishes nothing and touches no service.
                return;
            }

            // The id paths are built before the switch because both the clipboard case and the
            // published event need them.
            IXIdPath[] xIdPaths = nodeArray.Select(n => n.CreateIdPath()).ToArray();
            switch (actionKey)
            {
                // Keys 100 and 1006 are handled entirely here and return without publishing. Key
                // 1006 renames only the first node, passing null as the second argument.
                case 100:
                    SiteService.CopyLocation(nodeArray);
                    return;
                case 1006:
                    SiteService.RenameNode(nodeArray.FirstOrDefault(), null);
                    return;
                // Keys 106 and 107 put the paths on the site service clipboard and then fall
                // through to publishing, so they also raise a CommandRequestedEvent. Every other
                // key goes straight to publishing.
                case 106:
                case 107:
                    SiteService.AddToClipboard(actionKey, xIdPaths);
                    break;
            }

            // Version data is queried once for all selected paths together. Its VersionMode is
            // also copied to a top-level field of the event.
            VersionData verData = fSiteManager.QueryVersionData(xIdPaths);
            _PubSub.Publish(new CommandRequestedEvent
            {
                IdPaths = xIdPaths,
                ActionKey = actionKey,
                VersionData = verData,
                VersionMode = verData.VersionMode,
                WarningMessage = fMessageProvider.CreateWarningMessage(nodeArray, actionKey),
                UserData = fUserDataManager.Data
            });
        }



        private readonly ISiteManager fSiteManager;
        private readonly ISiteOperator fSiteOperator;
        private readonly ISearchHistoryManager fSearchHistoryManager;
        /// <summary>
        /// Created along with the controller. Nothing in this class removes entries, so they last
        /// as long as the registered singleton.
        /// </summary>
        private readonly IdProfileNameCollection fSelectedProfileInfo = new IdProfileNameCollection();
        private readonly INodeCommandDispatcher fNodeCommandDispatcher;
        private readonly IViewModelProvider fViewModelProvider;
        private readonly IMessageProvider fMessageProvider;
        private readonly IUserDataManager fUserDataManager;
        private readonly ISiteService fSiteService;
        private readonly ISearchService fSearchService;
    }
}
