/*
 * Code-behind for a results page whose DataGrid lists the rows of a ResultsPageModel. On first
 * load it builds five fixed columns plus any extra model fields, collects the fields' names and
 * connects an ObjectListFilter to the grid with them. Becoming visible selects the first row if
 * none is selected and re-raises the selection. Selection and double clicks go to the model
 * through IObjectListView. Unload purges the filter, shuts down the grid helpers and detaches
 * every event handler so the page can be released.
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
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Utility;

namespace DalveRo.DS.Select
{
    internal partial class ResultsPage : UserControl, DalveRo.Kit.Wpf.Mvvm.IView<ResultsPageModel>
    {
        public ResultsPage(ResultsPageModel vm)
        {
            InitializeComponent();

            this.DataContext = vm;
            this.IsVisibleChanged += UserControl_IsVisibleChanged;
        }


        public ResultsPageModel ViewModel
        {
            get { return this.DataContext as ResultsPageModel; }
        }


        public object Filter
        {
            get { return fFilter; }
        }


        /// <summary>
        /// Unsubscribes itself first so that a later Loaded, such as after the page is shown again,
        /// does not build the columns and connect the filter a second time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= UserControl_Loaded;
            _Initialize();
            _Highlight();
        }


        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            fFilter.Purge();
            if (fDataGridRowVisHandler != null)
            {
                fDataGridRowVisHandler.ShutDown();
                fDataGridRowVisHandler = null;
            }

            if (fDataGridFocusHandler != null)
            {
                fDataGridFocusHandler.ShutDown();
                fDataGridFocusHandler = null;
            }

            if (fTabKeyHandler != null)
            {
                fTabKeyHandler.ShutDown();
                fTabKeyHandler = null;
            }


            uxObjectList.PreviewMouseRightButtonDown -= uxObjectList_PreviewMouseRightButtonDown;
            uxObjectList.MouseDoubleClick -= uxObjectList_MouseDoubleClick;
            uxObjectList.PreviewKeyDown -= uxObjectList_PreviewKeyDown;
            uxObjectList.SelectionChanged -= uxObjectList_SelectionChanged;
            uxObjectList.ContextMenuOpening -= uxObjectList_ContextMenuOpening;

            this.IsVisibleChanged -= UserControl_IsVisibleChanged;
            this.Unloaded -= UserControl_Unloaded;
        }


        /// <summary>
        /// Only acts on becoming visible; hiding the page leaves its selection as it is.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                _SelectFirstRow();
                _Highlight();
            }
        }


        private void uxObjectList_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {   //^make selection upon right click
            var row = e.OriginalSource.FindDataGridRow();
            if ((row != null) && (row.IsSelected == false))
            {
                row.Focus();
                e.Handled = true;  //^disable ContextMenu for unselected row
            }
        }


        /// <summary>
        /// Runs the default action only for a single selection; double clicks with several or no
        /// rows selected are ignored.
        /// </summary>
        private void uxObjectList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (uxObjectList.SelectedItems.Count == 1)
            {
                _View.DefaultAction(uxObjectList.SelectedItem);
            }
        }


        private void uxObjectList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            fTabKeyHandler.Handle(e);
        }


        /// <summary>
        /// Every selection change, including the one forced by _Highlight, is passed to the model
        /// with the grid's current selected items.
        /// </summary>
        private void uxObjectList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _View?.Select(uxObjectList.SelectedItems);
        }


        /// <summary>
        /// Marking the event handled stops WPF from opening the grid's ContextMenu at all.
        /// </summary>
        private void uxObjectList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }


        private IObjectListView _View
        {
            get { return ViewModel; }
        }


        private IContextAware _Context
        {
            get { return this.DataContext as IContextAware; }
        }


        private Style _XCellStyle
        {
            get { return Resources["XValueCellStyle"] as Style; }
        }


        private DataTemplate _LockIconCellTemplate
        {
            get { return Resources["LockIconCellTemplate"] as DataTemplate; }
        }


        private DataTemplate _LockIconHeaderTemplate
        {
            get { return Resources["LockIconHeaderTemplate"] as DataTemplate; }
        }


        private DataTemplate _TypeIconCellTemplate
        {
            get { return Resources["TypeIconCellTemplate"] as DataTemplate; }
        }


        /// <summary>
        /// The helpers are created before the columns because the key and unload handlers call
        /// them. Names are collected as a side effect of building columns, so the column list must
        /// be fully enumerated before fPropNames is cleaned and handed to the filter.
        /// </summary>
        private void _Initialize()
        {
            fDataGridRowVisHandler = new DataGridRowVisibilityHandler(uxObjectList);
            fDataGridFocusHandler = new DataGridFocusHandler(uxObjectList);
            fTabKeyHandler = new TabKeyHandler(uxObjectList);

            uxObjectList.Columns.Clear();
            IEnumerable<DataGridColumn> fixedcols = _CreateFixedColumns(_View.FixedFields);
            if (_View.Fields == null)
            {
                uxObjectList.Columns.AddRange(fixedcols);
            }
            else 
            {
                IEnumerable<DataGridColumn> cols = _CreateColumns(_View.Fields);
                // AddRange enumerates the lazy _CreateColumns here, which is when its field names
                // are added to fPropNames.
                uxObjectList.Columns.AddRange(fixedcols.Concat(cols));
            }

            // Drops empty names and duplicates before connecting: names "title", "" and "title"
            // become just "title".
            fPropNames = fPropNames.Where(name => name.HasValue()).Distinct().ToArray();
            fFilter.Connect(uxObjectList, fPropNames);
        }


        /// <summary>
        /// Expects at least five fields, with field i paired with column i: fields 0 and 1 belong
        /// to the lock and type icon columns, and fields 2 to 4 give the headers and bindings of
        /// the text columns. The names of all fields passed in, icon fields included, are collected
        /// at once.
        /// </summary>
        private IEnumerable<DataGridColumn> _CreateFixedColumns(IList<Field> fields)
        {
            _CollectPropNames(fields);
            var columns = new Collection<DataGridColumn>{
                new DataGridTemplateColumn{
                    HeaderTemplate = _LockIconHeaderTemplate,
                    CellTemplate = _LockIconCellTemplate,
                    CanUserResize = false,
                },
                new DataGridTemplateColumn{
                    CellTemplate = _TypeIconCellTemplate,
                    CanUserResize = false,
                },
                new DataGridTextColumn{
                    Header = fields[2].Display,
                    Binding = fields[2].Binding,
                },
                new DataGridTextColumn{
                    Header = fields[3].Display,
                    Binding = fields[3].Binding,
                },
                new DataGridTextColumn{
                    Header = fields[4].Display,
                    Binding = fields[4].Binding,
                }
            };

            // The fixed columns cannot be moved, while sorting and cell style still come from each
            // paired field.
            for (int i = 0; i < columns.Count; i++)
            {
                DataGridColumn col = columns[i];
                Field field = fields[i];
                col.CanUserReorder = false;  //^lock columns
                col.CanUserSort = field.Sortable;
                col.SortMemberPath = field.SortPath;
                col.CellStyle = _XCellStyle;
            }
            return columns;
        }


        /// <summary>
        /// An iterator: neither names nor columns are produced until the caller enumerates the
        /// result, and enumerating it twice would collect the names twice.
        /// </summary>
        private IEnumerable<DataGridColumn> _CreateColumns(IEnumerable<Field> fields)
        {
            _CollectPropNames(fields);
            foreach (Field field in fields)
            {
                var column = new DataGridTextColumn
                {
                    Header = field.Display,
                    Binding = field.Binding,
                    CanUserReorder = field.Movable,
                    CanUserSort = field.Sortable,
                    SortMemberPath = field.SortPath,
                    CellStyle = _XCellStyle,
                };

                yield return column;
            }
        }


        private void _CollectPropNames(IEnumerable<Field> fields)
        {
            fields.ForEach(field => fPropNames.Add(field.Name));
        }


        private CollectionView _CollectionView
        {
            get { return (CollectionView)CollectionViewSource.GetDefaultView(uxObjectList.ItemsSource); }
        }


        private void _SelectFirstRow()
        {
            if (uxObjectList.SelectedIndex < 0)
            {
                uxObjectList.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// Setting the selection to null and back forces two selection changes, so the model sees
        /// the current row again even though it did not change.
        /// </summary>
        private void _Highlight()
        {
            object obj = uxObjectList.SelectedItem;  //^refresh down/up buttons
            uxObjectList.SelectedItem = null;
            uxObjectList.SelectedItem = obj;
        }


        private DataGridRowVisibilityHandler fDataGridRowVisHandler;
        private DataGridFocusHandler fDataGridFocusHandler;
        private TabKeyHandler fTabKeyHandler;
        private ICollection<string> fPropNames = new Collection<string>();
        /// <summary>
        /// Created with the page and reused across its lifetime; Purge on unload disconnects it
        /// from the grid.
        /// </summary>
        private ObjectListFilter fFilter = new ObjectListFilter();
    }
}
