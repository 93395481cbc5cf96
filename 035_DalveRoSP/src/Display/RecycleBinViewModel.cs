/*
 * Drives the recycle bin view. Start takes the site path from the starting command, shows progress
 * and passes the command to _Accept; results come back as a RecycleBinUpdatedEvent over the
 * pub/sub bus, which sets error or display mode, rebuilds the item view models and re-evaluates
 * command states. Restore and delete first ask for confirmation, then publish a
 * CommandAcceptedEvent carrying the selected items' head IDs and drop back to remoting mode until
 * the next update arrives. ViewMode gates which commands can run, and sorting and filtering act on
 * the default collection view over Items, not on the collection itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;
using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Display.RecycleBin;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.Constructs;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using DalveRo.Wpf.Library.Extension;
using DalveRo.Library.Extension;

namespace DalveRo.SP.Display {
  internal sealed class RecycleBinViewModel : InlineViewModelBase, IRecycleBinViewModel, IProgressAware {

    #region Constructors

    /// <summary>
    /// _Initialize reads ProgressViewModel, so it must run after that property is assigned.
    /// </summary>
    public RecycleBinViewModel(IXspServiceProvider xspProvider,
      IPrismServiceProvider prismProvider,
      IShellService shellService,
      IWorkInProgressViewModel progressViewModel)
      : base(xspProvider, prismProvider) {
      fShellService = shellService;
      ProgressViewModel = progressViewModel;
      _SubscribeEvents();
      _InitializeCommands();
      _Initialize();
    }

    #endregion Constructors

    #region IRecycleBinViewModel Implementation

    #region Properties

    public IWorkInProgressViewModel ProgressViewModel { get; private set; }

    public string ViewTitle {
      get { return fViewTitle; }
      set { SetValue(ref fViewTitle, value, () => ViewTitle); }
    }

    public ViewMode ViewMode {
      get { return fViewMode; }
      set { SetValue(ref fViewMode, value, () => ViewMode); }
    }

    public ObservableCollection<IRecycledItemViewModel> Items {
      get { return fItemsSource; }
    }

    public string ErrorMessage {
      get { return fErrorMessage; }
      set { SetValue(ref fErrorMessage, value, () => ErrorMessage); }
    }

    /// <summary>
    /// The getter yields null when nothing is selected; the setter acts on the same list that gates
    /// restore and delete.
    /// </summary>
    public IRecycledItemViewModel SelectedItem {
      get { return fSelectedItems.FirstOrDefault(); }
      set { fSelectedItems.Replace(value); }
    }

    public bool SearchActivated {
      get { return fSearchActivated; }
      set { SetValue(ref fSearchActivated, value, () => SearchActivated); }
    }

    /// <summary>
    /// The filter is reapplied only when SetValue reports an actual change, so setting the same
    /// text twice does not search again.
    /// </summary>
    public string SearchText {
      private get { return fSearchText; }
      set {
        if (SetValue(ref fSearchText, value, () => SearchText)) {
          _Search();
        }
      }
    }

    #endregion Properties

    #region Commands

    public ICommand HelpCommand { get; private set; }

    public ICommand SelectionChangedCommand { get; private set; }

    public ICommand RefreshCommand { get; private set; }

    public ICommand ShowAllCommand { get; private set; }

    public ICommand SearchCommand { get; private set; }

    public ICommand TriggerSearchCommand { get; private set; }

    public ICommand RestoreCommand { get; private set; }

    public ICommand DeleteCommand { get; private set; }

    #endregion Commands

    #region Methods

    /// <summary>
    /// The event must carry at least one ID path, since First throws on an empty sequence. The
    /// event is kept so a refresh can replay it, and the title is built only after the site path is
    /// known.
    /// </summary>
    public override void Start(CommandRequestedEvent evt, string message = "") {
      fSiteIdPath = evt.IdPaths.First();
      fStartEvent = evt;
      _InitializeViewTitle();
      ViewMode = ViewMode.Remoting;
      ProgressViewModel.Start(this, message);
      base.Start(evt, message);
      _Accept(evt);
    }

    #endregion Methods

    #endregion IRecycleBinViewModel Implementation

    #region IResetable Implementation

    public IProgressMonitor ProgressMonitor { get; set; }

    #endregion IResetable Implementation

    #region RecycleBinUpdated Event Handling

    /// <summary>
    /// The bin is stored before the mode switch so that _PopulateItems and the restore and delete
    /// guards read the new data. Command states are re-evaluated because their checks depend on
    /// both the mode and the bin's contents.
    /// </summary>
    private void _OnRecycleBinUpdated(RecycleBinUpdatedEvent evt) {
      fRecycleBin = evt.RecycleBin;
      // Update view.
      if (evt.Error != null) {
        ErrorMessage = evt.Error.ToMessageString();
        ViewMode = ViewMode.Error;
      } else {
        ErrorMessage = string.Empty;
        ViewMode = ViewMode.Display;
      }
      _PopulateItems();
      _UpdateCommandStates(RefreshCommand, RestoreCommand, DeleteCommand);
    }

    #endregion RecycleBinUpdated Event Handling

    #region Sort Event Handling

    private void _OnSortRecycleBinRequested(SortRecycleBinRequestedEvent evt) {
      _Sort(new RecycleBinSorter(evt.SortInfo));
    }

    #endregion Sort Event Handling

    #region ICommand related methods.

    #region SelectionChanged

    /// <summary>
    /// The parameter is the control's selected items list; every element must be an
    /// IRecycledItemViewModel, or the cast throws. Restore and delete are re-evaluated because they
    /// need a non-empty selection.
    /// </summary>
    private void _SelectionChanged(object selectedItems) {
      var items = (System.Collections.IList)selectedItems;
      fSelectedItems.ReplaceRange(items.Cast<IRecycledItemViewModel>());
      _UpdateCommandStates(RestoreCommand, DeleteCommand);
    }

    #endregion SelectionChanged

    #region Refresh

    /// <summary>
    /// Switching to remoting disables refresh, restore and delete until the replayed start command
    /// produces a new update.
    /// </summary>
    private void _RefreshRecycleBin() {
      _NotifyFetchingRecycleBin();
      ViewMode = ViewMode.Remoting;
      _Accept(fStartEvent);
    }

    private bool _CanRefreshRecycleBin() {
      return ViewMode == ViewMode.Display;
    }

    #endregion Refresh

    #region Search

    /// <summary>
    /// Empty search text leaves any existing filter in place; only ShowAllCommand removes it.
    /// </summary>
    private void _Search() {
      if (fSearchText.HasContent()) {
        CollectionViewSource.GetDefaultView(Items).ApplyFilter(_CreateRecycledItemsFilter());
      }
    }

    private void _TriggerSearch() {
      SearchActivated = true;
    }

    private void _ShowAllItems() {
      CollectionViewSource.GetDefaultView(Items).RemoveFilter();
    }

    #endregion Search

    #region Restore

    private void _RestoreRecycledItems() {
      if (!_ShouldExecute(NlsKey.RecycleBarConfirmRestoreDetail, NlsKey.RecycleBarConfirmRestore)) {
        return;
      }
      _NotifyRestoringRecycledItems();
      _RaiseRestoreRecycledItemsCommand();
    }

    private bool _CanRestoreRecycledItems() {
      return _CanRestoreOrDeleteRecycledItems;
    }

    #endregion Restore

    #region Delete

    private void _DeleteRecycledItems() {
      if (!_ShouldExecute(NlsKey.RecycleBarConfirmDeleteDetail, NlsKey.RecycleBarConfirmDelete)) {
        return;
      }
      _NotifyDeletingRecycledItems();
      _RaiseDeleteRecycledItemsCommand();
    }

    private bool _CanDeleteRecycledItems() {
      return _CanRestoreOrDeleteRecycledItems;
    }

    /// <summary>
    /// Display mode is entered only after an update has stored fRecycleBin, so the mode check,
    /// evaluated first, keeps IsEmpty from being read before that.
    /// </summary>
    private bool _CanRestoreOrDeleteRecycledItems {
      get { return ViewMode == ViewMode.Display && !fRecycleBin.IsEmpty && fSelectedItems.Any(); }
    }

    #endregion Delete

    #endregion ICommand related methods.

    #region Initializations of Controller

    private void _SubscribeEvents() {
      _PubSub.Subscribe<RecycleBinUpdatedEvent>(_OnRecycleBinUpdated);
      _PubSub.Subscribe<SortRecycleBinRequestedEvent>(_OnSortRecycleBinRequested);
    }

    private void _InitializeCommands() {
      HelpCommand = new DelegateCommand(() => _ShowHelp(HelpKey.RecycleBin));
      SelectionChangedCommand = new DelegateCommand<object>(_SelectionChanged);
      ShowAllCommand = new DelegateCommand(_ShowAllItems);
      SearchCommand = new DelegateCommand(_Search);
      TriggerSearchCommand = new DelegateCommand(_TriggerSearch);
      RefreshCommand = new DelegateCommand(_RefreshRecycleBin, _CanRefreshRecycleBin);
      RestoreCommand = new DelegateCommand(_RestoreRecycledItems, _CanRestoreRecycledItems);
      DeleteCommand = new DelegateCommand(_DeleteRecycledItems, _CanDeleteRecycledItems);
    }

    private void _Initialize() {
      ProgressMonitor = ProgressViewModel as IProgressMonitor;
      ViewMode = ViewMode.Initialized;
    }

    private void _InitializeViewTitle() {
      // The title is built from the anchor name of the site path taken in Start.
      ViewTitle = L10NService.Emplace(NlsKey.RecycleBarItemZero, fSiteIdPath.AnchorId.Name);
    }

    #endregion Initializations of Controller

    #region Populating of Data Source

    /// <summary>
    /// Each update replaces every view model, choosing the icon from the item's container flag.
    /// </summary>
    private void _PopulateItems() {
      fItemsSource.ReplaceRange(fRecycleBin.Items.Select(x => new RecycledItemViewModel(x, ImageService)));
    }

    #endregion Populating of Data Source

    #region Progress Mgmt.

    private void _NotifyFetchingRecycleBin() {
      ProgressViewModel.Start(this, L10NService[NlsKey.RecycleBarLoading]);
    }

    private void _NotifyRestoringRecycledItems() {
      ProgressViewModel.Start(this, L10NService[NlsKey.RecycleBarRestoreProcessing]);
    }

    private void _NotifyDeletingRecycledItems() {
      ProgressViewModel.Start(this, L10NService[NlsKey.RecycleBarDeleteProcessing]);
    }

    #endregion Progress Mgmt.

    #region Raising Commands to Queue

    private void _RaiseRestoreRecycledItemsCommand() {
      _RaiseRecycledItemsCommand((int)CommandActionKeys.RestoreRecycledItems);
    }

    private void _RaiseDeleteRecycledItemsCommand() {
      _RaiseRecycledItemsCommand((int)CommandActionKeys.DeleteRecycledItems);
    }

    private void _RaiseRecycledItemsCommand(int actionKey) {
      // Each selected item becomes a pair keyed by its head ID as text, with the Guid as value.
      // ToArray snapshots the selection so later selection changes do not alter the published
      // event.
      var idPathSources = fSelectedItems.Select(item => new KeyValuePair<string, object>(item.HeadId.ToString(), item.HeadId)).ToArray();
      var evt = new CommandRequestedEvent {
        ActionKey = actionKey,
        FromLocation = fSiteIdPath.AnchorId.Path,
        KeyValues = idPathSources,
        ProgressMonitor = ProgressMonitor
      };
      _PubSub.Publish(new CommandAcceptedEvent(evt));
      // Remoting mode disables the commands until the outcome arrives as a new recycle bin update.
      ViewMode = ViewMode.Remoting;
    }

    private bool _ShouldExecute(NlsKey nlsKeySingle, NlsKey nlsKeyMulti) {
      // With one selected item titled "Report", the single-item message names "Report". With two
      // items, or one item with an empty title, the generic multi-item message is shown. A "no"
      // answer returns false and aborts the action.
      var itemName = fSelectedItems.Count == 1 ? fSelectedItems.First().Title : string.Empty;
      var strMsg = string.IsNullOrEmpty(itemName) ? L10NService[nlsKeyMulti] : L10NService.Emplace(nlsKeySingle, itemName);
      return fShellService.YesNoMessageBox(strMsg);
    }

    #endregion Raising Commands to Queue

    #region Sorting and Filtering

    /// <summary>
    /// If the default view is not a ListCollectionView, the sort request is ignored. Refresh
    /// re-sorts the current items with the new comparer.
    /// </summary>
    private void _Sort(System.Collections.IComparer comparer) {
      var view = CollectionViewSource.GetDefaultView(fItemsSource) as ListCollectionView;
      if (view != null) {
        view.CustomSort = comparer;
        view.Refresh();
      }
    }

    /// <summary>
    /// The search text is captured when the filter is built, so later edits need a new filter,
    /// which the SearchText setter creates. Objects that are not recycled item view models are
    /// filtered out.
    /// </summary>
    private Predicate<object> _CreateRecycledItemsFilter() {
      var searchText = SearchText;
      return (obj => {
        var item = obj as IRecycledItemViewModel;
        return item != null && item.ContainsIgnoreCase(searchText);
      });
    }

    #endregion Sorting and Filtering

    #region Constructs

    private readonly ObservableCollection<IRecycledItemViewModel> fItemsSource = new ObservableCollection<IRecycledItemViewModel>();
    private readonly IShellService fShellService;
    /// <summary>
    /// Kept apart from the view's own selection and synced through SelectionChangedCommand, since
    /// restore, delete and their confirmation read only this list.
    /// </summary>
    private readonly List<IRecycledItemViewModel> fSelectedItems = new List<IRecycledItemViewModel>();
    private IXIdPath fSiteIdPath;
    private CommandRequestedEvent fStartEvent;
    private string fViewTitle;
    private ViewMode fViewMode;
    private ISpRecycleBin fRecycleBin;
    private string fErrorMessage;
    private bool fSearchActivated;

    #region Search related

    private string fSearchText = string.Empty;

    #endregion Search related

    #endregion Constructs
  }
} // End of namespace.
