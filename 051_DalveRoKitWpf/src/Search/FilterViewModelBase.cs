using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Kit.Wpf.Search
{
    /// <summary>
    /// Quick filter over the rows of a list or grid. An item passes when the custom filter lets it
    /// through, when it is a container or containers are not required, and, for the items that
    /// count as documents, when one of its key values contains Text (case-insensitive).
    /// </summary>
    public abstract class FilterViewModelBase : BindableBase, IPurgeable
    {
        /// <summary>
        /// keys name the values of an item that Text is matched against.
        /// </summary>
        public void SetUp(ItemsControl control, IEnumerable<string> keys)
        {
            fControl = control;
            fKeys = keys.ToArray();
        }

        /// <summary>
        /// Puts the filter on the control's view; call it once the control has its items.
        /// </summary>
        public void Connect()
        {
            fView = fControl?.ItemsSource != null
                ? CollectionViewSource.GetDefaultView(fControl.ItemsSource)
                : fControl?.Items;
            if (fView != null)
            {
                fView.Filter = _Accept;
            }
        }

        public string Text
        {
            get { return fText; }
            set
            {
                if (SetProperty(ref fText, value))
                {
                    fView?.Refresh();
                }
            }
        }

        public bool ContainerOnly
        {
            get { return fContainerOnly; }
            set
            {
                if (SetProperty(ref fContainerOnly, value))
                {
                    fView?.Refresh();
                }
            }
        }

        public Predicate<object> CustomFilter
        {
            get { return fCustomFilter; }
            set
            {
                fCustomFilter = value;
                fView?.Refresh();
            }
        }

        public void Purge()
        {
            if (fView != null)
            {
                fView.Filter = null;
            }
            fView = null;
            fControl = null;
            fCustomFilter = null;
        }

        protected abstract IEnumerable<string> _GetValuesCore(object obj, IEnumerable<string> keys);

        /// <summary>
        /// Whether Text applies to the item; by default it applies to every item.
        /// </summary>
        protected virtual bool _IsDocumentCore(object obj)
        {
            return true;
        }

        protected virtual bool _IsContainerCore(object obj)
        {
            return false;
        }

        private bool _Accept(object obj)
        {
            if (fCustomFilter != null && !fCustomFilter(obj))
            {
                return false;
            }
            if (fContainerOnly && !_IsContainerCore(obj))
            {
                return false;
            }
            if (string.IsNullOrEmpty(fText) || !_IsDocumentCore(obj))
            {
                return true;
            }
            return _GetValuesCore(obj, fKeys)
                .Any(value => value != null && value.IndexOf(fText, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        private ItemsControl fControl;
        private ICollectionView fView;
        private string[] fKeys = new string[0];
        private string fText;
        private bool fContainerOnly;
        private Predicate<object> fCustomFilter;
    }
}
