/*
 * Orders items so each one comes after everything it depends on, either as a flat list (Sort) or
 * as groups by dependency depth (Group). Both run a recursive depth-first visit for each source
 * item, sharing a visited dictionary that marks in-progress items so cycles can be detected. The
 * key-based overloads first turn dependency keys into items through a dictionary built over the
 * source. Sort throws on a cycle by default, while Group ignores cycles by default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OfficeDevPnP.Core.Extensions
{
    /// <summary>
    /// Depth-first search topological sorting.
    /// </summary>
    public static class TopologicalSort
    {
        private static Func<T, IEnumerable<T>> _RemapDependencies<T, TKey>(IEnumerable<T> source, Func<T, IEnumerable<TKey>> getDependencies, Func<T, TKey> getKey)
        {
            // ToDictionary throws on duplicate keys, and map[key] throws when a dependency key
            // names no source item. That lookup is lazy and runs only when the visit enumerates
            // the dependencies.
            var map = source.ToDictionary(getKey);
            return item =>
            {
                var deps = getDependencies(item);
                return deps == null ? null : deps.Select(key => map[key]);
            };
        }

        public static IList<T> Sort<T, TKey>(
            this IEnumerable<T> source, Func<T, IEnumerable<TKey>> getDependencies, Func<T, TKey> getKey,
            bool ignoreCycles = false)
        {
            // The source is materialized once so that the key map and the visit see the same
            // items.
            var sourceCollection = source as ICollection<T> ?? source.ToArray();
            return Sort(sourceCollection, _RemapDependencies(sourceCollection, getDependencies, getKey), (IEqualityComparer<T>)null,
                ignoreCycles);
        }

        public static IList<T> Sort<T>(
            this IEnumerable<T> source, Func<T, IEnumerable<T>> getDependencies,
            IEqualityComparer<T> comparer = null,
            bool ignoreCycles = false)
        {
            var sorted = new List<T>();
            // The value true means the item is on the current recursion path; false means it has
            // already been added to sorted.
            var visited = new Dictionary<T, bool>(comparer);
            foreach (var item in source) _Visit(item, getDependencies, sorted, visited, ignoreCycles);
            return sorted;
        }

        private static void _Visit<T>(T item, Func<T, IEnumerable<T>> getDependencies, List<T> sorted,
            Dictionary<T, bool> visited, bool ignoreCycles)
        {
            bool inProcess;
            if (visited.TryGetValue(item, out inProcess))
            {
                // Meeting an in-progress item again means a cycle. When cycles are ignored, the
                // visit just returns, so A→B→A yields B, A.
                if (inProcess && !ignoreCycles) throw new ArgumentException("Cyclic dependency found.");
            }
            else
            {
                visited[item] = true;
                var dependencies = getDependencies(item);
                if (dependencies != null)
                    foreach (var dependency in dependencies)
                        _Visit(dependency, getDependencies, sorted, visited, ignoreCycles);
                visited[item] = false;
                // An item is added only after all of its dependencies, so if A depends on B,
                // sorted receives B first.
                sorted.Add(item);
            }
        }

        public static IList<ICollection<T>> Group<T, TKey>(
            this IEnumerable<T> source, Func<T, IEnumerable<TKey>> getDependencies, Func<T, TKey> getKey,
            bool ignoreCycles = true)
        {
            var sourceCollection = source as ICollection<T> ?? source.ToArray();
            return Group(sourceCollection, _RemapDependencies(sourceCollection, getDependencies, getKey), (IEqualityComparer<T>)null,
                ignoreCycles);
        }

        public static IList<ICollection<T>> Group<T>(
            this IEnumerable<T> source, Func<T, IEnumerable<T>> getDependencies,
            IEqualityComparer<T> comparer = null,
            bool ignoreCycles = true)
        {
            var sorted = new List<ICollection<T>>();
            // The value -1 marks an item in progress; any other value is the item's level, which
            // is the index of its group.
            var visited = new Dictionary<T, int>(comparer);
            foreach (var item in source) _Visit(item, getDependencies, sorted, visited, ignoreCycles);
            return sorted;
        }

        private static int _Visit<T>(T item, Func<T, IEnumerable<T>> getDependencies, List<ICollection<T>> sorted,
            Dictionary<T, int> visited, bool ignoreCycles)
        {
            int level;
            if (visited.TryGetValue(item, out level))
            {
                if (level == -1 && !ignoreCycles) throw new ArgumentException("Cyclic dependency found.");
            }
            else
            {
                visited[item] = level = -1;
                var dependencies = getDependencies(item);
                if (dependencies != null)
                    foreach (var dependency in dependencies)
                    {
                        var subLevel = _Visit(dependency, getDependencies, sorted, visited, ignoreCycles);
                        level = Math.Max(level, subLevel);
                    }
                // The level is one more than the highest dependency level, so an item with no
                // dependencies goes from -1 to 0, and one whose dependencies sit at levels 0 and 2
                // gets 3.
                visited[item] = ++level;
                while (sorted.Count <= level) sorted.Add(new Collection<T>());
                sorted[level].Add(item);
            }
            // An in-progress item reached through an ignored cycle returns -1, which leaves the
            // caller's maximum unchanged.
            return level;
        }
    }
}
