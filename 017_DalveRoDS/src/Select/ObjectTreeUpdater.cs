/*
 * Applies one CMS sync result to the tree in two steps. Visit syncs every item found among the
 * updated objects and collects items whose Id equals the result's ContainerId. SyncContainer or
 * SyncContainers then rebuilds children.
 */
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using System.Collections.ObjectModel;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectTreeUpdater : IObjectItemVisitor
    {
        private CmsSyncResult fSyncResult;
        private Collection<ObjectItem> fContainers = new Collection<ObjectItem>();

        public ObjectTreeUpdater(CmsSyncResult result)
        {
            fSyncResult = result;
        }

        public bool? Visit(ObjectItem item)
        {
            if (item.Parent == null)
            {
                return true;
            }
            if (_ShouldSyncContainer(item))
            {
                fContainers.Add(item);
            }
            _Sync(item);
            // Always descends, so the whole tree is checked.
            return true;
        }

        public void SyncContainer(ObjectItem container)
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

        private bool _ShouldSyncContainer(ObjectItem item)
        {
            return item.Id == fSyncResult.ContainerId;
        }

        private void _Sync(ObjectItem item)
        {
            var found = fSyncResult.FindUpdated(item.Id);
            if (found != null)
            {
                item.Sync(found);
            }
        }

        /// <summary>
        /// Every container gets new ObjectItem children built from the same UpdatedChildren, with
        /// itself as parent. StopWork and Memory.Collect follow the replacement.
        /// </summary>
        private void _SyncContainer(ObjectItem container)
        {
            var updatedChildren = fSyncResult.UpdatedChildren;
            container.Children = updatedChildren.Select(obj => _SyncChild(obj, container));
            container.StopWork();
            Memory.Collect();
        }

        private ObjectItem _SyncChild(ICmsObject newObj, ObjectItem container)
        {
            return new ObjectItem(newObj, container);
        }
    }
}
