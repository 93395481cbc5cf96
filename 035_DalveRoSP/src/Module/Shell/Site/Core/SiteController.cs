/*
 * Drives the site tree shown in the shell, turning user commands and published events into
 * view-model changes. Commands arrive through ExecuteCommand, which handles some action keys
 * locally, starts dialogs or use cases for others, and sends the rest as CommandRequestedEvent
 * wrapped in NodeActionRequestedEvent. The results come back later as fetch, remove and sync
 * events, which the handlers apply to the view models found under _RootViewModel. Create, copy and
 * move actions read the event again after publishing it, looking for the new node, then expand its
 * parent and select it.
 */
namespace DalveRo.SP.Module.Shell.Site.Core {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using DalveRo.Library;
	using DalveRo.Library.Extension;
	using DalveRo.Library.Feature;
	using DalveRo.Library.Model;
	using DalveRo.Library.Work;
	using DalveRo.Library.X;
	using DalveRo.SP.Common.Event;
	using DalveRo.SP.Common.Message;
	using DalveRo.SP.Common.Model;
	using DalveRo.SP.Common.Service;
	using DalveRo.SP.Domain.Site;
	using DalveRo.SP.Event;
	using DalveRo.SP.Module.Shell.Base;
	using DalveRo.SP.Module.Shell.Event;
	using DalveRo.SP.Shared.Message;
	using DalveRo.SP.Shared.Site;
	using DalveRo.SP.UseCase;
	using DalveRo.SP.UserData;
	using DalveRo.SP.ViewModel;
	using DalveRo.Wpf.Library.Command;
	using DalveRo.Wpf.Library.Packet;
	using DalveRo.Wpf.Library.Service;
	using DalveRo.Wpf.Library.ViewModel;

	/// <inheritdoc />
	internal sealed class SiteController : ShellFeatureControllerBase, ISiteController, ICommandService {

		private readonly IMessageProvider fMessageProvider;
		private readonly ISpConfig fConfig;
		private readonly IUserDataManager fUserDataManager;
		private readonly IShellService fShellService;
		private readonly ISiteHandler fSiteHandler;
		private readonly ISiteManager fSiteManager;

		public SiteController(IXspServiceProvider xspProvider,
								IPrismServiceProvider prismProvider,
								IViewModelProvider viewModelProvider,
								ISiteCommandProvider commandProvider,
								IMessageProvider messageProvider,
								ISpConfig spConfig,
								IUserDataManager userDataManager,
								IShellService shellService,
								ISiteHandler siteHandler,
								ISiteManager siteManager)
			: base(xspProvider, prismProvider, viewModelProvider, commandProvider) {
			fMessageProvider = messageProvider;
			fConfig = spConfig;
			fUserDataManager = userDataManager;
			fShellService = shellService;
			fSiteHandler = siteHandler;
			fSiteManager = siteManager;

			// to handle each ShellCommand) 
			commandProvider.SetCommandService(this);
			_SubscribeEvents();
		}

		/// <inheritdoc/>
		public void ExecuteCommand(IEnumerable<IXNodeViewModel> nodes, int actionKey) {

			// Materializes the sequence once, because it is indexed and enumerated several times
			// below.
			var nodeColl = nodes as IXNodeViewModel[] ?? nodes.ToArray();
			// Id paths are built for every action before branching, including copy/move, which
			// does not use them.
			var xIdPaths = nodeColl.Select(n => {
				return n.CreateIdPath();
			}).ToArray();

			// Copy/move keys are tested before the switch, so they never reach the case list or
			// _ExecuteCommand.
			if (ActionKey.IsCopyMoveAction(actionKey)) {

				// copy & move
				_CopyOrMoveDocument(actionKey, nodeColl);
				return;
			}

			switch (actionKey) {

				// document
				case 1008:
					// First() throws on an empty selection, so this action needs at least one
					// node; the cases using nodeColl[0] have the same precondition.
					_CreateDocument(xIdPaths.First());
					return;

				// folder
				case 1021:
					_CreateFolder(nodeColl[0] as IXContainerViewModel);
					return;

				// rename node
				case 1006:
				// Both 1006 and 1022 share the rename path; _QueryActionKeyFromNode maps action 14
				// to one or the other depending on whether the node is a container.
				case 1022:
					// start
					_RequestNodeAction(new RenameNodeUseCase(XspProvider,
					                                         _PubSub,
					                                         fShellService,
					                                         fMessageProvider)
						                   .Request(nodeColl[0]));

					// finish - see _OnContainerFetched, _OnNodeFetched
					return;

				// copy to clipboard
				case 106:
				case 107:
					fSiteHandler.SiteService.AddToClipboard(actionKey, xIdPaths);
					return;

				// Passes the action key unchanged to each selected node's own DoAction.
				case 10:
					nodeColl.ForEach(n => {
						n.DoAction(actionKey);
					});
					return;

				// edit
				case 1060:

					// start edit
					_PubSub.Publish(new EditDocumentRequestedEvent(
						xIdPaths.Select(p => p.AnchorId.Path)));
					return;

				// view
				case 1061:

					// start view
					_PubSub.Publish(new ViewDocumentRequestedEvent(
						xIdPaths.Select(p => p.AnchorId.Path)));
					return;

				// refresh
				case 1040:
					nodeColl.ForEach(n => {
						n.Refresh();
					});
					return;

				case 100:
					fSiteHandler.SiteService.CopyLocation(nodeColl);
					return;

				// logout
				case 17:
					_PubSub.Publish(new LogoutRequestedEvent());
					return;
			}

			// Any key not handled above falls through to the generic request, which attaches
			// version data and a warning message.
			_ExecuteCommand(nodeColl, xIdPaths, actionKey);
		}

