/*
 * Extensions for editing an ObservableCollection in place: removing items, inserting after an
 * anchor, shallow copying, and moving one item up or down. RemoveRange works out which item should
 * follow a deletion before it removes anything. MoveUp and MoveDown return the matched item
 * whether or not it moved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DalveRo.Kit.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static void RemoveCorrelatedRange<T>(this ObservableCollection<T> coll, IEnumerable<T> items)
        {
            // Loops while the copied list is non-empty, removing its first element from coll
            // and then from this copy, so it stops once every element has been handled.
            var _items = items.ToList();
            while (_items.Any()) { coll.Remove(_items.First()); _items.RemoveAt(0); }
        }

        public static void InsertAfter<T>(this ObservableCollection<T> coll, T anchor, T item)
        {
            var oldIdx = coll.IndexOf(anchor);
            // A missing anchor gives index -1, so the item is appended instead.
            if (oldIdx >= 0) coll.Insert(oldIdx + 1, item);
            else coll.Add(item);
        }

        /// <summary>
        /// This makes a shallow copy only!!!
        /// </summary>
        public static ObservableCollection<T> MakeCopy<T>(this ObservableCollection<T> coll)
        {
            var newColl = new ObservableCollection<T>();
            // ReplaceRange clears the new collection and adds coll's elements in order, so both
            // collections then share the same element references.
            newColl.ReplaceRange(coll);
            return newColl;
        }

        /// <summary>
        /// Remove elements from an ObservableCollection which must be in the collection.
        /// Select the next item to be selected afterwards.
        /// </summary>
        public static T RemoveRange<T>(this ObservableCollection<T> coll, IEnumerable<T> items) where T : class
        {
            var _items = items as T[] ?? items.ToArray();
            var idxs = _items.Select(item => coll.IndexOf(item))
                             .OrderBy(idx => idx).ToArray();
            var count = coll.Count();
            var n = idxs.Count();
            if (n == 0) return null;

            // Prefers the slot just after the first contiguous run of indexes, then the slot after
            // the last index, then the one before the first. Example with six items a-f: removing
            // b, c and e gives idxs [1,2,4], and the gap after 2 makes 3 (d) the candidate.
            // Removing e and f gives [4,5]; candidate 6 is out of range, so 4-1=3 (d) is used.
            var candidateIdx = -1;
            for (var i = 1; i < n; i++)
                if (idxs[i] - idxs[i - 1] > 1)
                {
                    candidateIdx = idxs[i - 1] + 1;
                    break;
                }
            if (candidateIdx == -1)
                candidateIdx = idxs.Last() + 1;
            if (candidateIdx >= count) candidateIdx = idxs.First() - 1;

            // The candidate is read before removal, so the element reference stays valid even
            // though its index shifts.
            T res = null;
            if (candidateIdx >= 0 && candidateIdx < count)
                res = coll[candidateIdx];
            foreach (var item in _items)
                coll.Remove(item);
            return res;
        }

        public static object MoveUp<T>(this ObservableCollection<T> coll, Predicate<T> select) where T : class
        {
            var item = coll.FirstOrDefault(t => select(t));
            if (item != null)
            {
                var oldPos = coll.IndexOf(item);
                var newPos = oldPos - 1;
                // The item at index 0 is left in place but is still returned.
                if (newPos >= 0) coll.Move(oldPos, newPos);
            }
            return item;
        }

        public static object MoveDown<T>(this ObservableCollection<T> coll, Predicate<T> select) where T : class
        {
            var item = coll.FirstOrDefault(t => select(t));
            if (item != null)
            {
                var oldPos = coll.IndexOf(item);
                var newPos = oldPos + 1;
                if (newPos <= coll.Count - 1) coll.Move(oldPos, newPos);
            }
            return item;
        }
    }
}
