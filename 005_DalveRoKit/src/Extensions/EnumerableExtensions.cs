/*
 * LINQ-style helpers over sequences and lists: emptiness and membership tests, eager iteration,
 * set-like comparison, round-robin splitting, flattening and key-based distinct; most stay lazy,
 * while ForEach, Flatten, ToParams and DeepEquals run at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.Kit.Extensions;

public static class EnumerableExtensions
{
    public static bool StrictAll<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
    {
        // Unlike All, an empty source gives false; the source is enumerated twice.
        return source.Any() && source.All(predicate);
    }

    public static IEnumerable<T> ToEnumerable<T>(this IEnumerable<T> coll)
    {
        return coll.Select(t => t);
    }

    public static IEnumerable<T> ForEach<T>(this IEnumerable<T>? coll, Action<T> action)
    {
        if (coll != null)
        {
            foreach (T item in coll)
            {
                // Runs eagerly, then returns the same reference, null included.
                action(item);
            }
        }

        return coll!;
    }

    public static bool ContainsIgnoreCase(this IEnumerable<string> coll, string? target)
    {
        return coll.FirstOrDefault(s => s.MatchIgnoreCase(target)) != null;
    }

    public static bool ContainsPath(this IEnumerable<string> coll, string? target)
    {
        return coll.ContainsIgnoreCase(target);
    }

    public static bool IsEmpty<T>(this IEnumerable<T>? coll)
        where T : class
    {
        // Only the first element is read, so a sequence whose first element is null also counts as
        // empty.
        return coll?.FirstOrDefault() == null;
    }

    public static void RemoveLast<T>(this IList<T> list)
        where T : class
    {
        if (!list.IsEmpty())
        {
            list.RemoveAt(list.Count - 1);
        }
    }

    public static IEnumerable<T> EmptyCollection<T>()
        where T : class
    {
        return Array.Empty<T>();
    }

    public static IEnumerable<T> AsCollection<T>(this T? item)
        where T : class
    {
        if (item == null)
        {
            // Yields zero items for null and one otherwise.
            yield break;
        }

        yield return item;
    }

    public static object[] ToParams<T>(this IEnumerable<T> coll)
    {
        return coll.Cast<object>().ToArray();
    }

    public static bool DoUntil<T>(this IEnumerable<T> coll, Predicate<T> pred)
    {
        // Returns true at the first item matching pred, stopping the scan there.
        return coll.Any(item => pred(item));
    }

    public static IEnumerable<T> TakeLast<T>(this IEnumerable<T> coll, int count)
    {
        // Buffers the whole sequence; a count above its length returns everything.
        return coll.Reverse().Take(count).Reverse();
    }

    public static string FirstOrEmpty(this IEnumerable<string> strs)
    {
        // Gives string.Empty only when strs has no elements.
        return strs.DefaultIfEmpty(string.Empty).FirstOrDefault()!;
    }

    public static IEnumerable<IEnumerable<T>> Chunk<T>(this IEnumerable<T> coll, int parts)
    {
        var i = 0;

        return coll
            .GroupBy(_ => i++ % parts)
            .Select(part => part.AsEnumerable());
    }

    public static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> colls)
    {
        return colls.SelectMany(objList => objList).Select(obj => obj).ToArray();
    }

    public static bool DeepEquals<T>(this IEnumerable<T> source, IEnumerable<T> target)
    {
        // Set comparison: order and duplicates are ignored, so [1,1,2] and [2,1] are equal.
        return source.Except(target).Count() == 0
               && target.Except(source).Count() == 0;
    }

    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        var seenKeys = new HashSet<TKey>();
        foreach (TSource element in source)
        {
            // HashSet.Add is false for a seen key, so only the first element per key is kept.
            if (seenKeys.Add(keySelector(element)))
            {
                yield return element;
            }
        }
    }

    public static IEnumerable<T> Concatenate<T>(params IEnumerable<T>[] lists)
    {
        return lists.SelectMany(x => x);
    }
}
