// Stands in for the SharePoint client library (CSOM): users and groups, fields, views and content
// types, field values, and the recycle bin of the stand-in server (Server/).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    #region Users and groups

    public sealed class User : ClientObject
    {
        readonly Func<int?> fId;
        internal User(ClientRuntimeContext context, Func<int?> id) : base(context) => fId = id;

        T Read<T>(Func<UserMeta, T> get) => Server.Run(() => fId() is int id && Server.User(id) is UserMeta u ? get(u) : default);

        public override bool? ServerObjectIsNull => Server.Run(() => !(fId() is int id) || Server.User(id) == null);

        public int Id => Read(u => u.Id);
        public string Title => Read(u => u.Title);
        public string LoginName => Read(u => u.LoginName);
        public string Email => Read(u => u.Email);
        public bool IsHiddenInUI => Read(u => u.Hidden);

        /// <summary>The user's name id: a stable hex code of the login name.</summary>
        public UserIdInfo UserId => Read(u => new UserIdInfo
        {
            NameId = string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(u.LoginName.ToLowerInvariant())).Take(8).Select(b => b.ToString("x2"))),
            NameIdIssuer = "urn:stand-in:" + Server.SiteUrl,
        });
    }

    /// <summary>
    /// User.UserId fills this class in this stub: NameId is the first 8 bytes of an MD5 hash of the
    /// lower-cased login name, written as 16 hex digits, and NameIdIssuer is built from the site
    /// URL. In SharePoint, both values come from the user's identity provider.
    /// </summary>
    public sealed class UserIdInfo
    {
        public string NameId { get; set; }
        public string NameIdIssuer { get; set; }
    }

    public sealed class UserCollection : ClientObjectCollection<User>
    {
        readonly Func<IEnumerable<int>> fIds;
        internal UserCollection(ClientRuntimeContext context, Func<IEnumerable<int>> ids) : base(context) => fIds = ids;

        internal override IList<User> Items() => Server.Run(() => fIds().ToArray()).Select(id => new User(Context, () => id)).ToList();
    }

    public sealed class Group : ClientObject
    {
        readonly int fId;
        internal Group(ClientRuntimeContext context, int id) : base(context) => fId = id;

        T Read<T>(Func<GroupMeta, T> get) => Server.Run(() => Server.Meta.Groups.FirstOrDefault(g => g.Id == fId) is GroupMeta g ? get(g) : default);

        public int Id => fId;
        public string Title => Read(g => g.Title);
        public string LoginName => Read(g => g.Title);
        public bool IsHiddenInUI => Read(g => g.Hidden);
        public UserCollection Users => new UserCollection(Context, () => Read(g => g.Users) ?? new List<int>());
    }

    public sealed class GroupCollection : ClientObjectCollection<Group>
    {
        internal GroupCollection(ClientRuntimeContext context) : base(context) { }

        internal override IList<Group> Items() => Server.Run(() => Server.Meta.Groups.Select(g => g.Id).ToArray()).Select(id => new Group(Context, id)).ToList();
    }

    #endregion

    #region Fields, views, content types

    /// <summary>A field, read from its SchemaXml.</summary>
    public sealed class Field : ClientObject
    {
        readonly XElement fXml;
        internal Field(ClientRuntimeContext context, XElement xml) : base(context) => fXml = xml;

        string Attr(string name) => (string)fXml.Attribute(name);
        bool Flag(string name) => "TRUE".Equals(Attr(name), StringComparison.OrdinalIgnoreCase);

        public Guid Id => Guid.Parse(Attr("ID"));
        public string InternalName => Attr("Name");
        public string StaticName => Attr("StaticName");
        public string Title => Attr("DisplayName");
        public string Description => Attr("Description") ?? "";
        public string Group => Attr("Group") ?? "Custom Columns";
        public string Scope => Attr("Scope");
        public string DefaultValue => (string)fXml.Element("Default");
        public string TypeAsString => Attr("Type");
        /// <summary>
        /// This stub gives the raw Type attribute, the same as TypeAsString. In SharePoint,
        /// TypeDisplayName is the localized display name of the type instead.
        /// </summary>
        public string TypeDisplayName => Attr("Type");
        public bool Hidden => Flag("Hidden");
        public bool ReadOnlyField => Flag("ReadOnly");
        public bool Required => Flag("Required");
        public bool EnforceUniqueValues => Flag("EnforceUniqueValues");
        public bool Filterable => Attr("Filterable") == null || Flag("Filterable");
        public bool Sortable => Attr("Sortable") == null || Flag("Sortable");
        public string SchemaXml => fXml.ToString(SaveOptions.DisableFormatting);

        /// <summary>The kind named by the Type attribute; multi-value and taxonomy types map as SharePoint does.</summary>
        public FieldType FieldTypeKind
        {
            get
            {
                var type = Attr("Type") ?? "";
                if (type == "LookupMulti") return FieldType.Lookup;
                if (type == "UserMulti") return FieldType.User;
                return Enum.TryParse<FieldType>(type, out var kind) ? kind : FieldType.Invalid;
            }
        }
    }

    public sealed class FieldCollection : ClientObjectCollection<Field>
    {
        readonly List fList;
        internal FieldCollection(ClientRuntimeContext context, List list) : base(context) => fList = list;

        internal override IList<Field> Items() => Server.Run(() => Server.Fields(fList.Meta).Select(x => new Field(Context, x)).ToList());
    }

    /// <summary>Kinds of fields; the numbers are the ones the callers' own FieldType uses.</summary>
    public enum FieldType
    {
        Invalid = 0, Integer = 1, Text = 2, Note = 3, DateTime = 4, Counter = 5, Choice = 6, Lookup = 7, Boolean = 8, Number = 9,
        Currency = 10, URL = 11, Computed = 12, Threading = 13, Guid = 14, MultiChoice = 15, GridChoice = 16, Calculated = 17,
        File = 18, Attachments = 19, User = 20, Recurrence = 21, CrossProjectLink = 22, ModStat = 23, Error = 24, ContentTypeId = 25,
        PageSeparator = 26, ThreadIndex = 27, WorkflowStatus = 28, AllDayEvent = 29, WorkflowEventType = 30, Geolocation = 31,
        OutcomeChoice = 32, MaxItems = 33,
    }

    public sealed class View : ClientObject
    {
        readonly List fList;
        readonly Func<ViewMeta> fMeta;
        internal View(ClientRuntimeContext context, List list, Func<ViewMeta> meta) : base(context) => (fList, fMeta) = (list, meta);

        T Read<T>(Func<ViewMeta, T> get) => Server.Run(() => get(fMeta()));

        public Guid Id => Read(v => v.Id);
        public string Title => Read(v => v.Title);
        public bool DefaultView => Read(v => v.Default);
        public bool Hidden => Read(v => v.Hidden);
        public string ViewQuery => Read(v => v.Query);
        public ViewFieldCollection ViewFields => new ViewFieldCollection(Context, () => Read(v => v.Fields.ToArray()));
    }

    public sealed class ViewCollection : ClientObjectCollection<View>
    {
        readonly List fList;
        internal ViewCollection(ClientRuntimeContext context, List list) : base(context) => fList = list;

        internal override IList<View> Items() => Server.Run(() => Server.Views(fList.Meta).Select(v => v.Id).ToArray())
            .Select(id => new View(Context, fList, () => Server.Views(fList.Meta).First(v => v.Id == id))).ToList();
    }

    public sealed class ViewFieldCollection : ClientObjectCollection<string>
    {
        readonly Func<string[]> fNames;
        internal ViewFieldCollection(ClientRuntimeContext context, Func<string[]> names) : base(context) => fNames = names;

        internal override IList<string> Items() => fNames();
        public string SchemaXml => string.Concat(fNames().Select(n => $"<FieldRef Name=\"{n}\" />"));
    }

    public sealed class ContentTypeId
    {
        internal ContentTypeId(string value) => StringValue = value;
        public string StringValue { get; }
        public override string ToString() => StringValue;
    }

    public sealed class ContentType : ClientObject
    {
        readonly List fList;
        readonly string fId;
        internal ContentType(ClientRuntimeContext context, List list, string id) : base(context) => (fList, fId) = (list, id);

        ContentTypeMeta Meta => Server.ContentTypes(fList.Meta).FirstOrDefault(c => c.Id.Equals(fId, StringComparison.OrdinalIgnoreCase))
            ?? throw Store.Fail($"The content type {fId} does not exist in the list.", -2147024809);
        T Read<T>(Func<ContentTypeMeta, T> get) => Server.Run(() => get(Meta));

        internal override void OnLoad(ISet<string> properties) => _ = Meta;
        public ContentTypeId Id => Read(c => new ContentTypeId(c.Id));
        public string StringId => Read(c => c.Id);
        public string Name => Read(c => c.Name);
        public string Group => Read(c => c.Group);
        public string Description => Read(c => c.Description);
        /// <summary>
        /// This stub puts every field of the list under Fields. SharePoint's content type schema
        /// lists only the fields of that content type.
        /// </summary>
        public string SchemaXml => Read(c => new XElement("ContentType", new XAttribute("ID", c.Id), new XAttribute("Name", c.Name),
            new XAttribute("Group", c.Group), new XElement("Fields", Server.Fields(fList.Meta))).ToString(SaveOptions.DisableFormatting));
    }

    public sealed class ContentTypeCollection : ClientObjectCollection<ContentType>
    {
        readonly List fList;
        internal ContentTypeCollection(ClientRuntimeContext context, List list) : base(context) => fList = list;

        internal override IList<ContentType> Items() => Server.Run(() => Server.ContentTypes(fList.Meta).Select(c => c.Id).ToArray())
            .Select(id => new ContentType(Context, fList, id)).ToList();

        public ContentType GetById(string contentTypeId) => new ContentType(Context, fList, contentTypeId);
    }

    #endregion

    #region Field values

    public class FieldLookupValue
    {
        public int LookupId { get; set; }
        public string LookupValue { get; set; }
    }

    public class FieldUserValue : FieldLookupValue
    {
        public string Email { get; set; }
    }

    public class FieldUrlValue
    {
        public string Url { get; set; }
        public string Description { get; set; }
    }

    #endregion

    #region Recycle bin

    public sealed class RecycleBinItem : ClientObject
    {
        readonly Guid fId;
        internal RecycleBinItem(ClientRuntimeContext context, Guid id) : base(context) => fId = id;

        T Read<T>(Func<RecycleMeta, T> get) => Server.Run(() => get(Server.Recycled(fId)));

        public Guid Id => fId;
        public string Title => Read(r => r.Title);
        public string LeafName => Read(r => Store.Leaf(r.Path));
        /// <summary>The folder the item was in, server-relative without the leading slash.</summary>
        public string DirName => Read(r => Server.Url(Store.Parent(r.Path)).TrimStart('/'));
        public RecycleBinItemType ItemType => Read(r => r.Folder ? RecycleBinItemType.Folder : Server.ListOf(r.Path)?.IsLibrary == false ? RecycleBinItemType.ListItem : RecycleBinItemType.File);
        public DateTime DeletedDate => Read(r => DateTime.SpecifyKind(r.Deleted, DateTimeKind.Utc));
        public long Size => Read(r => r.Size);
        public User DeletedBy => new User(Context, () => Server.Recycled(fId).DeletedBy);
        public User Author => new User(Context, () => Server.Recycled(fId).Author);

        public void Restore() => Context.Enqueue(() => Server.Restore(fId, Context.UserId));
        public void DeleteObject() => Context.Enqueue(() => Server.Purge(fId));
    }

    public sealed class RecycleBinItemCollection : ClientObjectCollection<RecycleBinItem>
    {
        readonly string fWeb;
        /// <param name="web">The web whose items it lists; null for the whole site.</param>
        internal RecycleBinItemCollection(ClientRuntimeContext context, string web) : base(context) => fWeb = web;

        internal override IList<RecycleBinItem> Items() => Server.Run(() =>
            Server.Meta.Recycle.Where(r => fWeb == null || Server.WebOf(r.Path).Equals(fWeb, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(r => r.Deleted).Select(r => r.Id).ToArray())
            .Select(id => new RecycleBinItem(Context, id)).ToList();
    }

    public enum RecycleBinItemType { None, File, FileVersion, ListItem, List, Folder }

    #endregion
}
