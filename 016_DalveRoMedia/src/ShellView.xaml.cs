/*
 * Code-behind for the shell view; the right-button handler marks the mouse-up as handled, so the
 * event is not routed any further.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace DalveRo.Media
{
    partial class ShellView : UserControl
    {
        public ShellView()
        {
            InitializeComponent();
        }

        // @Events
        private void _PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
