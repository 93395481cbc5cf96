/*
 * Code-behind that links the page with a QueryFieldsPageModel from its DataContext, handing it a
 * callback on first load and clearing it on first unload. The callback scrolls a moved item into
 * view in the common-fields list or the list-fields list, whichever has it selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SPO.App.View.Search
{
    internal partial class QueryFieldsPage : UserControl
    {
        public QueryFieldsPage()
        {
            InitializeComponent();
            Loaded += _Loaded;
            Unloaded += _Unloaded;
        }

        // Event Handlers ////////////////////
        void _Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching here limits this handler to the first Loaded event of the instance.
            Loaded -= _Loaded;
            var vm = DataContext as QueryFieldsPageModel;
            if (vm != null)
            {
                vm.NotifyView = new Action<object>(_Notify);
                vm.OnViewLoaded();
            }
        }

        void _Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= _Unloaded;
            var vm = DataContext as QueryFieldsPageModel;
            if (vm != null)
            {
                vm.NotifyView = null;
            }
        }

        void _Notify(object moved)
        {
            if (lstCommonFields.SelectedItems.Contains(moved))
                lstCommonFields.ScrollIntoView(moved);
            else
                if (lstListFields.SelectedItems.Contains(moved))
                lstListFields.ScrollIntoView(moved);
        }
    }
}
