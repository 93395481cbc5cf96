/*
 * Pairs a sync result with steps that apply removals, updates and additions to a parent's
 * children, or removals and updates to a root's descendants.
 */
using DalveRo.Library.X;

namespace DalveRo.Library.Model
{
    public interface INodeCollectionUpdateResult
    {
        INodeCollectionSyncResult SyncResult { get; }
        void SyncRemovedChildren(IXNode parent);
        void SyncUpdatedChildren(IXNode parent);
        void SyncAddedChildren(IXNode parent);
        void SyncRemovedDescendents(IXNode root);
        void SyncUpdatedDescendents(IXNode root);
    }
}
