/*
 * Answers cache lookups for the query layer from an EditCache and a ViewCache, both built from a
 * cache file on disk. The constructor subscribes handlers on the pub/sub channel.
 * ConnectorConfigured supplies the file path, RepositoryConnected records the repository name and
 * does the first load, and the query events fill their result fields from the two caches. Nearly
 * every lookup first runs _EnsureLatest, which settles on a path and rebuilds both caches when the
 * file exists and IsLatest does not accept fTimestamp. The edit cache is consulted before the view
 * cache.
 */
using System;
using System.IO;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Query.Events;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.DS.Query.Cache
{
    /// <summary>
    /// Local file reference on the cache(garredex.ini).
    /// </summary>
    internal sealed class CacheDepot : IDisposable, ICacheDepot
    {
        /// <summary>
        /// Ctor; with the given <paramref name="pubsub"/> and <paramref name="logger"/>.
        /// </summary>
        public CacheDepot(IPubSub pubsub, IXLogger logger)
        {
            fPubSub = pubsub;
            fLogger = logger;
            _Subscribe();
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        public void Dispose()
        {
            if (fPubSub != null) {
                fPubSub.Purge();
                fPubSub = null;
            }
            fLogger = null;

            fEditCache = null;
            fViewCache = null;
        }

        /// <summary>
        /// Whether or not the cache is valid.
        /// </summary>
        public bool IsValid { get { return fPath.FileExists(); } }

        /// <see cref="ICacheDepot.HasDescendant"/>.
        public bool HasDescendant(CmsId id)
        {
            _EnsureLatest();
            return fEditCache.HasDescendant(id.ObjectId);
        }

        /// <see cref="ICacheDepot.HasRoot"/>.
        public bool HasRoot(CmsId id)
        {
            _EnsureLatest();
            return fEditCache.HasRoot(id.ObjectId);
        }

        /// <see cref="ICacheDepot.IsChunk"/>.
        public bool IsChunk(CmsId id)
        {
            _EnsureLatest();

            string objectId = id.ObjectId;
            // A chunk is an object the edit cache knows as a root but holds no content for: root
            // true and content false gives true.
            bool hasRoot = fEditCache.HasRoot(objectId);
            bool hasContent = fEditCache.HasContent(objectId);
            return hasRoot && !hasContent;
        }

        /// <see cref="ICacheDepot.EditingFile"/>.
        public string EditingFile(CmsId id)
        {
            _EnsureLatest();

            string objectId = id.ObjectId;
            return fEditCache.FilePath(objectId);
        }

        /// <see cref="ICacheDepot.ViewingFile"/>.
        public string ViewingFile(CmsId id)
        {
            _EnsureLatest();

            string objectId = id.ObjectId;
            return fViewCache.FilePath(objectId);
        }

        /// <see cref="ICacheDepot.EnableViewCache"/>.
        public void EnableViewCache()
        {
            // The QueryViewCache handler checks this flag and leaves its query untouched while it
            // is false.
            fViewCache.IsEnabled = true;
        }

        /// <see cref="ICacheDepot.DisableViewCache"/>.
        public void DisableViewCache()
        {
            fViewCache.IsEnabled = false;
        }

        void _Handle(ConnectorConfigured e)
        {
            // Only the path is stored; nothing is loaded until RepositoryConnected or the next
            // lookup.
            fPath = e.GarredexINI;
        }

        void _Handle(RepositoryConnected e)
        {
            fRepoName = e.RepoName;
            _Initialize();
        }

        /// <summary>
        /// Handle a <see cref="FindFilePath"/> query; update the <see cref="FindFilePath"/> instance with the <see cref="IFile.IFileData.Path"/> of the given <see cref="FindFilePath.ObjectId"/>.
        /// </summary>
        /// <param name="e">event to handle.</param>
        void _Handle(FindFilePath e)
        {
            _EnsureLatest();

            string objectId = e.ObjectId;
            e.EditingPath = fEditCache.FilePath(objectId);
            e.ViewingPath = fViewCache.FilePath(objectId);
        }

        /// <summary>
        /// Handle a <see cref="FindObjectInfo"/> query; update the <see cref="FindObjectInfo"/> instance with the <see cref="IdInfo.ObjectId"/> of the given <see cref="IdInfo.FilePath"/>.
        /// </summary>
        /// <param name="e">event to handle.</param>
        void _Handle(FindObjectInfo e)
        {
            _EnsureLatest();

            string filePath = e.FilePath;
            // If the edit cache maps the path to an id, IsEditing and HasDescendant are set and
            // the view cache is not asked. Otherwise only ObjectId is set, from the view cache.
            string objectId = fEditCache.ObjectId(filePath);
            if (objectId.HasValue()) {
                e.ObjectId = objectId;
                e.IsEditing = true;
                e.HasDescendant = fEditCache.HasDescendant(objectId);
            }
            else
                e.ObjectId = fViewCache.ObjectId(filePath);
        }

        void _Handle(FindObject e)
        {
            _EnsureLatest();

            string objectId = e.ObjectId;
            // A hit in the edit cache hides any view-cache object with the same id.
            e.Object = fEditCache.Object(objectId) ?? fViewCache.Object(objectId);
        }

        void _Handle(QueryCacheInfo e)
        {
            if (!fPath.HasValue())
                return;
            string userFolder = Path.GetDirectoryName(fPath);
            e.CheckoutFolder = Path.Combine(userFolder, "Checkout");
        }

        void _Handle(QueryEditCache e)
        {
            _EnsureLatest();
            // Ids the edit cache returns null for are filtered out, so Data can be shorter than
            // ObjectIds.
            e.Data = e.ObjectIds.Select(oid => fEditCache.Data(oid)).Where(obj => obj != null).ToArray();
        }

        void _Handle(QueryViewCache e)
        {
            // While disabled, the caches are not reloaded and e.Data keeps whatever the caller
            // set.
            if (!fViewCache.IsEnabled)
                return;

            _EnsureLatest();
            // Each target's Key and Value are passed as the two arguments of ViewCache.Data.
            e.Data = e.Targets.Select(tgt => fViewCache.Data(tgt.Key, tgt.Value)).Where(obj => obj != null).ToArray();
        }

        void _Handle(FindMyFiles e)
        {
            _EnsureLatest();
            // fRepoName is set only by RepositoryConnected and stays null before that.
            e.Items = fEditCache.AllItems(fRepoName);
        }

        string _DefaultPath { get { return Path.Combine(ShellExtensions.UserProfileFolder, @"Garredex\garredex.ini"); } }

        bool _IsLatest { get { return fPath.IsLatest(fTimestamp); } }

        void _Subscribe()
        {
            fPubSub.Subscribe<ConnectorConfigured>(_Handle)
                .Subscribe<RepositoryConnected>(_Handle)
                .Subscribe<FindFilePath>(_Handle)
                .Subscribe<FindObjectInfo>(_Handle)
                .Subscribe<FindObject>(_Handle)
                .Subscribe<QueryCacheInfo>(_Handle)
                .Subscribe<QueryEditCache>(_Handle)
                .Subscribe<QueryViewCache>(_Handle)
                .Subscribe<FindMyFiles>(_Handle)
                ;
        }

        void _Initialize()
        {
            _InitializePath();
            _Load();
        }

        void _InitializePath()
        {
            // A non-empty path is kept even when its file is missing; IsValid is then false and
            // _Load does nothing. Only an empty path falls back to the default file. The path is
            // emptied again when that file is absent too, so the default is looked for again on
            // every lookup.
            if (fPath.HasValue())
                return;

            if (!fPath.FileExists())
                fPath = _DefaultPath;

            if (!fPath.FileExists())
                fPath = string.Empty;
        }

        void _Load()
        {
            // Skips the rebuild when the file is absent or _IsLatest reports the last load as
            // current.
            if (!IsValid || _IsLatest)
                return;

            // The timestamp is taken before building. Build then resets and refills the same two
            // cache instances this depot holds.
            fTimestamp = fPath.ModifiedTime();

            var cacheBuilder = new CacheBuilder(fPath);
            cacheBuilder.Build(fEditCache, fViewCache);
        }

        void _EnsureLatest()
        {
            _InitializePath();
            _Load();
        }


        #region of Internal Fields

        IPubSub fPubSub;

        IXLogger fLogger;

        string fRepoName;

        string fPath;

        DateTime fTimestamp;

        #endregion


        #region of Inner Fields

        EditCache fEditCache = new EditCache();

        ViewCache fViewCache = new ViewCache();

        #endregion
    }

}
