using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase {
    internal partial class ObjectTreeBrowser : UserControl {
        /// <summary>
        /// Tree view with the app bar above it in row 0; the selection and the menu's opening are
        /// handed to the tree's model, as ObjectTreeView does.
        /// </summary>
        public ObjectTreeBrowser() {
            InitializeComponent();
        }

        private void uxTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if (DataContext is ObjectTreeViewModel vm) { vm.SelectedItem = e.NewValue as IObjectItem; }
        }

        private void uxTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
            if (DataContext is ObjectTreeViewModel vm) { vm.ContextItem = uxTreeView.SelectedItem as IObjectItem; vm.FetchActionsCommand.Execute(null); }
        }
    }
}
