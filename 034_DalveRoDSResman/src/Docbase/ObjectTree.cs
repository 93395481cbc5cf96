using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Resman.Commands;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Docbase
{
    /// <summary>
    /// Tree model of one folder page. It owns the hidden root, keeps the one selected item and
    /// changes only in response to published events: the cabinets after login, the folders,
    /// virtual documents and documents the query side fetched, and the list's ZoomIn, ZoomOut
    /// and Sync. Its context menu is the page's.
    /// </summary>
    internal sealed class ObjectTree : BindableBase, IPurgeable
    {
        private IServices fServices;
        private IPubSub fPubSub;
        private ObjectItem fRoot;
        private ObjectItem fSelected;
        private ObjectTreeMode fMode;

        public ObjectTree(IServices services)
        {
            fServices = services;
            // One bus for the tree's subscriptions and requests, so Purge drops what it subscribed.
            fPubSub = services.PubSub;
            Id = "ObjectTree_" + Guid.NewGuid();
            fRoot = new ObjectItem(new ObjectTreeProxy(this));
            _Subscribe();
        }

        public void Purge()
        {
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
            fServices = null;
            if (fRoot != null)
            {
                fRoot.Purge();
                fRoot = null;
            }
            fSelected = null;
        }

        /// <summary>
        /// The trigger of every request the tree's items send.
        /// </summary>
        public string Id { get; }

        public ObjectTreeMode Mode
        {
            get { return fMode; }
            set
            {
                if (SetProperty(ref fMode, value))
                {
                    OnPropertyChanged(() => ItemsView);
                }
            }
        }

        /// <summary>
        /// The cabinets, the tree's top level.
        /// </summary>
        public IEnumerable<ObjectItem> Cabinets => fRoot.Children;

        public ICollectionView ItemsView => fRoot.ItemsView;

        public ObjectItem SelectedItem => fSelected;

        /// <summary>
        /// The path of the selected folder, or of the folder holding the selected document;
        /// empty when nothing is selected.
        /// </summary>
        public string SelectedFolderPath
        {
            get
            {
                var item = fSelected;
                while (item != null && !(item.IsContainer && !item.IsDocument))
                {
                    item = item.Parent;
                }
                return item != null ? item.Path : string.Empty;
            }
        }

        public IImages Images => fServices.Images;

        public IPublisher Publisher => fPubSub;

        /// <summary>
        /// Called through the proxy when an item turns selected: the one selected before is
        /// deselected, so the tree has one selection.
        /// </summary>
        public void Select(ObjectItem item)
        {
            if (fSelected != item)
            {
                var old = fSelected;
                fSelected = item;
                if (old != null)
                {
                    old.IsSelected = false;
                }
                OnPropertyChanged(() => SelectedItem);
            }
        }

        /// <summary>
        /// The cabinets replace the root's children; the user's default cabinet is selected.
        /// </summary>
        private void _Handle(CabinetsUpdated e)
        {
            _Sync(e.SyncResult, null);
            _SetChildren(fRoot, e.SyncResult);
            var cabinet = fRoot.Children.FirstOrDefault(item => item.Name == e.DefaultCabinet);
            if (cabinet != null)
            {
                cabinet.IsSelected = true;
            }
        }

        private void _Handle(FolderUpdated e)
        {
            _Sync(e.SyncResult, e.SyncResult.ContainerId);
        }

        private void _Handle(VdmUpdated e)
        {
            _Sync(e.SyncResult, e.SyncResult.ContainerId);
        }

        private void _Handle(DocumentsUpdated e)
        {
            _Sync(e.SyncResult, null);
        }

        /// <summary>
        /// Runs a menu action on the selected item.
        /// </summary>
        public void Execute(string action)
        {
            var item = fSelected;
            if (item == null)
            {
                return;
            }
            // The refresh actions are handled here and are never published.
            if (action == "RefreshFolder" || action == "RefreshDocument" || action == "RefreshVdm")
            {
                item.Refresh();
                return;
            }
            fPubSub.Publish(new ExecuteAction
            {
                Trigger = Id,
                Action = action,
                Sids = new[] { item.Sid },
                Ids = new[] { item.Id },
                Current = new[] { item.IsCurrent },
                ParentId = item.Parent?.Id
            });
        }

        /// <summary>
        /// Zooming out stops at the cabinets: the hidden root is never selected.
        /// </summary>
        private void _Handle(ZoomOut e)
        {
            var parent = e.FromItem?.Parent;
            if (parent != null && parent.Parent != null)
            {
                parent.IsSelected = true;
            }
        }

        private void _Handle(ZoomIn e)
        {
            var child = e.IntoItem;
            child.Parent.IsExpanded = true;
            child.IsSelected = true;
        }

        private void _Handle(Sync e)
        {
            e.Item?.Refresh();
        }

        private void _Subscribe()
        {
            fPubSub
                .Subscribe<CabinetsUpdated>(_Handle)
                .Subscribe<FolderUpdated>(_Handle)
                .Subscribe<VdmUpdated>(_Handle)
                .Subscribe<DocumentsUpdated>(_Handle)
                .Subscribe<ZoomOut>(_Handle)
                .Subscribe<ZoomIn>(_Handle)
                .Subscribe<Sync>(_Handle);
        }

        /// <summary>
        /// Every loaded item the result holds a newer object for takes it; the containers whose
        /// Id is the result's container get the result's children.
        /// </summary>
        private void _Sync(CmsSyncResult result, CmsId containerId)
        {
            var containers = new List<ObjectItem>();
            _Walk(fRoot, item =>
            {
                var found = result.FindUpdated(item.Id);
                if (found != null)
                {
                    item.Sync(found);
                }
                if (containerId != null && item.Id == containerId)
                {
                    containers.Add(item);
                }
            });
            containers.ForEach(container => _SetChildren(container, result));
        }

        private void _SetChildren(ObjectItem container, CmsSyncResult result)
        {
            container.Children = result.UpdatedChildren.Select(obj => new ObjectItem(obj, container)).ToArray();
            container.StopWork();
            Memory.Collect();
        }

        private void _Walk(ObjectItem item, Action<ObjectItem> visit)
        {
            if (item.IsDummy)
            {
                return;
            }
            if (item.Parent != null)
            {
                visit(item);
            }
            item.Children?.ToArray().ForEach(child => _Walk(child, visit));
        }
    }
}
