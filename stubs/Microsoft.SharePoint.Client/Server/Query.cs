// Stands in for the SharePoint server behind the client library (CSOM): list schema (fields, content
// types, views), CAML queries over a list's items, and keyword search over the site's files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.SharePoint.Client.Taxonomy;
using IOFile = System.IO.File;

namespace Microsoft.SharePoint.Client
{
    internal sealed partial class Store
    {
        #region Schema

        /// <summary>Name|Type|Display name|flags (R read-only, H hidden) of the fields every list has.</summary>
        static readonly string[] StandardFields =
        {
            "ID|Counter|ID|R", "Title|Text|Title|", "FileLeafRef|File|Name|", "FileRef|Lookup|URL Path|RH", "FileDirRef|Lookup|Path|RH",
            "FSObjType|Lookup|Item Type|RH", "UniqueId|Lookup|Unique Id|RH", "GUID|Guid|GUID|RH", "ContentTypeId|ContentTypeId|Content Type ID|RH",
            "ContentType|Computed|Content Type|", "Created|DateTime|Created|R", "Modified|DateTime|Modified|R", "Author|User|Created By|R",
            "Editor|User|Modified By|R", "CheckoutUser|User|Checked Out To|R", "_UIVersionString|Text|Version|R", "_CheckinComment|Lookup|Check In Comment|R",
            "File_x0020_Type|Text|File Type|R", "File_x0020_Size|Lookup|File Size|R", "owshiddenversion|Integer|owshiddenversion|RH",
            "_Level|Integer|Level|RH", "_UIVersion|Integer|UI Version|RH",
        };

