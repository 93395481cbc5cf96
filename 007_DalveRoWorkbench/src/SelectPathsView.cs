/*
 * Shows the path list as a modal dialog whose DataContext is a SelectPathsViewModel. The buttons
 * forward to SelectAll and UnselectAll, and btnSelect_Click is the handler here that sets
 * DialogResult to true, which is what makes Api.SelectPaths return the selection. Space and a
 * double click toggle the highlighted item.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.Workbench
{
    /// <summary>
    /// Interaction logic for SelectPathsView.xaml
    /// </summary>
    public partial class SelectPathsView : Window
    {
        public SelectPathsView()
        {
            InitializeComponent();

            this.SourceInitialized += SelectPathsView_SourceInitialized;
        }

        private void SelectPathsView_SourceInitialized(object sender, System.EventArgs e)
        {
            // SourceInitialized fires once the native window handle exists; detaching first keeps
            // this a one-time step.
            this.SourceInitialized -= SelectPathsView_SourceInitialized;

            this.HideMinMaxButtons();
        }

        
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            _ViewModel?.SelectAll();
        }

        private void btnUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            _ViewModel?.UnselectAll();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true.
            DialogResult = true;
        }
        
        /// <summary>
        /// This is null until DataContext holds the view model, so the ?. calls above then do
        /// nothing.
        /// </summary>
        SelectPathsViewModel _ViewModel
        {
            get { return DataContext as SelectPathsViewModel; }
        }

        private void lstPaths_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                _ToggleSelectedItemCheck();
            }
        }

        private void lstPaths_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _ToggleSelectedItemCheck();
        }

        private void _ToggleSelectedItemCheck()
        {
            var item = lstPaths.SelectedItem as PathItem;
            if (item != null)
                item.IsSelected = !item.IsSelected;
        }
        

        /// <summary>
        /// Marking the tunnelling double-click handled keeps it from reaching
        /// lstPaths_MouseDoubleClick, so a double click on the check box is not toggled a second
        /// time.
        /// </summary>
        private void CheckBoxZone_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// With nothing highlighted, the first item is selected so that Space has an item to toggle
        /// right away.
        /// </summary>
        private void lstPaths_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (lstPaths.SelectedItem == null)
            {
                lstPaths.SelectedItem = _ViewModel?.Paths?.FirstOrDefault();
            }
        }
    }
}
