/*
 * Holds a tree of CmsNode objects rooted at one CMS object, and lets callers search, sync, extend,
 * prune, invalidate and dump it. Searches and updates go through two recursive helpers. _Walk
 * hands each node in pre-order to an ICmsNodeVisitor, which can stop descent below a node. _Find
 * returns the first node whose id matches by lineage. Each sync operation builds a fresh
 * ObjectTreeUpdater from a CmsSyncResult, walks the tree with it, and only then applies any
 * container changes. After Purge the root is gone and Id returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using static System.String;

namespace DalveRo.SPO.Query.Depot
{
    /// <summary>
    /// The tree datastructure of CmsObject
    /// </summary>
    sealed class ObjectTree : IPurgeable
    {
        private CmsNode fRoot;

        public ObjectTree(ICmsObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            fRoot = new CmsNode(obj, null);
        }

        public void Purge() 
            => fRoot = null;

        public CmsId Id 
            => fRoot?.Id;

        public bool SelfOrDescendantOf(ICmsObject cmsObj)
            => fRoot.SelfOrDescendantOf(cmsObj);

        /// <summary>
        /// A null root is ignored, so the existing root stays in place.
        /// </summary>
        public void SetupRoot(CmsNode root)
        {
            if (root != null)
                fRoot = root;
        }

        public void SyncContainer(CmsSyncResult result)
        {
            var updater = new ObjectTreeUpdater(result);
            // The walk syncs every node and records the target containers. Their children are
            // rebuilt only after the walk ends, so the walk covers the tree as it stood before the
            // change.
            _Walk(fRoot, updater);

            updater.SyncContainers();
        }

        public void AddOrUpdateChildren(CmsSyncResult result)
        {
            var updater = new ObjectTreeUpdater(result);
            _Walk(fRoot, updater);

            updater.AddOrUpdateChildren();
        }

        public void SyncObjects(CmsSyncResult result)
        {
            var updater = new ObjectTreeUpdater(result);
            // No post-walk step here, so only per-node sync happens and container child lists are
            // left as they are.
            _Walk(fRoot, updater);
        }

        public void AddObject(CmsSyncResult result)
        {
            CmsNode parentNode = null;
            // The parent is located by a lineage match on ContainerId. If no node matches, the
            // added object is not placed anywhere.
            _Find(fRoot, result.ContainerId, ref parentNode);

            var obj = result.AddedObject;
            parentNode?.AddChild(obj);
        }

        public CmsNode Find(CmsId cid)
        {
            CmsNode result = null;
            _Find(fRoot, cid, ref result);
            return result;
        }

        public bool HasId(CmsId cid) 
            => Find(cid) != null;

        public IEnumerable<CmsId> FindChildren(CmsId cid)
        {
            CmsNode result = null;
            _Find(fRoot, cid, ref result);

            var children = result?.Children;
            // Returns null rather than an empty sequence when the id is not in the tree.
            return children?.Select(nd => nd.Id).ToArray();
        }

        public void Remove(IEnumerable<CmsId> cids, CmsId parentId)
        {
            var remover = new ObjectTreeDeleter(cids, parentId);
            _Walk(fRoot, remover);
        }

        public void Invalidate(IEnumerable<string> chronicleIds)
        {
            var invalidator = new ObjectTreeSelector(
                node =>
                    {
                        // A match is invalidated and false skips its subtree. Null lets the walk
                        // continue into the children of nodes that do not match.
                        if (chronicleIds.Contains(node.Id.ChronicleId))
                        {
                            node.Invalidate();
                            return false;
                        }

                        return null;
                    });

            _Walk(fRoot, invalidator);
        }

#region Walk & Find

        #region Recursive Methods
        /// <summary>
        /// Only an explicit false from the visitor prunes; both true and null descend into the
        /// children.
        /// </summary>
        private void _Walk(CmsNode node, ICmsNodeVisitor visitor)
        {
            bool? ok = visitor.Visit(node);
            if (ok == false)
                return;

            foreach (var child in node.Children)
                _Walk(child, visitor);
        }

        private void _Find(CmsNode node, CmsId cid, ref CmsNode result)
        {
            // Once a match is set, every remaining branch returns at once, so the first match in
            // pre-order wins.
            if (result != null)
                return;

            if (node.Id.LineageEquals(cid))
            {
                result = node;
                return;
            }

            foreach (var child in node.Children)
                _Find(child, cid, ref result);
        }
        #endregion Recursive Methods

#endregion Walk & Find

        public IEnumerable<string> Dump()
        {
            var output = new List<string>();
            _Dump(fRoot, output);

            return output;
        }

        private void _Dump(CmsNode node, ICollection<string> output, int depth = 0)
        {
            // Each line is three spaces per level, then the depth, a bar and the node's string
            // form. For example, a grandchild starts with six spaces and "2|".
            var str = Concat(
                            new string(' ', depth * 3),
                            depth.ToString(),
                            "|",
                            node);

            output.Add(str);

            foreach (var child in node.Children)
                _Dump(child, output, depth + 1);
        }

    }
}
