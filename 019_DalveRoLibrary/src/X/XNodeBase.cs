/*
 * Shared core of every tree node. It holds an id, a data object and a Parent link, and its public
 * child operations forward to protected virtual Core methods. Those defaults behave as a childless
 * node, returning false, null or XNode.EmptyCollection, and container subclasses override them.
 * FindByIdPath matches this node against the path's first id, then each Core step picks the child
 * matching the next id. Update merges another node's id and data into this one and reports whether
 * either changed.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library.Log;
using DalveRo.Library.Model;

namespace DalveRo.Library.X
{
	public class XNodeBase
	{
		protected XNodeBase (IXId xid, IXData data)
		{
			Id = xid;
			Data = data;
			IsContainer = false;
		}

		public string Name { get { return Id.Name; } }

		public IXNode Parent { get; set; }

		public bool IsContainer { get; protected set; }

		public bool ChildrenInitialized { get; protected set; }

		public bool MatchByHeadId (IXId xid)
		{
			return Id.MatchByHeadId(xid);
		}

		public bool MatchByHeadId (IXNode node)
		{
			var target = node as XNodeBase;

			return target != null && Id.MatchByHeadId(target.Id);
		}

		public bool MatchByKey (IXId xid)
		{
			return Id.MatchByKey(xid);
		}

		public bool MatchByKey (string key)
		{
			return Id.MatchByKey(key);
		}

		public bool MatchByPath (string path)
		{
			return Id.MatchByPath(path);
		}

		public bool Update (IXNode newNode)
		{
			var nodeBase = newNode as XNodeBase;

			// Returns false and changes nothing when newNode is this same object or is not an
			// XNodeBase.
			return object.ReferenceEquals(this, nodeBase) == false && nodeBase != null && _Update(nodeBase);
		}

		public void Remove()
		{
			// A root has no Parent, so Remove does nothing for it.
			if (Parent != null) Parent.RemoveChild(this);
		}

		public bool RemoveChild (object node)
		{
			return _RemoveChildCore(node);
		}

		public void ForEachChild (Action<IXNode> action)
		{
			_ForEachChildCore(action);
		}

		public void AddRemoveUpdateChildren (INodeCollectionUpdateResult updateResult)
		{
			_AddRemoveUpdateChildrenCore(updateResult);
		}

		public IEnumerable<IXNode> RemoveChildren (IEnumerable<IXId> xIds)
		{
			return _RemoveChildrenCore(xIds);
		}

		public IEnumerable<IXNode> RemoveChildren()
		{
			return _RemoveChildrenCore();
		}

		public IEnumerable<IXNode> UpdateChildren (IEnumerable<IXNode> nodes)
		{
			return _UpdateChildrenCore(nodes);
		}

		public IEnumerable<IXNode> AddChildren (IEnumerable<IXNode> nodes)
		{
			return _AddChildrenCore(nodes);
		}

		public void Detach()
		{
			_DetachCore();
		}

		public IXIdPath CreateIdPath()
		{
			var result = new XIdPath();

			var node = this;

			// Ids are added starting from this node and moving up to the root. The walk also stops
			// at a parent that is not an XNodeBase.
			while (node != null) {
				result.Add(node.Id);
				node = node.Parent as XNodeBase;
			}
			return result;
		}

		public IXNodeData CreateNodeData()
		{
			return _CreateNodeDataCore();
		}

		public IXId FindAncestorIdByNodeType (int nodeType)
		{
			// Checks this node, then asks each parent in turn, and returns null when nothing up to
			// the root matches. In this base class _MatchByNodeTypeCore is always false.
			return _MatchByNodeTypeCore(nodeType) ? Id :
				Parent != null ? Parent.FindAncestorIdByNodeType(nodeType) : null;
		}

		public IXNode FindByHeadId (IXNode node)
		{
			// XNodeBase has no FindByHeadId taking an IXId, so the call goes through the IXNode
			// interface. The cast throws if a subclass does not implement IXNode.
			var target = (IXNode)this;
			var source = node as XNodeBase;

			return source == null ? null : target.FindByHeadId(source.Id);
		}

		public IXNode FindByIdPath (IXIdPath xIdPath)
		{
			var result = new ObjectWrapper<IXNode> {Value = null};
			// MoveNext consumes the first id, which must match this node; otherwise the result
			// stays null.
			if (xIdPath.MoveNext() && MatchByHeadId(xIdPath.CurrentId)) {
				result.Value = this as IXNode;
				FindChildNodeByIdPath (xIdPath, result);
			}
			return result.Value;
		}

		public void FindChildNodeByIdPath (IXIdPath xIdPath, ObjectWrapper<IXNode> result)
		{
			// The walk stops when the previous step found nothing or the path runs out, and the
			// last node found is the answer. For example, a path A, B, C started at root A finds
			// B, then C, and returns C.
			if (result.HasValue && xIdPath.MoveNext()) _FindChildNodeByIdPathCore(xIdPath, result);
		}

		public IXNode FindChildNodeByKey (IXId xid)
		{
			return _FindChildNodeByKeyCore(xid);
		}

		public void Dump (IXLogger logger)
		{
			_DumpCore(logger);
		}

		// Properties

		public IXId Id { get; private set; }

		public IXData Data { get; private set; }

		// Methods

		protected virtual bool _RemoveChildCore (object node)
		{
			return false;
		}

		protected virtual void _ForEachChildCore (Action<IXNode> action)
		{
		}

		protected virtual IEnumerable<IXNode> _RemoveChildrenCore (IEnumerable<IXId> xIds)
		{
			// These defaults serve a node without children: nothing is removed, updated or added,
			// and nothing is found.
			return XNode.EmptyCollection;
		}

		protected virtual IEnumerable<IXNode> _RemoveChildrenCore()
		{
			return XNode.EmptyCollection;
		}

		protected virtual IEnumerable<IXNode> _UpdateChildrenCore (IEnumerable<IXNode> nodes)
		{
			return XNode.EmptyCollection;
		}

		protected virtual IEnumerable<IXNode> _AddChildrenCore (IEnumerable<IXNode> nodes)
		{
			return XNode.EmptyCollection;
		}

		protected virtual void _DetachCore()
		{
			Parent = null;
		}

		protected virtual IXNodeData _CreateNodeDataCore()
		{
			return null;
		}

		protected virtual void _AddRemoveUpdateChildrenCore (INodeCollectionUpdateResult updateResult)
		{
		}

		protected virtual bool _MatchByNodeTypeCore (int nodeType)
		{
			return false;
		}

		protected virtual void _FindChildNodeByIdPathCore (IXIdPath xIdPath, ObjectWrapper<IXNode> result)
		{
			// A childless node cannot follow the remaining ids, so the lookup yields null.
			result.Value = null;
		}

		protected virtual IXNode _FindChildNodeByKeyCore (IXId xid)
		{
			return null;
		}

		protected virtual void _DumpCore (IXLogger logger)
		{
			if (Id != null) Id.Dump(logger);
		}

		protected T _FindSelfOrAncestorByType<T> ()
			where T : class
		{
			// Tries this node as T first, then follows Parent links upward, and returns null when
			// no node in the chain is a T.
			var result = _Cast<T>();

			if (result == null) {
				result = _FindAncestorByType<T>();
			}

			return result;
		}

		protected T _Cast<T> ()
			where T : class
		{
			return this as T;
		}

		protected T _FindAncestorByType<T> ()
			where T : class
		{
			for (var node = Parent; node != null; node = node.Parent) {
				var result = node as T;
				if (result != null) return result;
			}

			return null;
		}

		protected bool _Remove()
		{
			// Unlike Remove, this reports whether the parent actually removed the node. A root
			// gives false.
			return Parent != null && Parent.RemoveChild(this);
		}

		// Methods

		private bool _Update (XNodeBase node)
		{
			var idChanged = _UpdateId(node.Id);

			var dataChanged = _UpdateData(node.Data);

			// Both steps run before the results are combined, so data is merged even when the id
			// changed.
			return idChanged || dataChanged;
		}

		private bool _UpdateId (IXId xid)
		{
			var temp = Id;

			// The incoming id replaces the current one only when MatchByData fails. A change is
			// then reported by reference, so a data-equal id counts as unchanged.
			if (Id.MatchByData(xid) == false) Id = xid;

			return ReferenceEquals(Id, temp) == false;
		}

		private bool _UpdateData (IXData data)
		{
			// When Data is null it stays null and false is returned. Data that matches the
			// incoming object also counts as unchanged.
			if (Data == null || Data.Match(data)) return false;
			Data = data;
			return true;
		}
	}
}
