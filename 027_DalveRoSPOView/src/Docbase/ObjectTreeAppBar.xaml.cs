using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.View.Docbase {
    internal partial class ObjectTreeAppBar : UserControl {
        /// <summary>
        /// Buttons bind to the app bar model; a menu button also opens its menu when clicked.
        /// </summary>
        public ObjectTreeAppBar() {
            InitializeComponent();
        }

        /// <summary>
        /// Runs before the button's command, which then fills the open menu.
        /// </summary>
        private void _OpenMenu(object sender, RoutedEventArgs e) {
            var menu = ((FrameworkElement)sender).ContextMenu;
            menu.DataContext = DataContext;
            menu.PlacementTarget = (UIElement)sender;
            menu.IsOpen = true;
        }
    }
}
