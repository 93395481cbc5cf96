/*
 * Wraps a CMS object together with its display icon for the clipboard list. Name, path and base
 * type are read live from the wrapped object. A bindable selection flag is added, along with an
 * ordering by base type, then name, then path.
 */
using System;
using System.Windows.Media.Imaging;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.App.View.Clipboard
{
    internal sealed class ClipboardItem : BindableBase, IComparable<ClipboardItem>
    {
        public ClipboardItem(ICmsObject obj, BitmapImage icon)
        {
            Object = obj;
            Icon = icon;
        }

        public ICmsObject Object { get; }

        public BitmapImage Icon { get; }

        public string Name => Object.Name;

        public string Path => Object.ServerRelativeUrl;

        public CmsType BaseType => Object.BaseType;

        public bool IsSelected
        {
            get { return fIsSelected; }
            set
            {
                if (SetProperty(ref fIsSelected, value, nameof(IsSelected)))
                {
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Orders by BaseType's own comparison first, then name, then path, using the culture-aware
        /// string CompareTo. For example, two files both named "a.txt" in "/x" and "/y" are ordered
        /// by path. The other item must not be null, and a null Name or Path on this item throws.
        /// </summary>
        public int CompareTo(ClipboardItem other)
        {
            int result = BaseType.CompareTo(other.BaseType);
            if (result != 0)
            {
                return result;
            }
            result = Name.CompareTo(other.Name);
            if (result != 0)
            {
                return result;
            }
            return Path.CompareTo(other.Path);
        }

        private bool fIsSelected;
    }
}
