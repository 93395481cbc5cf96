/*
 * String helpers for null-tolerant comparison, parsing with fallbacks, byte-size formatting, slash
 * and URL handling, timestamped names, and substring extraction. The parse helpers swallow bad
 * input and return a default, null or fallback value rather than throw, and the compare helpers
 * fall back to culture text comparison. The only shared state is the static counter that
 * Timestampfy appends, so that stamps made in the same second differ. URL helpers build on each
 * other: ConcatUrlSegment uses HasOverlappedUrlSegment and the slash helpers, and the slash
 * helpers rely on StartsWithIgnoreCase treating null as empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace DalveRo.Library.Extension
{
  public static class StringExtensions
  {
    /// <summary>
    /// Incremented by every no-argument Timestampfy call and never reset, so the suffix keeps
    /// growing for the life of the process.
    /// </summary>
    private static int Count;

    public static bool HasContent(this string self)
    {
      // False for null, empty and whitespace-only strings; the whitespace check alone already
      // covers the first two cases.
      return !string.IsNullOrEmpty(self) && !string.IsNullOrWhiteSpace(self);
    }

    public static bool Match(this string self, string target)
    {
      return string.Equals(self, target, StringComparison.CurrentCulture);
    }

    public static bool MatchIgnoreCase(this string self, string target)
    {
      return string.Equals(self, target, StringComparison.CurrentCultureIgnoreCase);
    }

    public static bool StartsWithIgnoreCase(this string self, string prefix)
    {
      self = self ?? string.Empty;
      // A null self counts as empty, so it matches only an empty prefix; a null prefix makes
      // StartsWith throw ArgumentNullException.
      return self.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase);
    }

    public static bool EndsWithIgnoreCase(this string self, string suffix)
    {
      self = self ?? string.Empty;
      return self.EndsWith(suffix, StringComparison.CurrentCultureIgnoreCase);
    }

    public static bool? MatchContent(this string self, string target)
    {
      // Three-state result: null when either side lacks content, otherwise culture-sensitive
      // equality.
      return HasContent(self) && HasContent(target) ? Match(self, target) : (bool?)null;
    }

    public static bool? MatchContentIgnoreCase(this string self, string target)
    {
      return HasContent(self) && HasContent(target) ? MatchIgnoreCase(self, target) : (bool?)null;
    }

    public static string ToByteCount(this string byteCountStr)
    {
      long byteCount;
      // Unparsable text, including null, is formatted as "0B".
      if (!long.TryParse(byteCountStr, out byteCount))
        byteCount = 0;

      return ToByteCountString(byteCount);
    }

    public static string ToByteCountString(this long byteCount)
    {
      string[] suf = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
      // Zero is handled first because the logarithm of zero is negative infinity, which
      // Convert.ToInt32 cannot convert.
      if (byteCount == 0)
        return "0" + suf[0];
            
      var bytes = Math.Abs(byteCount);
      // loc is the power of 1024 that fits the value. For 1536 bytes, log1024 is about 1.06, so
      // loc is 1; 1536/1024 = 1.5, giving "1.5KB". For -2048 the sign is kept, giving "-2KB".
      // Invariant culture keeps a dot as the decimal mark.
      int loc = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
      double num = Math.Round(bytes/Math.Pow(1024, loc), 1);
      return (Math.Sign(byteCount)*num).ToString(CultureInfo.InvariantCulture) + suf[loc];
    }

    public static string ToMd5Hash(this string input)
    {
      // Null and empty input come back unchanged; any other input yields 32 lowercase hex digits
      // of the MD5 of its UTF-8 bytes.
      if (string.IsNullOrEmpty(input))
        return input;

      var sb = new StringBuilder();

      var inputBytes = Encoding.UTF8.GetBytes(input);
      var hash = new MD5CryptoServiceProvider().ComputeHash(inputBytes);

      foreach (var v in hash)
        sb.Append(v.ToString("x2").ToLower());

      return sb.ToString();
    }

    public static int ToInt(this string value, int defaultValue = 0)
    {
      int result;
      return int.TryParse(value, out result) ? result : defaultValue;
    }

    public static double ToDouble(this string value, double defaultValue = 0)
    {
      double result;
      // TryParse without a format provider uses the current culture, so the same text can parse
      // differently on machines with different culture settings.
      return double.TryParse(value, out result) ? result : defaultValue;
    }

    public static DateTime ToDate(this string value)
    {
      // An unparsable date falls back to today at midnight instead of throwing or returning
      // MinValue.
      return DateTime.TryParse(value, out var result) ? result : DateTime.Today;
    }

    public static bool ToBoolean(this string value)
    {
      // Only text that bool.TryParse reads as true gives true; everything else, null included,
      // gives false.
      return bool.TryParse(value, out var r) && r;
    }

    public static Regex ToRegex(this string value)
    {
      // A null or invalid pattern gives null instead of throwing.
      try
      {
        return new Regex(value);
      }
      catch
      {
        return null;
      }
    }

    public static Type ToType(this string className, string assemblyName)
    {
      try
      {
        Assembly ass;

        // If loading by full name fails, a partial-name load is tried. An unknown assembly or any
        // other failure reaches the outer catch and yields null, and GetType also returns null for
        // a class the assembly does not contain.
        try
        {
          ass = Assembly.Load(assemblyName);
        }
        catch
        {
          ass = Assembly.LoadWithPartialName(assemblyName);
        }

        return ass.GetType(className);
      }
      catch
      {
        return null;
      }
    }

    public static T ToEnum<T>(this string value) where T : struct
    {
      // Parsing ignores case, and numeric text parses even when no member has that value. On
      // failure the result is default(T), the value 0.
      if (!Enum.TryParse(value, true, out T result))
        result = default(T);

      return result;
    }

    public static T ToEnum<T>(this string value, T defaultValue) where T : struct
    {
      return Enum.TryParse(value, true, out T result) ? result : defaultValue;
    }

    public static string ToHostLocation(this string url)
    {
      if (string.IsNullOrEmpty(url))
        return string.Empty;

      var uri = new Uri(url);
      return uri.Scheme + "://" + uri.Authority;
    }

    public static string EnsureEndSlash(this string url)
    {
      // Null and empty input pass through unchanged.
      return !string.IsNullOrEmpty(url) && !url.EndsWith("/") ? (url + "/") : url;
    }

    public static string EnsureEndBackSlash(this string url)
    {
      return !string.IsNullOrEmpty(url) && !url.EndsWith("\\") ? (url + "\\") : url;
    }

    public static string EnsureNoEndSlash(this string url)
    {
      return !string.IsNullOrEmpty(url) && url.EndsWith("/") ? url.Substring(0, url.Length - 1) : url;
    }

    public static string EnsureNoEndBackSlash(this string url)
    {
      return !string.IsNullOrEmpty(url) && url.EndsWith("\\") ? url.Substring(0, url.Length - 1) : url;
    }

    public static string EnsureStartSlash(this string url)
    {
      // Unlike the end-slash helpers, null or empty input becomes "/", because the concatenation
      // branch handles those cases.
      return !string.IsNullOrEmpty(url) && url.StartsWithIgnoreCase("/") ? url : ("/" + url);
    }

    public static string EnsureStartBackSlash(this string url)
    {
      return !string.IsNullOrEmpty(url) && url.StartsWithIgnoreCase("\\") ? url : ("\\" + url);
    }

    public static string EnsureNoStartSlash(this string url)
    {
      return !string.IsNullOrEmpty(url) && url.StartsWithIgnoreCase("/") ? url.Substring(1) : url;
    }

    public static string EnsureNoStartBackSlash(this string url)
    {
      return !string.IsNullOrEmpty(url) && url.StartsWithIgnoreCase("\\") ? url.Substring(1) : url;
    }

    public static string EnsureNoAnyStartSlash(this string url)
    {
      // Removes at most one leading slash of each kind, forward slash first: "/\x" becomes "x",
      // but "\/x" becomes "/x".
      return url.EnsureNoStartSlash().EnsureNoStartBackSlash();
    }

    public static string EnsureNoAnyEndSlash(this string url)
    {
      return url.EnsureNoEndSlash().EnsureNoEndBackSlash();
    }

    public static bool ContainsIgnoreCase(this string text, string target)
    {
      // A null target gives false; the comparison is culture-aware and ignores case.
      return target != null &&
             CultureInfo.CurrentCulture.CompareInfo.IndexOf(text, target, CompareOptions.IgnoreCase) >= 0;
    }

    public static string Timestampfy(this string text)
    {
      // The counter suffix separates stamps taken within the same second.
      var timestamp = string.Join("_", DateTime.Now.ToString("yyyyMMdd-HHmmss"), Count++);
      // Non-empty text goes through the two-argument overload so that any earlier stamp is
      // replaced.
      return string.IsNullOrEmpty(text) ? timestamp : text.Timestampfy(timestamp);
    }

    public static string Timestampfy(this string text, string timestamp)
    {
      text = text ?? string.Empty;

      // Cuts at the last "_@_20" marker, so re-stamping "a_@_<old>" yields "a_@_<new>" instead of
      // stacking stamps. This depends on stamps starting with the "20" of the year.
      var idx = text.LastIndexOf("_@_20", StringComparison.CurrentCulture);
      if (idx >= 0)
        text = text.Substring(0, idx);

      // Join yields "text_@_stamp"; empty text gives "_@_stamp".
      return string.Join("_", text, "@", timestamp ?? string.Empty);
    }

    public static string TimestampfyFileName(this string filename)
    {
      if (string.IsNullOrEmpty(filename))
        return ((string)null).Timestampfy();

      // Any directory part is dropped: "dir/report.txt" becomes "report_@_<stamp>.txt".
      var name = Path.GetFileNameWithoutExtension(filename);
      var ext = Path.GetExtension(filename);

      return name.Timestampfy() + ext;
    }

    public static void EnsureContent(this string str, string name)
    {
      if (string.IsNullOrEmpty(str))
        throw new Exception(string.Format("{0} is null or empty", name));
    }

    public static string GetParentUrl(this string url)
    {
      var idx = url.LastIndexOf("/", StringComparison.Ordinal);
      // "/a/b" gives "/a", "/a" gives "/", and text without a slash comes back unchanged.
      return idx > 0 ? url.Substring(0, idx) : idx == 0 ? "/" : url;
    }

    public static string GetLastUrlSegment(this string url)
    {
      var idx = url.LastIndexOf("/", StringComparison.Ordinal);
      // A trailing slash yields an empty segment.
      return idx >= 0 ? url.Substring(idx + 1) : url;
    }

    public static string ConcatUrlSegment(this string url, string segment)
    {
      if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(segment))
        return url ?? string.Empty;

      var overlaps = url.HasOverlappedUrlSegment(segment);
      var seg = overlaps ? segment.EnsureStartSlash() : segment.EnsureNoStartSlash();
      var uri = new Uri(new Uri(url.EnsureEndSlash()), seg);

      return uri.OriginalString;
    }

    public static bool HasOverlappedUrlSegment(this string url, string segment)
    {
      if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(segment))
        return false;

      var nixPath = new Uri(url).LocalPath;
      // Needs an absolute url. A root path "/" never counts as an overlap because of the length
      // check.
      return nixPath.Length > 1 && segment.EnsureStartSlash().StartsWithIgnoreCase(nixPath);
    }

    public static string ToNixPath(this string url, string baseUrl)
    {
      return url.StartsWithIgnoreCase(baseUrl) ? url.Substring(baseUrl.Length).EnsureStartSlash() : string.Empty;
    }

    // The default separator is the one lists of names are joined by, e.g. the import schema's link
    // attribute names.
    public static string[] Tokenize(this string str, char sep = ';')
    {
      // "a; ;b ;" gives ["a", "b"]: pieces are trimmed and blank pieces dropped.
      return HasContent(str) ? str.Split(sep)
        .Where(t => !string.IsNullOrEmpty(t.Trim()))
        .Select(t => t.Trim())
        .ToArray() : new string[] { };
    }

    public static int CompareAsText(this string self, string target)
    {
      return string.Compare(self, target, StringComparison.CurrentCulture);
    }

    public static int CompareAsInt(this string self, string other)
    {
      self = self ?? string.Empty;
      other = other ?? string.Empty;

      // When both sides parse as ints they compare numerically, so "10" sorts after "9". If either
      // side fails to parse, the pair is compared as culture text.
      return int.TryParse(self, out var r) && int.TryParse(other, out var o) ? (r - o) : CompareAsText(self, other);
    }

    public static int CompareAsNumber(this string self, string other)
    {
      self = self ?? string.Empty;
      other = other ?? string.Empty;

      // Same scheme as CompareAsInt, but with decimal parsing, so fractional values compare by
      // value.
      return decimal.TryParse(self, out var r) && decimal.TryParse(other, out var o) ? decimal.Compare(r, o) : CompareAsText(self, other);
    }

    public static int CompareAsDateTime(this string self, string other)
    {
      self = self ?? string.Empty;
      other = other ?? string.Empty;

      return DateTime.TryParse(self, out var r) && DateTime.TryParse(other, out var o) ? DateTime.Compare(r, o) : self.CompareAsText(other);
    }

    public static int LastIndexWithin(this string self, string value, int startPos, int endPos)
    {
      // Walks forward from startPos, keeping the latest match; an endPos of -1 means no upper
      // bound. For "a,b,c,d" and "," from 0, endPos 4 stops after matches at 1 and 3 and returns
      // 3, while endPos -1 runs on to 5.
      var idx = self.IndexOf(value, startPos, StringComparison.CurrentCulture);
      var result = idx;

      while (((endPos == -1) && (idx > 0)) ||
             ((endPos > 0) && (idx >= 0) && (idx < endPos)))
      {
        result = idx;
        idx = self.IndexOf(value, idx + 1, StringComparison.CurrentCulture);
      }

      return result;
    }

    public static string Splice(this string self, int startPos, int endPos)
    {
      // Removes the inclusive range startPos..endPos: "abcdef" with 1 and 3 gives "aef". An
      // invalid range, or one that reaches the last character, returns the string unchanged.
      if ((startPos < 0) || (endPos <= startPos) || (endPos >= self.Length))
        return self;

      var left = self.Substring(0, startPos);
      var right = self.Substring(endPos + 1);
      return (left + right);
    }

    public static IEnumerable<string> Extract(this string self, string startToken, string endToken = "")
    {
      var result = new List<string>();

      if (string.IsNullOrEmpty(self) || string.IsNullOrEmpty(startToken))
        return result;

      // Without an end token, the start token also closes each pair.
      if (string.IsNullOrEmpty(endToken))
        endToken = startToken;

      var limit = self.Length;
      var startSize = startToken.Length;
      var endSize = endToken.Length;

      var idx = self.IndexOf(startToken, StringComparison.CurrentCulture);

      while ((idx >= 0) && (idx < limit))
      {
        var j = self.IndexOf(endToken, idx + startSize, StringComparison.CurrentCulture);
        // A missing closing token ends the scan.
        if (j <= idx)
          break;

        var s = idx + startSize;
        // Empty pairs are skipped: "[a][b][]" with "[" and "]" gives "a" and "b".
        if (s < j)
        {
          var item = self.Substring(s, j - s);
          result.Add(item);
        }

        // Searching resumes after the end token, so with "$" as both tokens, "$x$y$" yields only
        // "x".
        idx = self.IndexOf(startToken, j + endSize, StringComparison.CurrentCulture);
      }

      return result;
    }

    public static IEnumerable<string> KeepPrefixIgnoreCase(this IEnumerable<string> coll)
    {
      // Blank entries are dropped and the rest sorted, so a prefix comes before the strings that
      // extend it.
      var sorted = coll.Where(s => s.HasContent()).OrderBy(s => s).ToArray();
      var result = new List<string>();

      string item = null;
      foreach (var i in sorted)
      {
        // An entry is kept only if it does not start with the last kept entry: "/a", "/a/b", "/c"
        // leaves "/a" and "/c", and duplicates collapse to one.
        if ((item == null) || !i.StartsWithIgnoreCase(item))
        {
          item = i;
          result.Add(item);
        }
      }

      return result;
    }
  }
}
