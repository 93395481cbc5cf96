/*
 * Keeps the dashboard's list of nodes in step with the selected container. It does this through
 * publish/subscribe events, a pager over the container's nodes, the current selection, and a set
 * of delegate commands. The constructor first registers a pre-command hook with the dashboard
 * controller, then subscribes to events, then builds the commands. The command predicates read
 * shared state (fContainer, fListContainerId, fSelectedNodes, IsLoading), so those predicates are
 * re-evaluated through _UpdateCommandStates after that state changes. _StartLoading turns loading
 * on, and _UpdateItems or _ResetAll turns it off. The Edit and View commands clear
 * SelectionChangedCommand, and CommandCompletedEvent creates it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Command;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Dashboard.Site.Event;
using DalveRo.SP.Module.Dashboard.Site.Sort;
using DalveRo.SP.UseCase;
using DalveRo.SP.ViewModel;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Model;
using DalveRo.Wpf.Library.Publish;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Dashboard.Site.Core
{
	/// <summary>
	/// ノードリストのビューモデル。
	/// </summary>
	internal sealed class NodeListViewModel : ViewModelBase, INodeListViewModel
	{
		#region Private Constants

		/// <summary>
		/// 編集コマンドのキー。
		/// </summary>
		private const int EditCommandKey = 1060;

		/// <summary>
		/// 参照コマンドのキー。
		/// </summary>
		private const int ViewCommandKey = 1061;

		/// <summary>
		/// 選択コマンドのキー。
		/// </summary>
		private const int SelectCommandKey = 1062;

		/// <summary>
		/// 削除コマンドのキー。
		/// </summary>
		private const int DeleteCommandKey = 1007;

		/// <summary>
		/// フォルダ作成アクションのキー。
		/// </summary>
		private const int CreateFolderActionKey = 1021;

		#endregion Private Constants

		#region Private Fields

		/// <summary>
		/// One entry per profile name of the current list. It is rebuilt by _UpdateViewSetting and
		/// emptied whenever the view settings are reset.
		/// </summary>
		private readonly ObservableCollection<ICommandViewModel>
			fChangeViewCommands = new ObservableCollection<ICommandViewModel>();

		/// <summary>
		/// Holds the nodes of fContainer. It is initialised in _UpdateItems and cleared on reset
		/// and on shutdown.
		/// </summary>
		private readonly IXNodeViewModelPager
			fNodePager = new XNodeViewModelPager();

		/// <summary>
		/// The current selection that is passed to every list command. SelectionChangedCommand
		/// replaces its whole contents, while SelectedItem narrows it to one node.
		/// </summary>
		private readonly List<IXNodeViewModel>
			fSelectedNodes = new List<IXNodeViewModel>();

		private readonly IShellService
			fShellService;

		private readonly IDisplayProfileManager
			fProfileManager;

		private readonly INodeCommandProvider
			fNodeCommandProvider;

		private readonly ISpConfig
			fConfig;

		private readonly IDashboardController
			fDashboardController;

		private bool
			fIsLoading;

		/// <summary>
		/// The container whose nodes are shown. It is null after _ResetAll, and the command
		/// predicates treat null as nothing to act on.
		/// </summary>
		private IXContainerViewModel
			fContainer;

		/// <summary>
		/// Identifies the list whose view settings apply. A null value disables view selection and
		/// the custom filter, and is also the value a search result leaves after its full reset.
		/// </summary>
		private IXId
			fListContainerId;

		/// <summary>
		/// Name of the active display profile. It is set to an empty string by every reset and is
		/// replaced by the profile chosen in _UpdateViewSetting.
		/// </summary>
		private string
			fSelectedProfileName;

		/// <summary>
		/// Set only through SelectedItem. The multi-selection path leaves it unchanged, and
		/// _DefaultAction requires it to be non-null.
		/// </summary>
		private IXNodeViewModel
			fSelectedNode;

		/// <summary>
		/// Null while a list command runs, so the view has no command to invoke for selection
		/// changes. _OnCommandCompleted recreates it.
		/// </summary>
		private ICommand
			fSelectionChangedCommand;

		#endregion Private Fields

		#region Constructors

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="xspProvider">XSP サービスを提供するプロバイダ。</param>
		/// <param name="prismProvider">Prism サービスを提供するプロバイダ。</param>
		/// <param name="shellService">シェルのサービスを提供するサービス。</param>
		/// <param name="profileManager">表示プロファイル管理者。</param>
		/// <param name="nodeCommandProvider">ノードのコマンドプロバイダ。</param>
		/// <param name="spConfig">XSP の動作設定。</param>
		/// <param name="dashboardController">Dashboard 制御機能。</param>
		public NodeListViewModel(
			IXspServiceProvider xspProvider,
			IPrismServiceProvider prismProvider,
			IShellService shellService,
			IDisplayProfileManager profileManager,
			INodeCommandProvider nodeCommandProvider,
			ISpConfig spConfig,
			IDashboardController dashboardController)
			: base(xspProvider, prismProvider)
		{
			this.fShellService
				= shellService;
			this.fProfileManager
				= profileManager;
			this.fNodeCommandProvider
				= nodeCommandProvider;
			this.fConfig
				= spConfig;
			this.fDashboardController
				= dashboardController;

			// _Initialize points the controller's pre-command action at this instance, which must
			// be undone in _ShutDownCore. The commands are created last, after the subscriptions.
			this._Initialize();
			this._SubscribeEvents();
			this._InitializeCommands();
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// ノードページャを取得する。
		/// </summary>
		public IXNodeViewModelPager NodePager
		{
			get { return this.fNodePager; }
		}

		/// <summary>
		/// リスト表示上の単一の選択状態の更新。
		/// </summary>
		public IXNodeViewModel SelectedItem
		{
			// A null value is ignored, so clearing the single selection in the view keeps the
			// previous selection.
			set
			{
				if (value == null)
				{
					return;
				}
				// The multi-selection is replaced by this single node before the command states
				// are recomputed.
				this.fSelectedNode = value;
				this._UpdateSelectedNodes(this.fSelectedNode);
				this._OnSelectedNodesChanged();
			}
		}

		/// <summary>
		/// コマンドコレクションを取得する。
		/// </summary>
		public IEnumerable<ICommandViewModel> CommandCollection
		{
			// Passes through the provider's active commands, whose states UpdateCommandStates
			// refreshes.
			get { return this.fNodeCommandProvider.ActiveCommands; }
		}

		/// <summary>
		/// 表示するビューを切り替えるコマンドコレクションを取得する。
		/// </summary>
		public ObservableCollection<ICommandViewModel> ChangeViewCommands
		{
			get { return this.fChangeViewCommands; }
		}

		/// <summary>
		/// 選択状態の変更コマンドを取得する。
		/// </summary>
		public ICommand SelectionChangedCommand
		{
			get
			{
				return this.fSelectionChangedCommand;
			}
			private set
			{
				// Going through SetValue announces the change, so a binding sees the command
				// disappear while a list command runs and reappear when it completes.
				base.SetValue(ref this.fSelectionChangedCommand, value, () => this.SelectionChangedCommand);
			}
		}

		/// <summary>
		/// 表示ビュー選択コマンドを取得する。
		/// </summary>
		public ICommand ShowViewSelectionCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// カスタムフィルタコマンドを取得する。
		/// </summary>
		public ICommand ShowFilterCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 全てのドキュメント表示コマンドを取得する。
		/// </summary>
		public ICommand ShowAllFilesCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// クイックフィルタコマンドを取得する。
		/// </summary>
		public ICommand QuickFilterCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 編集コマンドを取得する。
		/// </summary>
		public ICommand EditCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 参照コマンドを取得する。
		/// </summary>
		public ICommand ViewCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 選択コマンドを取得する。
		/// </summary>
		public ICommand SelectCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 更新コマンドを取得する。
		/// </summary>
		public ICommand RefreshCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 削除コマンドを取得する。
		/// </summary>
		public ICommand DeleteCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 既定のアクションコマンドを取得する。
		/// </summary>
		public ICommand DefaultActionCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// ノードリストがロード中かどうかを示す値。
		/// </summary>
		public bool IsLoading
		{
			get
			{
				return this.fIsLoading;
			}
			set
			{
				// CanCreateFolder is re-announced only when SetValue returns true. Loading
				// transitions happen together with changes to fContainer, which that property
				// depends on.
				if (base.SetValue(ref this.fIsLoading, value, () => this.IsLoading))
				{
					this._UpdatePropertyStates();
				}
			}
		}

		/// <summary>
		/// ノードリストのロード時に表示するメッセージ。
		/// </summary>
		public string NodeListLoadingMessage
		{
			get
			{
				// With a container, its name is inserted into the loading text. Without one, the
				// generic text is used.
				if (this.fContainer != null)
				{
					return this.L10NService.Emplace(NlsKey.DashboardListLoading, this.fContainer.Name);
				}
				return this.L10NService[NlsKey.DashboardListLoading2];
			}
		}

		/// <summary>
		/// フォルダを作成可能かどうかを示す値。
		/// </summary>
		public bool CanCreateFolder
		{
			get
			{
				// True only for SpContainerViewModel containers that allow folders. With no
				// container, or any other container type, it is false.
				var container = this.fContainer as SpContainerViewModel;
				return container != null && container.CanContainFolder;
			}
		}

		/// <summary>
		/// フォルダを作成する。
		/// </summary>
		public string NewFolderName
		{
			// Write-only. Assigning a name requests folder creation, and a null or empty name does
			// nothing.
			set
			{
				this._CreateFolder(value);
			}
		}

		/// <summary>
		/// ダッシュボード役割。
		/// </summary>
		public DashboardRole Role
		{
			// Only this class reads the role. Link changes both the command mode and what the
			// default action does.
			private get;
			set;
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// コマンドの状態を更新する。
		/// </summary>
		/// <param name="mode">コマンドの動作モード。</param>
		public void UpdateCommandStates(CommandMode mode)
		{
			// In the Link role the mode passed in is overridden, so the provider always receives
			// OpenForDialog.
			if (this.Role == DashboardRole.Link)
			{
				mode = CommandMode.OpenForDialog;
			}
			this.fNodeCommandProvider.RefreshCommandStates(this.fSelectedNodes, mode);
		}

		#endregion Public Methods

		#region Protected Methods

		/// <summary>
		/// シャットダウン処理。
		/// </summary>
		protected override void _ShutDownCore()
		{
			// Detaching the hook stops the controller from calling back into this instance after
			// shutdown.
			this.fDashboardController.NodeListPreCommandAction = null;
			this.fNodePager.Clear();
		}

		#endregion Protected Methods

		#region Internal Methods (EventBroker)

		/// <summary>
		/// コンテナが削除された。
		/// </summary>
		/// <param name="evt">イベント。</param>
		public void _OnContainerRemoved(ContainerRemovedEvent evt)
		{
			// Also resets when there is no container. Otherwise it resets only when the removed id
			// matches the container's head id.
			this._TryRemoveContainer(evt.Id);
		}

		/// <summary>
		/// コンテナを更新された。
		/// </summary>
		/// <param name="evt">イベント。</param>
		public void _OnContainerUpdated(ContainerUpdatedEvent evt)
		{
			// Unlike a selection change, an update is applied whatever tree the container belongs
			// to.
			this._Update(evt.ListId, evt.ProfileName, evt.SelectedContainer);
		}

		/// <summary>
		/// ロード先ターゲットが切り替わった。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnContainerSelectionChanging(ContainerSelectionChangingEvent evt)
		{
			// Declines when the target is already shown or belongs to another tree.
			if (!this._ShouldChangeContainerSelection(evt.SelectedContainer))
			{
				return;
			}

			// fContainer is assigned before _StartLoading so the loading message shows the
			// target's name.
			this.fContainer = evt.SelectedContainer;
			evt.RequestLoadChildren();
			this._StartLoading();
		}

		/// <summary>
		/// コンテナの選択が切り替わった。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnContainerSelectionChanged(ContainerSelectionChangedEvent evt)
		{
			// A selection from a different root is ignored while a container is shown. With no
			// container, any selection is accepted.
			if (this.fContainer == null ||
				object.ReferenceEquals(this.fContainer.Root, evt.SelectedContainer.Root))
			{
				this._Update(evt.ListId, evt.ProfileName, evt.SelectedContainer);
			}
		}

		/// <summary>
		/// 選択状態が変更された時のイベントハンドラ。
		/// </summary>
		private void _OnSelectedNodesChanged()
		{
			this._UpdateCommandStates();
		}

		/// <summary>
		/// コンテナの子要素が更新された。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnContainerChildrenUpdated(ContainerChildrenUpdatedEvent evt)
		{
			var actionKey = evt.ActionKey;
			IXNodeViewModelCollectionSyncResult syncResult = evt.SyncResult;
			// A null sync result means there is nothing to apply.
			if (syncResult != null)
			{
				// The result is applied directly to the pager's source. The page layout is
				// recomputed only for copy, move and delete, which change the membership of pages.
				syncResult.ApplyTo(this.fNodePager.ItemsSource);
				if (_ShouldRepage(actionKey))
				{
					this.NodePager.Refresh();
				}
				this._BringAddedNodeIntoView(evt, syncResult.AddedNode);
			}
		}

		/// <summary>
		/// 実行コマンドの完了を受信した。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnCommandCompleted(CommandCompletedEvent evt)
		{
			// Restores the selection command cleared by the Edit and View commands or by the
			// pre-command hook, then re-evaluates the commands against fSelectedNodes.
			if (this.SelectionChangedCommand == null)
			{
				this.SelectionChangedCommand = new DelegateCommand<object>(this._SelectionChanged);
			}
			this._UpdateCommandStates();
		}

		/// <summary>
		/// 実行コマンドの完了で、リストを閉じる。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnCommandDone(CommandDoneEvent evt)
		{
			// A successful command publishes the selected node ids with its action key and asks
			// the view to close.
			this._SelectAndClose(evt.ActionKey);
		}

		/// <summary>
		/// 検索結果を更新された。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnSearchResultUpdated(SearchResultUpdatedEvent evt)
		{
			// Search results replace everything, including the list id and the view commands, so
			// the view selection and filter commands become unavailable.
			this._Update(evt.SelectedContainer, evt.DisplayFields);
			this._UpdateCommandStates();
		}

		/// <summary>
		/// ノード一覧に対して、フィルタを適用するためのイベント。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnApplyFilterRequested(ApplyFilterRequestedEvent evt)
		{
			// Also receives the event published by _ShowAllFiles.
			this.fNodePager.Filter(evt.FilterPredicate);
		}

		/// <summary>
		/// ノード一覧に対して、ソートの実行を依頼する。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnSortNodeListRequested(SortNodeListRequestedEvent evt)
		{
			// A new sorter is built from the requested sort information each time.
			this.fNodePager.Sort(new NodeListSorter(evt.SortInfo));
		}

		/// <summary>
		/// 検索結果を破棄された。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnSearchResultUnloaded(SearchResultUnloadedEvent evt)
		{
			this._TryRemoveContainer(evt.Id);
		}

		/// <summary>
		/// すべての検索結果を破棄された。
		/// </summary>
		/// <param name="evt">イベント。</param>
		private void _OnAllSearchResultsUnloaded(AllSearchResultsUnloadedEvent evt)
		{
			// No id check here: every search result was dropped, so the list is reset
			// unconditionally.
			this._ResetAll();
		}

		#endregion Internal Methods (EventBroker)

		#region Private Methods (Event Handlers)

		/// <summary>
		/// 選択状態が変更された時のイベントハンドラ。
		/// </summary>
		/// <param name="selectedNodes"></param>
		private void _SelectionChanged(object selectedNodes)
		{
			// Selection changes raised while the view is being torn down are ignored.
			if (this.ShuttingDown)
			{
				return;
			}
			// Expects an IList of IXNodeViewModel. Cast throws if an item has another type.
			var selectedItems = (IList)selectedNodes;
			// The list is replaced in place rather than reassigned, so fSelectedNodes keeps the
			// same list object.
			this.fSelectedNodes.ReplaceRange(selectedItems.Cast<IXNodeViewModel>());
			this._OnSelectedNodesChanged();
		}

		/// <summary>
		/// 「ビュー選択」コマンドの実行可能状態を取得する。
		/// </summary>
		/// <returns>実行可能ならば true 、そうでなければ false 。</returns>
		private bool _CanShowViewSelection()
		{
			// The command body does nothing. Only its enabled state, derived from loading and the
			// list id, is exposed.
			return !this.IsLoading && this.fListContainerId != null;
		}

		/// <summary>
		/// 「カスタムフィルタ」コマンドの実行処理。
		/// </summary>
		private void _ShowFilter()
		{
			// Without a list id, the filter request carries only the container id. With one, it
			// carries the profile manager and the current profile so the filter can use the list's
			// fields.
			this._PubSub.Publish(this.fListContainerId == null
							   ? new ShowFilterRequestedEvent(this.fContainer.Id)
							   : new ShowFilterRequestedEvent(this.fProfileManager, this.fListContainerId, this.fSelectedProfileName));
		}

		/// <summary>
		/// 「カスタムフィルタ」コマンドの実行可能状態を取得する。
		/// </summary>
		/// <returns>実行可能ならば true 、そうでなければ false 。</returns>
		private bool _CanShowFilter()
		{
			return !this.IsLoading && this.fListContainerId != null;
		}

		/// <summary>
		/// 「全てのドキュメント表示」コマンドの実行処理。
		/// </summary>
		private void _ShowAllFiles()
		{
			// This event is also subscribed to by this class, so it reaches fNodePager.Filter.
			this._PubSub.Publish(new ApplyFilterRequestedEvent());
		}

		/// <summary>
		/// 「全てのドキュメント表示」コマンドの実行可能状態を取得する。
		/// </summary>
		/// <returns>実行可能ならば true 、そうでなければ false 。</returns>
		private bool _CanShowAllFiles()
		{
			// Both quick-filter and show-all need only a loaded container, not a list id.
			return !this.IsLoading && this.fContainer != null;
		}

		/// <summary>
		/// 「クイックフィルタ」コマンドの実行処理。
		/// </summary>
		private void _TriggerQuickFilter()
		{
			this._PubSub.Publish(new ShowQuickFilterRequestedEvent());
		}

		/// <summary>
		/// 「クイックフィルタ」コマンドの実行可能状態を取得する。
		/// </summary>
		/// <returns>実行可能ならば true 、そうでなければ false 。</returns>
		private bool _CanTriggerQuickFilter()
		{
			return !this.IsLoading && this.fContainer != null;
		}

		/// <summary>
		/// 編集コマンドの実行処理。
		/// </summary>
		private void _EditDocument()
		{
			// The selection command is dropped before the command runs so that selection changes
			// arriving during it are not applied to fSelectedNodes, which is passed to the
			// controller.
			this.SelectionChangedCommand = null;
			// リスト側で編集コマンドを実行します。編集完了時に CommandCompleted イベントが発行され、処理を再開します。
			this.fDashboardController.ExecuteCommand(this.fSelectedNodes, EditCommandKey);
		}

		/// <summary>
		/// 編集コマンドの実行可能状態を取得する。
		/// </summary>
		/// <returns>実行可能ならば true 、そうでなければ false 。</returns>
		private bool _CanEditDocument()
		{
			// Whether editing is allowed for the selection is decided from the lock states of the
			// selected nodes.
			return !this.IsLoading && new XLockStatusCollection(this.fSelectedNodes).CanEdit;
		}

		/// <summary>
		/// 参照コマンドの実行処理。
		/// </summary>
		private void _ViewDocument()
		{
			this.SelectionChangedCommand = null;
			// リスト側で読み取りコマンドを実行します。リード・オンリ表示ウィンドウは非モーダルため速やかに CommandCompleted が発行され、処理を再開します。
			this.fDashboardController.ExecuteCommand(this.fSelectedNodes, ViewCommandKey);
		}

		/// <summary>
		/// 参照コマンドの実行可能状態を取得する。
		/// </summary>
		/// <returns>実行可能ならば true 、そうでなければ false 。</returns>
		private bool _CanViewDocument()
		{
			return !this.IsLoading && new XLockStatusCollection(this.fSelectedNodes).CanView;
		}

		/// <summary>
		/// 選択コマンドの実行処理。
		/// </summary>
		private void _SelectDocument()
		{
			// This method does not clear SelectionChangedCommand itself. The pre-command hook
			// registered in _Initialize clears it for this key.
			this.fDashboardController.ExecuteCommand(this.fSelectedNodes, SelectCommandKey);
		}

		/// <summary>
		/// 選択コマンドの実行可能状態を取得する。
		/// </summary>
		/// <returns>実行可能ならば true 、そうでなければ false 。</returns>
		private bool _CanSelectDocument()
		{
			// Enabled only with exactly one selected node.
			return !this.IsLoading && this.fSelectedNodes.Count == 1;
		}

		/// <summary>
		/// 更新コマンドの実行処理。
		/// </summary>
		private void _RefreshContainer()
		{
			// Checked again here because Refresh is not disabled by loading. This prevents a
			// second reload from starting over a running one.
			if (this.IsLoading == false)
			{
				this._StartLoading();
				this.fContainer.Refresh();
			}
		}

		/// <summary>
		/// 更新コマンドの実行可能状態を取得する。
		/// </summary>
		/// <returns>実行可能ならば true 、そうでなければ false 。</returns>
		private bool _CanRefreshContainer()
		{
			// Tied to the container's own work-in-progress flag and type, not to IsLoading.
			return this.fContainer is SpContainerViewModel &&
				   !this.fContainer.IsWorkInProgress;
		}

		/// <summary>
		/// 削除コマンドの実行処理。
		/// </summary>
		private void _DeleteDocument()
		{
			// DeleteCommand has no CanExecute, so the loading and empty-selection guards live
			// here.
			if (this.IsLoading == true)
			{
				return;
			}
			if (this.fSelectedNodes.IsEmpty())
			{
				return;
			}
			// Delete goes through the node command provider, not the dashboard controller, and
			// leaves SelectionChangedCommand in place.
			this.fNodeCommandProvider.ExecuteCommand(DeleteCommandKey);
		}

		/// <summary>
		/// 既定アクションの実行処理。
		/// </summary>
		private void _DefaultAction()
		{
			// Requires exactly one node selected, and a node recorded through SelectedItem.
			if (this.fSelectedNode == null || this.fSelectedNodes.Count != 1)
			{
				return;
			}

			switch (this.Role)
			{
				case DashboardRole.Link:
					// 選択が既定アクションです。
					this.SelectCommand.Execute(null);
					break;
				default:
					// The use case receives the edit and view commands as callbacks and decides
					// which to run for the node.
					var openDoc = new OpenDocumentUseCase(this.L10NService, this.fShellService, this._PubSub, this.fConfig);
					openDoc.Execute(this.fSelectedNode, () => this.EditCommand.Execute(null), () => this.ViewCommand.Execute(null));
					break;
			}
		}

		/// <summary>
		/// リスト制御周りを初期化する。
		/// </summary>
		private void _Initialize()
		{
			this.fDashboardController.NodeListPreCommandAction = this._NodeListPreCommandAction;
			// The command provider executes list commands through the dashboard controller.
			this.fNodeCommandProvider.SetCommandService(this.fDashboardController);
		}

		/// <summary>
		/// イベントを購読する。
		/// </summary>
		private void _SubscribeEvents()
		{
			// Every handler stays subscribed for the whole lifetime of the instance; this class
			// does not unsubscribe any of them.
			this._PubSub.Subscribe<ContainerRemovedEvent>(this._OnContainerRemoved);
			this._PubSub.Subscribe<ContainerUpdatedEvent>(this._OnContainerUpdated);
			this._PubSub.Subscribe<ContainerSelectionChangingEvent>(this._OnContainerSelectionChanging);
			this._PubSub.Subscribe<ContainerSelectionChangedEvent>(this._OnContainerSelectionChanged);
			this._PubSub.Subscribe<ContainerChildrenUpdatedEvent>(this._OnContainerChildrenUpdated);
			this._PubSub.Subscribe<CommandCompletedEvent>(this._OnCommandCompleted);
			this._PubSub.Subscribe<CommandDoneEvent>(this._OnCommandDone);
			this._PubSub.Subscribe<SearchResultUpdatedEvent>(this._OnSearchResultUpdated);
			this._PubSub.Subscribe<ApplyFilterRequestedEvent>(this._OnApplyFilterRequested);
			this._PubSub.Subscribe<SortNodeListRequestedEvent>(this._OnSortNodeListRequested);
			this._PubSub.Subscribe<SearchResultUnloadedEvent>(this._OnSearchResultUnloaded);
			this._PubSub.Subscribe<AllSearchResultsUnloadedEvent>(this._OnAllSearchResultsUnloaded);
		}

		/// <summary>
		/// リストのビューコマンドを初期化する。
		/// </summary>
		private void _InitializeCommands()
		{
			// Commands without a CanExecute predicate, such as Delete and DefaultAction, are
			// always enabled and check their own conditions.
			this.SelectionChangedCommand = new DelegateCommand<object>(this._SelectionChanged);

			this.ShowViewSelectionCommand = new DelegateCommand(() => { }
			, this._CanShowViewSelection);
			this.ShowFilterCommand = new DelegateCommand(this._ShowFilter
			, this._CanShowFilter);
			this.ShowAllFilesCommand = new DelegateCommand(this._ShowAllFiles
			, this._CanShowAllFiles);

			this.QuickFilterCommand = new DelegateCommand(this._TriggerQuickFilter
			, this._CanTriggerQuickFilter);

			this.EditCommand = new DelegateCommand(this._EditDocument
			, this._CanEditDocument);
			this.ViewCommand = new DelegateCommand(this._ViewDocument
			, this._CanViewDocument);
			this.SelectCommand = new DelegateCommand(this._SelectDocument
			, this._CanSelectDocument);

			this.RefreshCommand = new DelegateCommand(this._RefreshContainer
			, this._CanRefreshContainer);

			this.DeleteCommand = new DelegateCommand(this._DeleteDocument);

			this.DefaultActionCommand = new DelegateCommand(this._DefaultAction);
		}

		/// <summary>
		/// ロード中状態にする。
		/// </summary>
		private void _StartLoading()
		{
			// The loading message is re-raised because fContainer may have just changed. The
			// command states are not recomputed here.
			this.IsLoading = true;
			this.RaisePropertyChanged(() => this.NodeListLoadingMessage);
		}

		/// <summary>
		/// ノードリストのビューモデルを更新する。
		/// </summary>
		/// <param name="listId">リストの対象の識別子を取得する。</param>
		/// <param name="profileName">ノードリストのビュー設定。</param>
		/// <param name="selectedContainer">選択されているコンテナのビューモデル。</param>
		private void _Update(IXId listId, string profileName, IXContainerViewModel selectedContainer)
		{
			// The pager is cleared first so stale nodes are not shown during the update.
			this._ResetItems();

			// The comparison must run before fListContainerId is overwritten below, because it
			// reads the old value.
			if (this._HasViewSettingChanged(listId, profileName))
			{
				this._UpdateViewSetting(listId, profileName);
			}

			this.fListContainerId = listId;
			this._UpdateItems(selectedContainer);
			this._UpdatePropertyStates();
			this._UpdateCommandStates();
		}

		/// <summary>
		/// 完全にリセットして、ノードリストを更新する。
		/// </summary>
		/// <param name="selectedContainer">選択されているコンテナのビューモデル。</param>
		/// <param name="displayFields">ビュー設定。表示フィールド定義を扱う。</param>
		private void _Update(IXContainerViewModel selectedContainer, IEnumerable<IFieldInfo> displayFields)
		{
			// A full reset drops the list id and profile. Only the display fields from the search
			// are published.
			this._ResetAll();
			this._UpdateItems(selectedContainer);
			this._PubSub.Publish(new NodeListViewSettingUpdatedEvent(displayFields));
		}

		/// <summary>
		/// ノードリストのビュー設定が変更されているかどうかを判定する。
		/// </summary>
		/// <param name="listId">ロード中のリスト ID。</param>
		/// <param name="profileName">プロファイル名。</param>
		/// <returns>変更されていれば true 、そうでなければ false 。</returns>
		private bool _HasViewSettingChanged(IXId listId, string profileName)
		{
			// Changed when the list differs or when the profile name differs, ignoring case.
			return this._HasListContainerChanged(listId) ||
				   !this.fSelectedProfileName.MatchIgnoreCase(profileName);
		}

		/// <summary>
		/// ロード対象リストが変更されているかどうかを判定する。
		/// </summary>
		/// <param name="listId">ロード中のリスト ID。</param>
		/// <returns>変更されていれば true 、そうでなければ false 。</returns>
		private bool _HasListContainerChanged(IXId listId)
		{
			// Both ids null returns false. Both ids present returns true only if their head ids
			// differ. Exactly one id null, for example switching from a list to a plain folder,
			// returns true.
			if ((this.fListContainerId == null && listId == null) ||
				(this.fListContainerId != null && listId != null))
			{
				return this.fListContainerId != null && !this.fListContainerId.MatchByHeadId(listId);
			}
			return true;
		}

		/// <summary>
		/// ビューコマンドを更新する。
		/// </summary>
		/// <param name="listId">ロード中のリスト ID。</param>
		/// <param name="profileName">プロファイル名。</param>
		private void _UpdateViewSetting(IXId listId, string profileName)
		{
			// The profile name and the view commands are cleared first. A null list then only
			// publishes removal of the view settings.
			this._ResetChangeViewCommands();
			if (listId == null)
			{
				this._PubSub.Publish(new NodeListViewSettingRemovedEvent());
				return;
			}
			// The event resolves the profile through the profile manager. Its chosen profile feeds
			// the view commands, the stored name and the controller before the event is published.
			var evt = new NodeListViewSettingChangedEvent(this.fProfileManager, listId, profileName);
			this._UpdateChangeViewCommands(evt.FieldsDisplayProfile);
			this._UpdateSelectedProfileName(listId, evt.SelectedProfileName);
			this._PubSub.Publish(evt);
		}

		/// <summary>
		/// ビュー変更コマンドを更新する。
		/// </summary>
		/// <param name="profile">フィールド表示プロファイル管理クラス。</param>
		private void _UpdateChangeViewCommands(IFieldsDisplayProfile profile)
		{
			var commands = this._CreateChangeViewCommands(profile);
			this._PopulateChangeViewCommands(commands);
		}

		/// <summary>
		/// グリッドの ChangeViewCommand を削除する。
		/// </summary>
		private void _ResetChangeViewCommands()
		{
			this.fSelectedProfileName = string.Empty;
			this.fChangeViewCommands.Clear();
		}

		/// <summary>
		/// プロファイル名、ノードリストコンテナの更新。
		/// </summary>
		/// <param name="listId">リストの対象の識別子を取得する。</param>
		/// <param name="profileName">プロファイル名。</param>
		private void _UpdateSelectedProfileName(IXId listId, string profileName)
		{
			this.fSelectedProfileName = profileName;
			this.fDashboardController.UpdateSelectedProfileName(listId, profileName);
		}

		/// <summary>
		/// ビュー変更コマンドを作成する。
		/// </summary>
		/// <param name="profile">フィールド表示プロファイル管理クラス。</param>
		/// <returns>作成したビュー変更コマンド。</returns>
		private IEnumerable<ICommandViewModel> _CreateChangeViewCommands(IFieldsDisplayProfile profile)
		{
			// The query is lazy and is enumerated once in _PopulateChangeViewCommands. Each
			// command captures its own profileName, and the profile that equals the selected one
			// exactly is marked as checked.
			return from profileName in profile.ProfileNames
				   select new CommandViewModel
				   {
					   Name = profileName,
					   Command = new DelegateCommand(() => this._ChangeView(profileName)),
					   IsChecked = profileName == profile.SelectedProfileName,
				   };
		}

		/// <summary>
		/// ビュー変更コマンドを更新する。
		/// </summary>
		/// <param name="commands">ビュー変更コマンドコレクション。</param>
		private void _PopulateChangeViewCommands(IEnumerable<ICommandViewModel> commands)
		{
			foreach (var command in commands)
			{
				// Each command is activated before it becomes visible in the collection.
				command.Activate();
				this.fChangeViewCommands.Add(command);
			}
		}

		/// <summary>
		/// ノードリストをリセットする。
		/// </summary>
		private void _ResetItems()
		{
			this.fNodePager.Clear();
		}

		/// <summary>
		/// 完全にリセットする。
		/// </summary>
		private void _ResetAll()
		{
			// IsLoading is set through the property so CanCreateFolder is re-announced when
			// loading was on.
			this.fContainer = null;
			this.fListContainerId = null;
			this.fSelectedProfileName = string.Empty;
			this.IsLoading = false;
			this._ResetChangeViewCommands();
			this._ResetItems();
		}

		/// <summary>
		/// ノードリストのビューモデルを更新する。
		/// </summary>
		/// <param name="selectedContainer">選択されているコンテナのビューモデル。</param>
		private void _UpdateItems(IXContainerViewModel selectedContainer)
		{
			// selectedContainer must be non-null because its Nodes are read. This is where a
			// loading started by _StartLoading ends.
			this.fContainer = selectedContainer;
			this.fNodePager.Initialize(this.fContainer.Nodes);
			this.IsLoading = false;
		}

		/// <summary>
		/// プロファイルを切り替える。
		/// </summary>
		/// <param name="profileName">プロファイル名。</param>
		private void _ChangeView(string profileName)
		{
			// Choosing the profile already shown does nothing. Any other choice shows loading and
			// reloads the container.
			if (this.fSelectedProfileName != profileName)
			{
				this._StartLoading();
				this._RefreshSelectedContainer(profileName);
			}
		}

		/// <summary>
		/// リストの対象の再読み込みを実行する。
		/// </summary>
		/// <param name="profileName">プロファイル名。</param>
		private void _RefreshSelectedContainer(string profileName)
		{
			// The controller learns the new profile before the reload. fSelectedProfileName is
			// updated only when the view settings are rebuilt.
			this.fDashboardController.UpdateSelectedProfileName(fListContainerId, profileName);
			this.fContainer.Refresh();
		}

		/// <summary>
		/// 選択状態のリストを更新する。
		/// </summary>
		/// <param name="node">ノードのビューモデル。</param>
		private void _UpdateSelectedNodes(IXNodeViewModel node)
		{
			// Leaves exactly one node in the selection.
			this.fSelectedNodes.Clear();
			this.fSelectedNodes.Add(node);
		}

		/// <summary>
		/// 現在の選択を提示して、ダイアログを閉じる。
		/// </summary>
		/// <param name="actionKey">アクションキー。</param>
		private void _SelectAndClose(int actionKey)
		{
			// The ids are copied into an array before the close request is published.
			var selects = (from node in this.fSelectedNodes select node.Id).ToArray();
			this._PubSub.Publish(new NodeCollectionSelectedEvent(actionKey, selects));
			this._RequestClose();
		}

		/// <summary>
		/// ダイアログを閉じるよう要求する。
		/// </summary>
		private void _RequestClose()
		{
			// Closing is only requested through an event. This class does not close anything
			// itself.
			this._PubSub.Publish(new SiteViewCloseRequestedEvent());
		}

		/// <summary>
		/// プロパティの状態を更新する。
		/// </summary>
		private void _UpdatePropertyStates()
		{
			// CanCreateFolder is the only property re-raised here.
			this.RaisePropertyChanged(() => this.CanCreateFolder);
		}

		/// <summary>
		/// リストのロード対象を切り替える必要があるかどうかを判定する。
		/// </summary>
		/// <param name="target">ロード対象のノードのビューモデル。</param>
		/// <returns>切り替える必要があれば true 、そうでなければ false 。</returns>
		private bool _ShouldChangeContainerSelection(IXNodeViewModel target)
		{
			// With no current container or no target, a change is always made.
			if (this.fContainer == null || target == null)
			{
				return true;
			}

			// Interfaces compare by reference here, so the target must be a different node object
			// in the same tree. Reselecting the same container returns false and avoids a reload.
			return this.fContainer != target &&
				   object.ReferenceEquals(this.fContainer.Root, target.Root);
		}

		/// <summary>
		/// コマンドの状態を更新する。
		/// </summary>
		private void _UpdateCommandStates()
		{
			// Covers the eight commands that have a predicate. Delete, DefaultAction and
			// SelectionChangedCommand are not included.
			this._UpdateCommandStates(new[]
				{
					this.ShowViewSelectionCommand,
					this.ShowFilterCommand,
					this.ShowAllFilesCommand,
					this.QuickFilterCommand,

					this.EditCommand,
					this.ViewCommand,
					this.SelectCommand,
					this.RefreshCommand,
				});
		}

		/// <summary>
		/// フォルダを作成する。
		/// </summary>
		/// <param name="value">フォルダ名。</param>
		private void _CreateFolder(string value)
		{
			// Needs a container and a non-empty name. When the children update comes back with
			// this action key, the new folder is expanded and selected.
			if (this.fContainer != null && string.IsNullOrEmpty(value) == false)
			{
				this.fContainer.DoAction(CreateFolderActionKey, value);
			}
		}

		/// <summary>
		/// 追加したノードを表示範囲内に移動させる。
		/// </summary>
		/// <param name="evt">ノードが追加された親要素の更新イベント。</param>
		/// <param name="addedNode">追加されたノード。</param>
		private void _BringAddedNodeIntoView(ContainerChildrenUpdatedEvent evt, IXNodeViewModel addedNode)
		{
			var actionKey = evt.ActionKey;
			// For a created folder, the container is expanded and the new node selected. For copy
			// or move, a bring-into-view request is published. Any other action does nothing.
			if (actionKey == CreateFolderActionKey)
			{
				this.fContainer.IsExpanded = true;
				addedNode.IsSelected = true;
				return;
			}
			if (ActionKey.IsCopyMoveAction(actionKey))
			{
				this._PubSub.Publish(new SelectionBringIntoViewRequestedEvent { Node = addedNode });
			}
		}

		/// <summary>
		/// コンテナを破棄する。
		/// </summary>
		/// <param name="xid">XID 。</param>
		private void _TryRemoveContainer(IXId xid)
		{
			// MatchByHeadId compares only the head id, so the container is reset when the id
			// passed in shares its head.
			if (this.fContainer == null || this.fContainer.MatchByHeadId(xid))
			{
				this._ResetAll();
			}
		}

		/// <summary>
		/// コンテナの再表示が必要かどうか。
		/// </summary>
		/// <param name="actionKey">操作固有値。</param>
		/// <returns>コンテナの再表示が必要か</returns>
		private static bool _ShouldRepage(int actionKey)
		{
			// Copy, move and delete add or remove rows, so the pages need to be recomputed.
			return ActionKey.IsCopyMoveAction(actionKey) ||
				   actionKey == DeleteCommandKey;
		}

		/// <summary>
		/// リスト上のコマンドのアクション直前動作。
		/// </summary>
		/// <param name="actionKey">アクションキー。</param>
		private void _NodeListPreCommandAction(int actionKey)
		{
			// Only the edit, view and select keys clear the selection command. Other keys, such as
			// delete, leave it in place.
			switch (actionKey)
			{
				case EditCommandKey:
				case ViewCommandKey:
				case SelectCommandKey:
					// リスト単位での操作の場合
					this.SelectionChangedCommand = null;
					break;
			}
		}

		#endregion Private Methods (Event Handlers)
	}
}
