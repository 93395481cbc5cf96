using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalveRo.Kit.Wpf.Utility
{
    /// <summary>
    /// When a data grid itself gets the keyboard focus, passes it on to the selected row (or the
    /// first one), so the arrow keys move between rows at once.
    /// </summary>
    public sealed class DataGridFocusHandler
    {
        public DataGridFocusHandler(DataGrid grid)
        {
            fGrid = grid;
            fGrid.GotKeyboardFocus += _GotKeyboardFocus;
        }

        public void ShutDown()
        {
            if (fGrid != null)
            {
                fGrid.GotKeyboardFocus -= _GotKeyboardFocus;
                fGrid = null;
            }
        }

        private void _GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != fGrid || fGrid.Items.Count == 0)
            {
                return;
            }
            if (fGrid.SelectedIndex < 0)
            {
                fGrid.SelectedIndex = 0;
            }
            fGrid.ScrollIntoView(fGrid.SelectedItem);
            var row = fGrid.ItemContainerGenerator.ContainerFromIndex(fGrid.SelectedIndex) as DataGridRow;
            row?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private DataGrid fGrid;
    }
}
