// Stands in for the SharePoint server behind the client library (CSOM): files, folders and list items
// of a site folder, with their ids, field values, versions, check-outs and the recycle bin.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SharePoint.Client.Taxonomy;
using Newtonsoft.Json.Linq;
using IOFile = System.IO.File;

namespace Microsoft.SharePoint.Client
{
    internal enum NodeKind { None, File, Folder }

    internal sealed partial class Store
    {
        #region Nodes

        /// <summary>What a site path is: a file (or an item of a plain list), a folder, or nothing.</summary>
        internal NodeKind Kind(string rel)
        {
            if (rel == null) return NodeKind.None;
            var phys = Phys(rel);
            if (IOFile.Exists(phys)) return NodeKind.File;
            if (Directory.Exists(phys)) return NodeKind.Folder;
            var list = ListOf(rel);
            if (list != null && !list.IsLibrary)
                return rel.Equals(list.Path, StringComparison.OrdinalIgnoreCase) ? NodeKind.Folder
                    : fMeta.Items.ContainsKey(rel) ? NodeKind.File : NodeKind.None;
            return NodeKind.None;
        }

        /// <summary>The item record of an existing file or folder inside a list; made on first sight.</summary>
        internal ItemMeta Item(string rel)
        {
            var kind = Kind(rel);
            if (kind == NodeKind.None) return null;
            if (fMeta.Items.TryGetValue(rel, out var item)) return item;
            var list = ListOf(rel);
            if (list == null || rel.Equals(list.Path, StringComparison.OrdinalIgnoreCase)) return null;
            var phys = Phys(rel);
            var time = kind == NodeKind.File ? IOFile.GetLastWriteTimeUtc(phys) : Directory.GetLastWriteTimeUtc(phys);
            // In this stub, ids come from the list's counter when an item is first looked at, not
            // when it was created as in SharePoint. Two files added outside the site therefore get
            // ids in the order code touches them. Such items also start with the system user as
            // author and editor, and take both times from the disk's last write time.
            item = new ItemMeta { UniqueId = Guid.NewGuid(), Id = list.NextId++, Created = time, Modified = time, Author = SystemUserId, Editor = SystemUserId };
            fMeta.Items[rel] = item;
            Touch();
            return item;
        }

        internal ItemMeta ItemOrThrow(string rel) => Item(rel) ?? throw NotFound(Url(rel ?? ""));

