using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.Kit.Extensions
{
    public static class ListExtensions
    {
        public static void AddOrReplace<T>(this IList<T> list, T oldNode, T newNode)
        {
            // Removes only the first match; the new node always goes to the end, not into the old
            // node's slot.
            if (oldNode != null) list.Remove(oldNode);
            list.Add(newNode);
        }

        public static void Replace<T>(this IList<T> list, T node)
        {
            list.Clear();
            list.Add(node);
        }

        public static void ReplaceRange<T>(this IList<T> list, IEnumerable<T> nodes)
        {
            list.Clear();
            // Clears before adding, so a source that is this same list ends up empty.
            list.AddRange(nodes);
        }

        /// <summary>
        /// Insert item at the position of 'posItem' if it is in the list. Append otherwise.
        /// </summary>
        public static void AddOrInsert<T>(this IList<T> coll, T item, T posItem)
        {
            var pos = coll.IndexOf(posItem);
            if (pos >= 0) coll.Insert(pos, item);
            else coll.Add(item);
        }

        public static void AddOrInsertRange<T>(this IList<T> coll, IEnumerable<T> items, T posItem)
        {
            var insPos = coll.IndexOf(posItem);
            if (insPos >= 0)
            {
                // Inserting in reverse at one fixed index keeps the items in their original order
                // before posItem, e.g. inserting [a,b] before x gives a,b,x.
                foreach (var i in items.Reverse())
                    coll.Insert(insPos, i);
            }
            else coll.AddRange(items);
        }

        public static void RemoveRange<T>(this IList coll, IEnumerable<T> items)
        {
            // Materialized once so a lazy sequence over the list is not enumerated while it is
            // being changed.
            foreach (var item in items as T[] ?? items.ToArray())
                coll.Remove(item);
        }

        /// <summary>
        /// Given a list of items which are about to be deleted from a list, find the item which would be selected after the deletion.
        /// The following candidates are tried in sequence:
        /// - the item following the items starting at the lowest index
        /// - the item before the first (lowest index) selected item
        /// Returns the first item of the list if no items are given.
        /// Returns null if no candidate is found.
        /// </summary>
        public static T FindNextCandidate<T>(this IList<T> coll, IEnumerable<T> items)
            where T : class
        {
            if (items == null || items.IsEmpty())
                return coll.FirstOrDefault();

            // Items not in the list give index -1 and sort first, which shifts the candidate
            // search to the list start.
            var idxs = items.Select(item => coll.IndexOf(item))
                            .OrderBy(idx => idx).ToArray();
            var candidateIdx = idxs.First() + 1;
            // Skips the first run of consecutive selected indexes: removing 2,3,5 gives candidate
            // 4.
            foreach (var idx in idxs)
                if (candidateIdx == idx) candidateIdx++;
            // Falls back to the item just before the lowest removed index when nothing follows the
            // run.
            if (candidateIdx >= coll.Count) candidateIdx = idxs.First() - 1;

            if (candidateIdx >= 0 && candidateIdx < coll.Count)
                return coll[candidateIdx];
            return null;
        }

        /// <summary>
        /// Non-string entries are skipped silently; a null list gives an empty list.
        /// </summary>
        public static List<string> ToStringList(this IList items)
        {
            var newItems = new List<string>();
            if (items == null) return newItems;
            foreach (var item in items)
                if (item is string str)
                    newItems.Add(str);
            return newItems;
        }
    }
}
