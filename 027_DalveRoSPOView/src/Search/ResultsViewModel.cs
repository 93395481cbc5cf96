/*
 * View model for a search result grid. Initialize stores a result and session, then builds
 * filters, column definitions and rows, and selects the first row. Per-column filter items call
 * back into _ConnectFilter, which installs _Select as the view's filter, so a row shows only if it
 * passes every filter. Menu and default actions are published over PubSub as ExecuteAction
 * messages tagged with this model's Id, and they are suppressed in browser mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Edit;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.View.Docbase;
using RowDetailsVisibilityMode = System.Windows.Controls.DataGridRowDetailsVisibilityMode;

namespace DalveRo.SPO.View.Search
{
  internal sealed class ResultsViewModel : ViewModelBase, IDragSource, IResultsViewModel, IResultsViewSorter
  {
    private const string FileLeafRef = "FileLeafRef";
    private const string FileRef = "FileRef";
    private ObjectImages fImages;
    private ObjectViewMenu fMenu;
    private ResultItemDragSource fDragSource;
    private ISearchResult fResult;
    private ISession fSession;
    private bool fIsFilterVisible;
    private bool fIsBrowser;
    private ObservableCollection<ResultItem> fResultItems = new ObservableCollection<ResultItem>();
    private List<FilterItem> fFilterItems = new List<FilterItem>();
    /// <summary>
    /// Stored as an int so it can be bound and converted by RowDetailsVisibilityConverter. The
    /// getter overrides it to Collapsed when no row has a summary.
    /// </summary>
    private int fSummaryVisibilityMode = (int)RowDetailsVisibilityMode.Visible;

    public FieldCollection Fields { get; } = new FieldCollection();

    /// <summary>
    /// Three leading columns, for the lock icon, type icon and name, marked non-movable. A new
    /// array is built on every read.
    /// </summary>
    private IEnumerable<Field> FixedFields => new[]
    {
      new Field {Type = FieldType.Image, SortPath = "ViewData[Lock]", Resizable = false, HeaderTemplate = "LockIconHeaderTemplate", CellTemplate = "LockIconCellTemplate", CellStyle = "XCellStyle"},
      new Field { Type = FieldType.Image, SortPath = "ViewData[Type]", Resizable = false, CellTemplate = "TypeIconCellTemplate", CellStyle = "XCellStyle"},
      new Field { Type = FieldType.Text, Display = String.Format("{0}|{1}", Nls.Name, FileLeafRef), BindingPath = "Name", SortPath = "Name", CellStyle = "XCellStyle", ElementStyle = "ResultCellElementStyle", HeaderTemplate = "ResultHeaderTemplate"},
    }.ForEach(f => f.Movable = false);

    private Field FileRefField => new Field 
    { 
      Type = FieldType.Text, Display = String.Format("{0}|{1}", Nls.FileRef, FileRef), BindingPath = "Object["+FileRef+"]", SortPath = "Object[" + FileRef + "]", CellStyle = "XCellStyle", ElementStyle = "ResultCellElementStyle", BindOnce = true, Editable = false, HeaderTemplate = "ResultHeaderTemplate"
    };

    /// <summary>
    /// Raises HasSummary once, and subscribes to ActionsFetched so that menu contents arrive
    /// asynchronously.
    /// </summary>
    public ResultsViewModel(IServices services, ObjectImages images, ObjectViewMenu menu, ResultItemDragSource dragSource)
      :base(services)
    {
      Nls = L10N.Create("ResultsView");
      fImages = images;
      fMenu = menu;
      fDragSource = dragSource;
      ResultItems = new ListCollectionViewEx(fResultItems);

      fMenu.SetHandler(_Handle);

      OnPropertyChanged("HasSummary");
      _Subscribe();
    }

    /// <summary>
    /// Detaches sort subscribers and purges the menu and drag source before clearing collections
    /// and nulling references.
    /// </summary>
    protected override void _PurgeCore()
    {
      base._PurgeCore();
      _PurgeSortingChanged();
      fMenu?.Purge();
      fDragSource?.Purge();
      Fields?.Clear();
      fResultItems?.Clear();
      this.Nullify();
    }

    public dynamic Nls { get; private set; }

    public ICollectionView ResultItems { get; }

    public object FindFilter(string internalName)
    {
      return fFilterItems.FirstOrDefault(item => item.FieldName == internalName);
    }

    public bool IsFilterVisible
    {
      get { return fIsFilterVisible; }
      set
      {
        if (this.SetProperty(ref fIsFilterVisible, value))
          OnPropertyChanged("IsFilterVisible");                
      }
    }

    public int SummaryVisibilityMode
    {
      // Example: with stored mode Visible and no row having a summary, the getter returns
      // Collapsed.
      get { return HasSummary ? fSummaryVisibilityMode : (int)RowDetailsVisibilityMode.Collapsed; }
      set
      {
        if (this.SetProperty(ref fSummaryVisibilityMode, value))
          OnPropertyChanged("SummaryVisibilityMode");
      }
    }


    public void ClearSort()
    {
      ResultItems.SortDescriptions.Clear();
      // Subscribers get empty event args, which tell them that all sorting was removed.
      _OnSortingChanged(new SortingChangedEventArgs());
    }

    public object Menu => fMenu;

    public ICommand DefaultActionCommand => new DelegateCommand(_ExecuteDefaultAction);

    public ICommand FetchActionsCommand => new DelegateCommand(() => _CanFetchActions());

    private void _ConnectFilter()
    {
      ResultItems.Filter = _Select;
    }

    /// <summary>
    /// Filter callback. Any object that is not a ResultItem is hidden. A row is shown only if every
    /// FilterItem accepts it, so an empty filter list shows every row.
    /// </summary>
    private bool _Select(object obj)
    {
      var item = obj as ResultItem;
      if (item != null)
      {
        foreach (var filterItem in fFilterItems)
          if (!item.Select(filterItem))
            return false;
        return true;
      }
      return false;
    }

    public void Initialize(ISearchResult result, ISession session)
    {
      fResult = result;
      fSession = session;
      _Initialize();
    }

    /// <summary>
    /// Clears rows, filter terms and sorting, but keeps the column definitions.
    /// </summary>
    public void Reset()
    {
      fResultItems.Clear();
      ClearFilters();
      ResultItems.SortDescriptions.Clear();
    }

    public void Sync(CmsSyncResult syncResult)
    {
      // Each row is passed the matching updated object from the sync result, looked up by the
      // row's Id.
      foreach (var item in fResultItems)
      {
        var obj = syncResult.FindUpdated(item.Id);
        item.PatchDiffFrom(obj, fImages);
      }
    }

    public void ApplyFilters()
    {
      _ConnectFilter();
    }

    public void ClearFilters()
    {
      // Removing the view filter first makes every row visible. Filter terms are then cleared,
      // leaving the filter items in place for reuse.
      ResultItems.Filter = null;
      fFilterItems.ForEach(item => item.FilterTerm = null);
    }

    public bool IsBrowser
    {
      get { return fIsBrowser; }
      set
      {
        if (this.SetProperty(ref fIsBrowser, value))
          OnPropertyChanged("IsBrowser");        
      }
    }

    public CmsId SelectedObjectId => SelectedItems.FirstOrDefault()?.Id;

    public event EventHandler<SortingChangedEventArgs> SortingChanged;

    private void _OnSortingChanged(SortingChangedEventArgs e)
    {
      SortingChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Unsubscribes every handler so that subscribers are not kept reachable after purge.
    /// </summary>
    private void _PurgeSortingChanged()
    {
      if (SortingChanged == null) return;
      foreach (var d in SortingChanged?.GetInvocationList())
        SortingChanged -= (EventHandler<SortingChangedEventArgs>)d;
      SortingChanged = null;
    }

    /// <summary>
    /// The order matters. Filters and fields depend only on the result, the rows must exist before
    /// the first one can be selected, and with no result nothing is built.
    /// </summary>
    private void _Initialize()
    {
      if (fResult == null)
        return;
      _InitializeFilters();
      _InitializeFields();
      _InitializeItems();
      _InitializeSelection();
    }

    private void _InitializeFilters()
    {
      // One filter per display field. Each filter reconnects the view filter when it changes.
      var items = fResult.DisplayFields.Select(df => new FilterItem(df.InternalName, _ConnectFilter));
      fFilterItems.ReplaceRange(items);
      // Example: display fields [Title, FileRef] give filters Title, FileRef and FileLeafRef.
      // FileRef is not added twice because FindFilter already finds it.
      _EnsureFilters(FileLeafRef, FileRef);
    }

    private void _EnsureFilters(params string[] internalNames)
    {
      internalNames.ForEach(name =>
      {
        if (FindFilter(name) == null)
          fFilterItems.Add(new FilterItem(name, _ConnectFilter));
      });
    }

    private void _InitializeFields()
    {
      // FileLeafRef is skipped because the fixed Name column already shows it. Example: display
      // fields [FileLeafRef, Title] give the columns Lock, Type, Name, FileRef, Title.
      var items = fResult.DisplayFields.Where(df => df.InternalName != FileLeafRef)
        .Select(df => new Field
        { 
          Type = FieldType.Text, Display = df.DisplayName+"|"+df.InternalName, BindingPath = "Object["+df.InternalName+"]", SortPath = "Object["+df.InternalName + "]", CellStyle = "XCellStyle", ElementStyle = "ResultCellElementStyle", BindOnce = true, Editable = false, HeaderTemplate = "ResultHeaderTemplate"
        }).ToList();
      items.Insert(0, FileRefField);
      Fields.ReplaceRange(FixedFields.Concat(items));
    }

    private void _InitializeItems()
    {
      var items = fResult.AllObjects.Select(cmsObj => new ResultItem(cmsObj, fImages));
      fResultItems.AddRange(items);
      // HasSummary depends on the rows, so the visibility binding is refreshed after they are
      // added.
      OnPropertyChanged("SummaryVisibilityMode");
    }

    private void _InitializeSelection()
    {
      var first = fResultItems.FirstOrDefault();
      if (first != null)
        first.IsSelected = true;
    }

    private void _Subscribe()
    {
      PubSub.Subscribe<ActionsFetched>(_Handle);
    }

    private void _Handle(ActionsFetched e)
    {
      if (_FromSelf(e))
      {
        var inclusions = new[]
        {
          "CopyData", "CopyId", "CopyPath", "CopyUrl", "Export", "Edit", "View",
          "Checkout", "Checkin", "Revert", "Properties", "AddToClipboard" 
        };
        // Only the whitelisted actions reach the menu. Intersect keeps the order of e.Actions and
        // drops duplicates.
        var inter = e.Actions.Intersect(inclusions).ToArray();
        fMenu.Update(e.BaseType, inter, e.IsBusy, e.QueryPlans);
      }
    }

    /// <summary>
    /// Publishes a FetchActions request for the selected ids and returns whatever Succeeded holds
    /// once Publish returns. With browser mode on or nothing selected, nothing is published.
    /// </summary>
    private bool _CanFetchActions()
    {
      if (IsBrowser)
        return false;
      var items = SelectedItems;
      if (items.IsEmpty())
        return false;
      var ids = items.Select(item => item.Id).ToArray();
      var fetch = new FetchActions(Id, ids);
      PubSub.Publish(fetch);
      return fetch.Succeeded;
    }

    private void _ExecuteDefaultAction()
    {
      if (IsBrowser)
        return;
      var selectedItem = SelectedItems?.FirstOrDefault();
      if (selectedItem?.IsDocument == true)
        _EditOrView(selectedItem);
    }

    /// <summary>
    /// Non-editable items trigger an EditOrView query. A null answer cancels, true sends "Edit" and
    /// false sends "View". Editable items go straight to "Edit".
    /// </summary>
    private void _EditOrView(ResultItem item)
    {
      var isEditable = true;
      if (!item.IsEditable)
      {
        var check = new EditOrView(Id);
        PubSub.Publish(check);
        if (check.IsEditable == null)
          return;
        isEditable = check.IsEditable == true;
      }
      var action = isEditable ? "Edit" : "View";
      _NotifyAction(action, new[] { item });
    }

    /// <summary>
    /// Menu handler registered in the constructor. It sends the chosen action for all selected
    /// rows.
    /// </summary>
    private void _Handle(string action)
    {
      var items = SelectedItems;
      if (!items.IsEmpty())
        _NotifyAction(action, items);
    }

    private void _NotifyAction(string action, IEnumerable<ResultItem> items)
    {
      if (IsBrowser)
        return;
      var ids = items.Select(item => item.Id).ToArray();
      // The session is attached so that handlers act in the context of this result's connection.
      PubSub.Publish(new ExecuteAction(Id, action, null, ids) { Session = fSession });
    }

    public bool CanDrag(object data)
    {
      // Dragging is refused in browser mode or when there is no drag source.
      return !IsBrowser && (fDragSource?.CanDrag(data) ?? false);
    }

    public object StartDrag(object data)
    {
      return fDragSource?.StartDrag(fSession, data);
    }

    public void EndDrag()
    {
      fDragSource?.EndDrag();
    }

    private bool HasSummary => fResultItems.Any(item => item.HasSummary);

    /// <summary>
    /// Materialized so that callers work on a stable snapshot of the selection.
    /// </summary>
    private IEnumerable<ResultItem> SelectedItems => fResultItems.Where(item => item.IsSelected).ToArray();
  }
}
