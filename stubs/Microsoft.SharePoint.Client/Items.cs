// Stands in for the SharePoint client library (CSOM): list items, CAML queries, files and folders
// of the stand-in server (Server/). Changes are batched on the context and run by ExecuteQuery;
// reads go to the site folder as it is now.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint.Client
{
    public class ListItem : ClientObject
    {
        Func<string> fPath;
        readonly bool fUtc;
        readonly Dictionary<string, object> fChanges = new Dictionary<string, object>();

        internal ListItem(ClientRuntimeContext context, Func<string> path, bool utc = true) : base(context) => (fPath, fUtc) = (path, utc);

        internal string Path => fPath() ?? throw Store.NotFound("list item");

        public override bool? ServerObjectIsNull => Server.Run(() => fPath() is string p ? Server.Item(p) == null : true);
        internal override void OnLoad(ISet<string> properties) => Server.ItemOrThrow(Path);

        /// <summary>
        /// Properties here read the site folder when they are used, whether or not they were
        /// loaded. The real client throws for a property that was not loaded and executed first.
        /// </summary>
        public int Id => Server.Run(() => Server.ItemOrThrow(Path).Id);
        public FileSystemObjectType FileSystemObjectType =>
            Server.Run(() => Server.Kind(Path) == NodeKind.Folder ? FileSystemObjectType.Folder : FileSystemObjectType.File);
        public List ParentList => new List(Context, () => Server.Run(() => Server.ListOrThrow(Path).Path));
        public File File => new File(Context, () => Path);
        public Folder Folder => new Folder(Context, () => Path);

        /// <summary>Every field value of the item, with the values set since the last Update on top.</summary>
        public Dictionary<string, object> FieldValues => Server.Run(() =>
        {
            var values = Server.Values(Path, fUtc);
            foreach (var kv in fChanges) values[kv.Key] = kv.Value;
            return values;
        });

        public object this[string fieldName]
        {
            get => FieldValues.TryGetValue(fieldName, out var v) ? v : null;
            set => fChanges[fieldName] = value;
        }

        public void Update()
        {
            var changes = new Dictionary<string, object>(fChanges);
            fChanges.Clear();
            Context.Enqueue(() =>
            {
                var path = Server.Update(Path, changes, Context.UserId);
                fPath = () => path;
            });
        }
    }

    public sealed class ListItemCollection : ClientObjectCollection<ListItem>
    {
        readonly List fList;
        readonly string fFolder, fViewXml, fPaging;
        readonly bool fUtc;
        List<ListItem> fItems;

        internal ListItemCollection(ClientRuntimeContext context, List list, CamlQuery query) : base(context)
        {
            fList = list;
            (fFolder, fViewXml, fPaging, fUtc) = (query.FolderServerRelativeUrl, query.ViewXml, query.ListItemCollectionPosition?.PagingInfo, query.DatesInUtc);
        }

        /// <summary>Where the next page starts; null on the last page.</summary>
        public ListItemCollectionPosition ListItemCollectionPosition { get; private set; }

        internal override void OnLoad(ISet<string> properties) => fItems = _Run();
        internal override IList<ListItem> Items() => fItems ?? (fItems = _Run());

        List<ListItem> _Run() => Server.Run(() =>
        {
            var paths = Server.Query(fList.Meta, fFolder, fViewXml, fPaging, Context.UserId, out var next);
            ListItemCollectionPosition = next == null ? null : new ListItemCollectionPosition { PagingInfo = next };
            return paths.Select(p => new ListItem(Context, () => p, fUtc)).ToList();
        });
    }

    public sealed class ListItemCollectionPosition
    {
        public string PagingInfo { get; set; }
    }

    public sealed class CamlQuery
    {
        public string ViewXml { get; set; }
        public string FolderServerRelativeUrl { get; set; }
        public bool DatesInUtc { get; set; } = true;
        public bool AllowIncrementalResults { get; set; }
        public ListItemCollectionPosition ListItemCollectionPosition { get; set; }

        public static CamlQuery CreateAllItemsQuery() => new CamlQuery { ViewXml = "<View Scope=\"RecursiveAll\"><Query></Query></View>" };
    }

    public sealed class File : ClientObject
    {
        Func<string> fPath;
        ListItem fItem;

        internal File(ClientRuntimeContext context, Func<string> path) : base(context) => fPath = path;

        /// <summary>The file's site path; null when an id names no file.</summary>
        internal string Path => fPath();
        string Existing => Path ?? throw Store.NotFound("file");
        ItemMeta Meta => Path is string p && Server.Kind(p) == NodeKind.File ? Server.Item(p) : null;

        public override bool? ServerObjectIsNull => !Exists;

        /// <summary>A missing file loads only when Exists is asked for (and then reads false); else File Not Found.</summary>
        internal override void OnLoad(ISet<string> properties)
        {
            if (!properties.Contains(nameof(Exists)) && !(Path is string p && Server.Kind(p) == NodeKind.File))
                throw Store.NotFound(Path == null ? "file" : Server.Url(Path));
        }

        public bool Exists => Server.Run(() => Path is string p && Server.Kind(p) == NodeKind.File);
        public string Name => Server.Run(() => Path is string p ? Store.Leaf(p) : null);
        public string ServerRelativeUrl => Server.Run(() => Path is string p ? Server.Url(p) : null);
        public Guid UniqueId => Server.Run(() => Meta?.UniqueId ?? Guid.Empty);
        /// <summary>
        /// Only Online or None comes back here. The real client can also report Offline.
        /// </summary>
        public CheckOutType CheckOutType => Server.Run(() => Meta?.CheckoutUser != null ? CheckOutType.Online : CheckOutType.None);
        public User CheckedOutByUser => new User(Context, () => Meta?.CheckoutUser);
        /// <summary>
        /// This always gives a user that names nobody. The real file reports the user holding a
        /// lock on it.
        /// </summary>
        public User LockedByUser => new User(Context, () => null);
        public string CheckInComment => Server.Run(() => Meta?.Comment);
        public ListItem ListItemAllFields => fItem ?? (fItem = new ListItem(Context, () => Path));

        public void CheckOut() => Context.Enqueue(() => Server.CheckOut(Existing, Context.UserId));
        public void CheckIn(string comment, CheckinType checkInType) => Context.Enqueue(() => Server.CheckIn(Existing, comment, checkInType, Context.UserId));
        public void UndoCheckOut() => Context.Enqueue(() => Server.UndoCheckOut(Existing, Context.UserId));
        public void Publish(string comment) => Context.Enqueue(() => Server.Publish(Existing, comment, true, Context.UserId));
        public void UnPublish(string comment) => Context.Enqueue(() => Server.Publish(Existing, comment, false, Context.UserId));
        public void DeleteObject() => Context.Enqueue(() => Server.Delete(Existing, Context.UserId));

        /// <summary>Once moved, this object names the file at its new place.</summary>
        public void MoveTo(string newUrl, MoveOperations flags) =>
            Context.Enqueue(() =>
            {
                var target = Folder.Target(Server, newUrl, Store.Parent(Existing));
                Server.Move(Existing, target, (flags & MoveOperations.Overwrite) != 0, Context.UserId);
                fPath = () => target;
            });

        public void CopyTo(string strNewUrl, bool bOverWrite) =>
            Context.Enqueue(() => Server.Copy(Existing, Folder.Target(Server, strNewUrl, Store.Parent(Existing)), bOverWrite, true, Context.UserId));

        public ClientResult<Guid> Recycle()
        {
            var result = new ClientResult<Guid>();
            Context.Enqueue(() => result.Value = Server.Recycle(Existing, Context.UserId));
            return result;
        }

        /// <summary>Reads a file's bytes at once, outside the request batch.</summary>
        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl) =>
            new FileInformation(new MemoryStream(context.Server.Run(() => context.Server.Read(context.Server.Rel(serverRelativeUrl))), false));

        /// <summary>Writes a file's bytes at once, outside the request batch.</summary>
        public static void SaveBinaryDirect(ClientContext context, string serverRelativeUrl, Stream stream, bool overwriteIfExists)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            context.Server.Run(() => context.Server.Write(context.Server.Rel(serverRelativeUrl), buffer.ToArray(), overwriteIfExists, context.UserId));
        }
    }

    public sealed class FileInformation : IDisposable
    {
        internal FileInformation(Stream stream) => Stream = stream;
        public Stream Stream { get; }
        public void Dispose() => Stream.Dispose();
    }

    public sealed class FileCreationInformation
    {
        public string Url { get; set; }
        public byte[] Content { get; set; }
        public Stream ContentStream { get; set; }
        public bool Overwrite { get; set; }
    }

    public sealed class Folder : ClientObject
    {
        readonly Func<string> fPath;
        ListItem fItem;

        internal Folder(ClientRuntimeContext context, Func<string> path) : base(context) => fPath = path;

        internal string Path => fPath() ?? throw Store.NotFound("folder");

        /// <summary>Site path of a URL given to a folder: a name or path below it, else server-relative or absolute.</summary>
        internal static string Target(Store server, string url, string folder) =>
            url != null && !url.StartsWith("/") && !url.Contains("://") ? Store.Join(folder, url.Trim('/')) : server.Rel(url);

        public override bool? ServerObjectIsNull => !Exists;
        internal override void OnLoad(ISet<string> properties)
        {
            if (Server.Kind(Path) != NodeKind.Folder) throw Store.NotFound(Server.Url(Path));
        }

        public bool Exists => Server.Run(() => fPath() is string p && Server.Kind(p) == NodeKind.Folder);
        public string Name => Server.Run(() => Store.Leaf(Path));
        public string ServerRelativeUrl => Server.Run(() => Server.Url(Path));
        public Guid UniqueId => Server.Run(() => Server.Item(Path)?.UniqueId ?? Store.NameGuid(Path));
        public Folder ParentFolder => new Folder(Context, () => Server.Run(() => Store.Parent(Path)));
        public ListItem ListItemAllFields => fItem ?? (fItem = new ListItem(Context, () => Path));
        public FileCollection Files => new FileCollection(Context, this);
        public FolderCollection Folders => new FolderCollection(Context, this);

        public void DeleteObject() => Context.Enqueue(() => Server.Delete(Path, Context.UserId));

        public ClientResult<Guid> Recycle()
        {
            var result = new ClientResult<Guid>();
            Context.Enqueue(() => result.Value = Server.Recycle(Path, Context.UserId));
            return result;
        }
    }

    public sealed class FileCollection : ClientObjectCollection<File>
    {
        readonly Folder fFolder;
        internal FileCollection(ClientRuntimeContext context, Folder folder) : base(context) => fFolder = folder;

        internal override IList<File> Items() => Server.Run(() => Server.Children(fFolder.Path)
            .Where(p => Server.Kind(p) == NodeKind.File).Select(p => new File(Context, () => p)).ToList());

        public File Add(FileCreationInformation parameters)
        {
            var content = parameters.Content;
            if (content == null && parameters.ContentStream != null)
            {
                var buffer = new MemoryStream();
                parameters.ContentStream.CopyTo(buffer);
                content = buffer.ToArray();
            }
            var (url, overwrite) = (parameters.Url, parameters.Overwrite);
            var file = new File(Context, () => Server.Run(() => Folder.Target(Server, url, fFolder.Path)));
            Context.Enqueue(() => Server.Write(file.Path, content ?? new byte[0], overwrite, Context.UserId));
            return file;
        }
    }

    public sealed class FolderCollection : ClientObjectCollection<Folder>
    {
        readonly Folder fFolder;
        internal FolderCollection(ClientRuntimeContext context, Folder folder) : base(context) => fFolder = folder;

        internal override IList<Folder> Items() => Server.Run(() => Server.Children(fFolder.Path)
            .Where(p => Server.Kind(p) == NodeKind.Folder).Select(p => new Folder(Context, () => p)).ToList());

        /// <summary>Adds a folder (an existing one is kept); the returned folder can be used in the same batch.</summary>
        public Folder Add(string url)
        {
            var folder = new Folder(Context, () => Server.Run(() => Folder.Target(Server, url, fFolder.Path)));
            Context.Enqueue(() => Server.CreateFolder(folder.Path, Context.UserId));
            return folder;
        }
    }

    public sealed class MoveCopyOptions
    {
        public bool KeepBoth { get; set; }
        public bool ResetAuthorAndCreatedOnCopy { get; set; }
        public bool ShouldBypassSharedLocks { get; set; }
    }

    /// <summary>Moves and copies files and folders by URL, with their content, subtree and field values.</summary>
    public static class MoveCopyUtil
    {
        public static void CopyFolder(ClientRuntimeContext context, string srcUrl, string destUrl, MoveCopyOptions options) =>
            _Enqueue(context, srcUrl, destUrl, false, options, true);

        public static void MoveFolder(ClientRuntimeContext context, string srcUrl, string destUrl, MoveCopyOptions options) =>
            _Enqueue(context, srcUrl, destUrl, false, options, false);

        public static void MoveFile(ClientRuntimeContext context, string srcUrl, string destUrl, bool overwrite, MoveCopyOptions options) =>
            _Enqueue(context, srcUrl, destUrl, overwrite, options, false);

        static void _Enqueue(ClientRuntimeContext context, string srcUrl, string destUrl, bool overwrite, MoveCopyOptions options, bool copy) =>
            context.Enqueue(() =>
            {
                var server = context.Server;
                var (from, to) = (server.Rel(srcUrl), server.Rel(destUrl));
                // ShouldBypassSharedLocks is never read here. The real option lets the move or
                // copy proceed past shared locks.
                if (options?.KeepBoth == true && server.Kind(to) != NodeKind.None) to = server.Unique(to);
                if (copy) server.Copy(from, to, overwrite, options?.ResetAuthorAndCreatedOnCopy == true, context.UserId);
                else server.Move(from, to, overwrite, context.UserId);
            });
    }

    public enum CheckOutType { Online, Offline, None }

    public enum CheckinType { MinorCheckIn, MajorCheckIn, OverwriteCheckIn }

    [Flags]
    public enum MoveOperations { None = 0, Overwrite = 1 }

    public enum FileSystemObjectType { Invalid = -1, File = 0, Folder = 1, Web = 2 }
}
