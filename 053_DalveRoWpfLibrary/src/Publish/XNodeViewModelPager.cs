/*
 * Keeps every node in ItemsSource and shows one filtered, sorted page of them in Items. Refresh
 * does all the work: it filters, sorts when a comparer is set, counts the pages, clamps the page
 * index and refills Items. The ItemsPerPage and PageIndex setters call it only when the value
 * really changed. Initialize, Clear and Filter also send the page back to 0, while Sort keeps the
 * current page. Changes made straight to ItemsSource show only after Refresh is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.Wpf.Library.Base;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.Wpf.Library.Publish
{
    public sealed class XNodeViewModelPager : NotificationObject, IXNodeViewModelPager
    {
        private readonly ObservableCollection<IXNodeViewModel> fItems = new ObservableCollection<IXNodeViewModel>();
        private Predicate<object> fFilter;
        private IComparer fComparer;
        private int fItemsPerPage;
        private int fPageIndex;
        private int fNumberOfPages = 1;

        public ObservableCollection<IXNodeViewModel> ItemsSource { get; } = new ObservableCollection<IXNodeViewModel>();

        public ObservableCollection<IXNodeViewModel> Items
        {
            get { return fItems; }
        }

        public int ItemsPerPage
        {
            get { return fItemsPerPage; }
            set
            {
                // A negative value is stored as 0, which puts every node on one page.
                if (SetValue(ref fItemsPerPage, Math.Max(0, value), () => ItemsPerPage))
                {
                    Refresh();
                }
            }
        }

        public int PageIndex
        {
            get { return fPageIndex; }
            set
            {
                // Any value is accepted here; Refresh then clamps it. For example, 9 with 3 pages
                // becomes 2.
                if (SetValue(ref fPageIndex, value, () => PageIndex))
                {
                    Refresh();
                }
            }
        }

        public int NumberOfPages
        {
            get { return fNumberOfPages; }
            private set { SetValue(ref fNumberOfPages, value, () => NumberOfPages); }
        }

        public void Initialize(IEnumerable<IXNodeViewModel> nodes)
        {
            ItemsSource.ReplaceRange(nodes.ToList());
            // Writing the field instead of the property means Refresh runs once, not twice.
            // Refresh raises PageIndex itself.
            fPageIndex = 0;
            Refresh();
        }

        public void Clear()
        {
            ItemsSource.Clear();
            fFilter = null;
            fComparer = null;
            fPageIndex = 0;
            Refresh();
        }

        public void Filter(Predicate<object> predicate)
        {
            fFilter = predicate;
            fPageIndex = 0;
            Refresh();
        }

        public void Sort(IComparer comparer)
        {
            fComparer = comparer;
            Refresh();
        }

        /// <summary>
        /// Filters, sorts and pages the source again; a page index past the last page moves to
        /// the last one.
        /// </summary>
        public void Refresh()
        {
            IEnumerable<IXNodeViewModel> nodes = ItemsSource.Where(n => fFilter == null || fFilter(n));
            if (fComparer != null)
            {
                // Wraps the non-generic comparer for LINQ. OrderBy is stable, so nodes that
                // compare equal keep their source order.
                nodes = nodes.OrderBy(n => n, Comparer<IXNodeViewModel>.Create((a, b) => fComparer.Compare(a, b)));
            }
            var all = nodes.ToList();
            // Rounds up. For example, 7 nodes at 3 per page gives (7 + 2) / 3 = 3 pages. No nodes
            // still gives 1 page.
            NumberOfPages = fItemsPerPage == 0 ? 1 : Math.Max(1, (all.Count + fItemsPerPage - 1) / fItemsPerPage);
            // Keeps the index within [0, NumberOfPages - 1]. For example, 5 with 3 pages becomes
            // 2, and -1 becomes 0.
            fPageIndex = Math.Min(Math.Max(0, fPageIndex), NumberOfPages - 1);
            // Raised every time because the field may have been changed directly, skipping the
            // setter's notification.
            RaisePropertyChanged(() => PageIndex);
            // For example, page 2 at 3 per page skips 6 nodes and takes the next 3 (or fewer at
            // the end).
            fItems.ReplaceRange(fItemsPerPage == 0 ? all : all.Skip(fPageIndex * fItemsPerPage).Take(fItemsPerPage).ToList());
        }
    }
}
