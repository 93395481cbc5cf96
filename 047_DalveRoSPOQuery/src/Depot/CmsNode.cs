/*
 * Builds an in-memory tree of SharePoint objects, each node keeping a snapshot of an object's id,
 * URL, type and container flag plus a link to its parent. The child list stays null until the
 * Children setter or CloneTree creates it. Until then, reads return the shared Empty list and
 * AddChild does nothing. Sync refreshes only the id, and CloneTree copies a whole subtree with new
 * parent links.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Query.Depot
{
    internal sealed class CmsNode
    {
        #region Members

        public static readonly List<CmsNode> Empty = new List<CmsNode>();

        /// <summary>
        /// Counts the nodes created, and each constructor takes the next value as its Sid, so
        /// clones get Sids distinct from their sources.
        /// </summary>
        private static int fSeed = 0;

        public static string Dump() => $"{nameof(CmsNode)}.Seed - {fSeed}";

        /// <summary>
        /// Set once at construction and left untouched by Sync, so SelfOrDescendantOf tests the URL
        /// the node was created with.
        /// </summary>
        private readonly string fServerRelativeUrl;

        private List<CmsNode> fChildren;

        public int Sid { get; }

        public CmsId Id { get; private set; }

        public CmsNode Parent { get; }

        public CmsType BaseType { get; }

        public bool IsContainer { get; }

        public IEnumerable<CmsNode> Children
        {
            get => fChildren ?? Empty;
            // Creates the list if needed before replacing its contents, so assigning any sequence,
            // even an empty one, lets AddChild start working.
            set
            {
                fChildren = fChildren ?? new List<CmsNode>();
                fChildren.ReplaceRange(value);
            }
        }

        #endregion

        #region Methods
        
        public CmsNode FindChild(CmsId cid) =>
            Children.FirstOrDefault(child => child.ExactMatch(cid));

        public CmsNode FindChildByName(string name) =>
            Children.FirstOrDefault(child => child.Id.Name.MatchPath(name));

        public void AddChild(ICmsObject obj)
        {
            // clients of this class has to call Refresh first to initialize the inner list
            if (fChildren == null) return;
            if (obj == null) return;
            fChildren.Add(new CmsNode(obj, this));
        }

        public void ReplaceChildren(IEnumerable<CmsNode> nodes)
        {
            // clients of this class has to call Refresh first to initialize the inner list
            fChildren.ReplaceRange(nodes);
        }

        public void Sync(ICmsObject obj)
        {
            if (obj == null) return;
            Id = obj.Id;
        }

        /// <summary>
        /// Clears the list but keeps it, so the node stays initialized and AddChild keeps accepting
        /// children.
        /// </summary>
        public void Invalidate() => fChildren?.Clear();

        public bool ExactMatch(CmsId cid) => this.Id.ExactEquals(cid);

        #endregion

        #region Construction    
        
        public CmsNode(ICmsObject obj, CmsNode parent = null)
        {
            fServerRelativeUrl = obj.ServerRelativeUrl;
            Id = obj.Id;
            Parent = parent;
            BaseType = obj.BaseType;
            IsContainer = obj.IsContainer;

            Sid = ++fSeed;
        }

        private CmsNode(CmsNode other, CmsNode parent)
        {
            fServerRelativeUrl = other.fServerRelativeUrl;
            Id = other.Id;
            Parent = parent;
            BaseType = other.BaseType;
            IsContainer = other.IsContainer;

            Sid = ++fSeed;
        }

        public CmsNode Clone(CmsNode parent = null)
        {
            return new CmsNode(this, parent);
        }

        /// <summary>
        /// Recurses depth-first and passes each new copy as its children's parent, with every copy
        /// getting a new Sid. A source whose child list was never created yields a copy that is
        /// also uninitialized.
        /// </summary>
        public CmsNode CloneTree(CmsNode parent = null)
        {
            var root = Clone(parent);

            if (fChildren != null)
            {
                root.fChildren = new List<CmsNode>();
                foreach (var child in fChildren)
                {
                    var replica = child.CloneTree(root);
                    root._AddChild(replica);
                }
            }

            return root;
        }

        /// <summary>
        /// True when the ids share a lineage or when this node's stored URL lies under the object's
        /// URL.
        /// </summary>
        public bool SelfOrDescendantOf(ICmsObject cmsObj)
        {
            return this.Id.LineageEquals(cmsObj.Id)
                || fServerRelativeUrl.HasUrlPrefix(cmsObj.ServerRelativeUrl);
        }

        public override string ToString() => Id?.ToString() ?? string.Empty;

        private void _AddChild(CmsNode node)
        {
            fChildren = fChildren ?? new List<CmsNode>();
            fChildren.Add(node);
        }

        #endregion
    }
}
