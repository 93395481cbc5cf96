/*
 * Applies an update result to a node tree and records what actually changed. Removed entries are
 * ids, while updated and added entries are nodes. Each Sync method applies one kind, either to a
 * parent's direct children or to matching descendants under a root, and stores the affected nodes
 * in a field. SyncResult copies those fields into a new NodeCollectionSyncResult, so read it after
 * the Sync calls whose changes it should report.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;

namespace DalveRo.Library.X {
    public sealed class NodeCollectionUpdateResult : CollectionUpdateResult<IXId, IXNode>, INodeCollectionUpdateResult {
        public INodeCollectionSyncResult SyncResult {
            get {
                // A new object is built on each read, reflecting whatever the fields hold at that
                // moment.
                NodeCollectionSyncResult result = new NodeCollectionSyncResult();
                result.RemovedCollection.AddRange(fRemovedNodesSyncResult);
                result.UpdatedCollection.AddRange(fUpdatedNodesSyncResult);
                result.AddedCollection.AddRange(fAddedNodesSyncResult);
                return result;
            }
        }

        public void SyncRemovedChildren(IXNode parent) {
            fRemovedNodesSyncResult = parent.RemoveChildren(this.RemovedCollection);
        }

        public void SyncUpdatedChildren(IXNode parent) {
            fUpdatedNodesSyncResult = parent.UpdateChildren(this.UpdatedCollection);
        }

        public void SyncAddedChildren(IXNode parent) {
            fAddedNodesSyncResult = parent.AddChildren(this.AddedCollection);
        }

        public void SyncRemovedDescendents(IXNode root) {
            // ToArray runs the deferred query now, so nodes are removed here once rather than each
            // time SyncResult enumerates the field.
            fRemovedNodesSyncResult = _SyncRemovedDescendents(root).ToArray();
        }

        public void SyncUpdatedDescendents(IXNode root) {
            fUpdatedNodesSyncResult = _SyncUpdatedDescendents(root).ToArray();
        }

        /// <summary>
        /// These start empty so SyncResult works when a kind was never synced; a children call and
        /// a descendants call for the same kind overwrite the same field.
        /// </summary>
        private IEnumerable<IXNode> fRemovedNodesSyncResult = XNode.EmptyCollection;
        private IEnumerable<IXNode> fUpdatedNodesSyncResult = XNode.EmptyCollection;
        private IEnumerable<IXNode> fAddedNodesSyncResult = XNode.EmptyCollection;

        private IEnumerable<IXNode> _SyncRemovedDescendents(IXNode root) {
            return (from removedNodeId in this.RemovedCollection
                    select _SyncRemovedDescendent(root, removedNodeId) into removedNode
                    where removedNode != null
                    select removedNode);
        }

        private static IXNode _SyncRemovedDescendent(IXNode root, IXId removedNodeId) {
            IXNode removedNode = root.FindByHeadId(removedNodeId);
            if (removedNode != null) removedNode.Remove();
            return removedNode;
        }

        private IEnumerable<IXNode> _SyncUpdatedDescendents(IXNode root) {
            return (from updatedNode in this.UpdatedCollection
                    select _SyncUpdatedDescendent(root, updatedNode) into targetNode
                    where targetNode != null
                    select targetNode);
        }

        private static IXNode _SyncUpdatedDescendent(IXNode root, IXNode updatedNode) {
            IXNode targetNode = root.FindByHeadId(updatedNode);
            // Only nodes that are found and whose Update returns true count as updated; a null
            // here is dropped by the caller's filter.
            return (targetNode != null) && targetNode.Update(updatedNode) ? targetNode : null;
        }
    }
}
