/*
 * View model for a window that lists the objects of a clipboard package and lets the user prune
 * them. Initialize fills fItems in sorted order, wraps them in a collection view and selects the
 * first entry. The select-all, delete, clear and close commands then act on fItems and
 * fSelectedItems. Results go out only through the update callback stored by Initialize, so
 * Initialize must run before any command. CanDelete and CanClear are re-announced through
 * _UpdateState after each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DalveRo.Asset;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.App.Organize;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Clipboard;

namespace DalveRo.SPO.App.View.Clipboard
{
    internal sealed class ClipboardWindowModel : WindowModelBase, IClipboardView, ISagaView
    {
        public ClipboardWindowModel(INls nls, IImages images, ILauncher launcher)
        {
            fImages = images;
            fLauncher = launcher;
            Nls = nls.Create("Clipboard");
        }

        //--- WindowModelBase ---//

        protected override void PurgeCore()
        {
            fLauncher?.Purge();
            base.PurgeCore();
        }

        public dynamic Nls { get; private set; }

        public ICollectionView Items { get; private set; }

        public ClipboardItem SelectedItem
        {
            get { return fSelectedItem; }
            set
            {
                if (SetProperty(ref fSelectedItem, value, nameof(SelectedItem)))
                {
                    OnPropertyChanged(nameof(SelectedItem));
                    _UpdateState();
                }
            }
        }

        /// <summary>
        /// The setter never swaps the list instance: it copies the given items into fSelectedItems,
        /// and a null value just clears it. Each element must be a ClipboardItem, or Cast throws.
        /// </summary>
        public IList SelectedItems
        {
            get { return fSelectedItems; }
            set
            {
                if (fSelectedItems == null)
                {
                    return;
                }
                fSelectedItems.Clear();
                if (value != null)
                {
                    fSelectedItems.ReplaceRange(value.Cast<ClipboardItem>());
                }
                _UpdateState();
            }
        }

        public bool CanDelete => !fSelectedItems.IsEmpty();

        public bool CanClear => !fItems.IsEmpty();

        /// <summary>
        /// Works as a one-shot signal. Setting true raises the change while the field is still
        /// true, then resets it to false, so the next true is again a change and fires again.
        /// </summary>
        public bool CommandExecuted
        {
            get { return fCommandExecuted; }
            set
            {
                if (SetProperty(ref fCommandExecuted, value, nameof(CommandExecuted)))
                {
                    OnPropertyChanged(nameof(CommandExecuted));
                    fCommandExecuted = false;
                }
            }
        }

        //--- ClipboardWindowView interface ---//

        public void Initialize(CmsSite site, ClipboardPackage pkg, Action<IEnumerable<ICmsObject>> update)
        {
            Nls.lblSite = site.SiteUrl;
            fUpdate = update;

            // A null or invalid package leaves fItems empty and Items null, but the site label and
            // the callback are still set.
            if (pkg == null || pkg?.IsValid != true)
            {
                return;
            }            
            // Sorting uses ClipboardItem.CompareTo, so items group by base type and are then
            // ordered by name and path.
            var clipboardItems = pkg.Objects.Select(
                obj => new ClipboardItem(obj, _Icon(obj))).OrderBy(item => item).ToArray();

            fItems.ReplaceRange(clipboardItems);
            SelectedItem = fItems.FirstOrDefault();
            // The view wraps fItems itself, so removals made by _Delete show up in the list.
            Items = new ListCollectionViewEx(fItems);
            SelectedItem = fItems.FirstOrDefault();
            if (SelectedItem != null)
            {
                // Seeds the multi-selection with the first item so that CanDelete is true right
                // away.
                SelectedItems.Add(SelectedItem);
            }
        }
        
        //--- Commands ---//

        public ICommand SelectAllCommand => new DelegateCommand(_SelectAll);
        /// <summary>
        /// Each read creates a new DelegateCommand instance.
        /// </summary>
        public ICommand DeleteCommand => new DelegateCommand(_Delete);
        public ICommand ClearCommand => new DelegateCommand(_Clear);
        public ICommand CloseCommand => new DelegateCommand(_Update);

        //--- SagaView interface ---//

        public void Display()
        {
            fLauncher.Show(this);
        }

        public void UpdateProgress(string msg, TextType type = TextType.Normal)
        {
        }

        public void UpdateState(string state, Action close = null)
        {
        }

        //--- Methods ---//
        
        private BitmapImage _Icon(ICmsObject obj)
        {
            // Folders get the shared folder asset, files get an icon looked up by their format,
            // and any other base type gets no icon.
            switch (obj.BaseType)
            {
                case CmsType.Folder:
                    return fImages.App[Assets.Folder];
                case CmsType.File:
                    return fImages.File[obj.Format];   
                default:
                    return null;
            }           
        }

        private void _SelectAll()
        {
            // Flags every item for the view, then copies all of them into fSelectedItems through
            // the SelectedItems setter.
            fItems.ForEach(item => item.IsSelected = true);
            SelectedItems = fItems;
        }

        private void _Delete()
        {
            // Works on a snapshot array, so the loop does not enumerate the selection while items
            // are removed. Only fItems changes here; the callback is not called.
            foreach (var item in fSelectedItems.ToArray())
            {
                fItems.Remove(item);
            }
            CommandExecuted = true;
            _UpdateState();
        }

        private void _Clear()
        {
            // Reports an empty object set through the callback, while the listed items stay as
            // they are.
            fUpdate(Enumerable.Empty<ICmsObject>());
            _UpdateState();
        }

        private void _Update()
        {
            // Hands the objects that remain after any deletions to the callback.
            var items = fItems.Select(item => item.Object).ToArray();
            fUpdate(items);            
        }

        private void _UpdateState()
        {
            OnPropertyChanged(nameof(CanDelete));
            OnPropertyChanged(nameof(CanClear));
        }

        //--- Fields ---//

        private IImages fImages;
        private ILauncher fLauncher;
        private Action<IEnumerable<ICmsObject>> fUpdate;

        private ObservableCollection<ClipboardItem> fItems = new ObservableCollection<ClipboardItem>();
        private ClipboardItem fSelectedItem;
        private List<ClipboardItem> fSelectedItems = new List<ClipboardItem>();
        private bool fCommandExecuted;
    }
}
