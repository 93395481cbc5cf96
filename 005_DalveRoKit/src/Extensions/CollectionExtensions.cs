/*
 * Extension helpers for any ICollection<T>: draining a collection into a snapshot, and adding or
 * removing items from a sequence in bulk, returning the same collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.Kit.Extensions;

public static class CollectionExtensions
{
    public static IEnumerable<T> Contribute<T>(this ICollection<T> coll)
    {
        // Copying to an array before Clear keeps the returned items, because a lazy query over
        // coll would see it empty.
        T[] all = coll.ToArray();
        coll.Clear();

        return all;
    }

    public static ICollection<T> AddRange<T>(this ICollection<T> coll, IEnumerable<T>? items)
    {
        // A null sequence is a no-op.
        if (items == null)
        {
            return coll;
        }

        foreach (T item in items)
        {
            coll.Add(item);
        }

        return coll;
    }

    public static ICollection<T> RemoveRange<T>(this ICollection<T> coll, IEnumerable<T>? items)
    {
        if (items == null)
        {
            return coll;
        }

        foreach (T item in items)
        {
            // Each item removes at most one matching entry.
            coll.Remove(item);
        }

        return coll;
    }
}
