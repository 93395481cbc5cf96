using System.Windows.Controls;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Explore
{
    /// <summary>
    /// The folder tree: its items bind to the tree's ObjectItems; the context menu asks the
    /// model for the actions of the item under the mouse.
    /// </summary>
    internal partial class TreePage : UserControl, IView<TreePageModel>
    {
        public TreePage(TreePageModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        public TreePageModel ViewModel => DataContext as TreePageModel;

        private void uxObjectTree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            (DataContext as IContextAware)?.PreviewContext(uxObjectTree.SelectedItem);
        }
    }
}
