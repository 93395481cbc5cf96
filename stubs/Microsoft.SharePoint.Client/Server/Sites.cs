// Stands in for the SharePoint server behind the client library (CSOM): which local folder holds the
// site collection at a URL, and the side file that keeps what a plain folder cannot (ids, versions,
// check-outs, field values, users, recycle bin, lists that are not libraries, term sets).
//
// Setting SPSTANDIN_SITES (environment variable, or appSettings key of the same name):
//   "<site URL>=<folder>" entries separated by ';' or new lines, e.g.
//   "https://contoso.sharepoint.com/sites/docs=/tmp/docs;http://sp2013/=/srv/sp".
// A context URL belongs to the entry whose URL is its longest prefix; the rest of its path names a
// web inside that site. The folder is the root web: each sub-folder is a document library, unless
// site.json names it a web or a list; files and folders below a library are its items.
// Metadata lives in <folder>/.sp/site.json (written by the stand-in, seeded by a test if it wants).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IOFile = System.IO.File;

namespace Microsoft.SharePoint.Client
{
    internal static class Sites
    {
        internal const string Setting = "SPSTANDIN_SITES";

        /// <summary>Finds the store for a URL and the web path (relative to the site) it points into.</summary>
        internal static Store Resolve(string url, out string rest)
        {
            var raw = Environment.GetEnvironmentVariable(Setting) ?? ConfigurationManager.AppSettings[Setting] ?? "";
            var target = new Uri(url);
            Uri best = null; string folder = null;
            foreach (var entry in raw.Split(new[] { ';', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0 || !Uri.TryCreate(entry.Substring(0, eq).Trim(), UriKind.Absolute, out var u)) continue;
                if (!string.Equals(u.Authority, target.Authority, StringComparison.OrdinalIgnoreCase)) continue;
                var p = Trim(u.AbsolutePath);
                var t = Trim(target.AbsolutePath);
                if (p.Length > 0 && !(t.Equals(p, StringComparison.OrdinalIgnoreCase) || t.StartsWith(p + "/", StringComparison.OrdinalIgnoreCase))) continue;
                if (best == null || p.Length > Trim(best.AbsolutePath).Length) { best = u; folder = entry.Substring(eq + 1).Trim(); }
            }
            // A URL that no entry covers fails here as an unresolvable host would, even when the
            // host itself exists, whereas the client library would contact that host.
            if (best == null)
                throw new WebException($"The remote name could not be resolved: no site folder is set for {url} ({Setting}).", WebExceptionStatus.NameResolutionFailure);
            rest = Uri.UnescapeDataString(Trim(target.AbsolutePath).Substring(Trim(best.AbsolutePath).Length)).Trim('/');
            return Store.For(folder, best);
        }

        static string Trim(string path) => path.TrimEnd('/');
    }

    #region Metadata kept in .sp/site.json

    internal sealed class SiteMeta
    {
        public Guid Id;
        public string ServerVersion = "16.0.0.0";
        public List<WebMeta> Webs = new List<WebMeta>();
        public List<ListMeta> Lists = new List<ListMeta>();
        public Dictionary<string, ItemMeta> Items = new Dictionary<string, ItemMeta>(StringComparer.OrdinalIgnoreCase);
        public List<UserMeta> Users = new List<UserMeta>();
        public List<GroupMeta> Groups = new List<GroupMeta>();
        public List<RecycleMeta> Recycle = new List<RecycleMeta>();
        public List<TermSetMeta> TermSets = new List<TermSetMeta>();
    }

    internal sealed class WebMeta
    {
        public string Path = "";
        public Guid Id;
        public string Title;
        public string Description = "";
        public bool RecycleBinEnabled = true;
    }

    internal sealed class ListMeta
    {
        public string Path;
        public Guid Id;
        public string Title;
        public string Description = "";
        public int BaseTemplate = 101;
        public bool Hidden, ForceCheckout;
        public bool EnableVersioning = true, EnableMinorVersions = true, EnableFolderCreation = true;
        /// <summary>Field definitions as SchemaXml, added to the standard ones.</summary>
        public List<string> Fields = new List<string>();
        public List<ContentTypeMeta> ContentTypes = new List<ContentTypeMeta>();
        public List<ViewMeta> Views = new List<ViewMeta>();
        public int NextId = 1;
        [JsonIgnore] public bool IsLibrary => BaseTemplate == 101 || BaseTemplate == 109 || BaseTemplate == 119 || BaseTemplate == 851;
    }

