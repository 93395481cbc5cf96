/*
 * Keeps two persisted document caches, one for edited files and one for read-only viewed copies,
 * each a Storage read from its JSON file with a folder of local files. The constructor loads both
 * caches, prunes the view folder and cleans entries before subscribing to pubsub messages, so
 * handlers only ever see a loaded cache. Most lookups ask the edit storage first and fall back to
 * the view storage. _Save writes the edit file at once but skips the view file while batch mode is
 * on; EndBatch clears the flag and writes both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Author;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Connector;
using DalveRo.SPO.Domain.Edit;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Import;
using DalveRo.SPO.Domain.Move;
using DalveRo.SPO.Domain.MyFiles;
using DalveRo.SPO.Domain.Rename;
using DalveRo.SPO.Query.Messages;
using DalveRo.SPO.Query.Depot;

namespace DalveRo.SPO.Query.Cache
{
    internal sealed class DocCache : IDisposable, IDocCache, ICmsCache
    {
        public DocCache(IPubSub pubsub, string cacheDir)
        {
            fPubSub = pubsub;
            fEditFolder = Path.Combine(cacheDir, @"edit");
            fViewFolder = Path.Combine(cacheDir, @"view");
            fEditCacheFile = Path.Combine(cacheDir, @"edit.json");
            fViewCacheFile = Path.Combine(cacheDir, @"view.json");
            _Initialize();
            _Subscribe();
        }
        private IPubSub fPubSub;
        private readonly string fEditFolder;
        private readonly string fViewFolder;
        private readonly string fEditCacheFile;
        private readonly string fViewCacheFile;
        private Storage fEditCache;
        private Storage fViewCache;
        /// <summary>
        /// While true, _SaveView skips writing view.json; edit.json is unaffected.
        /// </summary>
        private bool fBatchMode;

        /// <inheritdoc/>
        public void Dispose()
        {
            fPubSub?.Purge();
            fPubSub = null;
        }

        /// <inheritdoc/>
        public string EditFilePath(CmsId cid)
        {
            return fEditCache.FilePath(cid.ChronicleId);
        }
        /// <inheritdoc/>
        public string ViewFilePath(CmsId cid)
        {
            return fViewCache.FilePath(cid.ChronicleId);
        }
        /// <inheritdoc/>
        public int VStamp(CmsId cid)
        {
            // A negative stamp from the edit storage counts as not found, so the view stamp is
            // returned instead.
            var editing = fEditCache.VStamp(cid.ChronicleId);
            return (editing >= 0) ? editing : fViewCache.VStamp(cid.ChronicleId);
        }
        public string LatestFilePath(CmsId cid)
        {
            var line = _FindLine(cid.ChronicleId);
            // Returns a path only when the cached stamp equals the requested one. For example,
            // cached 5 with cid.VStamp 5 gives the path, while 6 gives an empty string. A missing
            // line also gives an empty string, because a null stamp never equals an int.
            return (line?.VStamp == cid.VStamp) ? line.FilePath : string.Empty;
        }
        /// <inheritdoc/>
        public bool HasEditingFile(CmsId cid)
        {
            return File.Exists(EditFilePath(cid));
        }

        public ISession FindSession(string uid)
        {
            return _FindLine(uid)?.Session;
        }
        public ICmsObject FindObject(string uid)
        {
            return fEditCache.Object(uid) ?? fViewCache.Object(uid);
        }
        public IEnumerable<ICmsObject> Objects(IEnumerable<string> uids)
        {
            return uids.Select(uid => fEditCache.Object(uid) ?? fViewCache.Object(uid));
        }

        public void Remove(IEnumerable<string> uids)
        {
            uids.ForEach(uid => {
                fEditCache.Remove(uid);
                fViewCache.Remove(uid);
            });
            _Save();
        }
        public void RemoveEdit(IEnumerable<string> uids)
        {
            // Only edit entries change, so only edit.json is written.
            uids.ForEach(uid => { fEditCache.Remove(uid); });
            _SaveEdit();
        }
        public void RemoveEditEntry(string uid)
        {
            fEditCache.RemoveEntry(uid);
            _Save();
        }

        public void Remove(IEnumerable<ICmsObject> cmsObjs, CmsSite site)
        {
            var siteUrl = site.SiteUrl;
            var removed = new List<CacheLine>();
            cmsObjs.ForEach(cmsObj => {
                var editRemoved = fEditCache.Remove(cmsObj, siteUrl);
                var viewRemoved = fViewCache.Remove(cmsObj, siteUrl);
                removed.AddRange(editRemoved.Concat(viewRemoved));
            });
            _Save();
        }
        public void UpdateEdit(IEnumerable<ICmsData> data)
        {
            fEditCache.Update(data);
            _SaveEdit();
        }

        public void StartBatch()
        {
            fBatchMode = true;
        }
        public void EndBatch()
        {
            // The flag is cleared before saving so that the deferred view write happens.
            fBatchMode = false;
            _Save();
        }

        // ----- Initialize -----

        private void _Initialize()
        {
            // Both folders are created if needed before the storages are read. Cleanup runs only
            // after both are loaded, because it checks the view cache against the edit cache.
            fEditFolder.EnsureFolder();
            fViewFolder.EnsureFolder();
            fEditCache = fEditCacheFile.Read<Storage>();
            fViewCache = fViewCacheFile.Read<Storage>();
            _Housekeeping();
            _Cleanup();
        }
        private void _Housekeeping()
        {
            // Pruning of the view folder is wrapped in Language.NoThrow, keeping it apart from
            // loading and cleanup.
            Language.NoThrow(() => { fViewFolder.KeepLatest(500, 1000); });
        }
        private void _Cleanup()
        {
            // Edit entries are cleaned first; then view entries are checked against the edit cache
            // and cleaned on their own.
            Language.NoThrow(() => {
                fEditCache.Cleanup();
                fViewCache.Cleanup(fEditCache);
                fViewCache.Cleanup();
            });
            _Save();
        }

        // ----- Subscribe -----

        private void _Subscribe()
        {
            fPubSub
                .Subscribe<ContentFetched>(_Handle)
                .Subscribe<FindFilePath>(_Handle)
                .Subscribe<FindCacheInfoByPath>(_Handle)
                .Subscribe<FindCacheInfoById>(_Handle)
                .Subscribe<FindCacheInfoByUrl>(_Handle)
                .Subscribe<FetchMyFiles>(_Handle)
                .Subscribe<FileNameUpdated>(_Handle)
                .Subscribe<ServerRelativeUrlUpdated>(_Handle)
                .Subscribe<DeleteEditItems>(_Handle)
                .Subscribe<DeleteEditEntries>(_Handle)
                .Subscribe<CheckFileSiteOrigin>(_Handle)
                .Subscribe<FilesImported>(_Handle);
        }
        private void _Handle(ContentFetched e)
        {
            // Batch mode stops view.json from being written for each item. The finally block ends
            // the batch after an exception or after the early return for edited content; ending it
            // resets the flag and writes both files.
            try {
                StartBatch();
                var siteUrl = e.SiteUrl;
                var lines = _SaveContent(e, siteUrl);
                // Edited content is not announced; only viewed content leads to ViewContentUpdated
                // and ContentAccessed.
                if (e.IsEditing) { return; }
                _NotifyViewContentSaved(e, siteUrl, lines);
            }
            finally {
                EndBatch();
            }
        }
        private void _Handle(FindFilePath e)
        {
            var cid = e.ChronicleId;
            // Both paths are filled, so the message carries the edit and the view path for the id.
            e.EditingPath = fEditCache.FilePath(cid);
            e.ViewingPath = fViewCache.FilePath(cid);
        }
        private void _Handle(FindCacheInfoByPath e)
        {
            var path = e.FilePath;
            var editUid = fEditCache.UniqueId(path);
            // A path known to the edit cache wins and sets IsEditing; otherwise the view cache
            // supplies the id and site.
            if (editUid.HasValue()) {
                e.ChronicleId = editUid;
                e.IsEditing = true;
                e.SiteUrl = fEditCache.Find(editUid).SiteUrl;
            }
            else {
                e.ChronicleId = fViewCache.UniqueId(path);
                e.SiteUrl = fViewCache.Find(e.ChronicleId)?.SiteUrl;
            }
        }

        private void _Handle(FindCacheInfoById e)
        {
            var uid = e.ChronicleId;
            var line = fEditCache.Find(uid);
            // IsEditing is set before the fallback, so it reflects the edit cache only. When
            // neither storage has the id, the other message fields keep their old values.
            e.IsEditing = (line != null);
            line = line ?? fViewCache.Find(uid);
            if (line != null) {
                e.FilePath = line.FilePath;
                e.SiteUrl = line.SiteUrl;
                e.ServerRelativeUrl = line.ServerRelativeUrl;
                e.Object = line.Object;
                e.Session = line.Session;
            }
        }
        private void _Handle(FindCacheInfoByUrl e)
        {
            var url = e.Url;
            var line = fEditCache.FindByUrl(url);
            e.IsEditing = (line != null);
            line = line ?? fViewCache.FindByUrl(url);
            if (line != null) {
                e.Object = line.Object;
                e.FilePath = line.FilePath;
                e.SiteUrl = line.SiteUrl;
                e.Session = line.Session;
            }
        }

        private void _Handle(FileNameUpdated e)
        {
            fEditCache.Update(e.Data);
            fViewCache.Update(e.Data);
            _Save();
        }
        private void _Handle(FetchMyFiles e)
        {
            var session = e.Session;
            // Only the edit cache is listed, filtered by the session's site and user, and the
            // result goes back in a MyFilesFetched message.
            var items = fEditCache.Items(session.Site, session.User);
            fPubSub.Publish(new MyFilesFetched(e, items));
        }
        private void _Handle(ServerRelativeUrlUpdated e)
        {
            // The old and new URLs are applied to both storages for the given site, followed by a
            // single save.
            fEditCache.Rebase(e.OldRelUrl, e.NewRelUrl, e.Site);
            fViewCache.Rebase(e.OldRelUrl, e.NewRelUrl, e.Site);
            _Save();
        }
        private void _Handle(DeleteEditItems e)
        {
            // Entries are removed by local path, and edit.json is written before DiscardDocs is
            // published with the message's own file paths.
            e.Items.ForEach(item => { fEditCache.RemoveByPath(item.FilePath); });
            _SaveEdit();
            fPubSub.Publish(new DiscardDocs(e, e.FilePaths));
        }
        private void _Handle(DeleteEditEntries e)
        {
            e.UniqueIds.ForEach(uid => { fEditCache.RemoveEntry(uid); });
        }
        private void _Handle(CheckFileSiteOrigin e)
        {
            var line = _FindLine(e.ChronicleId);
            e.FromSite = line?.From(e.SiteUrl) ?? false;
        }

        private void _Handle(FilesImported e)
        {
            var paths = new List<string>();
            foreach (var fileUrl in e.FileUrls) {
                // For each imported URL, matching edit entries for the site are removed and their
                // local paths are sent in DiscardDocs; edit.json is written once after the loop.
                var removed = fEditCache.RemoveByUrl(e.Site, fileUrl);
                paths.AddRange(removed.Select(line => line.FilePath));
                fPubSub.Publish(new DiscardDocs(e, paths));
            }
            _SaveEdit();
        }

        // ----- Save -----

        private void _SaveEdit()
        {
            fEditCacheFile.Write(fEditCache);
        }
        private void _SaveView()
        {
            if (!fBatchMode) { fViewCacheFile.Write(fViewCache); }
        }
        private void _Save()
        {
            _SaveEdit();
            _SaveView();
        }
        private List<CacheLine> _SaveContent(ContentFetched e, string siteUrl)
        {
            // IsEditing picks both the folder and the storage, so one message never mixes edit and
            // view content.
            var dir = e.IsEditing ? fEditFolder : fViewFolder;
            var cache = e.IsEditing ? fEditCache : fViewCache;
            var lines = new List<CacheLine>();

            foreach (var item in e.Items) {
                _SaveContent(dir, item);
                // The line reads its local path from item.FilePath after the file has been saved.
                lines.Add(new CacheLine(item, siteUrl, e.AuthType, e.LoginName));
                cache.AddOrUpdate(lines.Last());
            }

            return lines;
        }
        private void _SaveContent(string dir, CmsContent item)
        {
            var path = _GetFilePath(dir, item);
            item.Save(path);
            if (dir.MatchPath(fViewFolder)) { path.MarkReadOnly(); }        // 見る専门 Local Cache는 읽기 전용
        }

        private string _GetFilePath(string dir, CmsContent item)
        {
            // The local name starts from the server leaf name in FileLeafRef and is then passed
            // through GetUniqueFilePath for dir.
            var name = item.Data[@"FileLeafRef"];
            return Path.Combine(dir, name).GetUniqueFilePath(dir);
        }

        private void _NotifyViewContentSaved(ContentFetched e, string siteUrl, List<CacheLine> newLines)
        {
            // Each line adds two map entries that point at its local path, one keyed by unique id
            // and one by server-relative URL. It also adds one record carrying the full URL built
            // from the site URL.
            var map = new List<KeyValue>();
            var records = new List<ContentRecord>();
            newLines.ForEach(line => {
                map.Add(new KeyValue(line.UniqueId, line.FilePath));
                map.Add(new KeyValue(line.ServerRelativeUrl, line.FilePath));
                records.Add(new ContentRecord {
                    UniqueId = line.UniqueId,
                    Url = siteUrl.ConcatUrlSegment(line.ServerRelativeUrl),
                    FilePath = line.FilePath
                });
            });
            fPubSub
                .Publish(new ViewContentUpdated(e, map))
                .Publish(new ContentAccessed(e, records));
        }

        // ----- Helper -----

        private CacheLine _FindLine(string uid)
        {
            // The edit cache is asked first, so a document open for editing resolves to its edit
            // copy.
            return fEditCache.Find(uid) ?? fViewCache.Find(uid);
        }
    }
}
