/*
 * Base class for tree nodes that own an ordered list of children. Attaching children sets each
 * child's Parent to this container. Every removal path calls Detach on the removed child, which
 * clears its Parent and recursively detaches its own children. Searches test this node first, then
 * descend depth-first in list order and return the first hit. Update replaces the whole child
 * list, whereas UpdateChildren only merges data into existing children whose head id matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Packet;

namespace DalveRo.Library.X
{
	public abstract class XContainer : XNodeBase, IXNode
	{
		public virtual void Update (IXNode node, IEnumerable<IXNode> nodes)
		{
			ChildrenInitialized = true;
			// Update(node) merges node's id and data into this container. Afterwards the old
			// children are detached and replaced by nodes.
			Update(node);
			_UpdateChildren(nodes);
		}

		public abstract IXViewData CreateViewDataForSelf();

		public virtual void Refresh (IXNodeActionPackage package)
		{
		}

		public XViewDataPacket CreateViewData()
		{
			return new XViewDataPacket {
				ViewData = CreateViewDataForSelf(),
				ViewDataCollection = _CreateViewDataForChildren()
			};
		}

		public virtual IXNode FindByHeadId (IXId xid)
		{
			if (Id.MatchByHeadId(xid)) return this;

			// Children are searched lazily in order, and FirstOrDefault stops at the first subtree
			// that returns a node.
			return fChildren
				.Select(e => e.FindByHeadId(xid))
				.FirstOrDefault(e => e != null);
		}

		public virtual IXNode FindBy (Predicate<IXNode> pred)
		{
			if (pred(this)) return this;

			return fChildren
				.Select(e => e.FindBy(pred))
				.FirstOrDefault(e => e != null);
		}

		protected XContainer (IXId xid, IXData data) : base(xid, data)
		{
			IsContainer = true;
		}

		protected IEnumerable<IXNode> _Children { get { return fChildren; } }

		protected bool _HasChildren { get { return fChildren.IsEmpty() == false; } }

		protected override bool _RemoveChildCore(object node)
		{
			// For an argument that is not an IXNode, target is null, Detach is skipped and
			// Remove(null) finds nothing to remove.
			var target = node as IXNode;
			if (target != null) target.Detach();
			return fChildren.Remove(target);
		}

		protected override void _ForEachChildCore(Action<IXNode> action)
		{
			fChildren.ForEach(action);
		}

		protected override IEnumerable<IXNode> _RemoveChildrenCore(IEnumerable<IXId> xIds)
		{
			// FindAll copies the matches into a new list, so removing them from fChildren
			// afterwards leaves the returned nodes intact. Those returned nodes are already
			// detached.
			var nodesToRemove = fChildren
				.FindAll(n => xIds.Any(n.MatchByHeadId));

			nodesToRemove
				.ForEach(node => node.Detach());

			fChildren
				.RemoveAll(n => nodesToRemove.Any(r => r == n));

			return nodesToRemove;
		}

		protected override IEnumerable<IXNode> _RemoveChildrenCore()
		{
			// The copy is taken before _ResetChildren clears the list, so the caller still
			// receives the removed, detached nodes.
			var removedChildren = fChildren.ToArray();

			_ResetChildren();

			return removedChildren;
		}

		protected override IEnumerable<IXNode> _UpdateChildrenCore(IEnumerable<IXNode> nodes)
		{
			ChildrenInitialized = true;

			var result = new List<IXNode>();
			// The source is materialized once because it is scanned for every existing child. A
			// null nodes argument throws here.
			var sourceNodes = nodes as IXNode[] ?? nodes.ToArray();

			foreach (var child in fChildren) {
				var target = child;
				var matches = sourceNodes.Where(target.MatchByHeadId);

				// Source nodes that match no child are ignored, so nothing is added. A child
				// matched by two source nodes is updated once per match, and it lands in result
				// each time an update reports a change.
				foreach (var item in matches) {
					if (child.Update(item))
						result.Add(child);
				}
			}
			return result;
		}

		protected override IEnumerable<IXNode> _AddChildrenCore(IEnumerable<IXNode> nodes)
		{
			ChildrenInitialized = true;

			var result = nodes as IXNode[] ?? nodes.ToArray();
			
			_AttachChildren(result);

			return result;
		}

		protected override void _DetachCore()
		{
			base._DetachCore();
			// Children stay in the list after this, but with their Parent cleared.
			fChildren.ForEach(child => child.Detach());
		}

		protected override void _FindChildNodeByIdPathCore (IXIdPath xIdPath, ObjectWrapper<IXNode> result)
		{
			// Moves one path step down to the child matching the current id. With no match, Value
			// becomes null and the walk continues only if result.HasValue.
			result.Value = fChildren.Find(node => node.MatchByHeadId(xIdPath.CurrentId));
			if (result.HasValue) result.Value.FindChildNodeByIdPath(xIdPath, result);
		}

		protected override IXNode _FindChildNodeByKeyCore (IXId xid)
		{
			return fChildren.FirstOrDefault(n => n.MatchByKey(xid));
		}

		protected override void _AddRemoveUpdateChildrenCore (INodeCollectionUpdateResult updateResult)
		{
			// Applied in this order: removals, then updates, then additions.
			updateResult.SyncRemovedChildren(this);
			updateResult.SyncUpdatedChildren(this);
			updateResult.SyncAddedChildren(this);
		}

		protected override void _DumpCore(IXLogger logger)
		{
			base._DumpCore(logger);

			fChildren.ForEach(viewModel => viewModel.Dump(logger));
		}

		// Members

		private readonly List<IXNode> fChildren = new List<IXNode>();

		// Methods

		private IEnumerable<IXViewData> _CreateViewDataForChildren()
		{
			// This is lazy, so each enumeration of the packet's collection builds the children's
			// view data again.
			return fChildren.Select(xnode => xnode.CreateViewDataForSelf());
		}

		private void _UpdateChildren(IEnumerable<IXNode> nodes)
		{
			_ResetChildren();
			_AttachChildren(nodes);
		}

		private void _ResetChildren()
		{
			fChildren.ForEach(child => child.Detach());
			fChildren.Clear();
		}

		private void _AttachChildren(IEnumerable<IXNode> nodes)
		{
			fChildren.AddRange(nodes);
			_InitializeChildrenParent();
		}

		private void _InitializeChildrenParent()
		{
			// Sets Parent on every child in the list, not only on the nodes just added.
			fChildren.ForEach(node => node.Parent = this);
		}
	}
}
