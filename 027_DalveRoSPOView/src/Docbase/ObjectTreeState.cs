/*
 * Remembers which branches of an object tree are expanded and which item is selected, then applies
 * both to a tree. CollectState records one root-first path of chronicle ids for each deepest
 * expanded branch. ApplyState first re-expands along those paths, then walks the tree to find and
 * select the stored id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase
{
	internal sealed class ObjectTreeState
	{
		public void CollectState(IObjectItem item, Stack<string> cids)
		{
			if (item.Children == null)
			{
				return;
			}

			cids.Push(item.ChronicleId);

			bool childExpanded = false;
			foreach (var child in item.Children)
			{
				if (child.IsExpanded)
				{
					childExpanded = true;
					CollectState(child, cids);
				}
			}

			// Only the deepest expanded level records a path. The stack reads top-first, so
			// Reverse yields root-first order: pushes A, B, C give the path A, B, C.
			if (!childExpanded)
			{
				fState.Collect(cids.ToArray().Reverse());
			}

			cids.Pop();
		}

		public string SelectedId { get => fState.SelectedId; set => fState.SelectedId = value; }

		public IObjectItem ApplyState(IObjectItem root, Action<IObjectItemVisitor> walk)
		{
			_ApplyPaths(root);
			return _ApplySelected(walk);
		}

		private void _ApplyPaths(IObjectItem root)
		{
			var paths = fState.Paths;
			if (paths != null)
			{
				Language.NoThrow(() =>
				{
					paths.ForEach(path => _ApplyPath(path, root));
				});
				// Each path is reset after the pass, including after an early stop inside NoThrow.
				paths.ForEach(path => path.Reset());
			}
		}

		private void _ApplyPath(TPath<string> path, IObjectItem root)
		{
			IObjectItem item = root;
			while (path.Next())
			{
				if (item.Children == null)
				{
					return;
				}

				// Each path step is matched against the current item's children. A miss or a leaf
				// ends the walk and leaves earlier expansions in place.
				string seek = path.Current;
				bool match = false;
				foreach (var child in item.Children)
				{
					if (child.ChronicleId.MatchGuid(seek))
					{
						match        = true;
						child.IsExpanded = true;
						item         = child;
						break;
					}
				}

				if (!match)
				{
					break;
				}
			}
		}

		private IObjectItem _ApplySelected(Action<IObjectItemVisitor> walk)
		{
			string cid = fState.SelectedId;
			if (! cid.HasValue())
			{
				return null;
			}

			// The predicate returns true only for an item that has an Id and a matching chronicle
			// id, and null for every other item.
			var visitor = new ObjectTreeSelector(item =>
			{
				return item.Id != null && item.ChronicleId.MatchGuid(cid) ? true : default(bool?);
			});

			walk(visitor);

			var found = visitor.Result;
			if (found != null)
			{
				found.IsSelected = true;
			}

			return found;
		}

		readonly TreeState<string> fState = new TreeState<string>();
	}
}
