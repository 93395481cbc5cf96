using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DalveRo.Kit.Extensions;

/// <summary>
/// Text, path and URL helpers. Paths and URLs compare without regard to case, slash kind or a
/// trailing slash.
/// </summary>
public static class StringExtensions
{
    private static int sId;

    private static int sStamp;

    private static readonly char[] kSeparators = { '\\', '/' };

    #region Ids and values

    /// <summary>
    /// Next number of a process-wide counter, starting at 1.
    /// </summary>
    public static int Id() => Interlocked.Increment(ref sId);

    /// <summary>
    /// A process-unique id under the given prefix, e.g. "Saga_12".
    /// </summary>
    public static string Id(this string prefix) => $"{prefix}_{Id()}";

    /// <summary>
    /// A process-unique id under the type's name.
    /// </summary>
    public static string Id(this Type type) => type.Name.Id();

    /// <summary>
    /// True when the string has a character other than whitespace.
    /// </summary>
    public static bool HasValue(this string? self) => !string.IsNullOrWhiteSpace(self);

    public static string With(this string format, params object[] args) => string.Format(format, args);

    public static int ToInt(this string? value, int defaultValue = 0)
        => int.TryParse(value, out var result) ? result : defaultValue;

    public static long ToLong(this string? value, long defaultValue = 0)
        => long.TryParse(value, out var result) ? result : defaultValue;

    public static double ToDouble(this string? value, double defaultValue = 0)
        => double.TryParse(value, out var result) ? result : defaultValue;

    public static bool ToBoolean(this string? value) => bool.TryParse(value, out var result) && result;

    /// <summary>
    /// Unparsable text gives today's date.
    /// </summary>
    public static DateTime ToDate(this string? value) => DateTime.TryParse(value, out var result) ? result : DateTime.Today;

    /// <summary>
    /// Parsing ignores case; failure gives the enum's zero value.
    /// </summary>
    public static T ToEnum<T>(this string? value) where T : struct
        => Enum.TryParse(value, true, out T result) ? result : default(T);

    /// <summary>
    /// The culture name of a Windows locale id, e.g. "1033" gives "en-US"; null when unknown.
    /// </summary>
    public static string? Locale(this string? lcid)
    {
        if (!int.TryParse(lcid, out var id)) return null;
        try
        {
            return CultureInfo.GetCultureInfo(id).Name;
        }
        catch (CultureNotFoundException)
        {
            return null;
        }
    }

    public static SecureString ToSecureString(this string? text)
    {
        var secure = new SecureString();
        foreach (var c in text ?? string.Empty) secure.AppendChar(c);
        secure.MakeReadOnly();
        return secure;
    }

    /// <summary>
    /// UTF-8 text of Base64 data; null or empty is returned as given.
    /// </summary>
    public static string? Base64Decode(this string? data)
        => string.IsNullOrEmpty(data) ? data : Encoding.UTF8.GetString(Convert.FromBase64String(data));

    #endregion

    #region Comparison

    public static bool Match(this string? self, string? target)
        => string.Equals(self, target, StringComparison.CurrentCulture);

    public static bool MatchIgnoreCase(this string? self, string? target)
        => string.Equals(self, target, StringComparison.CurrentCultureIgnoreCase);

    /// <summary>
    /// GUIDs are equal whatever their case or braces; text that is no GUID compares ignoring case.
    /// </summary>
    public static bool MatchGuid(this string? self, string? target)
        => Guid.TryParse(self, out var x) && Guid.TryParse(target, out var y)
            ? x == y
            : string.Equals(self, target, StringComparison.OrdinalIgnoreCase);

