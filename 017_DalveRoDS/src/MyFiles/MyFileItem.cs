/*
 * Wraps one CMS object and its type icon as a selectable list entry. Changing IsSelected raises
 * change notifications and then calls the optional Notify callback, so an owner can react to
 * selection changes.
 */
using System;
using System.Windows.Media.Imaging;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.MyFiles
{
    internal sealed class MyFileItem : BindableBase
    {
        private bool fSelected;

        public MyFileItem(ICmsObject obj, BitmapImage icon)
        {
            Object = obj;
            TypeIcon = icon;
        }

        public ICmsObject Object { get; private set; }

        public BitmapImage TypeIcon { get; private set; }

        public string ObjectName { get { return Object.Name; } }

        public bool IsSelected
        {
            get { return fSelected; }
            set
            {
                // Notify runs only when the value actually changes, so setting the same value
                // again calls nothing.
                if (SetProperty(ref fSelected, value))
                {
                    OnPropertyChanged(() => IsSelected);
                    Notify?.Invoke();
                }
            }
        }

        public string FilePath { get; set; }

        public Action Notify { get; set; }

        public void Toggle()
        {
            IsSelected = !IsSelected;
        }
    }
}
