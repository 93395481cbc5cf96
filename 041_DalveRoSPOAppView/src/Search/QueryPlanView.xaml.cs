/*
 * Code-behind that attaches a QueryPlanViewModel from its DataContext on first load, giving it a
 * callback and letting it refresh, and detaches the callback on first unload. The callback only
 * scrolls the conditions list, and only when the moved item is among its selected items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DalveRo.SPO.App;
using DalveRo.SPO.View;

namespace DalveRo.SPO.App.View.Search
{
    internal partial class QueryPlanView : UserControl
    {
        public QueryPlanView()
        {
            InitializeComponent();
            Loaded += _Loaded;
            Unloaded += _Unloaded;
        }

        // Event Handlers ////////////////////
        void _Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= _Loaded;
            var vm = DataContext as QueryPlanViewModel;
            if (vm != null)
            {
                vm.NotifyView = new Action<object>(_Notify);
                vm.OnViewLoaded();
            }
        }

        void _Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= _Unloaded;
            var vm = DataContext as QueryPlanViewModel;
            if (vm != null)
            {
                vm.NotifyView = null;
            }
        }

        void _Notify(object moved)
        {
            // Items not selected in the conditions list are ignored.
            if (uxConditions.SelectedItems.Contains(moved))
                uxConditions.ScrollIntoView(moved);
        }
    }
}
