using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.Wpf.Library.Attribute;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Extension;

namespace DalveRo.Wpf.Library.Util
{
    /// <summary>
    /// Makes Tab leave a data grid instead of walking its cells; the Kit's handler does the work.
    /// </summary>
    public sealed class TabKeyHandler
    {
        private readonly Kit.Wpf.Utility.TabKeyHandler fHandler;

        public TabKeyHandler(DataGrid grid)
        {
            fHandler = new Kit.Wpf.Utility.TabKeyHandler(grid);
        }

        public void Handle(KeyEventArgs e)
        {
            fHandler.Handle(e);
        }

        public void ShutDown()
        {
            fHandler.ShutDown();
        }
    }

    /// <summary>
    /// Scrolls a data grid's selected row into view; the Kit's handler does the work.
    /// </summary>
    public sealed class DataGridRowVisibilityHandler
    {
        private readonly Kit.Wpf.Utility.DataGridRowVisibilityHandler fHandler;

        public DataGridRowVisibilityHandler(DataGrid grid)
        {
            fHandler = new Kit.Wpf.Utility.DataGridRowVisibilityHandler(grid);
        }

        public void ShutDown()
        {
            fHandler.ShutDown();
        }
    }

    /// <summary>
    /// Brings a tree's item into view when it becomes selected.
    /// </summary>
    public sealed class TreeItemVisibilityHandler
    {
        private TreeView fTree;

        public TreeItemVisibilityHandler(TreeView tree)
        {
            fTree = tree;
            fTree.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(_OnItemSelected));
        }

        public void ShutDown()
        {
            if (fTree != null)
            {
                fTree.RemoveHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(_OnItemSelected));
                fTree = null;
            }
        }

        private static void _OnItemSelected(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as TreeViewItem;
            if (item != null)
            {
                item.BringIntoView();
            }
        }
    }

    /// <summary>
    /// Moves a list box's selection with the arrow, Home and End keys, keeping it in view.
    /// </summary>
    public sealed class NavKeyHandler
    {
        private readonly ListBox fList;

        public NavKeyHandler(ListBox list)
        {
            fList = list;
        }

        public void Handle(KeyEventArgs e)
        {
            var count = fList.Items.Count;
            if (count == 0)
            {
                return;
            }
            int index;
            switch (e.Key)
            {
                case Key.Up:
                    index = fList.SelectedIndex - 1;
                    break;
                case Key.Down:
                    index = fList.SelectedIndex + 1;
                    break;
                case Key.Home:
                    index = 0;
                    break;
                case Key.End:
                    index = count - 1;
                    break;
                default:
                    return;
            }
            fList.SelectedIndex = System.Math.Min(System.Math.Max(index, 0), count - 1);
            fList.ScrollIntoView(fList.SelectedItem);
            var container = fList.ItemContainerGenerator.ContainerFromIndex(fList.SelectedIndex) as ListBoxItem;
            if (container != null)
            {
                container.Focus();
            }
            e.Handled = true;
        }
    }

    /// <summary>
    /// On a right click in a tree, selects the item under the mouse and has the tree's view model
    /// refresh its commands for it before the context menu opens; off the items no menu opens.
    /// </summary>
    public sealed class TreeContextMenuSource
    {
        private readonly TreeView fTree;

        public TreeContextMenuSource(TreeView tree)
        {
            fTree = tree;
        }

        public void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            var item = (e.OriginalSource as DependencyObject).FindVisualSelfOrAncestor<TreeViewItem>();
            if (item == null)
            {
                e.Handled = true;
                return;
            }
            item.IsSelected = true;
            item.Focus();
            var aware = fTree.DataContext as ICommandAware;
            if (aware != null)
            {
                aware.UpdateCommandStates(item.DataContext, CommandMode.Single);
            }
        }
    }

    /// <summary>
    /// The sort a click on a data grid header asks for: the field tagged on the column, ascending
    /// first and turning over on the next click on the same column.
    /// </summary>
    public sealed class DataGridSortInfoHandler
    {
        private readonly List<IOrderInfo> fSortInfo = new List<IOrderInfo>();

        public IEnumerable<IOrderInfo> SortInfo
        {
            get { return fSortInfo; }
        }

        /// <summary>
        /// A null header, or a column with no field tagged, leaves the sort as it was.
        /// </summary>
        public void SortColumn(DataGridColumnHeader header)
        {
            var field = header == null || header.Column == null ? null : header.Column.GetTag() as IFieldInfo;
            if (field == null)
            {
                return;
            }
            var current = fSortInfo.FirstOrDefault();
            var ascending = current == null || current.Name != field.Name || !current.IsAscending;
            fSortInfo.Clear();
            fSortInfo.Add(new OrderInfo(field.Name, field.Type, ascending));
            header.Column.SortDirection = ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
        }

        private sealed class OrderInfo : IOrderInfo
        {
            public OrderInfo(string name, FieldType type, bool isAscending)
            {
                Name = name;
                Type = type;
                IsAscending = isAscending;
            }

            public string Name { get; private set; }

            public FieldType Type { get; private set; }

            public bool IsAscending { get; private set; }
        }
    }
}
