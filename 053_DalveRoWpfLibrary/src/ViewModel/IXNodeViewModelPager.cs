using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DalveRo.Wpf.Library.ViewModel
{
    /// <summary>
    /// A list of nodes shown a page at a time, filtered and sorted.
    /// </summary>
    public interface IXNodeViewModelPager
    {
        /// <summary>
        /// All the nodes; call Refresh after changing it.
        /// </summary>
        ObservableCollection<IXNodeViewModel> ItemsSource { get; }

        /// <summary>
        /// The nodes of the current page that pass the filter, in sort order.
        /// </summary>
        ObservableCollection<IXNodeViewModel> Items { get; }

        /// <summary>
        /// Nodes a page; 0 shows them all on one page.
        /// </summary>
        int ItemsPerPage { get; set; }

        int PageIndex { get; set; }

        int NumberOfPages { get; }

        void Initialize(IEnumerable<IXNodeViewModel> nodes);

        void Clear();

        /// <summary>
        /// Null shows every node.
        /// </summary>
        void Filter(Predicate<object> predicate);

        /// <summary>
        /// Null keeps the source order.
        /// </summary>
        void Sort(IComparer comparer);

        void Refresh();
    }
}
