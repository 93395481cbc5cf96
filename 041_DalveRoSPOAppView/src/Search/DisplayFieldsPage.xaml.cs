/*
 * Connects the page to a DisplayFieldsPageModel taken from its DataContext. On the first Loaded it
 * gives the model a scroll callback and has it refresh its views, and on the first Unloaded it
 * takes the callback back. Both handlers detach themselves, so each runs once per page instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SPO.App.View.Search
{
    internal partial class DisplayFieldsPage : UserControl
    {
        public DisplayFieldsPage()
        {
            InitializeComponent();
            Loaded += _Loaded;
            Unloaded += _Unloaded;
        }

        // Event Handlers ////////////////////
        void _Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= _Loaded;
            var vm = DataContext as DisplayFieldsPageModel;
            if (vm != null)
            {
                vm.NotifyView = new Action<object>(_Notify);
                vm.OnViewLoaded();
            }
        }

        void _Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= _Unloaded;
            var vm = DataContext as DisplayFieldsPageModel;
            if (vm != null)
            {
                vm.NotifyView = null;
            }
        }

        void _Notify(object moved)
        {
            // The display list is checked first, and an item selected in neither list is not
            // scrolled.
            if (lstDisplayFields.SelectedItems.Contains(moved))
                lstDisplayFields.ScrollIntoView(moved);
            else
                if (lstOrderFields.SelectedItems.Contains(moved))
                lstOrderFields.ScrollIntoView(moved);
        }
    }
}
