// Part of the document-server stand-in: attribute values as the queries see them, and typed
// comparison of text values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Renrilio.Garredex.FS.DataModel.Core.Schema;

namespace Renrilio.Garredex.FS.Server
{
    internal static class Values
    {
        public const string NullId = "0000000000000000";

        /// <summary>
        /// An attribute's values; a single-valued attribute never set reads as its type's default
        /// (empty text, 0, false, the null id; a date stays empty). A folder's r_link_cnt counts
        /// what is linked into it.
        /// </summary>
        public static IList<string> Of(Repository repository, RepoObject o, string name, AttrDef attr)
        {
            if (string.Equals(name, "r_link_cnt", StringComparison.OrdinalIgnoreCase) && repository.IsFolder(o))
            {
                return new[] { repository.Children(o.Id).Count().ToString(CultureInfo.InvariantCulture) };
            }
            if (o.Has(name) || attr == null || attr.Repeating)
            {
                return o.GetAll(name);
            }
            switch (attr.Type)
            {
                case DataType.DATE: return new string[0];
                case DataType.BOOLEAN: return new[] { "false" };
                case DataType.OBJECT_ID: return new[] { NullId };
                case DataType.STRING:
                case DataType.CUSTOM: return new[] { "" };
                default: return new[] { "0" };
            }
        }

        /// <summary>
        /// Compares as the attribute's type: numbers, dates and booleans by value, text ordinally
        /// (ignoring case if asked). Null when a side can't be read as that type.
        /// </summary>
        public static int? Compare(string left, string right, DataType type, bool ignoreCase = false)
        {
            switch (type)
            {
                case DataType.INTEGER:
                case DataType.SHORT:
                case DataType.LONG:
                case DataType.DOUBLE:
                    return double.TryParse(left, NumberStyles.Float, CultureInfo.InvariantCulture, out var l)
                        && double.TryParse(right, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? l.CompareTo(r) : (int?)null;
                case DataType.DATE:
                    var ld = Date(left);
                    var rd = Date(right);
                    return ld.HasValue && rd.HasValue ? ld.Value.CompareTo(rd.Value) : (int?)null;
                case DataType.BOOLEAN:
                    var lb = Bool(left);
                    var rb = Bool(right);
                    return lb.HasValue && rb.HasValue ? lb.Value.CompareTo(rb.Value) : (int?)null;
                default:
                    return string.Compare(left ?? "", right ?? "", ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            }
        }

        public static DateTime? Date(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
            {
                return date;
            }
            return null;
        }

        public static bool? Bool(string text)
        {
            switch ((text ?? "").Trim().ToUpperInvariant())
            {
                case "TRUE": case "T": case "1": return true;
                case "FALSE": case "F": case "0": return false;
                default: return null;
            }
        }

        /// <summary>
        /// A DQL LIKE pattern (% any run, _ one character) as a regular expression.
        /// </summary>
        public static Regex Like(string pattern, char? escape, bool ignoreCase)
        {
            var text = new System.Text.StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (escape.HasValue && c == escape.Value && i + 1 < pattern.Length)
                {
                    text.Append(Regex.Escape(pattern[++i].ToString()));
                }
                else
                {
                    text.Append(c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()));
                }
            }
            return new Regex(text.Append("$").ToString(), RegexOptions.Singleline | (ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None));
        }
    }
}
