/*
 * Collects AND groups and joins them into one OR tree. CreateGroup builds each conjunct's group,
 * then pairs neighbours into OrGroups level by level until one root is left.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Query.Search
{
    internal sealed class Disjuncts
    {
        public void Add(Conjuncts conjuncts) =>
           fConjuncts.Add(conjuncts);

        public bool IsEmpty => fConjuncts.IsEmpty();

        public BinaryGroup CreateGroup()
        {
            var groups = fConjuncts
                .Select(c => c.CreateGroup())
                .Cast<BinaryGroup>()
                .ToList();

            // Create root group.
            while (true)
            {
                int count = groups.Count;
                if (count == 0)
                    return null;
                if (count == 1)
                    return groups.First();

                var rootGroups = new List<BinaryGroup>();
                for (int i = 0; i < count; i++)
                {
                    BinaryGroup left = groups[i];
                    // An odd group at the end is paired with a null right side; for example, five
                    // groups become three, then two, then one.
                    BinaryGroup right = (i + 1 < count) ? groups[++i] : null;

                    var group = new OrGroup(left, right);
                    rootGroups.Add(group);
                }

                if (rootGroups.Count == 1)
                    return rootGroups.First();

                groups = rootGroups;
            }
        }

        private IList<Conjuncts> fConjuncts = new List<Conjuncts>();
    }
}