    internal sealed class ContentTypeMeta
    {
        public string Id, Name, Group = "Custom Content Types", Description = "";
    }

    internal sealed class ViewMeta
    {
        public Guid Id;
        public string Title;
        public bool Default, Hidden;
        public string Query = "";
        public List<string> Fields = new List<string>();
    }

    internal sealed class ItemMeta
    {
        public Guid UniqueId;
        public int Id;
        public DateTime Created, Modified;
        public int Author, Editor;
        public int? CheckoutUser;
        /// <summary>False while a file made under check-out has no checked-in version yet.</summary>
        public bool CheckedIn = true;
        public int Major = 1, Minor;
        public int Hidden = 1;
        public string Comment = "";
        /// <summary>Title, ContentTypeId and every other field value set on the item.</summary>
        public Dictionary<string, JToken> Values = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
    }

    internal sealed class UserMeta
    {
        public int Id;
        public string LoginName, Title, Email = "";
        public bool Hidden;
    }

    internal sealed class GroupMeta
    {
        public int Id;
        public string Title;
        public bool Hidden;
        public List<int> Users = new List<int>();
    }

    internal sealed class RecycleMeta
    {
        public Guid Id;
        public string Path;
        public bool Folder;
        public string Title;
        public int DeletedBy, Author;
        public DateTime Deleted;
        public long Size;
        public Dictionary<string, ItemMeta> Items = new Dictionary<string, ItemMeta>(StringComparer.OrdinalIgnoreCase);
    }

    internal sealed class TermSetMeta
    {
        public Guid Id;
        public string Name;
        public bool Open;
        public List<TermMeta> Terms = new List<TermMeta>();
    }

    internal sealed class TermMeta
    {
        public Guid Id;
        public string Name;
        public bool Tagging = true;
        public List<TermMeta> Terms = new List<TermMeta>();
    }

    #endregion

    /// <summary>
    /// One site collection: its folder, its metadata, and the operations the client library sends to
    /// it. Every access runs under the store's lock, so contexts on several threads see one state.
    /// </summary>
    internal sealed partial class Store
    {
        static readonly Dictionary<string, Store> All = new Dictionary<string, Store>(StringComparer.OrdinalIgnoreCase);

        internal static Store For(string folder, Uri siteUrl)
        {
            var root = Path.GetFullPath(folder);
            lock (All)
            {
                var key = root + "|" + siteUrl.GetLeftPart(UriPartial.Path).TrimEnd('/');
                if (!All.TryGetValue(key, out var store))
                    All[key] = store = new Store(root, siteUrl);
                return store;
            }
        }

        internal const int SystemUserId = 1073741823;
        internal readonly string Root;
        /// <summary>Absolute URL of the site, without a trailing slash.</summary>
        internal readonly string SiteUrl;
        /// <summary>Server-relative URL of the site: "" for a host root, else "/sites/x".</summary>
        internal readonly string SrvRel;
        SiteMeta fMeta;
        DateTime fStamp;
        long fLength = -1;
        bool fDirty;

        Store(string root, Uri siteUrl)
        {
            Root = root;
            SrvRel = Uri.UnescapeDataString(siteUrl.AbsolutePath).TrimEnd('/');
            SiteUrl = siteUrl.GetLeftPart(UriPartial.Authority) + siteUrl.AbsolutePath.TrimEnd('/');
        }

        string MetaDir => Path.Combine(Root, ".sp");
        string MetaFile => Path.Combine(MetaDir, "site.json");
        internal SiteMeta Meta => fMeta;

        internal T Run<T>(Func<T> work)
        {
            lock (this)
            {
                _Refresh();
                try { return work(); }
                finally { if (fDirty) _Save(); }
            }
        }

        internal void Run(Action work) => Run(() => { work(); return 0; });

        internal void Touch() => fDirty = true;