		/// <inheritdoc/>
		protected override IXContainerViewModel _CreateRootViewModelCore() {
			return fSiteHandler.CreateRootViewModel();
		}

		/// <inheritdoc/>
		protected override void _InvokeActionCore(IXNodeViewModel node, int actionKey) {

			// Example: action 14 on a document becomes 1006 and is executed directly; action 15 on
			// a document stays 15 and goes to OpenDocumentUseCase; action 15 on a container, or
			// any unmapped key, becomes 0.
			var queryActionKey = _QueryActionKeyFromNode(node, actionKey);
			if(queryActionKey == 15) {
				// The use case chooses between the two callbacks, which re-enter the command
				// provider with 1060 (edit) or 1061 (view).
				new OpenDocumentUseCase(_L10NService,
				                        fShellService,
				                        _PubSub,
				                        fConfig)
					.Execute(
						node,
						() => {
							_CommandProvider.ExecuteCommand(1060);
						},
						() => {
							_CommandProvider.ExecuteCommand(1061);
						});
				return;
			}

			// execute command
			_CommandProvider.ExecuteCommand(queryActionKey);
		}

		// event handler

		private void _OnContainerFetched(ContainerFetchedEvent evt) {

			var fetchResponse = evt.Response;
			var parentViewModel = _RootViewModel.FindByIdPath(evt.ParentIdPath) as IXContainerViewModel;

			// A response that fails validation is dropped without changing the tree.
			if(!_IsResponseValid(fetchResponse, parentViewModel)) {
				return;
			}

			// Validation lets a null parent through only when the response came from the root view
			// model itself, so this branch handles root-sourced responses whose parent is gone.
			if(parentViewModel == null) {
				_PubSub.Publish(new ContainerRemovedEvent(fetchResponse.Id));
				return;
			}

			// update
			if(fetchResponse.SelfRemoved) {
				parentViewModel.Remove();
				return;
			}

			// The container is refreshed only when _ShouldUpdateContainerViewModel allows it.
			_UpdateContainerViewModel(fetchResponse, parentViewModel);
		}

		private void _OnNodeFetched(NodeFetchedEvent evt) {

			var fetchResponse = evt.Response;
			var parentViewModel = _RootViewModel.FindByIdPath(evt.ParentIdPath) as IXContainerViewModel;

			if(!_IsResponseValid(fetchResponse, parentViewModel)) {
				return;
			}

			// Unlike _OnContainerFetched, this branch publishes the removal with the anchor id of
			// the parent path, not the response id.
			if(parentViewModel == null) {
				// root was removed
				_PubSub.Publish(new ContainerRemovedEvent(evt.ParentIdPath.AnchorId));
				return;
			}

			// update
			if(fetchResponse.SelfRemoved) {
				// remove node
				_RemoveAllNodeViewModels(fetchResponse.Id);
				return;
			}

			// update
			_UpdateNodeViewModel(fetchResponse, parentViewModel);
		}

		private void _OnContainerRemoved(ContainerRemovedEvent evt) {

			var node = _RootViewModel.FindByHeadId(evt.Id) as IXContainerViewModel;
			if(node != null) {
				node.Remove();
			}
		}

