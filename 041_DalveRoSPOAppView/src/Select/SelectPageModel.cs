/*
 * Drives a selection page that wraps a browser view, where the user picks containers, folders or
 * documents and the result is handed to a callback. Initialize must run before the page is used,
 * since it stores the selection mode and callback and configures the browser. Pub/sub events keep
 * the enable states of the two commands and the selection text up to date. The two commands read
 * the browser's tree selection or list selection, depending on the mode flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.View.Browser;
using DalveRo.SPO.View.Docbase;

namespace DalveRo.SPO.App.View.Select
{
    internal sealed class SelectPageModel : BindableBase, IPurgeable
    {
        private IPubSub fPubSub;
        private IBrowserViewModel fBrowserPage;
        private SelectionMode fSelectionMode;
        private Action<IEnumerable<CmsId>> fSelect;

        public SelectPageModel(IPubSub pubsub, IBrowserViewModel browserPage)
        {
            (fPubSub, fBrowserPage) = (pubsub, browserPage);
            // Subscribing in the constructor means the handlers are live before Initialize is
            // called, but they only raise notifications or set Selection.
            _Subscribe();
        }

        /// <summary>
        /// Purges the pub/sub instance and the browser page before calling Nullify on this object.
        /// </summary>
        public void Purge()
        {
            fPubSub?.Purge();
            ((IPurgeable)fBrowserPage)?.Purge();
            this.Nullify();
        }

        public object Nls { get; private set; }

        public object Browser => fBrowserPage;

        /// <summary>
        /// The select-parent action is hidden whenever the Document flag is present, even when
        /// Container or Folder flags are also set.
        /// </summary>
        public bool IsSelectParentVisible =>
            !fSelectionMode.HasFlag(SelectionMode.Document);

        public bool CanSelectParent
        {
            get
            {
                // Flags are tested in order Container, Folder, Document, so when several are
                // combined the first one found decides the result; _Select and _SelectParent
                // follow the same order.
                if (fSelectionMode.HasFlag(SelectionMode.Container))
                    return fBrowserPage.SelectedContainer != null;
                if (fSelectionMode.HasFlag(SelectionMode.Folder))
                    return fBrowserPage.SelectedFolder != null;
                return false;
            }
        }

        public bool CanSelect
        {
            get
            {
                if (fSelectionMode.HasFlag(SelectionMode.Container))
                    return fBrowserPage.SelectedContainer != null;
                if (fSelectionMode.HasFlag(SelectionMode.Folder))
                    return fBrowserPage.SelectedFolder != null;
                if (fSelectionMode.HasFlag(SelectionMode.Document))
                    return fBrowserPage.SelectedDocument != null;
                return false;
            }
        }

        public string Selection { get; private set; }

        /// <summary>
        /// Each read builds a new DelegateCommand instance.
        /// </summary>
        public ICommand SelectParentCommand =>
            new DelegateCommand(_SelectParent);
        public ICommand ActionCommand =>
            new DelegateCommand(_Select);

        public void Initialize(object nls, SelectionMode mode, bool @readonly, Action<IEnumerable<CmsId>> select)
        {
            Nls = nls;
            fSelectionMode = mode;
            fSelect = select;
            // Nls is read dynamically, so it must expose a Title member, or this throws at run
            // time. The title becomes the state key under which the browser saves and restores its
            // state.
            _ConfigureBrowser(mode, @readonly, ((dynamic)Nls).Title);
        }

        /// <summary>
        /// The dynamic cast makes the browser's Dispatch overload be chosen by the message's
        /// run-time type.
        /// </summary>
        public void Dispatch(object m) =>
            fBrowserPage.Dispatch((dynamic)m);

        /// <summary>
        /// Applying the browser state can restore a selection, so the enable states are announced
        /// again afterward.
        /// </summary>
        public void Show()
        {
            fBrowserPage.ApplyState();
            OnPropertyChanged(nameof(CanSelectParent));
            OnPropertyChanged(nameof(CanSelect));
        }

        private void _Subscribe()
        {
            fPubSub
                .Subscribe<CommandStateChanged>(_Handle)
                .Subscribe<CurrentSelectionUpdated>(_Handle)
                ;
        }

        private void _Handle(CommandStateChanged e)
        {
            // Command-state events from other senders are ignored, so only this page's browser
            // updates the two enable states.
            if (fBrowserPage.IsSenderOf(e))
            {
                OnPropertyChanged(nameof(CanSelectParent));
                OnPropertyChanged(nameof(CanSelect));
            }
        }

        /// <summary>
        /// Unlike command-state events, selection updates are not filtered by sender. The
        /// selections are joined with JoinLines and a ";" argument into the one Selection string.
        /// </summary>
        private void _Handle(CurrentSelectionUpdated e)
        {
            Selection = e.Selections.JoinLines(";");
            OnPropertyChanged(nameof(Selection));
        }

        /// <summary>
        /// Hands the tree view's selection to the callback; with no Container or Folder flag,
        /// nothing is sent.
        /// </summary>
        private void _SelectParent()
        {
            if (fSelectionMode.HasFlag(SelectionMode.Container))
            {
                fSelect?.Invoke(fBrowserPage.TreeViewSelectedContainers);
                return;
            }
            if (fSelectionMode.HasFlag(SelectionMode.Folder))
            {
                fSelect?.Invoke(fBrowserPage.TreeViewSelectedFolders);
                return;
            }
        }

        private void _Select()
        {
            if (fSelectionMode.HasFlag(SelectionMode.Container))
            {
                fSelect?.Invoke(fBrowserPage.SelectedContainers);
                return;
            }
            if (fSelectionMode.HasFlag(SelectionMode.Folder))
            {
                // The Folder mode passes SelectedFolders here.
                fSelect?.Invoke(fBrowserPage.SelectedFolders);
                return;
            }
            if (fSelectionMode.HasFlag(SelectionMode.Document))
            {
                fSelect?.Invoke(fBrowserPage.SelectedDocuments);
                return;
            }
        }

        /// <summary>
        /// The tree always shows containers. The list is limited to single selection only when
        /// SingleList is set, and otherwise keeps the default of ObjectViewSetting.
        /// </summary>
        private void _ConfigureBrowser(SelectionMode mode, bool @readonly, string stateKey)
        {
            var setting = new ObjectViewSetting
            {
                Feature = ObjectViewFeature.All,
                SyncMode = ObjectViewSyncMode.State,
                ReadOnly = @readonly,
            };
            setting.TreeItemMode = ObjectViewItemMode.Container;
            if (mode.HasFlag(SelectionMode.SingleList))
                setting.ListSelectMode = ObjectViewSelectMode.Single;
            fBrowserPage.Configure(setting, stateKey);
        }
    }
}