    public static bool StartsWithIgnoreCase(this string? self, string prefix)
        => (self ?? string.Empty).StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase);

    public static bool EndsWithIgnoreCase(this string? self, string suffix)
        => (self ?? string.Empty).EndsWith(suffix, StringComparison.CurrentCultureIgnoreCase);

    public static bool ContainsIgnoreCase(this string? text, string? target)
        => text != null && target != null
           && CultureInfo.CurrentCulture.CompareInfo.IndexOf(text, target, CompareOptions.IgnoreCase) >= 0;

    /// <summary>
    /// Paths and URLs are equal when they differ only in case, slash kind or a trailing slash.
    /// </summary>
    public static bool MatchPath(this string? self, string? target)
        => string.Equals(_NormalizePath(self), _NormalizePath(target), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// URLs are equal when they differ only in case, escaping or a trailing slash.
    /// </summary>
    public static bool MatchUrl(this string? self, string? target)
        => string.Equals(_NormalizeUrl(self), _NormalizeUrl(target), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// True when both URLs lie in the same folder, e.g. "/a/x.doc" and "/a/y.doc".
    /// </summary>
    public static bool MatchParentUrl(this string? self, string? target)
        => _ParentUrl(self).MatchUrl(_ParentUrl(target));

    /// <summary>
    /// True when the path is the prefix itself or lies below it, e.g. "C:\a\b" has the prefix
    /// "C:\a" but "C:\ab" has not; the prefix "/" holds every rooted path.
    /// </summary>
    public static bool HasPathPrefix(this string? path, string? prefix)
    {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(prefix)) return false;

        var p = _NormalizePath(path)!;
        var r = _NormalizePath(prefix)!;
        return p.Equals(r, StringComparison.OrdinalIgnoreCase)
               || p.StartsWith(r + "/", StringComparison.OrdinalIgnoreCase);
    }

    public static bool HasUrlPrefix(this string? url, string? prefix) => url.HasPathPrefix(prefix);

    /// <summary>
    /// Array values written as "a, b" and "a,b" hold the same tokens.
    /// </summary>
    public static bool CompareTokens(this string? self, string? other)
        => self.Tokenize().SequenceEqual(other.Tokenize());

    #endregion

    #region Text

    /// <summary>
    /// The trimmed, non-empty parts between separators.
    /// </summary>
    public static string[] Tokenize(this string? str, char sep = ',')
        => str.HasValue()
            ? str!.Split(sep).Select(t => t.Trim()).Where(t => t.Length > 0).ToArray()
            : new string[0];

    public static string[] SplitWith(this string? str, string separator)
        => str?.Split(new[] { separator }, StringSplitOptions.None) ?? new string[0];

    public static string[] SplitWith(this string? str, char separator)
        => str?.Split(separator) ?? new string[0];

    public static string CollapseWhitespaces(this string? text)
        => text == null ? string.Empty : Regex.Replace(text, @"\s+", " ");

    /// <summary>
    /// A regex for a wildcard text, where * stands for any run of characters and ? for one.
    /// </summary>
    public static string WildcardToRegex(this string? pattern)
        => "^" + Regex.Escape(pattern ?? string.Empty).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";

    /// <summary>
    /// Index of the first character that is no whitespace; the length for a blank line.
    /// </summary>
    public static int FirstCharIndex(this string? line)
    {
        var text = line ?? string.Empty;
        var i = 0;
        while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
        return i;
    }

    public static string SurroundWith(this string? text, string quote) => quote + text + quote;

    /// <summary>
    /// Removes the quotes when the text is already surrounded by <paramref name="quote"/> or
    /// <paramref name="quote2"/>, else surrounds it with <paramref name="quote"/>.
    /// </summary>
    public static string SurroundWithIf(this string? text, string quote, string quote2)
        => _IsSurrounded(text, quote) || _IsSurrounded(text, quote2)
            ? text.UnsurroundWith(quote, quote2)
            : text.SurroundWith(quote);

    public static string UnsurroundWith(this string? text, string quote, string quote2)
    {
        var s = text ?? string.Empty;
        if (_IsSurrounded(s, quote)) return s.Substring(quote.Length, s.Length - 2 * quote.Length);
        if (_IsSurrounded(s, quote2)) return s.Substring(quote2.Length, s.Length - 2 * quote2.Length);
        return s;
    }

    /// <summary>
    /// Doubles underscores so a menu shows them instead of taking them as access keys.
    /// </summary>
    public static string EscapeMenuItemName(this string? name) => (name ?? string.Empty).Replace("_", "__");

    /// <summary>
    /// XML-escapes the text, e.g. "&amp;" for "&amp;amp;".
    /// </summary>
    public static string? Escape(this string? text) => text == null ? null : SecurityElement.Escape(text);

    /// <summary>
    /// Replaces the five XML entities by their characters.
    /// </summary>
    public static string? Unescape(this string? text)
        => text?.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");

    public static string? RemoveSuffix(this string? text, string suffix)
        => text != null && text.EndsWith(suffix, StringComparison.Ordinal) ? text.Substring(0, text.Length - suffix.Length) : text;

    public static string? RemovePrefixInvariant(this string? text, string? prefix)
        => text != null && prefix.HasValue() && text.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase)
            ? text.Substring(prefix!.Length)
            : text;

    /// <summary>
    /// Swaps a suffix, e.g. ".../sites/A/sub" with "/sites/A/sub" and "/sites/A" gives
    /// ".../sites/A"; without that suffix the text is returned as given.
    /// </summary>
    public static string? ReplaceSuffixInvariant(this string? text, string? suffix, string? replacement)
        => text != null && suffix.HasValue() && text.EndsWith(suffix, StringComparison.InvariantCultureIgnoreCase)
            ? text.Substring(0, text.Length - suffix!.Length) + replacement
            : text;

    /// <summary>
    /// Puts a stamp between the name and the extension, e.g. "a.txt" gives
    /// "a_@_20240101-120000_7.txt"; an empty name gives the stamp alone.
    /// </summary>
    public static string TimestampfyFileName(this string? filename)
    {
        var stamp = string.Join("_", DateTime.Now.ToString("yyyyMMdd-HHmmss"), Interlocked.Increment(ref sStamp));
        if (string.IsNullOrEmpty(filename)) return stamp;

        var name = Path.GetFileNameWithoutExtension(filename);
        // An earlier stamp is replaced instead of stacked.
        var idx = name.LastIndexOf("_@_20", StringComparison.Ordinal);
        if (idx >= 0) name = name.Substring(0, idx);

        return string.Join("_", name, "@", stamp) + Path.GetExtension(filename);
    }

    #endregion

    #region Paths and URLs

    /// <summary>
    /// The folder of the path, with a trailing separator, e.g. "C:\x\top" gives "C:\x\"; empty
    /// when there is none.
    /// </summary>
    public static string ParentPath(this string? path)
    {
        var p = (path ?? string.Empty).TrimEnd(kSeparators);
        var idx = p.LastIndexOfAny(kSeparators);
        return idx >= 0 ? p.Substring(0, idx + 1) : string.Empty;
    }

    /// <summary>
    /// True for a relative path of one segment, such as "a.xml" (not "sub/a.xml").
    /// </summary>
    public static bool IsSingleSegment(this string? path)
    {
        var p = (path ?? string.Empty).Trim(kSeparators);
        return p.Length > 0 && p.IndexOfAny(kSeparators) < 0;
    }

    public static bool IsLocalPath(this string? path)
        => !path.StartsWithIgnoreCase("http://") && !path.StartsWithIgnoreCase("https://");

    /// <summary>
    /// True for URLs, "file:" URLs and UNC paths.
    /// </summary>
    public static bool IsUriPath(this string? path)
        => !path.IsLocalPath() || path.StartsWithIgnoreCase("file://") || path.StartsWithIgnoreCase(@"\\");

    /// <summary>
    /// The folder form of a path, ending in a separator.
    /// </summary>
    public static string AsDirPath(this string path)
        => path.EndsWith("\\") || path.EndsWith("/") ? path : path + Path.DirectorySeparatorChar;

    /// <summary>
    /// The path with forward slashes.
    /// </summary>
    public static string? AsUrl(this string? path) => path?.Replace('\\', '/');

    /// <summary>
    /// The path with forward slashes, its segments escaped when asked.
    /// </summary>
    public static string? ToUrlString(this string? path, bool escape)
        => escape ? Uri.EscapeUriString(path.AsUrl() ?? string.Empty) : path.AsUrl();

    public static string? EnsureEndSlash(this string? url)
        => !string.IsNullOrEmpty(url) && !url!.EndsWith("/") ? url + "/" : url;

    public static string? EnsureNoEndSlash(this string? url)
        => !string.IsNullOrEmpty(url) && url!.EndsWith("/") ? url.Substring(0, url.Length - 1) : url;

    public static string? EnsureNoEndBackSlash(this string? path)
        => !string.IsNullOrEmpty(path) && path!.EndsWith("\\") ? path.Substring(0, path.Length - 1) : path;

    /// <summary>
    /// Null or empty input gives "/" alone.
    /// </summary>
    public static string EnsureStartSlash(this string? url)
        => !string.IsNullOrEmpty(url) && url!.StartsWith("/") ? url : "/" + url;

    public static string? EnsureNoStartSlash(this string? url)
        => !string.IsNullOrEmpty(url) && url!.StartsWith("/") ? url.Substring(1) : url;

    public static string EnsureStartBackSlash(this string? path)
        => !string.IsNullOrEmpty(path) && path!.StartsWith("\\") ? path : "\\" + path;

    public static string? EnsureNoAnyStartSlash(this string? path) => path?.TrimStart(kSeparators);

    /// <summary>
    /// The path with the fragment put after "#"; an empty fragment leaves the path as given.
    /// </summary>
    public static string? AppendFragment(this string? path, string? fragment)
        => fragment.HasValue() ? (path ?? string.Empty).Split('#')[0] + "#" + fragment : path;

    /// <summary>
    /// Puts a server-relative segment under a URL, e.g. "https://h/sites/a" and "/sites/a/x.xml"
    /// give "https://h/sites/a/x.xml", and "doc/x.xml" gives "https://h/sites/a/doc/x.xml".
    /// </summary>
    public static string ConcatUrlSegment(this string? url, string? segment)
    {
        if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(segment)) return url ?? string.Empty;

        // A segment that already starts with the URL's path replaces that path instead of
        // repeating it.
        var localPath = new Uri(url).LocalPath;
        var overlaps = localPath.Length > 1 && segment.EnsureStartSlash().StartsWithIgnoreCase(localPath);
        var seg = overlaps ? segment.EnsureStartSlash() : segment.EnsureNoStartSlash();

        return new Uri(new Uri(url.EnsureEndSlash()), seg).OriginalString;
    }

    /// <summary>
    /// Replaces the URL's leading <paramref name="oldPrefix"/> by <paramref name="newPrefix"/>;
    /// a URL without that prefix is returned as given.
    /// </summary>
    public static string? ReplaceUrlPrefix(this string? url, string? oldPrefix, string? newPrefix)
        => url != null && oldPrefix.HasValue() && url.StartsWith(oldPrefix, StringComparison.OrdinalIgnoreCase)
            ? newPrefix + url.Substring(oldPrefix!.Length)
            : url;

    /// <summary>
    /// Joins a server URL and a server-relative URL, e.g. "https://h/sites/a" and "/sites/a/sub"
    /// give "https://h/sites/a/sub".
    /// </summary>
    public static string? MakeAbsoluteUri(this string? url, string? serverRelativeUrl)
        => url == null || !serverRelativeUrl.HasValue() ? url : new Uri(new Uri(url), serverRelativeUrl).ToString();

    /// <summary>
    /// Resolves a relative URL against a server-relative folder, e.g. "a.png" under "/images"
    /// gives "/images/a.png" and "../a.png" gives "/a.png".
    /// </summary>
    public static string MakeAbsoluteUriPath(this string relativeUrl, string? folderUrl)
    {
        var folder = new Uri(new Uri("http://localhost"), (folderUrl ?? string.Empty).EnsureStartSlash().EnsureEndSlash());
        return Uri.UnescapeDataString(new Uri(folder, relativeUrl).AbsolutePath);
    }

    #endregion

    #region Private

    private static bool _IsSurrounded(string? text, string? quote)
        => !string.IsNullOrEmpty(quote) && text != null && text.Length >= 2 * quote!.Length
           && text.StartsWith(quote, StringComparison.Ordinal) && text.EndsWith(quote, StringComparison.Ordinal);

    private static string? _NormalizePath(string? path) => path?.Replace('\\', '/').TrimEnd('/');

    private static string? _NormalizeUrl(string? url) => url == null ? null : Uri.UnescapeDataString(url).TrimEnd('/');

    private static string? _ParentUrl(string? url)
    {
        var u = url?.TrimEnd('/');
        var idx = u?.LastIndexOf('/') ?? -1;
        return idx >= 0 ? u!.Substring(0, idx) : string.Empty;
    }

    #endregion
}
