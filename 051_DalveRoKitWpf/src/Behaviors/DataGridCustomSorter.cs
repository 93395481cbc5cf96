using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DalveRo.Kit.Wpf.Behaviors
{
    /// <summary>
    /// Base of the custom row comparers of a data grid. Attached to a grid through the Sorter
    /// property, it takes over the column sort: a header click sets the sort descriptions in
    /// fDescriptions and makes this the view's CustomSort.
    /// </summary>
    public abstract class DataGridCustomSorter : IComparer
    {
        public static readonly DependencyProperty SorterProperty = DependencyProperty.RegisterAttached(
            "Sorter", typeof(object), typeof(DataGridCustomSorter), new PropertyMetadata(null, _SorterChanged));

        public static object GetSorter(DependencyObject d) => d.GetValue(SorterProperty);

        public static void SetSorter(DependencyObject d, object value) => d.SetValue(SorterProperty, value);

        public virtual int Compare(object x, object y)
        {
            return _Compare(x, y) ?? 0;
        }

        /// <summary>
        /// Orders the pairs the descriptions cannot: the same item gives 0 and a null item comes
        /// first. Null means both are items and the descriptions decide.
        /// </summary>
        protected int? _Compare(object x, object y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            return null;
        }

        protected IEnumerable<SortDescription> fDescriptions = Enumerable.Empty<SortDescription>();

        private static void _SorterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataGrid grid)
            {
                grid.Sorting -= _Sorting;
                if (e.NewValue is DataGridCustomSorter)
                {
                    grid.Sorting += _Sorting;
                }
            }
        }

        /// <summary>
        /// Toggles the clicked column (ascending first) and sorts by it alone.
        /// </summary>
        private static void _Sorting(object sender, DataGridSortingEventArgs e)
        {
            var grid = (DataGrid)sender;
            var sorter = GetSorter(grid) as DataGridCustomSorter;
            var view = CollectionViewSource.GetDefaultView(grid.ItemsSource) as ListCollectionView;
            if (sorter == null || view == null)
            {
                return;
            }
            e.Handled = true;

            var column = e.Column;
            var direction = column.SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            foreach (var c in grid.Columns)
            {
                c.SortDirection = null;
            }
            column.SortDirection = direction;

            sorter.fDescriptions = new[] { new SortDescription(column.SortMemberPath, direction) };
            view.CustomSort = sorter;
        }
    }
}
