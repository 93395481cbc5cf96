using System.Windows.Controls;
using System.Windows.Input;

namespace DalveRo.Kit.Wpf.Utility
{
    /// <summary>
    /// Makes Tab and Shift+Tab leave a data grid instead of walking its cells. The view calls
    /// Handle from its PreviewKeyDown.
    /// </summary>
    public sealed class TabKeyHandler
    {
        public TabKeyHandler(DataGrid grid)
        {
            fGrid = grid;
        }

        public void Handle(KeyEventArgs e)
        {
            if (fGrid == null || e.Key != Key.Tab)
            {
                return;
            }
            var back = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            // Moving from the grid itself skips its cells.
            fGrid.MoveFocus(new TraversalRequest(back ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next));
            e.Handled = true;
        }

        public void ShutDown()
        {
            fGrid = null;
        }

        private DataGrid fGrid;
    }
}
