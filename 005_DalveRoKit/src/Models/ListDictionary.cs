/*
 * Groups values under their key so that one key can hold several, duplicates included; the class
 * only adds, clears and tests membership.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.Kit.Models;

/// <summary>
/// A dictionary that holds a list of values under each key.
/// </summary>
public sealed class ListDictionary<TKey, TValue>
{
    private readonly Dictionary<TKey, List<TValue>> fItems = new Dictionary<TKey, List<TValue>>();

    public void Add(TKey key, TValue value)
    {
        if (!fItems.TryGetValue(key, out var values))
        {
            // A key's list is made with its first value, so no key ever maps to an empty list.
            fItems[key] = values = new List<TValue>();
        }
        values.Add(value);
    }

    public void Clear() => fItems.Clear();

    public bool ContainsKey(TKey key) => fItems.ContainsKey(key);

    public bool ContainsValue(TValue value) => fItems.Values.Any(values => values.Contains(value));
}
