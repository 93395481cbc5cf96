using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SPO.View.Docbase
{
    /// <summary>
    /// Interaction logic for ObjectTreeView.xaml
    /// </summary>
    internal sealed partial class ObjectTreeView : UserControl
    {
        /// <summary>
        /// Named parts like uxTreeView and uxAppBar stay null until InitializeComponent runs.
        /// </summary>
        public ObjectTreeView() { InitializeComponent(); }

        /// <summary>
        /// The tree's selection is read-only to bindings, so it is handed to the model here.
        /// </summary>
        private void uxTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is ObjectTreeViewModel vm) { vm.SelectedItem = e.NewValue as IObjectItem; }
        }

        /// <summary>
        /// The menu asks the model for the actions of the selected item as it opens.
        /// </summary>
        private void uxTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (DataContext is ObjectTreeViewModel vm) { vm.ContextItem = uxTreeView.SelectedItem as IObjectItem; vm.FetchActionsCommand.Execute(null); }
        }
    }
}
