/*
 * Applies a CmsSyncResult to an object tree in two phases. As a visitor it syncs each non-root
 * item for which the result holds an updated object. It also records each item whose Id equals the
 * result's ContainerId. Afterwards the caller runs SyncContainers, AddOrUpdateChildren or
 * AddOrUpdateChildrenIfLoaded on those recorded containers, so those calls find nothing to do
 * unless the visit has run first. New child items come from the sync function passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase
{
    internal sealed class ObjectTreeUpdater : IObjectItemVisitor
    {
        public ObjectTreeUpdater(CmsSyncResult result, Func<ICmsObject, IObjectItem, IObjectItem> sync)
        {
            fSync = sync;
            fSyncResult = result;
        }
        public bool? Visit(IObjectItem item)
        {
            if (item.Parent == null) return true;
            if (_ShouldSyncContainer(item)) fContainers.Add(item);
            _Sync(item);
            return true;
        }
        /// <summary>
        /// Works on the container passed in, whether or not the visit recorded it.
        /// </summary>
        public void SyncContainer(IObjectItem container)
        {
            _SyncContainer(container);
        }
        public void SyncContainers()
        {
            foreach (var container in fContainers)
            {
                _SyncContainer(container);
            }
        }
        public void AddOrUpdateChildren()
        {
            foreach (var container in fContainers)
            {
                _AddOrUpdateChildren(container);
            }
        }
        /// <summary>
        /// Loaded containers get the added objects now. The others are returned untouched so the
        /// caller can deal with them.
        /// </summary>
        public IEnumerable<IObjectItem> AddOrUpdateChildrenIfLoaded()
        {
            var unLoaded = new List<IObjectItem>();
            foreach (var container in fContainers)
            {
                if (container.IsLoaded)
                {
                    _AddOrUpdateChildren(container);
                    continue;
                }
                unLoaded.Add(container);
            }
            return unLoaded;
        }
        private bool _ShouldSyncContainer(IObjectItem item)
        {
            return item.Id == fSyncResult.ContainerId;
        }
        private void _Sync(IObjectItem item)
        {
            var newObj = fSyncResult.FindUpdated(item.Id);
            if (newObj != null) item.Sync(newObj);
        }
        private void _SyncContainer(IObjectItem container)
        {
            // Without a sync function nothing changes, and StopWork is not called either.
            if (fSync == null) return;
            var updatedChildren = fSyncResult.UpdatedChildren;
            if (container.IsLoaded)
            {
                // A loaded container keeps its existing child items; the child list is only
                // replaced when a child shows up or goes away.
                var newChildren = _UpdateChildren(container, updatedChildren);
                if (newChildren != null) container.SetChildren(newChildren);
            }
            else
            {
                // An unloaded container gets every updated child built fresh through fSync.
                container.SetChildren(
                    updatedChildren.Select(obj => _SyncChild(obj, container))
                );
            }
            container.StopWork();
            Memory.Collect();
        }
        private IEnumerable<IObjectItem> _UpdateChildren(IObjectItem container, IEnumerable<ICmsObject> updatedChildren)
        {
            bool changed = false;
            var newChildren = new List<IObjectItem>();
            foreach (var newObj in updatedChildren)
            {
                var found = container.FindChild(newObj.Id);
                if (found == null)
                {
                    found = _SyncChild(newObj, container);
                    changed = true;
                }
                newChildren.Add(found);
            }
            // Null means the children are the same as before, so the caller leaves them alone.
            if (changed == false && newChildren.Count == (container.Children?.Count() ?? 0)) return null;
            return newChildren;
        }
        private void _AddOrUpdateChildren(IObjectItem container)
        {
            // An unloaded but selected container is reloaded in full and expanded instead of
            // receiving only the added objects.
            if (!container.IsLoaded && container.IsSelected)
            {
                container.Refresh(forced: true);
                container.IsExpanded = true;
            }
            else
            {
                var addedChildren = fSyncResult.AddedObjects;
                container.AddOrUpdateChildren(addedChildren);
                container.StopWork();
                if (container.IsSelected) container.IsExpanded = true;
            }
            Memory.Collect();
        }
        private IObjectItem _SyncChild(ICmsObject newObj, IObjectItem container)
        {
            return fSync(newObj, container);
        }

        private readonly Func<ICmsObject, IObjectItem, IObjectItem> fSync;
        private readonly CmsSyncResult fSyncResult;
        private readonly List<IObjectItem> fContainers = new List<IObjectItem>();
    }
}