        internal static Guid NameGuid(string name) => new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(name)));

        /// <summary>SchemaXml of every field of a list: the standard ones, then the list's own.</summary>
        internal IEnumerable<XElement> Fields(ListMeta list)
        {
            foreach (var spec in StandardFields)
            {
                var p = spec.Split('|');
                // Built-in fields get IDs hashed from their names here, while SharePoint gives
                // each built-in field a fixed ID, so these IDs do not match those of a real site.
                yield return new XElement("Field", new XAttribute("ID", NameGuid(p[0]).ToString("B")), new XAttribute("Type", p[1]),
                    new XAttribute("Name", p[0]), new XAttribute("StaticName", p[0]), new XAttribute("DisplayName", p[2]),
                    new XAttribute("ReadOnly", p[3].Contains("R") ? "TRUE" : "FALSE"), new XAttribute("Hidden", p[3].Contains("H") ? "TRUE" : "FALSE"),
                    new XAttribute("Group", p[3].Contains("H") ? "_Hidden" : "Core Document Columns"));
            }
            foreach (var xml in list.Fields)
            {
                var field = XElement.Parse(xml);
                var name = (string)field.Attribute("Name") ?? (string)field.Attribute("StaticName");
                if (field.Attribute("ID") == null) field.SetAttributeValue("ID", NameGuid(list.Id + name).ToString("B"));
                if (field.Attribute("StaticName") == null) field.SetAttributeValue("StaticName", name);
                if (field.Attribute("DisplayName") == null) field.SetAttributeValue("DisplayName", name);
                yield return field;
            }
        }

        internal IEnumerable<ContentTypeMeta> ContentTypes(ListMeta list)
        {
            var all = new List<ContentTypeMeta>
            {
                list.IsLibrary ? new ContentTypeMeta { Id = "0x0101", Name = "Document", Group = "Document Content Types" }
                               : new ContentTypeMeta { Id = "0x01", Name = "Item", Group = "List Content Types" },
                new ContentTypeMeta { Id = "0x0120", Name = "Folder", Group = "Folder Content Types" },
            };
            all.RemoveAll(d => list.ContentTypes.Any(c => c.Id.Equals(d.Id, StringComparison.OrdinalIgnoreCase)));
            return all.Concat(list.ContentTypes).ToArray();
        }

        internal ContentTypeMeta ContentTypeOf(ListMeta list, string id) =>
            ContentTypes(list).Where(ct => id.StartsWith(ct.Id, StringComparison.OrdinalIgnoreCase)).OrderByDescending(ct => ct.Id.Length).FirstOrDefault();

        internal IEnumerable<ViewMeta> Views(ListMeta list) => list.Views.Count > 0 ? list.Views : new[]
        {
            new ViewMeta
            {
                Id = NameGuid(list.Id + "view"), Title = list.IsLibrary ? "All Documents" : "All Items", Default = true,
                Query = "<OrderBy><FieldRef Name=\"FileLeafRef\" /></OrderBy>",
                Fields = list.IsLibrary ? new List<string> { "DocIcon", "LinkFilename", "Modified", "Editor" } : new List<string> { "LinkTitle" },
            }
        };

        /// <summary>The text a lookup field shows for an item id of its source list.</summary>
        string LookupText(ListMeta list, string field, int id)
        {
            var def = list == null ? null : Fields(list).FirstOrDefault(f => (string)f.Attribute("Name") == field);
            if (!Guid.TryParse((string)def?.Attribute("List"), out var source)) return null;
            var target = ListById(source);
            if (target == null) return null;
            var rel = fMeta.Items.FirstOrDefault(kv => kv.Value.Id == id && Under(kv.Key, target.Path) && ListOf(kv.Key) == target).Key;
            return rel == null ? null : Values(rel)[(string)def.Attribute("ShowField") ?? "Title"]?.ToString();
        }

        #endregion

        #region CAML

        /// <summary>
        /// The items of a list that a CAML view selects: Scope (default: the folder's own items;
        /// Recursive: files below; RecursiveAll: files and folders below; FilesOnly), Where, OrderBy
        /// (default by ID) and RowLimit; paging goes on from the position a former page returned.
        /// </summary>
        internal List<string> Query(ListMeta list, string folderUrl, string viewXml, string paging, int user, out string next)
        {
            XElement view = null;
            if (!string.IsNullOrWhiteSpace(viewXml))
                try { view = XElement.Parse(viewXml); }
                catch (System.Xml.XmlException x) { throw Fail("The CAML query is not valid XML: " + x.Message, -2147024809); }
            var scope = (string)view?.Attribute("Scope") ?? "";
            var folder = string.IsNullOrEmpty(folderUrl) ? list.Path : Rel(folderUrl);
            if (!Under(folder, list.Path) || Kind(folder) != NodeKind.Folder) throw NotFound(Url(folder));
            var nodes = scope.StartsWith("Recursive", StringComparison.OrdinalIgnoreCase) ? Descendants(folder) : Children(folder);
            if (scope.Equals("Recursive", StringComparison.OrdinalIgnoreCase) || scope.Equals("FilesOnly", StringComparison.OrdinalIgnoreCase))
                nodes = nodes.Where(n => Kind(n) == NodeKind.File);
            var rows = nodes.Select(n => (rel: n, values: Values(n))).ToList();

            var where = Find(view, "Where")?.Elements().FirstOrDefault();
            if (where != null) rows = rows.Where(r => Eval(where, r.values, user)).ToList();

            IOrderedEnumerable<(string rel, Dictionary<string, object> values)> sorted = null;
            foreach (var key in Find(view, "OrderBy")?.Elements().Where(e => e.Name.LocalName == "FieldRef") ?? Enumerable.Empty<XElement>())
            {
                var name = (string)key.Attribute("Name");
                var desc = "FALSE".Equals((string)key.Attribute("Ascending"), StringComparison.OrdinalIgnoreCase);
                Func<(string rel, Dictionary<string, object> values), object> by = r => SortKey(r.values, name);
                sorted = sorted == null
                    ? (desc ? rows.OrderByDescending(by, ValueComparer.Instance) : rows.OrderBy(by, ValueComparer.Instance))
                    : (desc ? sorted.ThenByDescending(by, ValueComparer.Instance) : sorted.ThenBy(by, ValueComparer.Instance));
            }
            var ordered = (sorted ?? rows.OrderBy(r => (int)r.values["ID"])).Select(r => r.rel).ToList();

            int start = 0, limit = int.TryParse(Find(view, "RowLimit")?.Value.Trim(), out var l) && l > 0 ? l : int.MaxValue;
            var m = Regex.Match(paging ?? "", @"p_Index=(\d+)");
            if (m.Success) start = int.Parse(m.Groups[1].Value);
            // The paging string holds a plain row index, whereas SharePoint's paging string
            // carries the ID and sort values of the last row returned; here, items added or
            // removed between pages shift where the next page starts.
            next = limit < int.MaxValue && start + limit < ordered.Count ? $"Paged=TRUE&p_Index={start + limit}" : null;
            return ordered.Skip(start).Take(limit).ToList();
        }

        static XElement Find(XElement view, string name) =>
            view == null ? null
            : view.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase) ? view
            : view.Descendants().FirstOrDefault(e => e.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase));

        static XElement Child(XElement e, string name) =>
            e.Elements().FirstOrDefault(c => c.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase));

        static object SortKey(Dictionary<string, object> values, string name)
        {
            values.TryGetValue(name, out var v);
            switch (v)
            {
                case FieldLookupValue lv: return lv.LookupValue;
                case ContentTypeId c: return c.StringValue;
                case string s when double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && name.Contains("Size"): return d;
                default: return v;
            }
        }

        bool Eval(XElement e, Dictionary<string, object> values, int user)
        {
            var op = e.Name.LocalName;
            switch (op)
            {
                case "And": return e.Elements().All(c => Eval(c, values, user));
                case "Or": return e.Elements().Any(c => Eval(c, values, user));
            }
            var fieldRef = Child(e, "FieldRef");
            if (fieldRef == null) throw Fail($"The CAML element <{op}> has no FieldRef.", -2147024809);
            values.TryGetValue((string)fieldRef.Attribute("Name") ?? "", out var raw);
            var byId = "TRUE".Equals((string)fieldRef.Attribute("LookupId"), StringComparison.OrdinalIgnoreCase);
            var valueEl = Child(e, "Value");
            var type = (string)(valueEl?.Attribute("Type") ?? valueEl?.Attribute("type")) ?? "Text";
            var numeric = new[] { "Integer", "Counter", "Number", "Currency", "ModStat" }.Contains(type, StringComparer.OrdinalIgnoreCase);
            var candidates = Candidates(raw, byId || numeric).ToList();
            switch (op)
            {
                case "IsNull": return candidates.All(c => c == null || c as string == "");
                case "IsNotNull": return candidates.Any(c => c != null && c as string != "");
                case "In":
                    var options = Child(e, "Values")?.Elements().Select(v => Target(v, user)).ToList() ?? new List<object>();
                    return candidates.Any(c => options.Any(o => Compare(c, o, type, valueEl) == 0));
            }
            var target = valueEl == null ? null : Target(valueEl, user);
            switch (op)
            {
                case "Eq": return candidates.Any(c => Compare(c, target, type, valueEl) == 0);
                case "Neq": return !candidates.Any(c => Compare(c, target, type, valueEl) == 0);
                case "Gt": return candidates.Any(c => Compare(c, target, type, valueEl) is int r && r > 0 && r != int.MinValue);
                case "Geq": return candidates.Any(c => Compare(c, target, type, valueEl) is int r && r >= 0);
                case "Lt": return candidates.Any(c => Compare(c, target, type, valueEl) is int r && r < 0 && r != int.MinValue);
                case "Leq": return candidates.Any(c => Compare(c, target, type, valueEl) is int r && r <= 0 && r != int.MinValue);
                case "Contains": return candidates.Any(c => c != null && c.ToString().IndexOf(target?.ToString() ?? "", StringComparison.OrdinalIgnoreCase) >= 0);
                case "BeginsWith": return candidates.Any(c => c != null && c.ToString().StartsWith(target?.ToString() ?? "", StringComparison.OrdinalIgnoreCase));
            }
            // Other CAML operators, such as Includes, NotIncludes, Membership and
            // DateRangesOverlap, fail here, while SharePoint accepts them.
            throw Fail($"The CAML element <{op}> is not supported.", -2147024809);
        }

        /// <summary>The values a field holds, as compared: lookups by id or by text, one per entry of a multi-value.</summary>
        static IEnumerable<object> Candidates(object raw, bool byId)
        {
            switch (raw)
            {
                case null: return new object[] { null };
                case string s: return new object[] { s };
                case FieldLookupValue lv: return new object[] { byId ? (object)lv.LookupId : lv.LookupValue };
                case TaxonomyFieldValue t: return new object[] { t.Label };
                case ContentTypeId c: return new object[] { c.StringValue };
                case Guid g: return new object[] { g.ToString("D") };
                case IEnumerable e:
                    var all = e.Cast<object>().SelectMany(i => Candidates(i, byId)).ToList();
                    return all.Count == 0 ? new object[] { null } : all;
                default: return new[] { raw };
            }
        }

        /// <summary>A CAML Value: its text, the current user's id for &lt;UserID/&gt;, or a day for &lt;Today/&gt;.</summary>
        static object Target(XElement value, int user)
        {
            var inner = value.Elements().FirstOrDefault();
            if (inner?.Name.LocalName == "UserID") return user;
            if (inner?.Name.LocalName == "Today")
                return DateTime.Today.AddDays(int.TryParse((string)inner.Attribute("OffsetDays") ?? (string)inner.Attribute("Offset"), out var d) ? d : 0);
            return value.Value.Trim();
        }

        /// <summary>Compares a field value with a CAML value; int.MinValue when they cannot be compared.</summary>
        static int Compare(object value, object target, string type, XElement valueEl)
        {
            if (value == null || target == null) return value == target ? 0 : int.MinValue;
            var text = Convert.ToString(target, CultureInfo.InvariantCulture);
            if (value is DateTime || type.Equals("DateTime", StringComparison.OrdinalIgnoreCase))
            {
                var left = value is DateTime v ? v : DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var p) ? p : (DateTime?)null;
                var right = target is DateTime t ? t : DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var q) ? q : (DateTime?)null;
                if (left == null || right == null) return int.MinValue;
                DateTime a = Local(left.Value), b = Local(right.Value);
                if (!"TRUE".Equals((string)valueEl?.Attribute("IncludeTimeValue"), StringComparison.OrdinalIgnoreCase)) (a, b) = (a.Date, b.Date);
                return a.CompareTo(b);
            }
            if (value is bool || type.Equals("Boolean", StringComparison.OrdinalIgnoreCase))
                return Flag(value).CompareTo(Flag(target));
            if (value is int || value is long || value is double || value is decimal
                || new[] { "Integer", "Counter", "Number", "Currency" }.Contains(type, StringComparer.OrdinalIgnoreCase))
            {
                if (double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                    && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                    return x.CompareTo(y);
            }
            if (type.Equals("Guid", StringComparison.OrdinalIgnoreCase) && Guid.TryParse(value.ToString(), out var g1) && Guid.TryParse(text, out var g2))
                return g1 == g2 ? 0 : 1;
            return Math.Sign(string.Compare(value.ToString(), text, StringComparison.OrdinalIgnoreCase));
        }

        static DateTime Local(DateTime t) => t.Kind == DateTimeKind.Utc ? t.ToLocalTime() : t;
        static bool Flag(object v) => v is bool b ? b : v?.ToString() == "1" || "true".Equals(v?.ToString(), StringComparison.OrdinalIgnoreCase);

        sealed class ValueComparer : IComparer<object>
        {
            internal static readonly ValueComparer Instance = new ValueComparer();
            public int Compare(object x, object y)
            {
                if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
                if (x.GetType() == y.GetType() && x is IComparable c) return c.CompareTo(y);
                return string.Compare(x.ToString(), y.ToString(), StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion

        #region Keyword search

        /// <summary>
        /// Rows of the files (and folders) that a keyword query matches. Terms are ANDed, OR starts
        /// another alternative, NOT or a leading '-' negates, "(...)" groups; "prop:value" restricts a property
        /// (path, IsDocument, filename, filetype, title, author, ...); a bare word or "phrase" must
        /// occur in the name, the title or the text of the file. A web id as source narrows to that web.
        /// </summary>
        internal List<Dictionary<string, object>> Search(string kql, Guid sourceId, int rowLimit, int startRow)
        {
            var scope = WebById(sourceId)?.Path;
            var tokens = Regex.Matches(kql ?? "", @"(-?)(?:(\()|\)|(?:([\w.]+)\s*[:=]\s*)?(""[^""]*""|[^\s()]+))").Cast<Match>().ToList();
            int pos = 0;
            string hit = null;
            // One level: alternatives split by OR, each a run of ANDed terms or "(...)" groups; stops at ")".
            Func<Dictionary<string, object>, string, bool> Parse(bool negated)
            {
                var groups = new List<List<Func<Dictionary<string, object>, string, bool>>> { new List<Func<Dictionary<string, object>, string, bool>>() };
                bool negate = false;
                for (; pos < tokens.Count && tokens[pos].Value != ")"; pos++)
                {
                    var m = tokens[pos];
                    var (prop, value) = (m.Groups[3].Success ? m.Groups[3].Value : null, m.Groups[4].Value.Trim('"'));
                    if (prop == null && value == "AND") continue;
                    if (prop == null && value == "OR") { groups.Add(new List<Func<Dictionary<string, object>, string, bool>>()); continue; }
                    if (prop == null && value == "NOT") { negate = true; continue; }
                    bool not = negate || m.Groups[1].Length > 0;
                    negate = false;
                    if (!m.Groups[2].Success && prop == null && not == negated && hit == null) hit = value;
                    Func<Dictionary<string, object>, string, bool> term = (row, text) => _Matches(row, text, prop, value);
                    if (m.Groups[2].Success) { pos++; term = Parse(negated != not); }
                    groups.Last().Add(not ? (row, text) => !term(row, text) : term);
                }
                return (row, text) => groups.Any(g => g.Count > 0 && g.All(t => t(row, text)));
            }
            var query = Parse(false);
            var rows = new List<Dictionary<string, object>>();
            // Matches against the current files on every call, so changes show up at once;
            // SharePoint search reads a crawled index and sees changes only after a crawl.
            foreach (var web in fMeta.Webs.Where(w => scope == null || Under(w.Path, scope)).ToArray())
                foreach (var list in Lists(web.Path).Where(l => l.IsLibrary && !l.Hidden))
                    foreach (var rel in Descendants(list.Path))
                    {
                        var row = _Row(rel, web, list);
                        var text = Kind(rel) == NodeKind.File ? _Text(rel) : "";
                        if (query(row, text))
                        {
                            int at = hit == null ? 0 : Math.Max(0, text.IndexOf(hit, StringComparison.OrdinalIgnoreCase));
                            // The summary is plain text cut from around the first term, without
                            // the <c0> hit markers and <ddd/> separators that SharePoint puts into
                            // HitHighlightedSummary.
                            row["HitHighlightedSummary"] = text.Substring(Math.Max(0, at - 40), Math.Min(text.Length - Math.Max(0, at - 40), 200)).Trim();
                            rows.Add(row);
                        }
                    }
            return rows.Skip(Math.Max(0, startRow)).Take(rowLimit > 0 ? rowLimit : 500).ToList();
        }

        Dictionary<string, object> _Row(string rel, WebMeta web, ListMeta list)
        {
            var values = Values(rel);
            var isFile = Kind(rel) == NodeKind.File;
            return new Dictionary<string, object>
            {
                ["UniqueId"] = ((Guid)values["UniqueId"]).ToString("B"),
                ["Title"] = (string)values["Title"] ?? Path.GetFileNameWithoutExtension(Leaf(rel)),
                ["FileName"] = Leaf(rel),
                ["Path"] = SiteUrl.Substring(0, SiteUrl.Length - SrvRel.Length) + Url(rel),
                ["ParentLink"] = SiteUrl.Substring(0, SiteUrl.Length - SrvRel.Length) + Url(Parent(rel)),
                ["IsDocument"] = isFile,
                ["FileExtension"] = isFile ? Path.GetExtension(rel).TrimStart('.') : null,
                ["Size"] = isFile ? new FileInfo(Phys(rel)).Length : 0L,
                ["LastModifiedTime"] = values["Modified"],
                ["Write"] = values["Modified"],
                ["Author"] = ((FieldUserValue)values["Author"]).LookupValue,
                ["ContentTypeId"] = values["ContentTypeId"].ToString(),
                ["ListId"] = list.Id.ToString("D"),
                ["WebId"] = web.Id.ToString("D"),
                ["SiteId"] = fMeta.Id.ToString("D"),
                ["SPWebUrl"] = SiteUrl.Substring(0, SiteUrl.Length - SrvRel.Length) + Url(web.Path),
            };
        }

        string _Text(string rel)
        {
            var phys = Phys(rel);
            // Files over 4 MiB, and files holding a NUL byte as binary formats do, yield no text
            // here, so their content never matches; SharePoint extracts and indexes the text of
            // common document formats.
            if (new FileInfo(phys).Length > 4 << 20) return "";
            var text = Encoding.UTF8.GetString(IOFile.ReadAllBytes(phys));
            if (text.IndexOf('\0') >= 0) return "";
            return Regex.Replace(Regex.Replace(text, "<[^>]*>", " "), @"\s+", " ").Trim();
        }

        static bool _Matches(Dictionary<string, object> row, string text, string prop, string value)
        {
            bool Has(object v) => v != null && v.ToString().IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
            switch (prop?.ToLowerInvariant())
            {
                case null: return Has(row["FileName"]) || Has(row["Title"]) || Has(text);
                case "path": return ((string)row["Path"] + "/").StartsWith(Uri.UnescapeDataString(value).TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase);
                case "isdocument": return (bool)row["IsDocument"] == (value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase));
                case "filetype": case "fileextension": return value.Equals((string)row["FileExtension"], StringComparison.OrdinalIgnoreCase);
                default:
                    var key = row.Keys.FirstOrDefault(k => k.Equals(prop, StringComparison.OrdinalIgnoreCase));
                    return key != null && Has(row[key]);
            }
        }

        #endregion
    }
}
