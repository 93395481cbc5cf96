/*
 * Code-behind for the navigation tree view that passes tree events to helper objects and to the
 * bound view model. The constructor creates a context menu source and a visibility handler over
 * the tree. Right-button releases go to the context menu source, and unloading shuts the
 * visibility handler down. A change of selection runs the data context's SelectionChangedCommand
 * with the newly selected item.
 */
namespace DalveRo.SP.Module.Shell.Navigation
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DalveRo.Wpf.Library.Util;

    #endregion

    /// <summary>
    /// Interaction logic for NavigationView.xaml.
    /// </summary>
    internal partial class NavigationView : UserControl
    {
        #region Fields

        private TreeContextMenuSource fContextMenuSource;
        private TreeItemVisibilityHandler fTreeItemVisibilityHandler;

        #endregion

        #region Construction

        public NavigationView()
        {
            InitializeComponent();
            _Initialize();
        }

        #endregion

        #region Evt Handlers

        private void _OnNavigationTreePreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            fContextMenuSource.OnPreviewMouseRightButtonUp(e);
        }

        /// <summary>
        /// The selected node goes to the view model, which finds the controller for its commands
        /// and actions.
        /// </summary>
        private void _OnNavigationTreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // If the data context is not yet a navigation view model, the selection change is
            // ignored.
            var navigation = DataContext as INavigationViewModel;
            if (navigation != null)
            {
                navigation.SelectionChangedCommand.Execute(e.NewValue);
            }
        }

        private void _OnNavigationViewUnloaded(object sender, RoutedEventArgs e)
        {
            // The null check and reset keep a second Unloaded from shutting the handler down
            // again, and nothing creates a new one if the view loads later.
            if (fTreeItemVisibilityHandler != null)
            {
                fTreeItemVisibilityHandler.ShutDown();
                fTreeItemVisibilityHandler = null;
            }
        }

        #endregion

        #region Initialization

        private void _Initialize()
        {
            fContextMenuSource = new TreeContextMenuSource(uxNavigationTree);
            fTreeItemVisibilityHandler = new TreeItemVisibilityHandler(uxNavigationTree);
        }

        #endregion
    }
}
