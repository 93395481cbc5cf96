using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Kit;

namespace DalveRo.DS.Resman.Docbase
{
    /// <summary>
    /// Code-behind of a folder page: the tree on the left, the list of the selected container on
    /// the right (hidden in the one-pane layout). The docbase page shows it for each
    /// FolderPageModel, which becomes its DataContext.
    /// </summary>
    internal partial class FolderPage : UserControl
    {
        private ObjectListFilter fFilter = new ObjectListFilter();

        public FolderPage()
        {
            InitializeComponent();
            DataContextChanged += (s, e) => _Initialize();
            Unloaded += (s, e) => fFilter.Purge();
        }

        private IObjectTreeView _TreeView => DataContext as IObjectTreeView;

        private ObjectList _List => (DataContext as FolderPageModel)?.Lists?.Current;

        /// <summary>
        /// The list's columns come from its fixed and configured fields, bound to ViewData.
        /// </summary>
        private void _Initialize()
        {
            var list = _List;
            if (list == null)
            {
                return;
            }
            if (_TreeView.IsOnePane)
            {
                uxSplitter.Visibility = pnlList.Visibility = Visibility.Collapsed;
            }
            var fields = list.FixedFields.Skip(2).Concat(list.Fields ?? Enumerable.Empty<DalveRo.DS.Common.Models.Field>()).ToArray();
            uxObjectList.Columns.Clear();
            foreach (var field in fields)
            {
                uxObjectList.Columns.Add(new DataGridTextColumn { Header = field.Display, Binding = field.Binding, SortMemberPath = field.SortPath });
            }
            fFilter.SetUp(uxObjectList, fields.Select(field => field.Name).ToArray());
        }

        private void uxObjectTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _TreeView?.DefaultAction(uxObjectTree.SelectedItem);
        }

        private void uxObjectTree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            (DataContext as IContextAware)?.PreviewContext(uxObjectTree.SelectedItem);
        }

        private void uxObjectList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (uxObjectList.SelectedItems.Count == 1)
            {
                _List?.DefaultAction(uxObjectList.SelectedItem);
            }
        }

        private void uxObjectList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _List?.Select(uxObjectList.SelectedItems);
        }

        /// <summary>
        /// A click on a row asks for the selection's actions, a click beside the rows for the
        /// folder's.
        /// </summary>
        private void uxObjectList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var onRow = (e.OriginalSource as DependencyObject) != null && ItemsControl.ContainerFromElement(uxObjectList, (DependencyObject)e.OriginalSource) is DataGridRow;
            _List?.PreviewContext(onRow && uxObjectList.SelectedItems.Count > 0 ? (object)uxObjectList.SelectedItems : null);
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            fFilter.Connect();
            fFilter.SearchText = txtSearch.Text;
        }
    }
}