		private void _OnNodeCollectionSyncRequested(NodeCollectionSyncRequestedEvent evt) {

			var parentViewModel = _RootViewModel.FindByIdPath(evt.ParentIdPath) as IXContainerViewModel;
			if(parentViewModel == null) {
				return;
			}

			// For action 1063 the parent is given action 13 instead of syncing its children.
			if(evt.ActionKey == 1063) {

				parentViewModel.DoAction(13);
				return;
			}

			_TrySyncContainer(evt.SyncInfo, parentViewModel);
		}

		private void _OnNodeDescendentsSyncRequested(NodeDescendentsSyncRequestedEvent evt) {

			// root
			if(evt.RootNode.MatchByHeadId(_RootViewModel.Id)) {

				var syncInfo = fSiteHandler.CreateNodeViewModelCollectionSyncInfo(evt.SyncInfo);
				_RootViewModel.Sync(syncInfo);
			}
		}

		private void _OnResourceCollectionSyncRequested(ResourceCollectionSyncRequestedEvent evt) {

			_RootViewModel.Sync(
				fSiteHandler.CreateNodeViewModelCollectionSyncInfo(evt.SyncInfo));
		}

		private void _OnSearchSelectedContainer(SearchSelectedContainerEvent evt) {
			// The result is written back onto the event so that the publisher can read it after
			// Publish returns.
			evt.Success = _SearchSelectedContainer(evt.SearchInput);
		}

		private void _OnExecuteCommandRequested(ExecuteCommandRequestedEvent evt) {
			ExecuteCommand(evt.Nodes, evt.ActionKey);
		}

		private void _OnRecycledItemsRestored(RecycledItemsRestoredEvent evt) {

			// collapse processed containers
			evt.ProcessedContainers.ForEach(_CollapseContainer);
		}

		// private command handler

		private void _CreateDocument(IXIdPath xIdPath) {

			// start
			var evt = _StartCreateDocument(xIdPath);

			// finish
			_FinishCreateDocument(xIdPath, evt);
		}

		private DocumentCreationRequestedEvent _StartCreateDocument(IXIdPath xIdPath) {
			var evt = new DocumentCreationRequestedEvent {
				DialogTitle = _L10NService[NlsKey.MsgCreateNewDocument],
				SelectedContainerPath = xIdPath.AnchorId.Path
			};

			// The dialog's outcome is read from the same event object afterwards;
			// _FinishCreateDocument treats a null NewNodeId as cancel.
			_PubSub.Publish(evt);
			return evt;
		}

		private void _FinishCreateDocument(IXIdPath xIdPath,
		                                   DocumentCreationRequestedEvent evt) {

			var newNodeId = evt.NewNodeId;

			// canceled
			if(newNodeId == null) {
				return;
			}

			// select node
			_ExpandAndSelectNode(newNodeId, xIdPath);

			// edit new document
			_PubSub.Publish(
				new EditDocumentRequestedEvent(newNodeId.Path));
		}

		private void _CreateFolder(IXContainerViewModel container) {

			// dialog
			var folderName = _QueryFolderName();

			// start
			var evt = _StartCreateFolder(container, folderName);

			// A null event means the name prompt was empty or canceled.
			if(evt != null) {

				// finish
				_FinishAction(container, evt);
			}
		}

		private NodeActionRequestedEvent _StartCreateFolder(IXContainerViewModel container,
		                                                    string folderName) {

			// canceled
			if(string.IsNullOrEmpty(folderName)) {
				return null;
			}

			var evt = new CommandRequestedEvent {
				IdPaths = container.CreateIdPath().AsCollection(),
				ActionKey = 1021,
				NewName = folderName,
				DuplicateName = container.FindChildByName(folderName) != null
			};

			return _RequestNodeAction(evt);
		}

		private void _CopyOrMoveDocument(int actionKey, IEnumerable<IXNodeViewModel> nodeColl) {

			// only support single node
			var container = nodeColl.First();

			// start copy or move
			var evt = _StartCopyOrMoveDocument(actionKey, container);

			// finish - see _OnContainerFetched, _OnNodeFetched
			if(evt != null) {
				_FinishAction(container, evt);
			}
		}

