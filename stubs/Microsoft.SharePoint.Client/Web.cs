// Stands in for the SharePoint client library (CSOM): site, webs and lists of the stand-in server
// (Server/), read live from the site folder and its metadata.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Client
{
    public sealed class Site : ClientObject
    {
        internal Site(ClientRuntimeContext context) : base(context) { }

        public string Url => Server.SiteUrl;
        public string ServerRelativeUrl => Server.Url("");
        public Web RootWeb => new Web(Context, () => "");
        public RecycleBinItemCollection RecycleBin => new RecycleBinItemCollection(Context, null);

        /// <summary>Opens a web by its server-relative URL, or by its path below the site.</summary>
        public Web OpenWeb(string strUrl) => new Web(Context, () =>
        {
            var rel = string.IsNullOrEmpty(strUrl) ? "" : strUrl.StartsWith("/") || strUrl.Contains("://") ? Server.Rel(strUrl) : strUrl.Trim('/');
            return Server.IsWeb(rel) ? rel : throw Store.NotFound(strUrl);
        });

        public Web OpenWebById(Guid gWebId) => new Web(Context, () => Server.WebById(gWebId)?.Path ?? throw Store.NotFound(gWebId.ToString()));
    }

    public sealed class Web : ClientObject
    {
        readonly Func<string> fPath;

        /// <param name="path">Gives the web's path below the site; null for no web.</param>
        internal Web(ClientRuntimeContext context, Func<string> path) : base(context) => fPath = path;

        internal string Path => fPath();
        /// <summary>
        /// Each property read goes to the store at once. The client library instead throws until
        /// the property has been loaded and ExecuteQuery has run.
        /// </summary>
        T Read<T>(Func<WebMeta, T> get) => Server.Run(() => { var p = Path; return p == null ? default : get(Server.Web(p)); });

        public override bool? ServerObjectIsNull => Server.Run(() => Path == null);
        internal override void OnLoad(ISet<string> properties) => Read(w => w.Id);

        public Guid Id => Read(w => w.Id);
        public string Title => Read(w => w.Title);
        public string Description => Read(w => w.Description);
        public bool RecycleBinEnabled => Read(w => w.RecycleBinEnabled);
        public string ServerRelativeUrl => Read(w => Server.Url(w.Path));
        public string Url => Read(w => Server.SiteUrl.Substring(0, Server.SiteUrl.Length - Server.SrvRel.Length) + Server.Url(w.Path));
        public Web ParentWeb => new Web(Context, () => { var p = Path; return p.Length == 0 ? null : Server.WebOf(Store.Parent(p)); });
        public WebCollection Webs => new WebCollection(Context, this);
        public ListCollection Lists => new ListCollection(Context, this);
        public Folder RootFolder => new Folder(Context, () => Path);
        public User CurrentUser => new User(Context, () => Context.UserId);
        public UserCollection SiteUsers => new UserCollection(Context, () => Server.Meta.Users.Select(u => u.Id));
        public GroupCollection SiteGroups => new GroupCollection(Context);
        public RecycleBinItemCollection RecycleBin => new RecycleBinItemCollection(Context, Server.Run(() => Path));

        public User EnsureUser(string logonName) => new User(Context, () => Server.EnsureUser(logonName).Id);

        public File GetFileByServerRelativeUrl(string serverRelativeUrl) => new File(Context, () => _Rel(serverRelativeUrl));
        public File GetFileById(Guid uniqueId) => new File(Context, () => Server.PathOf(uniqueId));
        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl) => new Folder(Context, () => _Rel(serverRelativeUrl));

        /// <summary>Site path of a server-relative or absolute URL, or of a URL relative to this web.</summary>
        internal string _Rel(string url) =>
            url != null && !url.StartsWith("/") && !url.Contains("://") ? Store.Join(Path, url.Trim('/')) : Server.Rel(url);
    }

    public sealed class WebCollection : ClientObjectCollection<Web>
    {
        readonly Web fParent;
        internal WebCollection(ClientRuntimeContext context, Web parent) : base(context) => fParent = parent;

        internal override IList<Web> Items() => Server.Run(() =>
            Server.SubWebs(fParent.Path).Select(w => { var p = w.Path; return new Web(Context, () => p); }).ToList());
    }

    public sealed class List : ClientObject
    {
        readonly Func<string> fPath;
        internal List(ClientRuntimeContext context, Func<string> path) : base(context) => fPath = path;

        internal string Path => fPath();
        internal ListMeta Meta => Server.Run(() => Server.ListOf(Path) is ListMeta l && l.Path.Equals(Path, StringComparison.OrdinalIgnoreCase) ? l : throw Store.NotFound(Path));
        T Read<T>(Func<ListMeta, T> get) => Server.Run(() => get(Meta));

        internal override void OnLoad(ISet<string> properties) => Read(l => l.Id);

        public Guid Id => Read(l => l.Id);
        public string Title => Read(l => l.Title);
        public string Description => Read(l => l.Description);
        public int BaseTemplate => Read(l => l.BaseTemplate);
        /// <summary>
        /// Gives only DocumentLibrary or GenericList, whatever the template, whereas the client
        /// library also reports other base types such as Survey or Issue.
        /// </summary>
        public BaseType BaseType => Read(l => l.IsLibrary ? BaseType.DocumentLibrary : BaseType.GenericList);
        public bool Hidden => Read(l => l.Hidden);
        public bool EnableVersioning => Read(l => l.EnableVersioning);
        public bool EnableMinorVersions => Read(l => l.EnableMinorVersions);
        public bool EnableFolderCreation => Read(l => l.EnableFolderCreation);
        /// <summary>
        /// Comes from the list kind and not from a stored setting: it is true for every list that
        /// is not a library.
        /// </summary>
        public bool EnableAttachments => Read(l => !l.IsLibrary);
        public bool ForceCheckout => Read(l => l.ForceCheckout);
        /// <summary>
        /// Always Reader in this stub, whatever the list is set to.
        /// </summary>
        public DraftVisibilityType DraftVersionVisibility => DraftVisibilityType.Reader;
        /// <summary>
        /// This value and the three below are fixed in this stub, whereas the client library
        /// returns each list's own value.
        /// </summary>
        public string DocumentTemplateUrl => null;
        public string ImageUrl => Read(l => l.IsLibrary ? "/_layouts/15/images/itdl.png" : "/_layouts/15/images/itgen.png");
        public bool IsCatalog => false;
        public bool IsPrivate => false;
        public bool IsSiteAssetsLibrary => false;
        public int ItemCount => Read(l => Server.Descendants(l.Path).Count());
        public Folder RootFolder => new Folder(Context, () => Path);
        public Web ParentWeb => new Web(Context, () => Server.Run(() => Server.WebOf(Store.Parent(Path))));
        public string ParentWebUrl => Server.Run(() => Server.Url(Server.WebOf(Store.Parent(Path))));
        public FieldCollection Fields => new FieldCollection(Context, this);
        public ViewCollection Views => new ViewCollection(Context, this);
        public View DefaultView => new View(Context, this, () => Server.Views(Meta).First(v => v.Default));
        public ContentTypeCollection ContentTypes => new ContentTypeCollection(Context, this);

        public ListItemCollection GetItems(CamlQuery query) => new ListItemCollection(Context, this, query);

        public ListItem GetItemById(int id) => new ListItem(Context, () => Server.Run(() =>
            Server.Descendants(Path).FirstOrDefault(r => Server.Item(r)?.Id == id) ?? throw Store.Fail("Item does not exist. It may have been deleted by another user.", -2147024809)));
    }

    public sealed class ListCollection : ClientObjectCollection<List>
    {
        readonly Web fWeb;
        internal ListCollection(ClientRuntimeContext context, Web web) : base(context) => fWeb = web;

        internal override IList<List> Items() => Server.Run(() =>
            Server.Lists(fWeb.Path).Select(l => { var p = l.Path; return new List(Context, () => p); }).ToList());

        public List GetById(Guid id) => new List(Context, () => Server.Run(() => Server.ListById(id)?.Path ?? throw Store.NotFound(id.ToString())));

        public List GetByTitle(string title) => new List(Context, () => Server.Run(() =>
            Server.Lists(fWeb.Path).FirstOrDefault(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase))?.Path
            ?? throw Store.Fail($"List '{title}' does not exist at site with URL '{Server.SiteUrl}'.", -2130575322)));
    }

    public enum BaseType { None = -1, GenericList = 0, DocumentLibrary = 1, Unused = 2, DiscussionBoard = 3, Survey = 4, Issue = 5 }

    public enum DraftVisibilityType { Reader, Author, Approver }
}
