/*
 * Code-behind that lets the field-selection view model ask this view to scroll a moved field into
 * sight. On load it hands the model its _Notify callback, and on unload it clears the callback so
 * the model stops calling into a view that is gone. Each handler unsubscribes itself after its
 * first run.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SPO.View.Fields
{
    /// <summary>
    /// Interaction logic for SelectFieldsView.xaml
    /// </summary>
    public partial class SelectFieldsView : UserControl
    {
        #region | Constructor |
        public SelectFieldsView()
        {
            InitializeComponent();
            Loaded   += _Loaded;
            Unloaded += _Unloaded;
        }
        #endregion

        #region | Event Handlers |
        private void _Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= _Loaded;
            (DataContext as SelectFieldsViewModel).NotifyView = _Notify;
        }

        private void _Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= _Unloaded;
            var m = DataContext as SelectFieldsViewModel;
            if (m != null)
                m.NotifyView = null;
        }
        #endregion

        #region | Utility Methods |

        private void _Notify(object moved)
        {
            // Only the list that has the moved item selected is scrolled, and the common list is
            // checked first.
            if (lstCommonFields.SelectedItems.Contains(moved))
            {
                lstCommonFields.ScrollIntoView(moved);
            }
            else if (lstListFields.SelectedItems.Contains(moved))
            {
                lstListFields.ScrollIntoView(moved);
            }
        }
        #endregion
    }
}