		private NodeActionRequestedEvent _StartCopyOrMoveDocument(int actionKey,
		                                                          IXNodeViewModel container) {

			// Stays null if PasteIntoContainer never invokes the callback, and the caller then
			// skips _FinishAction.
			NodeActionRequestedEvent actionEvent = null;
			fSiteHandler.SiteService.PasteIntoContainer(
				container,
				actionKey,
				container.Root,
				evt => {
					// If the callback's event is not a CommandRequestedEvent, the cast yields null
					// and _RequestNodeAction publishes nothing.
					actionEvent = _RequestNodeAction(evt as CommandRequestedEvent);
				});

			return actionEvent;
		}

		private void _ExecuteCommand(IXNodeViewModel[] nodeColl,
		                             IXIdPath[] xIdPaths,
		                             int actionKey) {

			// request fetch version data
			var versionData = fSiteManager.QueryVersionData(xIdPaths);

			var evt = new CommandRequestedEvent {
				IdPaths = xIdPaths,
				ActionKey = actionKey,
				VersionData = versionData,
				VersionMode = versionData.VersionMode,

				// warning message
				WarningMessage = fMessageProvider.CreateWarningMessage(
					nodeColl, actionKey),
				UserData = fUserDataManager.Data

			};

			_RequestNodeAction(evt);

		}

		// helpers

		private void _SubscribeEvents() {

			// Entity change events
			_PubSub.Subscribe<ContainerFetchedEvent>(_OnContainerFetched);
			_PubSub.Subscribe<NodeFetchedEvent>(_OnNodeFetched);

			_PubSub.Subscribe<ContainerRemovedEvent>(_OnContainerRemoved);
			_PubSub.Subscribe<NodeCollectionSyncRequestedEvent>(
				_OnNodeCollectionSyncRequested);

			_PubSub.Subscribe<NodeDescendentsSyncRequestedEvent>(
				_OnNodeDescendentsSyncRequested);
			_PubSub.Subscribe<ResourceCollectionSyncRequestedEvent>(
				_OnResourceCollectionSyncRequested);

			// search selected container
			_PubSub.Subscribe<SearchSelectedContainerEvent>(
				_OnSearchSelectedContainer);

			// execute command
			_PubSub.Subscribe<ExecuteCommandRequestedEvent>(
				_OnExecuteCommandRequested);

			// Recycled files
			_PubSub.Subscribe<RecycledItemsRestoredEvent>(
				_OnRecycledItemsRestored);
		}

		/// <summary>
		/// Returns false only when the response did not come from the root view model and one of
		/// these holds: the parent is missing, the task is neither Fetch nor FetchChildren, the
		/// result is not Success, or the parent is still working. Because || short-circuits, the
		/// non-short-circuit | is evaluated only after the null check, so IsWorkInProgress is never
		/// read on a null parent.
		/// </summary>
		private bool _IsResponseValid(IFetchItemResponse response,
		                              IXNodeViewModel parentViewModel) {

			// invalid only if responed not by dispatcher
			if((response.Source != _RootViewModel) && 
					((parentViewModel == null) 
					|| (((response.TaskKey != TaskKey.FetchChildren) 
					&& (response.TaskKey != TaskKey.Fetch)) 
					|| (response.ActionResult != ActionResult.Success)) |
					parentViewModel.IsWorkInProgress)) {
				return false;
			}

			return true;
		}

		private void _UpdateContainerViewModel(IFetchContainerResponse response,
		                                       IXContainerViewModel parentViewModel) {

			// validation
			if(_ShouldUpdateContainerViewModel(response, parentViewModel)) {
				_UpdateContainerViewModelImpl(parentViewModel);
			}
		}

		private static bool _ShouldUpdateContainerViewModel(IFetchContainerResponse response,
		                                                    IXContainerViewModel parentViewModel) {

			// && binds tighter than ||: the root container always updates, others update on
			// Success, and on Ignore only while they have no children. Example: Ignore on a
			// non-root container that already has children leaves it unchanged.
			return parentViewModel.Parent == null ||
			       response.ActionResult == ActionResult.Success ||
			       response.ActionResult == ActionResult.Ignore &&
			       !parentViewModel.HasChildren;

		}

		private void _UpdateContainerViewModelImpl(IXNodeViewModel parentViewModel) {

			//do update
			var viewModelUpdateInfo = fSiteHandler
				.CreateContainerViewModelUpdateInfo(parentViewModel.Id);

			parentViewModel.Update(viewModelUpdateInfo);

			// then update commands' states
			if(_IsCommandCollectionVisible) {
				// Command states are recomputed only while the command collection is visible.
				UpdateCommandStates(parentViewModel, CommandMode.Dynamic);
			}
		}

