using System.Windows.Controls;

namespace DalveRo.Kit.Wpf.Utility
{
    /// <summary>
    /// Scrolls the selected row of a data grid into view whenever the selection changes.
    /// </summary>
    public sealed class DataGridRowVisibilityHandler
    {
        public DataGridRowVisibilityHandler(DataGrid grid)
        {
            fGrid = grid;
            fGrid.SelectionChanged += _SelectionChanged;
        }

        public void ShutDown()
        {
            if (fGrid != null)
            {
                fGrid.SelectionChanged -= _SelectionChanged;
                fGrid = null;
            }
        }

        private void _SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = fGrid?.SelectedItem;
            if (item != null)
            {
                fGrid.ScrollIntoView(item);
            }
        }

        private DataGrid fGrid;
    }
}
