/*
 * Lets the user collect the containers a search runs over, using a read-only folder-tree browser.
 * Add looks up the container selected in the browser through a pub/sub `FindObject` request and
 * keeps it unless it is a page. Remove drops the checked items. Finish hands the collected objects
 * to the callback given in `Initialize`. `CanFinish` is re-raised after every add or remove, so
 * the finish action is offered only while the list is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.View.Browser;
using DalveRo.SPO.View.Docbase;

namespace DalveRo.SPO.App.View.Search
{
    internal sealed class SourceItem : BindableBase
    {
        /// <summary>
        /// This is the checkbox state that `_Remove` uses to pick which items to drop.
        /// </summary>
        private bool fSelected;

        public SourceItem(ICmsObject cmsObj)
        {
            Object = cmsObj;
        }

        public ICmsObject Object { get; private set; }
        public string     Path => Object.ServerRelativeUrl;
        public bool       IsSelected
        {
            get { return fSelected; }
            set { if (SetProperty(ref fSelected, value)) OnPropertyChanged(); }
        }
    }

    internal sealed class SourcePageModel : BindableBase, IPurgeable
    {
        private ObservableCollection<SourceItem> fSources = new ObservableCollection<SourceItem>();
        private IPubSub            fPubSub = null;
        private IBrowserViewModel  fBrowser = null;
        private Action<IEnumerable<ICmsObject>> fUpdate = null;

        public SourcePageModel(IPubSub pubsub, IBrowserViewModel browser)
        {
            fPubSub    = pubsub;
            fBrowser   = browser;
            // The bound view wraps `fSources`, so adding to or removing from that collection
            // changes what the page shows.
            Items      = new ListCollectionViewEx(fSources);

            _ConfigureBrowser();
        }

        public void Purge()
        {
            fPubSub?.Purge();
            fBrowser?.Purge();
            this.Nullify();
        }

        public dynamic  Nls     { get; set; }
        public dynamic  Browser { get { return fBrowser; } }
        public ICollectionView Items { get; }

        public bool CanFinish => !fSources.IsEmpty();

        public ICommand AddCommand => new DelegateCommand(_Add);
        public ICommand RemoveCommand => new DelegateCommand(_Remove);
        public ICommand FinishCommand => new DelegateCommand(_Finish);

        private void _Add()
        {
            var cid = fBrowser.SelectedContainer;
            if (cid != null)
            {
                // A container whose id is already listed is ignored before any lookup is made.
                if (fSources.Any(src => src.Object.Id.Equals(cid))) return;

                // The lookup is keyed by the container's chronicle id, but the duplicate check
                // above compares the full id.
                var find = new FindObject(cid.ChronicleId);
                fPubSub.Publish(find);

                // The result is read from the request object as soon as `Publish` returns. If it
                // is still null, nothing is added.
                var obj = find.Object;
                // Pages are not accepted as sources; only other object types are listed.
                if (obj != null && obj.BaseType != CmsType.Page)
                    fSources.Add(new SourceItem(obj));
            }

            // `CanFinish` is raised even when nothing was added, which is harmless.
            OnPropertyChanged(nameof(CanFinish));
        }

        private void _Remove()
        {
            // `ToArray` takes a snapshot first, because removing from the collection while
            // enumerating it would throw.
            foreach (var kill in fSources.Where(src => src.IsSelected).ToArray())
                fSources.Remove(kill);

            OnPropertyChanged(nameof(CanFinish));
        }

        private void _Finish()
        {
            // Finish passes every listed source, whether or not it is checked.
            var selected = fSources.Select(src => src.Object).ToArray();
            fUpdate?.Invoke(selected);
        }

        public void Initialize(WorkSetFetched e)
        {
            fBrowser.Dispatch(e);
        }

        public void Initialize(IEnumerable<ICmsObject> sources, Action<IEnumerable<ICmsObject>> update)
        {
            // Any previous list is replaced, and the callback stored below receives the result of
            // the next Finish.
            var initial = sources.Select(src => new SourceItem(src));
            fSources.ReplaceRange(initial);

            fUpdate = update;
        }

        private void _ConfigureBrowser()
        {
            // The browser shows a folder-only tree, cannot be edited and has no extra features
            // enabled.
            var setup = new ObjectViewSetting()
                        {
                          Feature      = ObjectViewFeature.None,
                          TreeItemMode = ObjectViewItemMode.ShowFolders,
                          SyncMode     = ObjectViewSyncMode.All,
                          ReadOnly     = true,
                          TreeOnly     = true,
                        };

            fBrowser.Configure(setup, Nls?.Title);
        }
    }
}
