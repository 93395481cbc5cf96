/*
 * Holds the state behind the file list page: a list of file items built from cache items, a
 * selection flag on each item, and the commands that act on the selection. A caller first passes
 * the checkin and revert callbacks through Initialize, then fills the list with Set. The Checkin
 * and Revert commands hand a snapshot of the selected items to those callbacks. Each item gets
 * _RefreshState as its Notify callback, and _RefreshState recomputes ToggleAll and IsReady from
 * the items. Purge drops the services and callbacks at end of life.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Data;

using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using Xceed.Wpf.Toolkit;

namespace DalveRo.DS.MyFiles
{
    using Common;
    using Common.Models;
    using Common.Cms;
    using Common.Queries;

    sealed class MyFilesPageModel : BindableBase, IPurgeable
    {
        #region ctor
        public MyFilesPageModel(INls nls, IPubSub pubsub, IImages images)
        {
            fNls = nls;
            fPubSub = pubsub;
            fImages = images;

            // _Initialize reads fNls to build the labels, so the fields must be assigned before it
            // runs.
            _Subscribe();
            _Initialize();
        }

        /// <summary>
        /// Call at end of life
        /// </summary>
        public void Purge()
        {
            fNls = null;

            // Of the references cleared here, only the pubsub gets a Purge call; the others are
            // just dropped.
            if (fPubSub != null) { fPubSub.Purge(); fPubSub = null; }

            fImages = null;

            fCheckin = null;
            fRevert = null;
        }
        #endregion

        #region Model
        /// <summary>
        /// An anonymous object with the localized Checkin, Revert and Close labels. It is typed as
        /// object, so the view binds to its properties by name.
        /// </summary>
        public object Nls { get; private set; }

        public ICollectionView Items { get; private set; }

        public MyFileItem SelectedItem
        {
            get { return fSelectedItem; }
            set
            {
                if (SetProperty(ref fSelectedItem, value))
                {
                    OnPropertyChanged(() => SelectedItem);
                }
            }
        }
        
        public bool ToggleAll
        {
            get { return fAllSelected; }
            set
            {
                if (SetProperty(ref fAllSelected, value))
                {
                    // Setting every item would trigger each item's Notify. fRefreshDisabled
                    // suppresses those recomputes, and the finally block re-enables them and
                    // refreshes once, even if a setter throws.
                    try
                    {
                        fRefreshDisabled = true;

                        fItems.ForEach(i => i.IsSelected = value);
                    }
                    finally { fRefreshDisabled = false; _RefreshState(); }
                }
            }
        }
        
        public bool IsReady
        {
            get { return fIsReady; }
            set
            {
                if (SetProperty(ref fIsReady, value))
                {
                    OnPropertyChanged(() => IsReady);
                }
            }
        }

        public ICommand ToggleCommand { get; private set; }

        public ICommand CheckinCommand { get; private set; }

        public ICommand RevertCommand { get; private set; }

        /// <summary>
        /// Must be called before the Checkin or Revert command runs, because those commands invoke
        /// these callbacks directly.
        /// </summary>
        public void Initialize(Action<IEnumerable<MyFileItem>> checkin, Action<IEnumerable<MyFileItem>> revert)
        {
            fCheckin = checkin;
            fRevert = revert;
        }

        /// <summary>
        /// Replaces the whole list at once, moves the view to the first item and recomputes the
        /// flags. With no cache items, 0 selected equals 0 items, so ToggleAll becomes true and
        /// IsReady false.
        /// </summary>
        public void Set(IEnumerable<ICacheItem> cacheItems)
        {
            var o = cacheItems.Select(_CreateFileItem).ToArray();

            fItems.ReplaceRange(o);

            Items.MoveCurrentToFirst();

            _RefreshState();
        }
        #endregion

        #region private
        private INls fNls;
        private IPubSub fPubSub;
        private IImages fImages;
        private Action<IEnumerable<MyFileItem>> fCheckin;
        private Action<IEnumerable<MyFileItem>> fRevert;
        private ObservableCollection<MyFileItem> fItems = new ObservableCollection<MyFileItem>();
        private MyFileItem fSelectedItem;
        private bool fAllSelected;
        private bool fIsReady;
        private bool fRefreshDisabled;

        private void _Toggle()
        {
            if (fSelectedItem != null) fSelectedItem.Toggle();
        }

        private void _Checkin()
        {
            fCheckin(_SelectedObjects);
        }

        private void _Revert()
        {
            fRevert(_SelectedObjects);
        }

        /// <summary>
        /// Copied into an array, so a callback gets a snapshot that later selection changes do not
        /// alter.
        /// </summary>
        private IEnumerable<MyFileItem> _SelectedObjects
        {
            get { return fItems.Where(i => i.IsSelected).ToArray(); }
        }

        private void _Initialize()
        {
            // The view wraps fItems, so ReplaceRange on fItems shows up through Items.
            Items = new ListCollectionView(fItems);

            var t = _T(fNls);

            Nls = new
            {
                Checkin = t("btnCheckin"),
                Revert = t("btnRevert"),
                Close = t("btnClose")
            };

            ToggleCommand = new DelegateCommand(_Toggle);
            CheckinCommand = new DelegateCommand(_Checkin);
            RevertCommand = new DelegateCommand(_Revert);
        }

        private Func<string, string> _T(INls nls)
        {
            // Keys are prefixed. For example, "btnCheckin" is looked up as "MyFiles_btnCheckin".
            return (name) => nls[@"MyFiles_" + name];
        }

        private void _Subscribe()
        {
        }

        private MyFileItem _CreateFileItem(ICacheItem item)
        {
            var o = item.Object;

            // The item gets _RefreshState as Notify, so it can trigger a recompute of ToggleAll
            // and IsReady.
            return new MyFileItem(o, _TypeIcon(o)) { FilePath = item.FilePath, Notify = _RefreshState };
        }

        private System.Windows.Media.Imaging.BitmapImage _TypeIcon(ICmsObject cmsObj)
        {
            // Yields no icon when the image service is null, as it is after Purge.
            return fImages?.TypeIcon(cmsObj);
        }

        private void _RefreshState()
        {
            if (!fRefreshDisabled)
            {
                var o = _SelectedObjects;
                var c = o.Count();
                
                // Writes the field directly and raises the change by hand, so the ToggleAll setter
                // and its loop over the items do not run. Example: 3 of 3 selected gives true, and
                // 2 of 3 gives false.
                fAllSelected = (c == fItems.Count);
                    
                OnPropertyChanged(() => ToggleAll);

                // Ready when at least one item is selected.
                IsReady = !(o.IsEmpty());
            }
        }
        #endregion
    }
}
