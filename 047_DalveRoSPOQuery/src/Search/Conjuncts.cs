/*
 * Collects conditions and folds them into a balanced tree of AndGroup nodes by pairing neighbours,
 * one level at a time, until a single root is left. For example, five conditions give three groups
 * (the last paired with null), then two, then one.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.Query.Search
{
	internal sealed class Conjuncts
	{
		private IList<ICondition> fConditions = new List<ICondition>();

		public void Add
				(ICondition condition)
		{
			fConditions.Add(condition);
		}

		public BinaryGroup CreateGroup()
		{
			// With no conditions there is nothing to group, so null is returned.
			var groups = fConditions.Select(c =>
					new AndGroup(c)).Cast<BinaryGroup>().ToList();

			while (true)
			{
				var count = groups.Count;

				if (count == 0) return null;

				// A single condition is returned as its own leaf, not wrapped in a group.
				if (count == 1) return groups.First();

				var subGroups = new List<BinaryGroup>();

				for (var i = 0; i < count; i++)
				{
					var group1 = groups[i];
					// An odd last element gets a null partner, which makes a one-child group; ++i
					// skips the element that was just paired.
					var group2 = i + 1 < count ? groups[++i] : null;
					var group  = new AndGroup(group1, group2);
					subGroups.Add(group);
				}

				if (subGroups.Count == 1) return subGroups.First();

				groups = subGroups;
			}
		}
	}
}
