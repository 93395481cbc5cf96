/*
 * Provides three visitors for ObjectTree walks. ObjectTreeDeleter removes listed children from
 * matching containers. ObjectTreeSelector applies a caller's predicate and collects the nodes it
 * accepts. ObjectTreeUpdater applies a CmsSyncResult to each visited node and keeps the target
 * containers so their children can be rebuilt after the walk. All three return bool? from Visit,
 * where false stops descent. The deleter and updater always return true and so reach every node.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Query.Depot
{
    sealed class ObjectTreeDeleter : ICmsNodeVisitor
    {
        private readonly Processor fProcessor;

        public ObjectTreeDeleter(IEnumerable<CmsId> deletes, CmsId parentId)
            => fProcessor = new Processor(deletes, parentId);

        /// <summary>
        /// The returned true keeps the walk going through the whole tree, so every container that
        /// passes the filter is processed.
        /// </summary>
        public bool? Visit(CmsNode node)
        {
            var children = fProcessor.FilterChildren(node);
            if (children != null)
                node.ReplaceChildren(children);

            return true;
        }



    #region Processor
        class Processor
        {
            private readonly IEnumerable<CmsId> fDeletes;
            private readonly CmsId fParentId;

            public Processor(IEnumerable<CmsId> deletes, CmsId parentId)
            {
                fDeletes = deletes;
                fParentId = parentId;
            }

            public IEnumerable<CmsNode> FilterChildren(CmsNode parent)
            {
                // Parent must be matched
                // Parent must be a container
                if (fParentId != null && fParentId != parent.Id
                    || !parent.IsContainer)
                    return null;

                // Example: children A, B and C with deletes {B} give [A, C]. If nothing matches,
                // null is returned and the caller leaves the child list untouched.
                bool deleted = false;
                var children = new List<CmsNode>();
                foreach (var node in parent.Children)
                {
                    // Matching uses lineage equality, not plain id equality.
                    bool expel = fDeletes
                                   .Any(cid => cid.LineageEquals(node.Id));
                    if (expel)
                        deleted = true;
                    else
                        children.Add(node);
                }

                return deleted
                            ? children
                            : null;
            }
        }
    #endregion Processor

    }

#region IntrospectiveVisitor
    sealed class ObjectTreeSelector : ICmsNodeVisitor
    {
        private readonly List<CmsNode> fResults = new List<CmsNode>();
        private readonly System.Func<CmsNode, bool?> fSelect;

        public ObjectTreeSelector(System.Func<CmsNode, bool?> select)
            => fSelect = select;

        public bool? Visit(CmsNode node)
        {
            // Nodes without an id are pruned together with their subtree and never reach the
            // predicate.
            if (node.Id == null)
                return false;

            bool? ok = fSelect(node);
            // Only true collects the node. The predicate's false or null is passed back unchanged
            // to steer the walk.
            if (ok == true)
                fResults.Add(node);

            return ok;
        }

        public IEnumerable<CmsNode> Results => fResults;

        /// <summary>
        /// The first accepted node in pre-order, or null if none was accepted.
        /// </summary>
        public CmsNode Result => fResults.FirstOrDefault();
    }
#endregion IntrospectiveVisitor

#region Visitor
    sealed class ObjectTreeUpdater : ICmsNodeVisitor
    {
        private readonly CmsSyncResult fSyncResult;
        private readonly List<CmsNode> fContainers = new List<CmsNode>();

        public ObjectTreeUpdater(CmsSyncResult result)
            => fSyncResult = result;

        public bool? Visit(CmsNode node)
        {
            // Containers are only recorded here. Their children are rebuilt later by
            // SyncContainers or AddOrUpdateChildren.
            if (_IsTargetContainer(node))
                fContainers.Add(node);

            _Sync(node);

            return true;
        }

    #region Container Processing
        public void SyncContainers() 
            => fContainers.ForEach(_SyncContainer);

        public void AddOrUpdateChildren() 
            => fContainers.ForEach(_AddOrUpdateChildren);
    #endregion Container Processing

    #region Impl
        private void _Sync(CmsNode node)
        {
            // Every visited node is passed whatever FindUpdated returns for its id, including
            // nodes the result does not mention.
            var newObj = fSyncResult.FindUpdated(node.Id);
            node.Sync(newObj);
        }

        private bool _IsTargetContainer(CmsNode node) 
            => node.Id == fSyncResult.ContainerId;

        /// <summary>
        /// An empty update invalidates the container instead of leaving it with no children.
        /// </summary>
        private void _SyncContainer(CmsNode container)
        {
            var children = _SyncChildren(container);
            if (children.IsEmpty())
                container.Invalidate();
            else
                container.Children = children;
        }

        private void _AddOrUpdateChildren(CmsNode container)
        {
            foreach (var newObj in fSyncResult.AddedObjects)
            {
                // Matching is by name, so an added object with an existing name refreshes that
                // child instead of adding a second one.
                var node = container.FindChildByName(newObj.Name);
                if (node != null)
                    node.Sync(newObj);
                else
                    container.AddChild(newObj);
            }
        }

        /// <summary>
        /// Example: if UpdatedChildren holds X, already a child, and Y, which is not, the result is
        /// the existing X node plus a new Y node under this container. Old children absent from the
        /// list are dropped.
        /// </summary>
        private IEnumerable<CmsNode> _SyncChildren(CmsNode container) => fSyncResult
                                                                         .UpdatedChildren
                                                                         .Select(obj =>
                                                                                 _SyncChild(obj, container))
                                                                         .ToArray();

        private CmsNode _SyncChild(ICmsObject newObj, CmsNode container) 
            => container.FindChild(newObj.Id) 
               ?? new CmsNode(newObj, container);
    #endregion Impl
    }
#endregion Visitor
}
