/*
 * Provides the search-history branch of the shell navigation tree. It builds the root from the
 * search result ids stored in common user data and saves the ids back on shutdown. It also acts as
 * the load service that turns manager view data into node and search-result view models. Bus
 * events keep the tree current: node, descendant and resource sync requests become sync packets
 * applied to the root, and search-result syncs go through a SearchHistoryHandler created with that
 * root. Actions on nodes are mapped to search-history keys before reaching the command provider,
 * and host-origin checks use RequestSourceTest, which the navigation view model assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.Model;
using DalveRo.Library.Packet;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Shell.Base;
using DalveRo.SP.Module.Shell.Event;
using DalveRo.SP.Search;
using DalveRo.SP.Shared.Search;
using DalveRo.SP.Shared.UserData;
using DalveRo.SP.UseCase;
using DalveRo.SP.UserData;
using DalveRo.SP.View;
using DalveRo.SP.ViewModel;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Shell.Search.Core
{
  sealed class SearchHistoryController : ShellFeatureControllerBase, ISearchHistoryController, ISearchServiceProvider, ICommandService, IXNodeViewModelLoadService, ISearchHistoryHostService
  {
    public SearchHistoryController(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider
      , IViewModelProvider viewModelProvider, ISearchResultCommandProvider commandProvider
      , ISpConfig spConfig, IShellService shellService, ISearchService searchService
      , ISearchHistoryManager searchHistoryManager, IUserDataManager userDataManager)
      : base(xspProvider, prismProvider, viewModelProvider, commandProvider)
    {
      fConfig = spConfig;
      fShellService = shellService;
      fSearchService = searchService;
      fSearchHistoryManager = searchHistoryManager;
      fUserDataManager = userDataManager;
      // The command provider executes commands through this object, and ExecuteCommand turns each
      // request into an ExecuteCommandRequestedEvent on the bus.
      commandProvider.SetCommandService(this);

      _SubscribeEvents();
    }

    /// <summary>
    /// Assigned from outside after construction; until then IsRequestFromHost returns false.
    /// </summary>
    public Predicate<object> RequestSourceTest { private get; set; }

    public ISearchService SearchService { get { return fSearchService; } }

    public void ExecuteCommand(IEnumerable<IXNodeViewModel> nodes, int actionKey)
    {
      _PubSub.Publish(new ExecuteCommandRequestedEvent(nodes, actionKey));
    }

    protected override void _InvokeActionCore(IXNodeViewModel node, int actionKey)
    {
      // Keys are translated first; an unmapped key becomes 0, and that 0 is passed to the command
      // provider like any other key.
      int key = _QueryActionKeyFromNode(node, actionKey);
      if (key == OpenDocumentKey)
        new OpenDocumentUseCase(_L10NService, fShellService, _PubSub, fConfig).Execute(node, () => _CommandProvider.ExecuteCommand(OpenAuthoringDocumentKey), () => _CommandProvider.ExecuteCommand(OpenSourceDocumentKey));
      else
        _CommandProvider.ExecuteCommand(key);
    }

    public bool SearchSelectedContainer(ExecuteSearchRequestedEvent evt)
    {
      var busEvent = new SearchSelectedContainerEvent(evt.SearchInput);
      _PubSub.Publish(busEvent);
      // The result is whatever Success holds once Publish has returned.
      return busEvent.Success;
    }

    public IXNodeViewModelLoadService LoadService { get { return this; } }

    public void RemoveViewModel(IXNodeViewModel node)
    {
      node.Remove();
    }

    public bool IsRequestFromHost(object source)
    {
      return RequestSourceTest != null && RequestSourceTest(source);
    }

    public XNodeViewModelPacket CreateNodeViewModelUpdateInfo(IXId xid)
    {
      var viewData = fSearchHistoryManager.QueryResultNodeViewData(xid);
      return new XNodeViewModelPacket { ViewModel = _ViewModelProvider.CreateXNodeViewModel(viewData) };
    }

    public XNodeViewModelPacket CreateContainerViewModelUpdateInfo(IXId xid)
    {
      return null;
    }

    public XNodeViewModelPacket CreateSearchResultViewModelUpdateInfo(IXId xid)
    {
      var packet = fSearchHistoryManager.QuerySearchResultViewData(xid);
      packet.DisableBuildInSort();
      return _ViewModelProvider.CreateContainerViewModelPacket(packet);
    }

    #region Overrides of ShellFeatureControllerBase
    protected override IXContainerViewModel _CreateRootViewModelCore()
    {
      // The persisted result ids seed the root, and the handler is recreated with each new root so
      // search-result syncs target the current tree.
      var searchResultIds = _CommonUserData.SearchResultIds;
      var rootViewModel = fSearchService.CreateRootViewModel(searchResultIds, _ViewModelProvider.CreateXNodeViewModel, this);
      fSearchHistoryHandler = new SearchHistoryHandler(_PubSub, rootViewModel, this);
      return rootViewModel;
    }

    protected override void _ShutDownCore()
    {
      _SaveUserData();
      base._ShutDownCore();
    }
    #endregion

    #region Handlers of Bus-Borne Events
    private void _OnManageSearchPlansRequested(ManageSearchPlansRequestedEvent evt)
    {
      if (!RequestSourceTest(evt.Source)) return;
      _ShowSearchPlanManagerHostView(evt);
    }

    private void _OnNodeCollectionSyncRequested(NodeCollectionSyncRequestedEvent evt)
    {
      // The lookup only gates the sync: without a container at the parent id path the event is
      // ignored, otherwise the sync info is applied at the root.
      var container = _RootViewModel.FindByIdPath(evt.ParentIdPath) as IXContainerViewModel;
      if (container == null) return;
      _Sync(evt.SyncInfo);
    }

    private void _OnNodeDescendentsSyncRequested(NodeDescendentsSyncRequestedEvent evt)
    {
      // Only descendant syncs whose root node matches this tree's root id by head id are applied.
      if (!evt.RootNode.MatchByHeadId(_RootViewModel.Id)) return;
      _Sync(evt.SyncInfo);
    }

    private void _OnResourceCollectionSyncRequested(ResourceCollectionSyncRequestedEvent evt)
    {
      _Sync(evt.SyncInfo);
    }

    private void _OnSearchResultSyncRequested(SearchResultSyncRequestedEvent evt)
    {
      // Select is lazy, so view models for updated items are created only as the handler
      // enumerates the pairs.
      var updatedViewModelPairs = evt.UpdatedViewDataItems.Select(i => new Tuple<IXId, IXNodeViewModel>(i.Item1, _ViewModelProvider.CreateXNodeViewModel(i.Item2)));
      fSearchHistoryHandler.SyncSearchResults(evt.RemovedResultIds, updatedViewModelPairs);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Null when the manager holds no data; _SaveUserData checks for this before writing.
    /// </summary>
    private ICommonUserData _CommonUserData { get { return fUserDataManager.Data == null ? null : fUserDataManager.Data.CommonUserData; } }
    #endregion

    #region Private Methods
    private void _SubscribeEvents()
    {
      _PubSub.Subscribe<ManageSearchPlansRequestedEvent>(_OnManageSearchPlansRequested);
      _PubSub.Subscribe<NodeCollectionSyncRequestedEvent>(_OnNodeCollectionSyncRequested);
      _PubSub.Subscribe<NodeDescendentsSyncRequestedEvent>(_OnNodeDescendentsSyncRequested);
      _PubSub.Subscribe<ResourceCollectionSyncRequestedEvent>(_OnResourceCollectionSyncRequested);
      _PubSub.Subscribe<SearchResultSyncRequestedEvent>(_OnSearchResultSyncRequested);
    }

    private void _ShowSearchPlanManagerHostView<T>(T evt) where T : class
    {
      // The event object is handed to the new view as a parameter named evt.
      var view = _ViewService.CreateView<SearchPlanManagerHostView, ISearchPlanManagerHostViewModel, T>("evt", evt);
      _ViewService.ShowDialog(view, ViewUtils.DisposeWindow);
    }

    private void _Sync(INodeCollectionSyncResult syncResult)
    {
      var packet = _CreateNodeViewModelSyncPacket(syncResult);
      _RootViewModel.Sync(packet);
    }

    private XNodeViewModelCollectionSyncPacket _CreateNodeViewModelSyncPacket(INodeCollectionSyncResult syncResult)
    {
      // Nodes introduced by the sync get their view models from the view model provider's
      // CreateXNodeViewModel.
      return new XNodeViewModelCollectionSyncPacket(syncResult, _ViewModelProvider.CreateXNodeViewModel);
    }

    private void _SaveUserData()
    {
      if (_CommonUserData == null) return;
      // The manager decides which of the root's current child ids to keep; the result is stored as
      // an array.
      _CommonUserData.SearchResultIds = fSearchHistoryManager.QuerySearchResultIdsToSave(_RootViewModel.ChildIds).ToArray();
    }

    private int _QueryActionKeyFromNode(IXNodeViewModel node, int actionKey)
    {
      // Example: GoToContentContainerKey 11 becomes 1007, and GoToLocContainerKey 14 becomes 1006.
      // OpenDocumentKey 15 stays 15 for leaf nodes but becomes 0 for containers, and every other
      // key maps to 0.
      switch (actionKey)
      {
      case GoToContentContainerKey: return OpenContentContainerFromSearchHistoryKey;
      case GoToLocContainerKey: return OpenLocContainerFromSearchHistoryKey;
      case OpenDocumentKey: return node is IXContainerViewModel ? 0 : actionKey;
      default: return 0;
      }
    }
    #endregion

    #region Constants
    /// <summary>
    /// Incoming keys 11, 14 and 15 are the only ones _QueryActionKeyFromNode passes on; the
    /// 1000-range keys are what the command provider is asked to execute.
    /// </summary>
    private const int GoToContentContainerKey = 11;
    private const int GoToLocContainerKey = 14;
    private const int OpenDocumentKey = 15;
    private const int OpenLocContainerFromSearchHistoryKey = 1006;
    private const int OpenContentContainerFromSearchHistoryKey = 1007;
    private const int OpenAuthoringDocumentKey = 1060;
    private const int OpenSourceDocumentKey = 1061;
    #endregion

    #region Fields
    private readonly ISpConfig fConfig;
    private readonly IShellService fShellService;
    private readonly ISearchService fSearchService;
    private readonly ISearchHistoryManager fSearchHistoryManager;
    private readonly IUserDataManager fUserDataManager;

    /// <summary>
    /// Assigned only in _CreateRootViewModelCore, so it stays null until the root has been created.
    /// </summary>
    private SearchHistoryHandler fSearchHistoryHandler;
    #endregion
  }
}
