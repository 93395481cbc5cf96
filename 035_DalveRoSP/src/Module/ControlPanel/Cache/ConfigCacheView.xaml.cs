/*
 * Code-behind for a WPF control that shows cache items in two grids, one for editing and one for
 * viewing, with a search toggle. The constructor builds the search popup handler, the Tab-key
 * handlers and the search command. The first Loaded appends the grid columns, whose headers come
 * from the injected L10NService, so that service must be set before loading. While the control is
 * loaded, PubSub events apply or clear a filter on the default collection view of the grid that
 * the event's mode names. Right-clicks adjust the selection and then ask an ICommandAware
 * DataContext to refresh its command states.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Module.ControlPanel.Cache.Event;
using DalveRo.SP.Module.ControlPanel.Common;
using DalveRo.SP.View;
using DalveRo.Wpf.Library.Extension;
using DalveRo.Wpf.Library.Util;
using ListBox = System.Windows.Controls.ListBox;
using TextBox = System.Windows.Controls.TextBox;
using DataGrid = System.Windows.Controls.DataGrid;
using DalveRo.Wpf.Library.Command;
using DalveRo.Library;

namespace DalveRo.SP.Module.ControlPanel.Cache {

	/// <summary>
	/// Interaction logic for ConfigCacheView.xaml
	/// </summary>
	internal partial class ConfigCacheView : UserControl {
		/// <summary>
		/// InitializeComponent must run first, because _Initialize passes the named controls to the
		/// handlers.
		/// </summary>
		public ConfigCacheView() {
			InitializeComponent();
			_Initialize();
		}

		[Dependency]
		public IL10NService L10NService { get; set; }

		[Dependency]
		public IPubSub PubSub { get; set; }

		public ICommand SearchCommand { get; private set; }

		private void OnConfigCacheViewLoaded(object sender, RoutedEventArgs e) {
			// Columns are appended on the first Loaded only, so a view that is unloaded and loaded
			// again keeps a single set of columns.
			if(!fColumnsSetUp) {
				_SetupEditCacheView();
				_SetupViewCacheView();
				fColumnsSetUp = true;
			}

			// These subscriptions are added on every Loaded and are paired with UnsubscribeAll in
			// the Unloaded handler.
			PubSub.Subscribe<FilterCacheItemsRequestedEvent>(_FilterCacheItems);
			PubSub.Subscribe<ShowAllCacheItemsRequestedEvent>(_ShowAllCacheItems);
		}

		private void OnConfigCacheViewUnloaded(object sender, RoutedEventArgs e) {
			PubSub.UnsubscribeAll();
		}

		private void OnEditCacheItemsGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
			_EnsureSelection(uxEditCacheItems);
		}

		private void OnEditCacheItemsPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e) {
			_PreviewMouseRightButtonUp(e, uxEditCacheItems);
		}

		private void OnViewCacheItemsGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
			_EnsureSelection(uxViewCacheItems);
		}

		private void OnViewCacheItemsPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e) {
			_PreviewMouseRightButtonUp(e, uxViewCacheItems);
		}

		private void OnEditCacheItemsPreviewKeyDown(object sender, KeyEventArgs e) {
			fEditCacheTabKeyHandler.Handle(e);
		}

		private void OnViewCacheItemsPreviewKeyDown(object sender, KeyEventArgs e) {
			fViewCacheTabKeyHandler.Handle(e);
		}

		private void OnSearchPopupOpened(object sender, System.EventArgs e) {
			fSearchHandler.OnPopupOpened(sender, e);
		}

		private void OnSearchPopupPreviewKeyDown(object sender, KeyEventArgs e) {
			fSearchHandler.OnPopupPreviewKeyDown(sender, e);
		}

		private void OnSearchPopupClosed(object sender, System.EventArgs e) {
			fSearchHandler.OnPopupClosed(sender, e);
		}

		/// <summary>
		/// A mouse-up that reaches this control anywhere unchecks the search toggle.
		/// </summary>
		private void OnConfigCacheViewMouseUp(object sender, MouseButtonEventArgs e) {
			uxSearch.IsChecked = false;
		}

		/// <summary>
		/// ApplyFilter is called on the default view of the grid that evt.CacheViewMode picks; any
		/// mode other than Edit or View is ignored.
		/// </summary>
		private void _FilterCacheItems(FilterCacheItemsRequestedEvent evt) {
			switch (evt.CacheViewMode) {
				case CacheViewMode.Edit:
					_EditCacheView.ApplyFilter(evt.Filter);
					break;
				case CacheViewMode.View:
					_ViewCacheView.ApplyFilter(evt.Filter);
					break;
			}
		}

		/// <summary>
		/// Clearing Filter on the default view lets every item through again; any mode other than
		/// Edit or View is ignored.
		/// </summary>
		private void _ShowAllCacheItems(ShowAllCacheItemsRequestedEvent evt) {
			switch (evt.CacheViewMode) {
				case CacheViewMode.Edit:
					_EditCacheView.Filter = null;
					_EditCacheView.Refresh();
					break;
				case CacheViewMode.View:
					_ViewCacheView.Filter = null;
					_ViewCacheView.Refresh();
					break;
			}
		}

		/// <summary>
		/// IsChecked is set only while the toggle is enabled, so the command does nothing when
		/// search is disabled.
		/// </summary>
		private void _Search() {
			if(uxSearch.IsEnabled) {
				uxSearch.IsChecked = true;
			}
		}

		/// <summary>
		/// Each access looks up the default view of the grid's current ItemsSource, so filters land
		/// on the view that the grid itself displays.
		/// </summary>
		private ICollectionView _EditCacheView { get { return CollectionViewSource.GetDefaultView(uxEditCacheItems.ItemsSource); } }

		private ICollectionView _ViewCacheView { get { return CollectionViewSource.GetDefaultView(uxViewCacheItems.ItemsSource); } }

		private void _Initialize() {
			fSearchHandler = new PopupTextBoxHandler(uxSearchText, uxSearch, null);
			fEditCacheTabKeyHandler = new TabKeyHandler(uxEditCacheItems);
			fViewCacheTabKeyHandler = new TabKeyHandler(uxViewCacheItems);

			SearchCommand = new DelegateCommand(_Search);
		}

		private void _SetupEditCacheView() {
			_SetupCommonColumns(uxEditCacheItems.Columns);
		}

		/// <summary>
		/// The pinned column is added before the shared ones, so it sits leftmost in the view grid;
		/// the edit grid gets only the four shared columns.
		/// </summary>
		private void _SetupViewCacheView() {
			IList<DataGridColumn> cols = uxViewCacheItems.Columns;
			cols.Add(_CreatePinnedDataGridColumn());
			_SetupCommonColumns(cols);
		}

		private void _SetupCommonColumns(ICollection<DataGridColumn> cols) {
			cols.Add(_CreateDataGridColumn("Name", NlsKey.MENU_CACHE_UPDATE_COL_NAME));
			cols.Add(_CreateDataGridColumn("Version", NlsKey.MENU_CACHE_UPDATE_COL_VERSION));
			cols.Add(_CreateDataGridColumn("FileName", NlsKey.MENU_CACHE_UPDATE_COL_FILENAME));
			cols.Add(_CreateDataGridColumn("NixPath", NlsKey.MENU_CACHE_UPDATE_COL_ABSPATH));
		}

		/// <summary>
		/// A template column has no binding to sort by, so SortMemberPath names the Pinned property
		/// explicitly.
		/// </summary>
		private DataGridTemplateColumn _CreatePinnedDataGridColumn() {
			return new DataGridTemplateColumn {
				Header = L10NService[NlsKey.MENU_CACHE_UPDATE_COL_PINNED_HEADER],
				CellTemplate = (DataTemplate)FindResource("PinCellTemplate"),
				CellStyle = Resources["XDataGridCell"] as Style,
				SortMemberPath = "Pinned"
			};
		}

		/// <summary>
		/// propertyName is used both as the one-way binding path and as the sort path; for example,
		/// "Version" displays and sorts on the Version property.
		/// </summary>
		private DataGridTextColumn _CreateDataGridColumn(string propertyName, NlsKey nlsKey) {
			return new DataGridTextColumn {
				Header = L10NService[nlsKey],
				Binding = propertyName.ToOneWayBinding(),
				ElementStyle = Resources["CacheItemDataGridTextElementStyle"] as Style,
				CellStyle = Resources["XDataGridCell"] as Style,
				SortMemberPath = propertyName
			};
		}

		/// <summary>
		/// When nothing is selected (SelectedIndex is -1), focusing the grid selects the first row,
		/// so keyboard navigation has a starting point.
		/// </summary>
		private static void _EnsureSelection(MultiSelector datagrid) {
			if(datagrid.SelectedIndex == -1) {
				datagrid.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// A right-click that is not inside a DataGridRow, such as on a header or empty space, is
		/// marked handled and goes no further. Otherwise the selection is updated before the
		/// command states, so the commands see the clicked row.
		/// </summary>
		private void _PreviewMouseRightButtonUp(MouseButtonEventArgs e, MultiSelector datagrid) {
			var row = (e.OriginalSource as DependencyObject).FindVisualAncestor<DataGridRow>();
			if(row == null) {
				e.Handled = true;
				return;
			}
			_UpdateSelectionForContextMenu(datagrid, row);
			_UpdateContextMenu();
		}

		/// <summary>
		/// A right-click on a row that is already part of the selection keeps a multi-row selection
		/// intact; a click on any other row replaces the selection with that row alone.
		/// </summary>
		private static void _UpdateSelectionForContextMenu(MultiSelector datagrid, DataGridRow row) {
			if(!datagrid.SelectedItems.Contains(row.DataContext)) {
				datagrid.SelectedItems.Clear();
				row.IsSelected = true;
			}
		}

		/// <summary>
		/// Nothing happens when the DataContext does not implement ICommandAware.
		/// </summary>
		private void _UpdateContextMenu() {
			var aware = DataContext as ICommandAware;
			if(aware != null) {
				aware.UpdateCommandStates(null, CommandMode.General);
			}
		}

		#region [Field(s)]

		/// <summary>
		/// These are created once in _Initialize from the named controls and kept for the control's
		/// lifetime.
		/// </summary>
		private PopupTextBoxHandler fSearchHandler;
		private TabKeyHandler fEditCacheTabKeyHandler;
		private TabKeyHandler fViewCacheTabKeyHandler;
		private bool fColumnsSetUp;

		#endregion
	}
}
