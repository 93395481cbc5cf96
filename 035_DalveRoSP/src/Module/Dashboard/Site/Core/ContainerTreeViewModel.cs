/*
 * Keeps a dashboard tree with two roots and keeps it in step with pub/sub events. One root is the
 * site root built by the site handler, and the other holds search history rebuilt from saved
 * result ids. Fetch, sync and collapse events find their nodes by id path, usually in the site
 * root first, and then update, sync or remove them. Command state is delegated to the container
 * command provider. Mementos capture and restore expansion and selection, and shutdown writes the
 * search history ids back to user data before detaching both roots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.X;
using DalveRo.SP.Command;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.SP.UserData;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Model;
using DalveRo.Wpf.Library.ViewModel;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.Service;
using DalveRo.Library.Extension;
using DalveRo.SP.Shared.Search;
using DalveRo.SP.Shared.Site;
using DalveRo.SP.Shared.UserData;
using DalveRo.Wpf.Library.Visitor;
using DalveRo.Library.Model;
using DalveRo.Library.Work;

namespace DalveRo.SP.Module.Dashboard.Site.Core
{
	internal sealed class ContainerTreeViewModel : ViewModelBase, IContainerTreeViewModel, ISearchHistoryHostService
	{
		#region Fields

		private readonly IContainerCommandProvider fCommandProvider;
		private readonly ISiteHandler fSiteHandler;
		private readonly IDashboardController fDashboardController;
		private readonly ICommonUserData fCommonUserData;

		private IEnumerable<IXNodeViewModel> fRootCollection;
		private IXContainerViewModel fSiteViewNode;
		private IXContainerViewModel fSearchHistoryViewNode;

		private SearchHistoryHandler fSearchHistoryHandler;

		/// <summary>
		/// Starts as null. The setter turns the first assignment into true, and
		/// _DoUpdateContainerViewModel refreshes commands only when the value is exactly true.
		/// </summary>
		private bool? fIsCommandCollectionVisible;

		#endregion

		#region Constructors

		public ContainerTreeViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IContainerCommandProvider commandProvider, IUserDataManager userDataManager, ISiteHandler siteHandler, IDashboardController dashboardController)
			: base(xspProvider, prismProvider)
		{
			fCommandProvider = commandProvider;
			fSiteHandler = siteHandler;
			fDashboardController = dashboardController;
			// The user data object is read once here. _SaveUserData writes into the same object at
			// shutdown.
			fCommonUserData = userDataManager.Data.CommonUserData;
			// The subscribed handlers dereference fSiteViewNode and fSearchHistoryViewNode, which
			// only the next call assigns.
			_SubscribeEvents();
			_InitializeRootCollection();
		}

		#endregion

		#region Implementation #### - IContainerTreeViewModel

		public IEnumerable<IXNodeViewModel> RootCollection
		{
			get { return fRootCollection; }
			private set { SetValue(ref fRootCollection, value, () => RootCollection); }
		}

		public bool? IsCommandCollectionVisible
		{
			private get { return fIsCommandCollectionVisible; }
			set
			{
				// Whatever value is passed, the first assignment is stored as true. For example,
				// RemoveViewModel's first assignment of false ends up as true, and only later
				// assignments keep their given value.
				if (fIsCommandCollectionVisible == null)
				{
					value = true;
				}
				SetValue(ref fIsCommandCollectionVisible, value, () => IsCommandCollectionVisible);
			}
		}

		public IEnumerable<ICommandViewModel> CommandCollection
		{
			// This returns the provider's current active list, which UpdateCommandStates replaces
			// by refreshing the provider.
			get { return fCommandProvider.ActiveCommands; }
		}

		public DashboardRole Role
		{
			private get; set;
		}

		public void UpdateCommandStates(IXNodeViewModel target, CommandMode mode)
		{
			fCommandProvider.RefreshCommandStates(target, mode);
		}

		public IXContainerViewModelMemento CreateMemento()
		{
			var collector = new XContainerViewModelMementoCollector();
			// The same collector visits both roots, so one memento covers the site tree and the
			// search history.
			fRootCollection.ForEach(n => n.Accept(collector));
			return collector.Result;
		}

		public void ApplyMemento(IXContainerViewModelMemento memento)
		{
			// A null memento is ignored. Expansion runs before selection.
			if (memento != null)
			{
				_LoadAndExpandWithMemento(memento);
				_SelectContainerWithMemento(memento);
			}
		}

		public bool SearchSelectedContainer(ExecuteSearchRequestedEvent evt)
		{
			// Only the site root is searched. When it finds a selected container, action 74 runs
			// on it with the search input, and the return value tells whether one was found.
			var selectedContainer = fSiteViewNode.FindSelectedContainer();
			if (selectedContainer != null)
			{
				selectedContainer.DoAction(74, evt.SearchInput);
			}
			return (selectedContainer != null);
		}

		#endregion

		#region Implementation #### - IXNodeViewModelTreeViewModel

		public IXNodeViewModelLoadService LoadService
		{
			get { return fDashboardController; }
		}

		public void RemoveViewModel(IXNodeViewModel node)
		{
			// The command area is hidden first. A removed node that was selected also announces
			// its removal before it is detached from the tree.
			IsCommandCollectionVisible = false;

			if (node.IsSelected)
			{
				_PubSub.Publish(new ContainerRemovedEvent(node.Id));
			}
			node.Remove();
		}

		#endregion

		#region Implementation #### - ISearchHistoryHostService

		public bool IsRequestFromHost(object source)
		{
			// This is an identity check: only the site root instance itself counts as the host.
			return ReferenceEquals(fSiteViewNode, source);
		}

		#endregion

		#region Implementation

		protected override void _ShutDownCore()
		{
			// Saving must run before detaching, because _SaveUserData reads the search history
			// root's child ids.
			_SaveUserData();
			_DetachRootNodes();
		}

		private void _OnCollapseAllRootContainersRequested(CollapseAllRootContainersRequestedEvent evt)
		{
			// The event's source is selected, and then both roots are collapsed fully.
			evt.Source.IsSelected = true;
			fSiteViewNode.CollapseAll();
			fSearchHistoryViewNode.CollapseAll();
		}

		private void _OnContainerFetched(ContainerFetchedEvent evt)
		{
			var response = evt.Response;
			// The parent is looked up only in the site root.
			var container = fSiteViewNode.FindByIdPath(evt.ParentIdPath) as IXContainerViewModel;
			if (container == null)
			{
				_PubSub.Publish(new ContainerRemovedEvent(response.Id));	// 부모가 삭제된 상태... 자신도 삭제 필요...
			}
			else
			{
				if (response.SelfRemoved)
				{
					// A self-removed result removes the container found at ParentIdPath, which may
					// be the selected one, in which case RemoveViewModel also publishes its
					// removal.
					RemoveViewModel(container);
				}
				else
				{
					_UpdateContainerViewModel(response, container);
				}
			}
		}

		private void _OnNodeCollectionSyncRequested(NodeCollectionSyncRequestedEvent evt)
		{
			var container = _FindContainerByIdPath(evt);
			if (container != null)
			{
				// A container under the site root is synced itself. One found under search history
				// instead leads to a descendant sync of the whole search history root.
				if (ReferenceEquals(container.Root, fSiteViewNode))
				{
					_ApplyNodeCollectionSyncRequest(evt, container);
				}
				else
				{
					_SyncDescendents(fSearchHistoryViewNode, evt.SyncInfo);
				}
			}
		}

		private void _OnNodeDescendentsSyncRequested(NodeDescendentsSyncRequestedEvent evt)
		{
			// The root is chosen by matching the node's head id. When no root matches, the request
			// is dropped.
			var rootViewModel = _FindRootByNode(evt.RootNode);
			if (rootViewModel != null)
			{
				_SyncDescendents(rootViewModel, evt.SyncInfo);
			}
		}

		private void _OnSearchResultSyncRequested(SearchResultSyncRequestedEvent evt)
		{
			// Select is deferred, so each search result view model is created only when
			// SyncSearchResults enumerates the pairs.
			var updatedItems = evt.UpdatedViewDataItems.Select(item => new Tuple<IXId, IXNodeViewModel>(item.Item1, fDashboardController.CreateSearchResultViewModel(item.Item2)));
			fSearchHistoryHandler.SyncSearchResults(evt.RemovedResultIds, updatedItems);
		}

		private void _SubscribeEvents()
		{
			_PubSub.Subscribe<CollapseAllRootContainersRequestedEvent>(_OnCollapseAllRootContainersRequested);
			_PubSub.Subscribe<ContainerFetchedEvent>(_OnContainerFetched);
			_PubSub.Subscribe<NodeCollectionSyncRequestedEvent>(_OnNodeCollectionSyncRequested);
			_PubSub.Subscribe<NodeDescendentsSyncRequestedEvent>(_OnNodeDescendentsSyncRequested);
			_PubSub.Subscribe<SearchResultSyncRequestedEvent>(_OnSearchResultSyncRequested);
		}

		private void _InitializeRootCollection()
		{
			fSiteViewNode = fSiteHandler.CreateRootViewModel();
			// The site root starts expanded, and the search history is rebuilt from the ids saved
			// by _SaveUserData.
			fSiteViewNode.IsExpanded = true;

			fSearchHistoryViewNode = fDashboardController.CreateSearchHistoryViewModel(fCommonUserData.SearchResultIds);

			RootCollection = new List<IXNodeViewModel>()
				{
					fSiteViewNode,
					fSearchHistoryViewNode
				};

			// The handler is created after both roots exist and receives this object as the host
			// that IsRequestFromHost answers for.
			fSearchHistoryHandler = new SearchHistoryHandler(_PubSub, fSearchHistoryViewNode, this);
		}

		private void _UpdateContainerViewModel(IFetchContainerResponse response, IXContainerViewModel container)
		{
			// A container is reloaded for a TargetItem result or when it has no parent. It is also
			// reloaded for a ChildItem result when it has no children yet. The update event is
			// published only when the container is selected, whether or not a reload happened.
			if (response.ActionResult == ActionResult.TargetItem || container.Parent == null)		// 재로딩 요청 혹은 루트레벨 업데이트...
			{
				_DoUpdateContainerViewModel(container);
			}
			if (response.ActionResult == ActionResult.ChildItem && !container.HasChildren)			// container를 expand 시키려면...
			{
				_DoUpdateContainerViewModel(container);
			}
			if (container.IsSelected)
			{
				_PubSub.Publish(new ContainerUpdatedEvent(response.ListId, response.ProfileName, container));
			}
		}

		private void _DoUpdateContainerViewModel(IXNodeViewModel container)
		{
			// Fresh load info is fetched by the container's id. Commands are then refreshed in
			// Single mode only while the command area is visible, and a null or false value skips
			// this.
			var containerLoadInfo = fDashboardController.CreateContainerViewModelUpdateInfo(container.Id);
			container.Update(containerLoadInfo);

			if (fIsCommandCollectionVisible == true)
			{
				UpdateCommandStates(container, CommandMode.Single);
			}
		}

		private void _ApplyNodeCollectionSyncRequest(NodeCollectionSyncRequestedEvent evt, IXContainerViewModel parentViewModel)
		{
			var actionKey = evt.ActionKey;
			// Key 1063 refreshes and expands the parent instead of syncing, and then publishes no
			// ContainerChildrenUpdatedEvent. Every other key syncs and publishes the result
			// together with its key.
			if (actionKey == 1063)
			{
				_RefreshAndExpandContainer(parentViewModel);
			}
			else
			{
				var result = _SyncContainer(parentViewModel, evt.SyncInfo);
				_PubSub.Publish(new ContainerChildrenUpdatedEvent(evt.ActionKey, result));
			}
		}

		private IXNodeViewModelCollectionSyncResult _SyncContainer(IXContainerViewModel parentViewModel, INodeCollectionSyncResult syncInfo)
		{
			var syncPacket = fSiteHandler.CreateNodeViewModelSyncInfo(syncInfo);
			// This uses the single-container sync info and returns the sync result.
			// _SyncDescendents uses the collection form and discards the result.
			return parentViewModel.Sync(syncPacket);
		}

		private void _SyncDescendents(IXContainerViewModel rootViewModel, INodeCollectionSyncResult syncInfo)
		{
			var syncPacket = fSiteHandler.CreateNodeViewModelCollectionSyncInfo(syncInfo);
			rootViewModel.Sync(syncPacket);
		}

		private static void _RefreshAndExpandContainer(IXContainerViewModel container)
		{
			_RefreshContainer(container);
			container.IsExpanded = true;
		}

		private void _SaveUserData()
		{
			// The controller filters the search history children's ids, and ToArray stores a fixed
			// copy in user data.
			fCommonUserData.SearchResultIds = fDashboardController.QuerySearchResultIdsToSave(fSearchHistoryViewNode.ChildIds).ToArray();
		}

		private void _DetachRootNodes()
		{
			fSiteViewNode.Detach();
			fSearchHistoryViewNode.Detach();
		}

		private void _LoadAndExpandWithMemento(IXContainerViewModelMemento memento)
		{
			// A path anchored inside the site root is loaded and expanded through the controller.
			// A path with a SearchResultId anchor only expands the search history root, and any
			// other path is skipped.
			foreach (var idPath in memento.ExpandedIdPaths)
			{
				var anchorId = idPath.AnchorId;
				if (fSiteViewNode.IsAncestorOfOrSelf(anchorId))
				{
					fSiteViewNode.LoadAndExpand(idPath, fDashboardController);
				}
				else if (anchorId is SearchResultId)
				{
					fSearchHistoryViewNode.IsExpanded = true;
				}
			}
		}

		private void _SelectContainerWithMemento(IXContainerViewModelMemento memento)
		{
			if (memento.SelectedIdPath != null)
			{
				var selectedIdPath = memento.SelectedIdPath;
				// Search history is tried only when the site root reports that it could not select
				// the path.
				if (!fSiteViewNode.SelectDescendant(selectedIdPath, fDashboardController))
				{
					fSearchHistoryViewNode.SelectDescendant(selectedIdPath, fDashboardController);
				}
			}
		}

		private IXContainerViewModel _FindContainerByIdPath(NodeCollectionSyncRequestedEvent evt)
		{
			var idPath = evt.ParentIdPath;
			// The site root takes precedence. The result is null when the node is in neither root
			// or is not a container.
			var parent =
				fSiteViewNode.FindByIdPath(idPath) ??
				fSearchHistoryViewNode.FindByIdPath(idPath);

			return parent as IXContainerViewModel;
		}

		private static void _RefreshContainer(IXContainerViewModel container)
		{
			if (container != null)
			{
				// A null container is ignored, and otherwise action 13 runs on it.
				container.DoAction(13);
			}
		}

		private IXContainerViewModel _FindRootByNode(IXNode rootNode)
		{
			// This returns the first root whose id matches the node's head id, or null when none
			// matches or the match is not a container.
			return RootCollection.FirstOrDefault(r => rootNode.MatchByHeadId(r.Id)) as IXContainerViewModel;
		}

		#endregion
	}
}