        void _Refresh()
        {
            if (!Directory.Exists(Root))
                throw new ServerException($"The site folder {Root} does not exist.", -2147024894, "System.IO.DirectoryNotFoundException");
            var info = new FileInfo(MetaFile);
            if (info.Exists && (info.LastWriteTimeUtc != fStamp || info.Length != fLength))
            {
                fMeta = JsonConvert.DeserializeObject<SiteMeta>(IOFile.ReadAllText(MetaFile)) ?? new SiteMeta();
                fMeta.Items = new Dictionary<string, ItemMeta>(fMeta.Items, StringComparer.OrdinalIgnoreCase);
                (fStamp, fLength) = (info.LastWriteTimeUtc, info.Length);
            }
            else if (fMeta == null || !info.Exists && fLength >= 0)
            {
                fMeta = new SiteMeta();
                fLength = -1;
            }
            if (fMeta.Id == Guid.Empty) { fMeta.Id = Guid.NewGuid(); fDirty = true; }
            if (!fMeta.Webs.Any(w => w.Path.Length == 0))
            {
                fMeta.Webs.Insert(0, new WebMeta { Title = Path.GetFileName(Root) });
                fDirty = true;
            }
            foreach (var w in fMeta.Webs.Where(w => w.Id == Guid.Empty)) { w.Id = Guid.NewGuid(); fDirty = true; }
            foreach (var l in fMeta.Lists.Where(l => l.Id == Guid.Empty)) { l.Id = Guid.NewGuid(); fDirty = true; }
            if (!fMeta.Users.Any(u => u.Id == SystemUserId))
            {
                fMeta.Users.Add(new UserMeta { Id = SystemUserId, LoginName = "SHAREPOINT\\system", Title = "System Account", Hidden = true });
                fDirty = true;
            }
        }

