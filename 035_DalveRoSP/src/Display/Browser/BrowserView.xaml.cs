/*
 * Code-behind for a browser control that pairs a tree of containers (uxParentList) with a data
 * grid of their contents (uxChildList). Selection changes in either list are passed to commands on
 * the DataContext when it is an IBrowserViewModel, and the grid's selection also sets
 * HasSelectedItems, which raises change notification. A column header click flips the column's
 * sort direction first and then asks the DataContext, if it is ISortable, to sort. Focus handlers
 * re-send the current selection so the view model stays in step with the focused list.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Library.Feature;
using DalveRo.Library.Model;
using DalveRo.Wpf.Library.ViewModel;
using DalveRo.Wpf.Library.Util;

namespace DalveRo.SP.Display.Browser
{
    internal partial class BrowserView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Created on Loaded and shut down and cleared on Unloaded, so it is null whenever the
        /// control is not loaded.
        /// </summary>
        private TreeItemVisibilityHandler fTreeItemVisibilityHandler;
        /// <summary>
        /// Created in the constructor, so the key handler can use it without a null check.
        /// </summary>
        private TabKeyHandler fChildListTabKeyHandler;
        private bool fHasSelectedItems;

        public BrowserView()
        {
            InitializeComponent();
            _Initialize();
        }

        public bool HasSelectedItems
        {
            get { return fHasSelectedItems; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            private set
            {
                fHasSelectedItems = value;
                RaisePropertyChanged("HasSelectedItems");
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // Copying to a local keeps a handler removed between the check and the call from
            // causing a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        private void _OnBrowserViewLoaded(object sender, RoutedEventArgs e)
        {
            fTreeItemVisibilityHandler = new TreeItemVisibilityHandler(uxParentList);
        }

        private void _OnBrowserViewUnloaded(object sender, RoutedEventArgs e)
        {
            if (fTreeItemVisibilityHandler != null)
            {
                fTreeItemVisibilityHandler.ShutDown();
                fTreeItemVisibilityHandler = null;
            }
        }

        private void _OnParentListGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Re-raising SelectedItemChanged with the same old and new value makes
            // _OnParentListSelectedItemChanged send the current node to the view model again when
            // the tree regains focus; with nothing selected, nothing is sent.
            object selectedItem = uxParentList.SelectedItem;
            if (selectedItem != null)
            {
                RoutedPropertyChangedEventArgs<object> newEvent = 
                    new RoutedPropertyChangedEventArgs<object>(selectedItem, selectedItem, TreeView.SelectedItemChangedEvent);
                uxParentList.RaiseEvent(newEvent);
            }
        }

        /// <summary>
        /// The selected container goes to the parent list, which shows its items in the child
        /// list.
        /// </summary>
        private void _OnParentListSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Any other DataContext type ignores the selection.
            var browser = DataContext as IBrowserViewModel;
            if (browser != null)
            {
                browser.ParentCollection.SelectionChangedCommand.Execute(e.NewValue);
            }
        }

        private void OnChildListGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Force row selection if we get focus by pressing the TAB key
            int selectedIndex = uxChildList.SelectedIndex;
            // With no row selected, the first row is selected.
            if (selectedIndex == -1)
            {
                uxChildList.SelectedIndex = 0;
            }
            else
            {
                // Setting the same index again would raise no SelectionChanged, so clearing it
                // first forces OnChildListSelectionChanged to run and re-send the selection.
                uxChildList.SelectedIndex = -1;
                uxChildList.SelectedIndex = selectedIndex;
            }
        }

        private void OnChildListPreviewKeyDown(object sender, KeyEventArgs e)
        {
            fChildListTabKeyHandler.Handle(e);
        }

        private void OnChildListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The flag follows SelectedItem, while the command receives the whole SelectedItems
            // collection, so multi-selection reaches the view model.
            HasSelectedItems = (uxChildList.SelectedItem != null);
            var browser = DataContext as IBrowserViewModel;
            if (browser != null)
            {
                browser.ChildCollection.SelectionChangedCommand.Execute(uxChildList.SelectedItems);
            }
        }

        private void OnChildListSorting(object sender, DataGridSortingEventArgs e)
        {
            DataGridColumn column = e.Column;
            // Toggled before the custom sort so _TryCustomSort reads the new direction: none
            // becomes Ascending, Ascending becomes Descending, Descending becomes Ascending.
            _ToggleSortDirection(column);
            if (_TryCustomSort(column))
            {
                // Only a successful custom sort marks the event handled; otherwise the DataGrid's
                // own sorting goes on.
                e.Handled = true;
            }

        }

        private void _Initialize()
        {
            // Runs after InitializeComponent, since both steps need uxChildList to exist.
            fChildListTabKeyHandler = new TabKeyHandler(uxChildList);
            _InitializeChildListView();
        }

        private void _InitializeChildListView()
        {
            uxChildList.Columns.Add(_CreateDataGridColumnForName());
        }

        /// <summary>
        /// One star-width column with an empty header fills the grid; a missing cell style yields
        /// null through "as", while FindResource throws if the template is missing.
        /// </summary>
        private DataGridColumn _CreateDataGridColumnForName()
        {
            DataGridTemplateColumn column = new DataGridTemplateColumn();
            column.Header = string.Empty;
            column.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);
            column.CellStyle = Resources["XDataGridCell"] as Style;
            column.CellTemplate = (DataTemplate)FindResource("IconTextTemplate");
         
            return column;
        }

        private static void _ToggleSortDirection(DataGridColumn column)
        {
            ListSortDirection? sortDirection = column.SortDirection;
            ListSortDirection newSortDirection = (sortDirection == null || sortDirection == ListSortDirection.Descending) ? ListSortDirection.Ascending : ListSortDirection.Descending;
            column.SortDirection = newSortDirection;
        }

        private bool _TryCustomSort(DataGridColumn column)
        {
            ListSortDirection? sortDirection = column.SortDirection;
            // Any value but Ascending maps to DESC; after the toggle the direction is never null.
            SortDirection newSortDirection = (sortDirection == ListSortDirection.Ascending) ? SortDirection.ASC : SortDirection.DESC;

            ISortable sortable = DataContext as ISortable;
            // False when the DataContext is not ISortable or its Sort reports failure.
            return (sortable != null) && sortable.Sort(column.SortMemberPath, newSortDirection);
        }
    }
}
