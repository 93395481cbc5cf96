using System.Windows;
using System.Windows.Controls;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.View.Docbase
{
    /// <summary>
    /// Interaction logic for ObjectListAppBar.xaml
    /// </summary>
    internal partial class ObjectListAppBar : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The toolbar buttons and menus bind to the app bar model; a menu button also opens its
        /// menu when clicked.
        /// </summary>
        public ObjectListAppBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs before the button's command, which then fills the open menu.
        /// </summary>
        private void _OpenMenu(object sender, RoutedEventArgs e)
        {
            var menu = ((FrameworkElement)sender).ContextMenu;
            menu.DataContext = DataContext;
            menu.PlacementTarget = (UIElement)sender;
            menu.IsOpen = true;
        }
    }
}
