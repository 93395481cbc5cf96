/*
 * Dictionary helpers for merging entries, reading keys with a fallback, converting object values
 * to strings, and replacing keys one by one; each tolerates a null input by doing nothing or
 * returning a default.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.Kit.Extensions;

public static class DictionaryExtensions
{
    public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> range)
    {
        if (range == null)
        {
            return;
        }

        foreach (KeyValuePair<TKey, TValue> kv in range)
        {
            // The indexer overwrites an existing key instead of throwing, so entries from range
            // win.
            dictionary[kv.Key] = kv.Value;
        }
    }

    public static TValue? SafeGet<TKey, TValue>(this IDictionary<TKey, TValue?>? dict, TKey key, TValue? @default)
    {
        if (dict == null)
        {
            return @default;
        }

        if (dict.TryGetValue(key, out TValue? value))
        {
            return value;
        }

        return @default;
    }

    public static TValue? SafeGet<TKey, TValue>(this IDictionary<TKey, TValue?>? dict, TKey key)
        => dict.SafeGet(key, default);

    /// <summary>
    /// string 으로 형변환합니다.
    /// </summary>
    public static IDictionary<string, string>? ToStringDictionary(this IDictionary<string, object?>? dict)
    {
        if (dict == null)
        {
            return null;
        }

        // Null values stay null; the new dictionary uses the default key comparer, not the
        // source's.
        return dict.ToDictionary(k => k.Key, k => k.Value?.ToString()!);
    }

    public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> self, IDictionary<TKey, TValue>? target)
    {
        if (target == null)
        {
            return;
        }

        foreach (KeyValuePair<TKey, TValue> kv in target)
        {
            // 대상 dictionary에 동일한 키가 존재하면 우선 지운다.
            if (self.ContainsKey(kv.Key))
            {
                // Removing first lets the following Add, which throws on a duplicate key, succeed,
                // so target values replace existing ones.
                self.Remove(kv.Key);
            }

            // 대상 dictionary의 키를 추가한다.
            self.Add(kv);
        }
    }
}