        /// <summary>Site paths of the files and folders directly in a folder.</summary>
        internal IEnumerable<string> Children(string rel)
        {
            var list = ListOf(rel);
            if (list != null && !list.IsLibrary)
                return fMeta.Items.Keys.Where(k => Parent(k).Equals(rel, StringComparison.OrdinalIgnoreCase)).ToArray();
            var dir = Phys(rel);
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.EnumerateFileSystemEntries(dir).Where(Visible)
                .Select(p => Join(rel, Path.GetFileName(p)))
                .Where(p => !IsWeb(p) && !fMeta.Lists.Any(l => Under(l.Path, p)))
                .OrderBy(p => p, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        internal IEnumerable<string> Descendants(string rel) =>
            Children(rel).SelectMany(c => Kind(c) == NodeKind.Folder ? new[] { c }.Concat(Descendants(c)) : new[] { c });

        /// <summary>Finds a file or folder by its unique id, giving every unseen item an id first.</summary>
        internal string PathOf(Guid uniqueId)
        {
            var hit = fMeta.Items.FirstOrDefault(kv => kv.Value.UniqueId == uniqueId).Key;
            if (hit != null) return hit;
            foreach (var web in fMeta.Webs.ToArray())
                foreach (var list in Lists(web.Path))
                    foreach (var rel in Descendants(list.Path)) Item(rel);
            return fMeta.Items.FirstOrDefault(kv => kv.Value.UniqueId == uniqueId).Key;
        }

        static void CheckHolder(ItemMeta item, string rel, int user)
        {
            if (item?.CheckoutUser != null && item.CheckoutUser != user)
                throw Fail($"The file \"{rel}\" is checked out or locked for editing by another user.", -2130575306);
        }

        #endregion

        #region Field values

        /// <summary>The field values of an item: the standard ones computed, the rest as stored.</summary>
        internal Dictionary<string, object> Values(string rel, bool utc = true)
        {
            var item = ItemOrThrow(rel);
            var list = ListOf(rel);
            var kind = Kind(rel);
            var leaf = Leaf(rel);
            var phys = Phys(rel);
            DateTime Time(DateTime t) => utc ? DateTime.SpecifyKind(t, DateTimeKind.Utc) : DateTime.SpecifyKind(t, DateTimeKind.Utc).ToLocalTime();
            // This stub sets ContentTypeId to a bare base id: 0x0120 for folders, 0x0101 for
            // library files and 0x01 for list items. A stored ContentTypeId value replaces it. In
            // SharePoint, an item carries the id of its list's own content type, which extends the
            // base id.
            var values = new Dictionary<string, object>
            {
                ["ID"] = item.Id,
                ["GUID"] = item.UniqueId,
                ["UniqueId"] = item.UniqueId,
                ["FileLeafRef"] = leaf,
                ["FileRef"] = Url(rel),
                ["FileDirRef"] = Url(Parent(rel)),
                ["FSObjType"] = kind == NodeKind.Folder ? 1 : 0,
                ["Title"] = kind == NodeKind.Folder ? leaf : null,
                ["ContentTypeId"] = new ContentTypeId(kind == NodeKind.Folder ? "0x0120" : list.IsLibrary ? "0x0101" : "0x01"),
                ["Created"] = Time(item.Created),
                ["Modified"] = Time(item.Modified),
                ["Author"] = UserValue(item.Author),
                ["Editor"] = UserValue(item.Editor),
                ["CheckoutUser"] = item.CheckoutUser == null ? null : UserValue(item.CheckoutUser.Value),
                ["_UIVersionString"] = $"{item.Major}.{item.Minor}",
                ["_UIVersion"] = item.Major * 512 + item.Minor,
                ["_Level"] = item.CheckoutUser != null ? 255 : item.Minor == 0 ? 1 : 2,
                ["owshiddenversion"] = item.Hidden,
                ["_CheckinComment"] = item.Comment,
            };
            if (kind == NodeKind.File && list.IsLibrary)
            {
                values["File_x0020_Type"] = Path.GetExtension(leaf).TrimStart('.');
                values["File_x0020_Size"] = new FileInfo(phys).Length.ToString();
            }
            // Every list field the item has no stored value for reads as null here, even when its
            // schema has a Default element. SharePoint fills in field defaults when an item is
            // created.
            foreach (var field in list.Fields.Select(System.Xml.Linq.XElement.Parse))
                values[(string)field.Attribute("Name") ?? ""] = null;
            foreach (var kv in item.Values)
                values[kv.Key] = kv.Key == "ContentTypeId" ? new ContentTypeId((string)kv.Value) : FromJson(kv.Value, list, kv.Key);
            values["ContentType"] = ContentTypeOf(list, values["ContentTypeId"].ToString())?.Name;
            return values;
        }

        FieldUserValue UserValue(int id)
        {
            var user = User(id);
            return new FieldUserValue { LookupId = id, LookupValue = user?.Title, Email = user?.Email };
        }

        static readonly HashSet<string> Computed = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ID", "GUID", "UniqueId", "FileRef", "FileDirRef", "FSObjType", "CheckoutUser", "_UIVersionString", "_UIVersion",
            "_Level", "owshiddenversion", "_CheckinComment", "File_x0020_Type", "File_x0020_Size", "ContentType"
        };

        /// <summary>Stores the values set on an item; a new FileLeafRef renames it. Returns its path after.</summary>
        internal string Update(string rel, IDictionary<string, object> changes, int user)
        {
            var item = ItemOrThrow(rel);
            CheckHolder(item, Url(rel), user);
            (item.Modified, item.Editor) = (DateTime.UtcNow, user);
            foreach (var kv in changes)
            {
                switch (kv.Key)
                {
                    case "FileLeafRef": continue;
                    case "Created": item.Created = Convert.ToDateTime(kv.Value).ToUniversalTime(); continue;
                    case "Modified": item.Modified = Convert.ToDateTime(kv.Value).ToUniversalTime(); continue;
                    case "Author": item.Author = ((FieldLookupValue)kv.Value).LookupId; continue;
                    case "Editor": item.Editor = ((FieldLookupValue)kv.Value).LookupId; continue;
                }
                if (Computed.Contains(kv.Key)) continue;
                if (kv.Value == null) item.Values.Remove(kv.Key);
                else item.Values[kv.Key] = kv.Key == "ContentTypeId" ? new JValue(kv.Value.ToString()) : ToJson(kv.Value);
            }
            item.Hidden++;
            Touch();
            if (changes.TryGetValue("FileLeafRef", out var name) && name is string s && !s.Equals(Leaf(rel)))
            {
                var to = Join(Parent(rel), s);
                Move(rel, to, false, user);
                return to;
            }
            return rel;
        }

        static JToken ToJson(object value)
        {
            switch (value)
            {
                case null: return JValue.CreateNull();
                case FieldUserValue u: return new JObject { ["_t"] = "User", ["LookupId"] = u.LookupId };
                case FieldLookupValue l: return new JObject { ["_t"] = "Lookup", ["LookupId"] = l.LookupId, ["LookupValue"] = l.LookupValue };
                case FieldUrlValue u: return new JObject { ["_t"] = "Url", ["Url"] = u.Url, ["Description"] = u.Description };
                case TaxonomyFieldValue t: return new JObject { ["_t"] = "Tax", ["Label"] = t.Label, ["TermGuid"] = t.TermGuid, ["WssId"] = t.WssId };
                case ContentTypeId c: return c.StringValue;
                case string s: return s;
                case IEnumerable e: return new JArray(e.Cast<object>().Select(ToJson));
                default: return JToken.FromObject(value);
            }
        }

        object FromJson(JToken token, ListMeta list, string field)
        {
            switch (token)
            {
                case JObject o:
                    switch ((string)o["_t"])
                    {
                        case "User": return UserValue((int)o["LookupId"]);
                        case "Lookup":
                            var id = (int)o["LookupId"];
                            return new FieldLookupValue { LookupId = id, LookupValue = (string)o["LookupValue"] ?? LookupText(list, field, id) };
                        case "Url": return new FieldUrlValue { Url = (string)o["Url"], Description = (string)o["Description"] };
                        case "Tax": return new TaxonomyFieldValue { Label = (string)o["Label"], TermGuid = (string)o["TermGuid"], WssId = (int?)o["WssId"] ?? -1 };
                    }
                    return o.ToObject<Dictionary<string, object>>();
                case JArray a:
                    var items = a.Select(t => FromJson(t, list, field)).ToArray();
                    if (items.Length > 0 && items.All(i => i is FieldUserValue)) return items.Cast<FieldUserValue>().ToArray();
                    if (items.Length > 0 && items.All(i => i is FieldLookupValue)) return items.Cast<FieldLookupValue>().ToArray();
                    if (items.Length > 0 && items.All(i => i is TaxonomyFieldValue)) return new TaxonomyFieldValueCollection(items.Cast<TaxonomyFieldValue>());
                    return items.Select(i => i?.ToString()).ToArray();
                case JValue v when v.Type == JTokenType.Date: return DateTime.SpecifyKind((DateTime)v, DateTimeKind.Utc);
                case JValue v when v.Type == JTokenType.Integer: return (long)v >= int.MinValue && (long)v <= int.MaxValue ? (object)(int)v : (long)v;
                case JValue v: return v.Value;
            }
            return null;
        }

        #endregion

        #region Content, folders, check-out and versions

        internal byte[] Read(string rel)
        {
            if (Kind(rel) != NodeKind.File || !ListOrThrow(rel).IsLibrary) throw NotFound(Url(rel));
            return IOFile.ReadAllBytes(Phys(rel));
        }

        /// <summary>Writes a file's bytes; a new file starts as the list's first version (checked out where the list forces it).</summary>
        internal string Write(string rel, byte[] content, bool overwrite, int user)
        {
            var list = ListOrThrow(rel);
            if (Kind(Parent(rel)) != NodeKind.Folder) throw NotFound(Url(Parent(rel)));
            var kind = Kind(rel);
            if (kind == NodeKind.Folder) throw Fail($"A folder named {Url(rel)} already exists.");
            if (kind == NodeKind.File)
            {
                if (!overwrite) throw Fail($"A file with the name {Url(rel)} already exists.", -2130575257);
                var item = ItemOrThrow(rel);
                CheckHolder(item, Url(rel), user);
                IOFile.WriteAllBytes(Phys(rel), content);
                (item.Modified, item.Editor) = (DateTime.UtcNow, user);
                item.Hidden++;
                Touch();
                return rel;
            }
            IOFile.WriteAllBytes(Path.Combine(Phys(Parent(rel)), Leaf(rel)), content);
            var added = Item(rel);
            (added.Author, added.Editor) = (user, user);
            if (list.EnableVersioning && list.EnableMinorVersions) (added.Major, added.Minor) = (0, 1);
            if (list.ForceCheckout) (added.CheckoutUser, added.CheckedIn) = (user, false);
            return rel;
        }

        /// <summary>Makes a folder and the ones above it inside a list; an existing folder is kept.</summary>
        internal string CreateFolder(string rel, int user)
        {
            var list = ListOrThrow(rel);
            if (Kind(rel) == NodeKind.File) throw Fail($"A file named {Url(rel)} already exists.");
            if (Kind(rel) == NodeKind.None)
            {
                if (!rel.Equals(list.Path, StringComparison.OrdinalIgnoreCase) && Kind(Parent(rel)) != NodeKind.Folder)
                    CreateFolder(Parent(rel), user);
                Directory.CreateDirectory(Path.Combine(Phys(Parent(rel)), Leaf(rel)));
                var item = Item(rel);
                if (item != null) (item.Author, item.Editor) = (user, user);
            }
            return rel;
        }

        string CheckoutCopy(ItemMeta item) => Path.Combine(MetaDir, "checkout", item.UniqueId.ToString("N"));

        internal void CheckOut(string rel, int user)
        {
            if (Kind(rel) != NodeKind.File) throw NotFound(Url(rel));
            var item = ItemOrThrow(rel);
            if (item.CheckoutUser != null)
                throw Fail($"The file \"{Url(rel)}\" is checked out for editing by {User(item.CheckoutUser.Value)?.Title}.", -2130575306);
            Directory.CreateDirectory(Path.GetDirectoryName(CheckoutCopy(item)));
            IOFile.Copy(Phys(rel), CheckoutCopy(item), true);
            item.CheckoutUser = user;
            item.Hidden++;
            Touch();
        }

        internal void CheckIn(string rel, string comment, CheckinType type, int user)
        {
            var item = _CheckedOutTo(rel, user);
            var list = ListOf(rel);
            if (list.EnableVersioning && type != CheckinType.OverwriteCheckIn || !item.CheckedIn)
            {
                if (type != CheckinType.MajorCheckIn && list.EnableMinorVersions) item.Minor = item.CheckedIn ? item.Minor + 1 : Math.Max(item.Minor, 1);
                else (item.Major, item.Minor) = (item.CheckedIn || item.Major == 0 ? item.Major + 1 : item.Major, 0);
            }
            (item.CheckoutUser, item.CheckedIn, item.Comment) = (null, true, comment ?? "");
            (item.Modified, item.Editor) = (DateTime.UtcNow, user);
            item.Hidden++;
            IOFile.Delete(CheckoutCopy(item));
            Touch();
        }

        internal void UndoCheckOut(string rel, int user)
        {
            var item = _CheckedOutTo(rel, user);
            if (!item.CheckedIn)
                throw Fail($"The file \"{Url(rel)}\" has no checked-in version to return to.", -2130239094);
            if (IOFile.Exists(CheckoutCopy(item)))
            {
                IOFile.Copy(CheckoutCopy(item), Phys(rel), true);
                IOFile.Delete(CheckoutCopy(item));
            }
            item.CheckoutUser = null;
            item.Hidden++;
            Touch();
        }

        ItemMeta _CheckedOutTo(string rel, int user)
        {
            if (Kind(rel) != NodeKind.File) throw NotFound(Url(rel));
            var item = ItemOrThrow(rel);
            if (item.CheckoutUser == null) throw Fail($"The file \"{Url(rel)}\" is not checked out.", -2130575305);
            CheckHolder(item, Url(rel), user);
            return item;
        }

        internal void Publish(string rel, string comment, bool publish, int user)
        {
            if (Kind(rel) != NodeKind.File) throw NotFound(Url(rel));
            var item = ItemOrThrow(rel);
            if (item.CheckoutUser != null) throw Fail($"The file \"{Url(rel)}\" is checked out; check it in first.", -2130575306);
            if (publish)
            {
                if (item.Minor == 0) throw Fail($"The file \"{Url(rel)}\" has no draft version to publish.");
                (item.Major, item.Minor) = (item.Major + 1, 0);
            }
            else
            {
                if (item.Minor != 0 || item.Major == 0) throw Fail($"The file \"{Url(rel)}\" has no published version to unpublish.");
                (item.Major, item.Minor) = (item.Major - 1, 1);
            }
            (item.Comment, item.Modified, item.Editor) = (comment ?? "", DateTime.UtcNow, user);
            item.Hidden++;
            Touch();
        }

        #endregion

        #region Move, copy, delete, recycle bin

        void _Free(string to, bool overwrite, int user)
        {
            if (Kind(to) == NodeKind.None) return;
            if (!overwrite) throw Fail($"A file or folder with the name {Url(to)} already exists.", -2130575257);
            Delete(to, user);
        }

        internal void Move(string from, string to, bool overwrite, int user)
        {
            var kind = Kind(from);
            if (kind == NodeKind.None) throw NotFound(Url(from));
            ListOrThrow(to);
            if (Under(to, from)) throw Fail($"Cannot move {Url(from)} into itself.");
            CheckHolder(Item(from), Url(from), user);
            _Free(to, overwrite, user);
            if (Kind(Parent(to)) != NodeKind.Folder) throw NotFound(Url(Parent(to)));
            var target = Path.Combine(Phys(Parent(to)), Leaf(to));
            foreach (var rel in kind == NodeKind.Folder ? Descendants(from).ToArray() : new string[0]) Item(rel);
            Item(from);
            if (kind == NodeKind.File) IOFile.Move(Phys(from), target);
            else Directory.Move(Phys(from), target);
            foreach (var key in fMeta.Items.Keys.Where(k => Under(k, from)).ToArray())
            {
                var item = fMeta.Items[key];
                fMeta.Items.Remove(key);
                fMeta.Items[to + key.Substring(from.Length)] = item;
            }
            Touch();
        }

        internal void Copy(string from, string to, bool overwrite, bool resetAuthor, int user)
        {
            var kind = Kind(from);
            if (kind == NodeKind.None) throw NotFound(Url(from));
            if (Under(to, from)) throw Fail($"Cannot copy {Url(from)} into itself.");
            var source = Item(from);
            if (kind == NodeKind.File) Write(to, Read(from), overwrite, user);
            else { _Free(to, overwrite, user); CreateFolder(to, user); }
            var copy = Item(to);
            foreach (var kv in source.Values) copy.Values[kv.Key] = kv.Value.DeepClone();
            if (!resetAuthor) (copy.Author, copy.Created) = (source.Author, source.Created);
            if (kind == NodeKind.Folder)
                foreach (var child in Children(from).ToArray()) Copy(child, Join(to, Leaf(child)), overwrite, resetAuthor, user);
            Touch();
        }

        /// <summary>A free name next to a taken one: "a.xml" becomes "a 1.xml", "a 2.xml", ...</summary>
        internal string Unique(string rel)
        {
            var ext = Kind(rel) == NodeKind.File ? Path.GetExtension(rel) : "";
            var stem = rel.Substring(0, rel.Length - ext.Length);
            for (int i = 1; Kind(rel) != NodeKind.None; i++) rel = $"{stem} {i}{ext}";
            return rel;
        }

        internal void Delete(string rel, int user)
        {
            var kind = Kind(rel);
            if (kind == NodeKind.None) throw NotFound(Url(rel));
            foreach (var key in _Subtree(rel)) CheckHolder(fMeta.Items[key], Url(key), user);
            if (kind == NodeKind.Folder && Directory.Exists(Phys(rel))) Directory.Delete(Phys(rel), true);
            else if (IOFile.Exists(Phys(rel))) IOFile.Delete(Phys(rel));
            foreach (var key in _Subtree(rel)) fMeta.Items.Remove(key);
            Touch();
        }

        string[] _Subtree(string rel) => fMeta.Items.Keys.Where(k => Under(k, rel)).ToArray();

        string RecycledPath(RecycleMeta r) => Path.Combine(MetaDir, "recycle", r.Id.ToString("N"));

        internal Guid Recycle(string rel, int user)
        {
            var kind = Kind(rel);
            if (kind == NodeKind.None) throw NotFound(Url(rel));
            var item = ItemOrThrow(rel);
            if (kind == NodeKind.Folder) foreach (var d in Descendants(rel).ToArray()) Item(d);
            foreach (var key in _Subtree(rel)) CheckHolder(fMeta.Items[key], Url(key), user);
            var entry = new RecycleMeta
            {
                Id = Guid.NewGuid(), Path = rel, Folder = kind == NodeKind.Folder, DeletedBy = user, Author = item.Author, Deleted = DateTime.UtcNow,
                Title = item.Values.TryGetValue("Title", out var t) && t.Type == JTokenType.String ? (string)t : Leaf(rel),
            };
            var list = ListOf(rel);
            if (list.IsLibrary)
            {
                Directory.CreateDirectory(Path.Combine(MetaDir, "recycle"));
                if (entry.Folder) Directory.Move(Phys(rel), RecycledPath(entry));
                else { entry.Size = new FileInfo(Phys(rel)).Length; IOFile.Move(Phys(rel), RecycledPath(entry)); }
            }
            foreach (var key in _Subtree(rel)) { entry.Items[key] = fMeta.Items[key]; fMeta.Items.Remove(key); }
            fMeta.Recycle.Add(entry);
            Touch();
            return entry.Id;
        }

        internal RecycleMeta Recycled(Guid id) =>
            fMeta.Recycle.FirstOrDefault(r => r.Id == id) ?? throw Fail("The item no longer exists in the recycle bin.", -2147024809);

        internal void Restore(Guid id, int user)
        {
            var entry = Recycled(id);
            if (Kind(entry.Path) != NodeKind.None || entry.Items.Keys.Any(fMeta.Items.ContainsKey))
                throw Fail($"An item named {Url(entry.Path)} already exists; rename it before restoring.", -2130575257);
            if (Kind(Parent(entry.Path)) == NodeKind.None) CreateFolder(Parent(entry.Path), user);
            var target = Path.Combine(Phys(Parent(entry.Path)), Leaf(entry.Path));
            if (entry.Folder && Directory.Exists(RecycledPath(entry))) Directory.Move(RecycledPath(entry), target);
            else if (IOFile.Exists(RecycledPath(entry))) IOFile.Move(RecycledPath(entry), target);
            foreach (var kv in entry.Items) fMeta.Items[kv.Key] = kv.Value;
            fMeta.Recycle.Remove(entry);
            Touch();
        }

        internal void Purge(Guid id)
        {
            var entry = Recycled(id);
            if (Directory.Exists(RecycledPath(entry))) Directory.Delete(RecycledPath(entry), true);
            else if (IOFile.Exists(RecycledPath(entry))) IOFile.Delete(RecycledPath(entry));
            fMeta.Recycle.Remove(entry);
            Touch();
        }

        #endregion
    }
}