        void _Save()
        {
            Directory.CreateDirectory(MetaDir);
            IOFile.WriteAllText(MetaFile, JsonConvert.SerializeObject(fMeta, Formatting.Indented,
                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            var info = new FileInfo(MetaFile);
            (fStamp, fLength, fDirty) = (info.LastWriteTimeUtc, info.Length, false);
        }

        #region Paths

        /// <summary>Server-relative URL of a path relative to the site folder.</summary>
        internal string Url(string rel) => rel.Length == 0 ? (SrvRel.Length == 0 ? "/" : SrvRel) : SrvRel + "/" + rel;

        /// <summary>Path relative to the site folder of an absolute or server-relative URL.</summary>
        internal string Rel(string url)
        {
            if (url == null) throw new ServerException("Value does not fall within the expected range.", -2147024809, "System.ArgumentException");
            if (Uri.TryCreate(url, UriKind.Absolute, out var abs) && (abs.Scheme == Uri.UriSchemeHttp || abs.Scheme == Uri.UriSchemeHttps))
                url = Uri.UnescapeDataString(abs.AbsolutePath);
            var p = "/" + url.Replace('\\', '/').Trim('/');
            if (p == "/" && SrvRel.Length == 0) return "";
            if (p.Equals(SrvRel, StringComparison.OrdinalIgnoreCase)) return "";
            if (!p.StartsWith(SrvRel + "/", StringComparison.OrdinalIgnoreCase))
                throw new ServerException($"{url} is outside the site {SiteUrl}.", -2147024809, "System.ArgumentException");
            return p.Substring(SrvRel.Length + 1);
        }

        internal static string Parent(string rel) { int i = rel.LastIndexOf('/'); return i < 0 ? "" : rel.Substring(0, i); }
        internal static string Leaf(string rel) => rel.Substring(rel.LastIndexOf('/') + 1);
        internal static string Join(string a, string b) => a.Length == 0 ? b : b.Length == 0 ? a : a + "/" + b;
        internal static bool Under(string rel, string root) =>
            root.Length == 0 || rel.Equals(root, StringComparison.OrdinalIgnoreCase) || rel.StartsWith(root + "/", StringComparison.OrdinalIgnoreCase);

        /// <summary>Local path of a site path; each segment matches an existing entry ignoring case.</summary>
        internal string Phys(string rel)
        {
            var path = Root;
            foreach (var seg in rel.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var next = Path.Combine(path, seg);
                if (!IOFile.Exists(next) && !Directory.Exists(next) && Directory.Exists(path))
                    next = Directory.EnumerateFileSystemEntries(path)
                        .FirstOrDefault(e => string.Equals(Path.GetFileName(e), seg, StringComparison.OrdinalIgnoreCase)) ?? next;
                path = next;
            }
            return path;
        }

        static bool Visible(string physPath) => !Path.GetFileName(physPath).StartsWith(".");

        #endregion

        #region Webs and lists

        internal bool IsWeb(string rel) => fMeta.Webs.Any(w => w.Path.Equals(rel, StringComparison.OrdinalIgnoreCase));
        internal WebMeta Web(string rel) => fMeta.Webs.FirstOrDefault(w => w.Path.Equals(rel, StringComparison.OrdinalIgnoreCase));
        internal WebMeta WebById(Guid id) => fMeta.Webs.FirstOrDefault(w => w.Id == id);

        /// <summary>The deepest web that holds a site path.</summary>
        internal string WebOf(string rel) =>
            fMeta.Webs.Where(w => Under(rel, w.Path)).OrderByDescending(w => w.Path.Length).First().Path;

        internal IEnumerable<WebMeta> SubWebs(string web) =>
            fMeta.Webs.Where(w => w.Path.Length > 0 && !w.Path.Equals(web, StringComparison.OrdinalIgnoreCase) && WebOf(Parent(w.Path)).Equals(web, StringComparison.OrdinalIgnoreCase))
                .ToArray();

        internal IEnumerable<ListMeta> Lists(string web)
        {
            var dir = Phys(web);
            if (Directory.Exists(dir))
                foreach (var sub in Directory.GetDirectories(dir).Where(Visible).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
                {
                    var rel = Join(web, Path.GetFileName(sub));
                    if (!IsWeb(rel) && !fMeta.Lists.Any(l => Under(l.Path, rel) && !l.Path.Equals(rel, StringComparison.OrdinalIgnoreCase)))
                        EnsureList(rel);
                }
            return fMeta.Lists.Where(l => WebOf(Parent(l.Path)).Equals(web, StringComparison.OrdinalIgnoreCase) && !IsWeb(l.Path)).ToArray();
        }

        internal ListMeta EnsureList(string rel)
        {
            var list = fMeta.Lists.FirstOrDefault(l => l.Path.Equals(rel, StringComparison.OrdinalIgnoreCase));
            if (list == null)
            {
                fMeta.Lists.Add(list = new ListMeta { Path = rel, Id = Guid.NewGuid(), Title = Leaf(rel) });
                Touch();
            }
            return list;
        }

        internal ListMeta ListById(Guid id)
        {
            var list = fMeta.Lists.FirstOrDefault(l => l.Id == id);
            if (list == null) { foreach (var w in fMeta.Webs.ToArray()) Lists(w.Path); list = fMeta.Lists.FirstOrDefault(l => l.Id == id); }
            return list;
        }

        /// <summary>The list that holds a site path, or null.</summary>
        internal ListMeta ListOf(string rel)
        {
            var web = WebOf(rel);
            if (rel.Equals(web, StringComparison.OrdinalIgnoreCase)) return null;
            var declared = fMeta.Lists.Where(l => Under(rel, l.Path) && WebOf(Parent(l.Path)).Equals(web, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(l => l.Path.Length).FirstOrDefault();
            if (declared != null) return declared;
            var top = Join(web, rel.Substring(web.Length).TrimStart('/').Split('/')[0]);
            return Directory.Exists(Phys(top)) ? EnsureList(top) : null;
        }

        internal ListMeta ListOrThrow(string rel) => ListOf(rel) ?? throw NotFound(rel);

        #endregion

        #region Users

        internal UserMeta User(int id) => fMeta.Users.FirstOrDefault(u => u.Id == id);

        /// <summary>
        /// Any login is accepted and added on first use, whereas a real server throws for a login
        /// it cannot resolve. The title and email are cut from the login text itself. A new user's
        /// id is one above the highest non-system id, so the first user added to a fresh site gets
        /// 10.
        /// </summary>
        internal UserMeta EnsureUser(string login)
        {
            var user = fMeta.Users.FirstOrDefault(u => string.Equals(u.LoginName, login, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                var title = login.Substring(login.LastIndexOf('\\') + 1);
                if (title.Contains("@")) title = title.Substring(0, title.IndexOf('@'));
                title = title.Substring(title.LastIndexOf('|') + 1);
                fMeta.Users.Add(user = new UserMeta
                {
                    Id = fMeta.Users.Where(u => u.Id != SystemUserId).Select(u => u.Id).DefaultIfEmpty(9).Max() + 1,
                    LoginName = login, Title = title, Email = login.Contains("@") ? login.Substring(login.LastIndexOf('|') + 1) : ""
                });
                Touch();
            }
            return user;
        }

        #endregion

        internal static ServerException NotFound(string what) =>
            new ServerException($"File Not Found: {what}", -2147024894, "System.IO.FileNotFoundException");

        internal static ServerException Fail(string message, int code = -2146232832) =>
            new ServerException(message, code, "Microsoft.SharePoint.SPException");
    }
}