		private void _RemoveAllNodeViewModels(IXId xid) {

			// remove stale node
			// When move & copy, target/souce view models share same head id.
			var nodes = _RootViewModel.FindAllByHeadId(xid);
			foreach(var node in nodes) {
				node.Remove();
			}
		}

		private void _UpdateNodeViewModel(IFetchItemResponse response,
		                                  IXContainerViewModel parentViewModel) {

			// do update
			if(response.ActionResult == ActionResult.Success) {
				_UpdateNodeViewModelImpl(response.Id, parentViewModel);
			}
		}

		private void _UpdateNodeViewModelImpl(IXId xid, IXContainerViewModel parentViewModel) {

			// The update info is queried before the lookup, so it is built even when no matching
			// view model exists.
			var viewModelUpdateInfo = fSiteHandler.CreateNodeViewModelUpdateInfo(xid);

			var viewModel = parentViewModel.FindByHeadId(xid);

			// update
			if(viewModel != null) {
				viewModel.Update(viewModelUpdateInfo);
			}
		}

		private void _ExpandAndSelectNode(IXId newNodeId, IXIdPath parentIdPath) {
			if(newNodeId == null) {
				return;
			}

			// expand
			var selectedContainer = _RootViewModel.FindByIdPath(parentIdPath) as IXContainerViewModel;
			if(selectedContainer != null) {
				selectedContainer.IsExpanded = true;
			}

			var idPath = parentIdPath.AppendChildPath(newNodeId);
			var selectedNode = _RootViewModel.FindByIdPath(idPath);

			if(selectedNode != null) {

				// bring into view
				_PubSub.Publish(new SelectionBringIntoViewRequestedEvent {
					Node = selectedNode
				});

				// select
				selectedNode.IsSelected = true;
			}
		}

		private string _QueryFolderName() {

			// text label 
			var instruction = _L10NService[NlsKey.MsgInputFolderName];

			var dialogWindowTitle = _L10NService[NlsKey.LabelCreateFolder];

			// The default text is empty, and _StartCreateFolder treats a null or empty result as
			// cancel.
			var folderName = fShellService.InputBox(
				instruction, dialogWindowTitle, "");

			return folderName;
		}

		private static int _QueryActionKeyFromNode(IXNodeViewModel node, int actionKey) {
			switch(actionKey) {
				
				case 11:
					return (node is IXContainerViewModel)
						       ? 1023
						       : 1007;

				case 14:
					return (node is IXContainerViewModel)
						       ? 1022
						       : 1006;

				// open
				case 15:
					return (node is IXContainerViewModel)
						       ? 0
						       : actionKey;

				default:
					return 0;
			}
		}

		private NodeActionRequestedEvent _RequestNodeAction(CommandRequestedEvent evt) {

			// create event
			var actionEvent = new NodeActionRequestedEvent(evt);

			// publish event

			if(evt != null) {
				_PubSub.Publish(actionEvent);
			}

			return actionEvent;
		}

		private bool _SearchSelectedContainer(object searchInput) {

			var container = _RootViewModel.FindSelectedContainer();
			if(container != null) {
				// Action 74 runs on the selected container with the search input as its argument.
				container.DoAction(74,
				                   searchInput);
			}

			return container != null;
		}

		private void _FinishAction(IXNodeViewModel container,
		                           NodeActionRequestedEvent evt) {

			// NewNode is read after the event was published; when it is still null, no selection
			// change is made.
			if(evt.NewNode == null) {
				return;
			}

			var xid = evt.NewNode.CreateIdPath().AnchorId;
			_ExpandAndSelectNode(xid, container.CreateIdPath());
		}

		private void _TrySyncContainer(INodeCollectionSyncResult syncInfo,
		                               IXContainerViewModel parentViewModel) {

			// sync collection
			if(parentViewModel.ShouldSync) {
				var syncPacket = fSiteHandler.CreateNodeViewModelSyncInfo(syncInfo);
				parentViewModel.Sync(syncPacket);
			}
		}

		private void _CollapseContainer(IXNode container) {
			var xid = container.CreateIdPath().AnchorId;

			var node = _RootViewModel.FindByHeadId(xid);

			// collapse node
			var viewModel = node as IXContainerViewModel;
			// Only container view models are unloaded; other nodes with the same head id are left
			// as they are.
			if(viewModel != null) {
				viewModel.Unload();
			}
		}

	}
}
