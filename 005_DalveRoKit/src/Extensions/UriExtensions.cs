using System;
using System.Linq;

namespace DalveRo.Kit.Extensions;

public static class UriExtensions
{
    /// <summary>
    /// The unescaped value of a query parameter (name compared ignoring case), e.g. "pid" in
    /// "SharePoint://x/a.xml?pid=7#id" gives "7"; null when absent.
    /// </summary>
    public static string? GetQueryValue(this string? url, string name)
    {
        var q = url?.Split('#')[0].IndexOf('?') ?? -1;
        if (q < 0) return null;

        return url!.Split('#')[0].Substring(q + 1).Split('&')
            .Select(p => p.Split(new[] { '=' }, 2))
            .Where(p => string.Equals(Uri.UnescapeDataString(p[0]), name, StringComparison.OrdinalIgnoreCase))
            .Select(p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : string.Empty)
            .FirstOrDefault();
    }

    /// <summary>
    /// The URL up to its first "?" or "#".
    /// </summary>
    public static string? RemoveQueryStringAndFragment(this string? url)
    {
        var idx = url?.IndexOfAny(new[] { '?', '#' }) ?? -1;
        return idx >= 0 ? url!.Substring(0, idx) : url;
    }
}
