/*
 * Shows the view model's object list in a DataGrid. On first load it builds the columns from the
 * view's fixed and regular fields, collects their property names for the filter, and attaches the
 * row-visibility, focus and tab-key helpers. On unload it purges the filter, shuts those helpers
 * down and detaches the event handlers. Selection changes are passed to the object list view.
 * Return or a double-click on a row runs the default action when exactly one item is selected, and
 * the context menu is cancelled when the view reports nothing to show.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DalveRo.DS.Common.Models;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Utility;

namespace DalveRo.DS.Select
{
	/// <summary>
	/// Interaction logic for ListPage.xaml
	/// </summary>
	partial class ListPage : UserControl, IView<ListPageModel>
	{
		#region Construction
		public ListPage(ListPageModel vm) {
			InitializeComponent();
			DataContext = vm;
		}
		
		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			// Detaching first means a later Loaded on this instance does not clear the columns or
			// create the helpers a second time.
			Loaded -= UserControl_Loaded;
			_Initialize();
			_Subscribe();
			uxObjectList.InitializeFocus();
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
			fFilter.Purge();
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
			uxObjectList.PreviewMouseRightButtonDown -= uxObjectList_PreviewMouseRightButtonDown;
			uxObjectList.MouseDoubleClick -= uxObjectList_MouseDoubleClick;
			uxObjectList.PreviewKeyDown -= uxObjectList_PreviewKeyDown;
			uxObjectList.SelectionChanged -= uxObjectList_SelectionChanged;
			uxObjectList.ContextMenuOpening -= uxObjectList_ContextMenuOpening;
			btnClearSearch.Click -= btnClearSearch_Click;
			btnUnsort.Click -= btnUnsort_Click;
			Unloaded -= UserControl_Unloaded;
		}
		#endregion Construction

		#region IView
		public ListPageModel ViewModel {
			get { return DataContext as ListPageModel; }
		}

		public object Filter {
			get { return fFilter; }
		}
		#endregion IView
		
		#region Events
		private void uxObjectList_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
			// Right-clicking an unselected row focuses that row and swallows the click. On an
			// already selected row the click passes through, so a multi-selection stays in place
			// for the context menu.
			DataGridRow row = e.OriginalSource.FindDataGridRow();
			if (row != null && !row.IsSelected) {
				row.Focus();
				e.Handled = true;
			}
		}

		private void uxObjectList_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
			_ExecuteDefault(e);
		}

		private void uxObjectList_PreviewKeyDown(object sender, KeyEventArgs e) {
			// The tab helper sees every key first. Return is then marked handled, so the grid does
			// not also act on it after the default action.
			fTabKeyHandler?.Handle(e);
			if (e.Key == Key.Return) {
				_ExecuteDefault(e);
				e.Handled = true;
			}
		}

		private void uxObjectList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			_View.Select(uxObjectList.SelectedItems);
		}

		/// <summary>
		/// Asks for the selection's actions first; the menu opens only when it has entries.
		/// </summary>
		private void uxObjectList_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
			// The context is refreshed before MenuVisible is read, so the check reflects the
			// current selection; setting Handled to true cancels the opening.
			_Context?.PreviewContext();
			e.Handled = !_View.MenuVisible;
		}

		private void btnClearSearch_Click(object sender, RoutedEventArgs e) {
			txtSearch.Clear();
		}

		private void btnUnsort_Click(object sender, RoutedEventArgs e) {
			// Returns null when ItemsSource is null, in which case nothing is reset. Clearing
			// SortDescriptions restores source order, and clearing each column's SortDirection
			// removes the header sort arrows.
			ICollectionView view = CollectionViewSource.GetDefaultView(uxObjectList.ItemsSource);
			if (view != null) {
				view.SortDescriptions.Clear();
				foreach (DataGridColumn column in uxObjectList.Columns) {
					column.SortDirection = null;
				}
			}
		}
		#endregion Events
		
		#region Data
		private IObjectListView _View {
			// Null when ObjectList is not an IObjectListView; callers dereference it without a
			// check.
			get { return ViewModel.ObjectList as IObjectListView; }
		}

		private IContextAware _Context {
			get { return DataContext as IContextAware; }
		}

		private Style _XCellStyle {
			get { return Resources["XValueCellStyle"] as Style; }
		}

		private DataTemplate _LockIconCellTemplate {
			get { return Resources["LockIconCellTemplate"] as DataTemplate; }
		}

		private DataTemplate _LockIconHeaderTemplate {
			get { return Resources["LockIconHeaderTemplate"] as DataTemplate; }
		}

		private DataTemplate _TypeIconCellTemplate {
			get { return Resources["TypeIconCellTemplate"] as DataTemplate; }
		}

		private DataGridRowVisibilityHandler fDataGridRowVisHandler;
		private DataGridFocusHandler fDataGridFocusHandler;
		private TabKeyHandler fTabKeyHandler;
		/// <summary>
		/// Filled by _CollectPropNames while the columns are built, then replaced in _Initialize by
		/// a distinct array without empty names.
		/// </summary>
		private ICollection<string> fPropNames = new Collection<string>();
		private ObjectListFilter fFilter = new ObjectListFilter();
		#endregion Data

		#region Private
		private void _Initialize() {
			fDataGridRowVisHandler = new DataGridRowVisibilityHandler(uxObjectList);
			fDataGridFocusHandler = new DataGridFocusHandler(uxObjectList);
			fTabKeyHandler = new TabKeyHandler(uxObjectList);
			uxObjectList.Columns.Clear();
			IEnumerable<DataGridColumn> fixedColumns = _CreateFixedColumns(_View.FixedFields);
			IEnumerable<DataGridColumn> columns = _CreateColumns(_View.Fields);
			// _CreateColumns is a lazy iterator, so its field names are collected only when
			// AddRange enumerates it. The cleanup on the next line must therefore stay after this
			// call.
			uxObjectList.Columns.AddRange(fixedColumns.Concat(columns));
			fPropNames = fPropNames.Where(name => name.HasValue()).Distinct().ToArray();
			fFilter.Connect(uxObjectList, fPropNames);
		}

		/// <summary>
		/// Expects at least three fields, matched by index to the lock-icon, type-icon and text
		/// columns; fields[2] also supplies the text column's header and binding. None of these
		/// columns can be reordered.
		/// </summary>
		private IEnumerable<DataGridColumn> _CreateFixedColumns(IList<Field> fields) {
			_CollectPropNames(fields);
			Collection<DataGridColumn> columns = new Collection<DataGridColumn>() {
				new DataGridTemplateColumn() {
					HeaderTemplate = _LockIconHeaderTemplate,
					CellTemplate = _LockIconCellTemplate,
					CanUserResize = false
				},
				new DataGridTemplateColumn() {
					CellTemplate = _TypeIconCellTemplate,
					CanUserResize = false
				},
				new DataGridTextColumn() {
					Header = fields[2].Display,
					Binding = fields[2].Binding
				}
			};
			for (int i = 0; i < columns.Count; i++) {
				DataGridColumn column = columns[i];
				Field field = fields[i];
				column.CanUserReorder = false;
				column.CanUserSort = field.Sortable;
				column.SortMemberPath = field.SortPath;
				column.CellStyle = _XCellStyle;
			}
			return columns;
		}

		private IEnumerable<DataGridColumn> _CreateColumns(IEnumerable<Field> fields) {
			_CollectPropNames(fields);
			foreach (Field field in fields) {
				DataGridTextColumn column = new DataGridTextColumn() {
					Header = field.Display,
					Binding = field.Binding,
					CanUserReorder = field.Movable,
					CanUserSort = field.Sortable,
					SortMemberPath = field.SortPath,
					CellStyle = _XCellStyle
				};
				yield return column;
			}
		}

		private void _CollectPropNames(IEnumerable<Field> fields) {
			// Adds every Name as it comes; duplicates and empty names are removed later in
			// _Initialize.
			fields.ForEach(field => fPropNames.Add(field.Name));
		}


		private void _Subscribe() {
		}

		private void _ExecuteDefault(RoutedEventArgs e) {
			// Ignores double-clicks and Return outside a data row, such as on headers or empty
			// space. With zero or several selected items no action runs.
			if (e.OriginalSource.FindDataGridRow() == null) {
				return;
			}
			if (uxObjectList.SelectedItems.Count == 1) {
				_View.DefaultAction(uxObjectList.SelectedItem);
			}
		}
		#endregion Private
	}
}
