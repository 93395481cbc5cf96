/*
 * Shows search results in a DataGrid whose columns are built from the view model's field lists,
 * and passes selection, double-click, context-menu and drag events on to that view model. On first
 * load it creates the grid helper handlers, adds five fixed columns followed by any extra field
 * columns, and connects the filter to the property names gathered from those fields. When the page
 * becomes visible it selects the first row if none is selected and re-sets the selection. On
 * unload it tears everything down, but only when the view reports that it has been purged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Models;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Utility;

namespace DalveRo.DS.Taskman {
	/// <summary>
	/// Interaction logic for ResultsPage.xaml
	/// </summary>
  internal partial class ResultsPage : UserControl, IView<ResultsPageModel> {
    private DataGridRowVisibilityHandler fDataGridRowVisHandler;
    private DataGridFocusHandler fDataGridFocusHandler;
    private TabKeyHandler fTabKeyHandler;
    private ItemsControlDnDHandler<object, DataGridRow> fDnDHandler;
    /// <summary>
    /// Starts as a growable collection so _CollectPropNames can add to it; _Initialize then
    /// replaces it with an array, so names can only be collected before that replacement.
    /// </summary>
    private ICollection<string> fPropNames = new Collection<string>();
    private ObjectListFilter fFilter = new ObjectListFilter();

    public ResultsPage(ResultsPageModel vm) {
      InitializeComponent();
      DataContext = vm;
      IsVisibleChanged += UserControl_IsVisibleChanged;
    }

    public ResultsPageModel ViewModel { get { return DataContext as ResultsPageModel; } }
    public object Filter { get { return fFilter; } } 

    private void UserControl_Loaded(object sender, RoutedEventArgs e) {
      // Unsubscribing first makes setup run once, even if the control is loaded again after an
      // unload that did not purge it.
      Loaded -= UserControl_Loaded;
      _Initialize();
      _Highlight();
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
      // A page unloaded without a purge keeps its handlers, columns and filter, so it is still
      // complete when it is shown again.
      if (_View?.Purged ?? false) {
        _Unload();
      }
    }

    private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
      if (IsVisible) {
        _SelectFirstRow();
        _Highlight();
      }
    }

    private void btnClearSearch_Click(object sender, RoutedEventArgs e) {
      txtSearch.Clear();
    }

    private void uxObjectList_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
      var row = e.OriginalSource.FindDataGridRow();
      // A right-click on an unselected row focuses that row and stops default handling; a
      // right-click on a row that is already selected leaves a multi-selection unchanged.
      if (row != null && !row.IsSelected) {
        row.Focus();
        e.Handled = true;
      }
    }

    private void uxObjectList_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
      var row = e.OriginalSource.FindDataGridRow();
      if (row == null) {
        return;
      }
      // Double-clicks outside any row return early above, and the default action runs only when
      // exactly one item is selected.
      if (uxObjectList.SelectedItems.Count == 1) {
        _View.DefaultAction(uxObjectList.SelectedItem);
      }
    }

    private void uxObjectList_PreviewKeyDown(object sender, KeyEventArgs e) {
      fTabKeyHandler.Handle(e);
    }

    private void uxObjectList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      _View.Select(uxObjectList.SelectedItems);
    }

    private void uxObjectList_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
      // A right-click on a row clears any previewed context by passing null; marking the event
      // handled suppresses the menu whenever the view says it should not be visible.
      if (e.OriginalSource.FindDataGridRow() != null) {
        _Context?.PreviewContext(null);
      }
      e.Handled = !_View.MenuVisible;
    }

    private IObjectListView _View { get { return ViewModel; } }
    private IContextAware _Context { get { return DataContext as IContextAware; } }
    private IDragSource _DragSource { get { return DataContext as IDragSource; } }
    private Style _XCellStyle { get { return Resources["XValueCellStyle"] as Style; } }
    private DataTemplate _LockIconCellTemplate { get { return Resources["LockIconCellTemplate"] as DataTemplate; } }
    private DataTemplate _LockIconHeaderTemplate { get { return Resources["LockIconHeaderTemplate"] as DataTemplate; } }
    private DataTemplate _TypeIconCellTemplate { get { return Resources["TypeIconCellTemplate"] as DataTemplate; } }

    private void _Initialize() {
      fDataGridRowVisHandler = new DataGridRowVisibilityHandler(uxObjectList);
      fDataGridFocusHandler = new DataGridFocusHandler(uxObjectList);
      fTabKeyHandler = new TabKeyHandler(uxObjectList);
      fDnDHandler = new ItemsControlDnDHandler<object, DataGridRow>(uxObjectList) {
        CanDrag = _CanDrag,
        StartDrag = _StartDrag,
        EndDrag = _EndDrag
      };
      uxObjectList.Columns.Clear();
      // Fixed columns always come first; when the view has no extra fields, only they are shown.
      var fixedCols = _CreateFixedColumns(_View.FixedFields);
      if (_View.Fields == null) {
        uxObjectList.Columns.AddRange(fixedCols);
      }
      else {
        var cols = _CreateColumns(_View.Fields);
        uxObjectList.Columns.AddRange(fixedCols.Concat(cols));
      }
      // _CreateColumns is an iterator, so the extra fields' names are added only while AddRange
      // enumerates it. This happens before this line, and moving the line earlier would leave
      // those names out. Empty and duplicate names are dropped before the filter receives them.
      fPropNames = fPropNames.Where(name => name.HasValue()).Distinct().ToArray();
      fFilter.Connect(uxObjectList, fPropNames);
    }

    private IEnumerable<DataGridColumn> _CreateFixedColumns(IList<Field> fields) {
      _CollectPropNames(fields);
      // The field list needs at least five entries. Entries 2 to 4 supply the text columns, while
      // entries 0 and 1 only give sort settings to the two icon columns through the positional
      // loop below.
      var cols = new Collection<DataGridColumn> {
        new DataGridTemplateColumn {
          HeaderTemplate = _LockIconHeaderTemplate,
          CellTemplate = _LockIconCellTemplate,
          CanUserResize = false
        },
        new DataGridTemplateColumn {
          CellTemplate = _TypeIconCellTemplate,
          CanUserResize = false
        },
        new DataGridTextColumn {
          Header = fields[2].Display,
          Binding = fields[2].Binding
        },
        new DataGridTextColumn {
          Header = fields[3].Display,
          Binding = fields[3].Binding
        },
        new DataGridTextColumn {
          Header = fields[4].Display,
          Binding = fields[4].Binding
        }
      };
      for (int i = 0; i < cols.Count; i++) {
        var col = cols[i];
        var f = fields[i];
        // Fixed columns are never reorderable; extra columns follow each field's Movable flag
        // instead.
        col.CanUserReorder = false;
        col.CanUserSort = f.Sortable;
        col.SortMemberPath = f.SortPath;
        col.CellStyle = _XCellStyle;
      }
      return cols;
    }

    private IEnumerable<DataGridColumn> _CreateColumns(IEnumerable<Field> fields) {
      _CollectPropNames(fields);
      foreach (var field in fields) {
        var col = new DataGridTextColumn {
          Header = field.Display,
          Binding = field.Binding,
          CanUserReorder = field.Movable,
          CanUserSort = field.Sortable,
          SortMemberPath = field.SortPath,
          CellStyle = _XCellStyle
        };
        yield return col;
      }
    }

    /// <summary>
    /// Appends to fPropNames, so it must run before _Initialize swaps that collection for an array.
    /// </summary>
    private void _CollectPropNames(IEnumerable<Field> fields) {
      fields.ForEach(field => {
        fPropNames.Add(field.Name);
      });
    }

    private CollectionView _CollectionView {
      get {
        return (CollectionView) CollectionViewSource.GetDefaultView(uxObjectList.ItemsSource);
      }
    }

    private void _SelectFirstRow() {
      // A negative index means nothing is selected; an existing selection is kept.
      if (uxObjectList.SelectedIndex < 0) {
        uxObjectList.SelectedIndex = 0;
      }
    }

    private void _Highlight() {
      var item = uxObjectList.SelectedItem;
      // Clearing and then restoring the same item fires SelectionChanged twice, so _View.Select is
      // called again and ends with the current selection.
      uxObjectList.SelectedItem = null;
      uxObjectList.SelectedItem = item;
    }

    private void _Unload() {
      // Each helper is shut down and set to null; the null checks let this run even if _Initialize
      // never did.
      if (fFilter != null) {
        fFilter.Purge();
        fFilter = null;
      }
      if (fDataGridRowVisHandler != null) {
        fDataGridRowVisHandler.ShutDown();
        fDataGridRowVisHandler = null;
      }
      if (fDataGridFocusHandler != null) {
        fDataGridFocusHandler.ShutDown();
        fDataGridFocusHandler = null;
      }
      if (fTabKeyHandler != null) {
        fTabKeyHandler.ShutDown();
        fTabKeyHandler = null;
      }
      if (fDnDHandler != null) {
        fDnDHandler.ShutDown();
        fDnDHandler = null;
      }
      // Detaching these handlers, together with the control's own events, leaves the purged page
      // reacting to nothing.
      uxObjectList.PreviewMouseRightButtonDown -= uxObjectList_PreviewMouseRightButtonDown;
      uxObjectList.MouseDoubleClick -= uxObjectList_MouseDoubleClick;
      uxObjectList.PreviewKeyDown -= uxObjectList_PreviewKeyDown;
      uxObjectList.SelectionChanged -= uxObjectList_SelectionChanged;
      uxObjectList.ContextMenuOpening -= uxObjectList_ContextMenuOpening;
      IsVisibleChanged -= UserControl_IsVisibleChanged;
      Unloaded -= UserControl_Unloaded;
    }

    /// <summary>
    /// The drag callbacks pass straight to the data context and assume it implements IDragSource.
    /// </summary>
    private bool _CanDrag(object item) {
      return _DragSource.CanDrag(item);
    }

    private object _StartDrag(object item) {
      return _DragSource.StartDrag(item);
    }

    private void _EndDrag() {
      _DragSource.EndDrag();
    }
  }
}
