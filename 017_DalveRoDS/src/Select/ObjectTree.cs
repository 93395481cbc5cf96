/*
 * Keeps a tree of CMS items in step with bus events and drives its context menu. Every tree-wide
 * operation runs _Walk with a visitor. An ObjectTreeUpdater applies sync results, an
 * ObjectTreeSelector finds selected or saved items, and an ObjectTreeInvalidator marks changed VDM
 * roots. Items send their requests through an ObjectTreeProxy that tags them with Id.
 * ActionsFetched replies are accepted only when their Trigger matches that Id. Expanded paths and
 * the selection can be read out through State and set back before a CabinetsUpdated, which
 * restores them once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.Kit.Extensions;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Select.Events;
using DalveRo.DS.Select.Commands;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectTree : BindableBase, IPurgeable, IContextAware
    {
        private IServices fServices;
        /// <summary>
        /// Top of the tree, built in _Initialize. Its children are the cabinets, and visitors
        /// recognise it by its missing Parent.
        /// </summary>
        private ObjectItem fRoot;
        private ObjectTreeMenu fMenu;
        /// <summary>
        /// Saved state waiting to be applied. It is set through State only while null and cleared
        /// once the next CabinetsUpdated uses it.
        /// </summary>
        private ObjectTreeState fState;

        public ObjectTree(IServices services, ObjectMenu factory, ObjectTreeMenu menu)
        {
            fServices = services;
            fMenu = menu;
            // The menu gets _Handle(string) as its command callback, so every menu click comes
            // back through the action handler below.
            fMenu.Initialize(factory, _Handle);
            _Initialize();
            // The root must exist before subscribing, because every handler walks fRoot.
            _Subscribe();
        }

        public void Purge()
        {
            // Each half is guarded, so a second Purge does nothing.
            if (fServices != null)
            {
                _PubSub.Purge();
                fServices = null;
            }
            if (fRoot != null)
            {
                fRoot.Purge();
                fRoot = null;
            }
        }

        public string Id { get; set; }

        /// <summary>
        /// Empty when nothing is selected or no selected item has a folder ancestor; see
        /// _SelectedFolder.
        /// </summary>
        public string SelectedFolderPath
        {
            get
            {
                var folder = _SelectedFolder;
                return folder != null ? folder.Path.ToString() : string.Empty;
            }
        }

        public ObjectTreeState State
        {
            get
            {
                var state = new ObjectTreeState();
                // Only top-level items that are expanded start a path, and each one gets its own
                // stack of chronicle ids.
                foreach (var item in fRoot.Children)
                {
                    if (item.IsExpanded)
                    {
                        var cids = new Stack<string>();
                        _CollectState(item, cids, state);
                    }
                }
                // Only the first selected item in walk order is saved.
                var selected = _SelectedItems?.FirstOrDefault();
                if (selected != null)
                {
                    state.SelectedChronicleId = selected.Id.ChronicleId;
                }
                return state;
            }
            set
            {
                // A value is taken only while none is pending. Once _Handle(CabinetsUpdated)
                // applies and clears it, a new one can be set.
                if (fState == null)
                {
                    fState = value;
                }
            }
        }

        public IImages Images
        {
            get { return fServices.Images; }
        }

        public IPublisher Publisher
        {
            get { return fServices.PubSub; }
        }

        /// <summary>
        /// Contexts other than an ObjectItem are ignored.
        /// </summary>
        public void PreviewContext(object context)
        {
            (context as ObjectItem)?.RefreshMenu();
        }

        public object Menu
        {
            get { return fMenu; }
        }

        public System.ComponentModel.ICollectionView ContainersView
        {
            get { return fRoot.ContainersView; }
        }

        public System.ComponentModel.ICollectionView FoldersView
        {
            get { return fRoot.FoldersView; }
        }

        private IPubSub _PubSub
        {
            get { return fServices.PubSub; }
        }

        private void _Handle(CabinetsUpdated e)
        {
            // The walk first syncs any existing item found among the updated objects, then the
            // root's children are rebuilt from the result.
            var updater = new ObjectTreeUpdater(e.SyncResult);
            _Walk(fRoot, updater);
            updater.SyncContainer(fRoot);
            // Saved state takes precedence over the default cabinet and is used once. If no saved
            // selection is found, _ApplyState still falls back to the default cabinet.
            if (fState != null)
            {
                _ApplyState(e.DefaultCabinet);
                fState = null;
            }
            else
            {
                _Select(e.DefaultCabinet);
            }
        }

        private void _Handle(FolderUpdated e)
        {
            _UpdateContainer(e.SyncResult);
        }

        private void _Handle(VdmUpdated e)
        {
            _UpdateContainer(e.SyncResult);
        }

        private void _Handle(DocumentsUpdated e)
        {
            // Documents never get their children replaced: the walk only syncs items found in the
            // result, and SyncContainers is not called.
            var updater = new ObjectTreeUpdater(e.SyncResult);
            _Walk(fRoot, updater);
        }

        private void _Handle(ActionsFetched e)
        {
            // Replies to other trees' FetchActions requests arrive on the same bus, and the
            // Trigger that ObjectTreeProxy sets to this Id filters them out.
            if (Id == e.Trigger)
            {
                fMenu.Update(e.BaseType, e.Actions, e.IsBusy);
            }
        }

        private void _Handle(VdmInvalidated e)
        {
            _Invalidate(e.UpdatedRoots);
        }

        private void _Handle(string action)
        {
            // Read once, so the three arrays below come from the same walk and stay index-aligned,
            // with one entry per selected item.
            var selectedItems = _SelectedItems;
            // Refresh actions stay local: each selected item refreshes itself and nothing is
            // published.
            if (action == "RefreshFolder" || action == "RefreshDocument" || action == "RefreshVdm")
            {
                selectedItems.ForEach(item => item.Refresh());
                return;
            }
            Publisher.Publish(new ExecuteAction()
            {
                Trigger = Id,
                Action = action,
                Sids = selectedItems.Select(o => o.Sid).ToArray(),
                Ids = selectedItems.Select(o => o.Id).ToArray(),
                Current = selectedItems.Select(o => o.IsCurrent).ToArray()
            });
        }

        private void _Handle(ZoomOut e)
        {
            var parentItem = e.FromItem.Parent;
            // parentItem.Parent is null only when parentItem is the root, so zooming out from a
            // cabinet leaves the selection unchanged.
            if (parentItem != null && parentItem.Parent != null)
            {
                parentItem.IsSelected = true;
            }
        }

        private void _Handle(ZoomIn e)
        {
            var childItem = e.IntoItem;
            // The target's parent is expanded before the target is selected, so IntoItem must have
            // a Parent.
            childItem.Parent.IsExpanded = true;
            childItem.IsSelected = true;
        }

        private void _Handle(Sync e)
        {
            e.Item.Refresh();
        }

        private IEnumerable<ObjectItem> _SelectedItems
        {
            get
            {
                // The predicate returns true or null but never false, so the walk enters every
                // item and collects all selected ones in pre-order.
                var selector = new ObjectTreeSelector(item =>
                {
                    if (item.IsSelected)
                    {
                        return true;
                    }
                    return null;
                });
                _Walk(fRoot, selector);
                return selector.Results;
            }
        }

        private ObjectItem _SelectedFolder
        {
            get
            {
                // Climbs from the first selected item until it finds one that is a container and
                // not a document. It returns null if no such item exists on the way up.
                var item = _SelectedItems.FirstOrDefault();
                while (item != null)
                {
                    if (item.IsContainer && !item.IsDocument)
                    {
                        break;
                    }
                    item = item.Parent;
                }
                return item;
            }
        }

        private void _Initialize()
        {
            // The proxy gives every item a way back to this tree's Images, Publisher and Id.
            fRoot = new ObjectItem(new ObjectTreeProxy(this));
        }

        private void _Subscribe()
        {
            _PubSub
                .Subscribe<CabinetsUpdated>(_Handle)
                .Subscribe<FolderUpdated>(_Handle)
                .Subscribe<VdmUpdated>(_Handle)
                .Subscribe<DocumentsUpdated>(_Handle)
                .Subscribe<VdmInvalidated>(_Handle)
                .Subscribe<ActionsFetched>(_Handle);

            _PubSub
                .Subscribe<ZoomOut>(_Handle)
                .Subscribe<ZoomIn>(_Handle)
                .Subscribe<Sync>(_Handle);
        }

        /// <summary>
        /// Dummy items are skipped together with their subtrees. A visitor returning false prunes
        /// the item's children, true or null both descend, and null Children ends the branch.
        /// </summary>
        private void _Walk(ObjectItem item, IObjectItemVisitor visitor)
        {
            if (item.IsDummy)
            {
                return;
            }
            var walkChildren = visitor.Visit(item);
            if (walkChildren == false)
            {
                return;
            }
            if (item.Children == null)
            {
                return;
            }
            foreach (var child in item.Children)
            {
                _Walk(child, visitor);
            }
        }

        /// <summary>
        /// The walk collects every item whose Id matches the result's ContainerId and syncs updated
        /// items. Each collected container then gets its children rebuilt.
        /// </summary>
        private void _UpdateContainer(CmsSyncResult result)
        {
            var updater = new ObjectTreeUpdater(result);
            _Walk(fRoot, updater);
            updater.SyncContainers();
        }

        private void _Select(string defaultCabinet)
        {
            // Nothing is selected if no cabinet matches defaultCabinet, because FirstOrDefault
            // returns null.
            var cabinet = fRoot.Children.FirstOrDefault(item => item.Name == defaultCabinet);
            if (cabinet != null)
            {
                cabinet.IsSelected = true;
            }
        }

        private void _Invalidate(IEnumerable<ICmsObject> vdmRoots)
        {
            var invalidator = new ObjectTreeInvalidator(vdmRoots);
            _Walk(fRoot, invalidator);
            // Only the first invalidated item that is currently selected is refreshed here.
            var selected = invalidator.InvalidatedItems.FirstOrDefault(item => item.IsSelected);
            selected?.Refresh();
        }

        /// <summary>
        /// Records only the deepest expanded items. Each chronicle id is pushed on entry and popped
        /// on exit, and a path is stored when an item has no expanded child. Example: cabinet A is
        /// expanded and folder B under it is expanded with no expanded children. The stack ToArray
        /// yields [B, A], and Reverse stores the path as [A, B], root first. Items whose Children
        /// is null are not recorded.
        /// </summary>
        private void _CollectState(ObjectItem item, Stack<string> cids, ObjectTreeState state)
        {
            if (item.Children == null)
            {
                return;
            }
            cids.Push(item.Id.ChronicleId);
            var expanded = false;
            foreach (var child in item.Children)
            {
                if (child.IsExpanded)
                {
                    expanded = true;
                    _CollectState(child, cids, state);
                }
            }
            if (expanded == false)
            {
                state.Collect(cids.ToArray().Reverse());
            }
            cids.Pop();
        }

        private void _ApplyState(string defaultCabinet)
        {
            // Each path is applied inside Language.NoThrow and then reset, because _ApplyPath
            // advances it with Next.
            var paths = fState.Paths;
            if (paths != null)
            {
                Language.NoThrow(() => paths.ForEach(_ApplyPath));
                paths.ForEach(path => path.Reset());
            }
            // With no saved selection, or none found in the tree, the default cabinet is selected
            // instead.
            if (!_ApplySelected())
            {
                _Select(defaultCabinet);
            }
        }

        /// <summary>
        /// Follows a saved path of chronicle ids from the root and expands each match. It stops at
        /// the first id with no matching child, or where the current item's Children is null. For
        /// path [A, B, C] where B's children are null, A and B are expanded and C is never reached.
        /// </summary>
        private void _ApplyPath(CmsPath path)
        {
            var item = fRoot;
            while (path.Next())
            {
                if (item.Children == null)
                {
                    break;
                }
                var cid = path.Current;
                var found = false;
                foreach (var child in item.Children)
                {
                    if (child.Id.ChronicleId == cid)
                    {
                        found = true;
                        child.IsExpanded = true;
                        item = child;
                        break;
                    }
                }
                if (found == false)
                {
                    break;
                }
            }
        }

        private bool _ApplySelected()
        {
            var cid = fState.SelectedChronicleId;
            // Without a saved chronicle id, the caller selects the default cabinet.
            if (cid.HasValue() == false)
            {
                return false;
            }
            // The predicate returns true or null, so the whole tree is searched, and the first
            // match in pre-order is selected.
            var selector = new ObjectTreeSelector(item =>
            {
                if (item.Id != null && item.Id.ChronicleId == cid)
                {
                    return true;
                }
                return null;
            });
            _Walk(fRoot, selector);
            var selected = selector.Results.FirstOrDefault();
            if (selected != null)
            {
                selected.IsSelected = true;
                return true;
            }
            return false;
        }
    }
}
