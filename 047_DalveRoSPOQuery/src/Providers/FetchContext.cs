/*
 * Turns fetch messages from the message bus into SharePoint loads and publishes the results back
 * as messages. The container provider handles document-library and folder requests: it builds
 * fetch info, reports any error as a failed fetch, and otherwise sends the request either to a
 * remote fetcher or to the cache. The file provider connects a session, looks up the cached item
 * and its session, and fills a file fetch context. A long-running task then loads the files
 * through that context's client context, and the provider publishes either the loaded items or a
 * failure when the task ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Query.Providers
{
    /// <summary>
    /// Base for per-request fetch state: holds the client context and records when the request
    /// began, so elapsed time can be reported.
    /// </summary>
    internal abstract class FetchContext
    {
        #region Properties
        public ClientContext Context { get; set; }
        public bool Is2013
        {
            get { return Context.Is2013(); }
        }
        public bool IsOnline
        {
            // A connection counts as online only when its credentials are SharePoint Online
            // credentials; any other credential type reads as on-premises.
            get { return Context.Credentials is SharePointOnlineCredentials; }
        }

        public string HowLong
            => fStartTime.SecondsFromNow();
        /// <summary>
        /// Set when the instance is constructed, so HowLong measures from object creation, not from
        /// when the query runs.
        /// </summary>
        private readonly DateTime fStartTime = DateTime.Now;
        #endregion

        protected FetchContext()
        {
        }

        #region Helpers
        protected static IEnumerable<ICmsObject> Empty = Enumerable.Empty<ICmsObject>();
        #endregion
    }
    #region ContainerProvider
    internal sealed class ContainerProvider : ProviderBase
    {
        public ContainerProvider(IProviderServices services, ContainerBatchFetcher batchFetcher, ContainerChunkFetcher chunkFetcher)
            : base(services)
        {
            IContainerFetcher batchFetcher1 = batchFetcher;
            IContainerFetcher chunkFetcher1 = chunkFetcher;
            fBatchFetcher = batchFetcher1;
            fChunkFetcher = chunkFetcher1;
            // Only the batch fetcher is ever assigned here, and the field is readonly, so every
            // remote fetch from this provider uses the batch fetcher.
            fFetcher = fBatchFetcher;
            _Subscribe();
        }

        private readonly IContainerFetcher fBatchFetcher;
        private readonly IContainerFetcher fChunkFetcher;
        private readonly IContainerFetcher fFetcher;

        private void _Subscribe()
        {
            PubSub
                .Subscribe<FetchDocumentLibrary>(_Handle)
                .Subscribe<FetchFolder>(_Handle);
        }

        private void _Handle(FetchDocumentLibrary e)
        {
            var info = _CreateFetchInfo(e);
            if (info.HasError)
            {
                PubSub.Publish(new ObjectFetchFailed(e, info.Error, e.ObjectId));
                return;
            }
            // Fetch info decides the route: a server fetch goes to the remote fetcher, and
            // anything else is served from the cache.
            if (info.FromServer)
            {
                fFetcher.FetchDocLibRemotely(e, info);
            }
            else
            {
                _FetchFromCache(e, info);
            }
        }

        private void _Handle(FetchFolder e)
        {
            var info = _CreateFetchInfo(e);
            if (info.HasError)
            {
                PubSub.Publish(new ObjectFetchFailed(e, info.Error, e.ObjectId));
                return;
            }
            if (info.FromServer)
            {
                fFetcher.FetchFolderRemotely(e, info);
            }
            else
            {
                _FetchFromCache(e, info);
            }
        }
    }
    #endregion
    #region FileFetchContext
    internal sealed class FileFetchContext : FetchContext
    {
        #region Properties
        public string ListId { get; set; }
        public CmsUser User { get; set; }
        public IList<CmsId> ObjectIds { get; set; }
        /// <summary>
        /// Projected lazily from ObjectIds, so each enumeration reflects the current list and keeps
        /// its order.
        /// </summary>
        public IEnumerable<string> ChronicleIds
        {
            get
            {
                return ObjectIds
                    .Select(cid => cid.ChronicleId);
            }
        }
        public IList<string> FileUrls { get; set; }
        public IEnumerable<ICmsData> ItemsData { get; set; }
        #endregion
    }
    #endregion
    #region FileProvider
    internal sealed class FileProvider : ProviderBase
    {
        public FileProvider(IProviderServices services) : base(services)
        {
            _Subscribe();
        }

        private void _Subscribe()
        {
            PubSub.Subscribe<FetchFile>(_Handle);
        }

        private void _Handle(FetchFile e)
        {
            var sOk = _ConnectSession(e.EntryId, e);
            if (!sOk) return;

            var item = Depot.Find(e.ObjectId);
            var cSession = Depot.FindSession(e.EntryId);
            // A session is created for the item only when one exists for the entry; otherwise
            // cSession stays null and the fetch fails below.
            cSession = cSession?.Create(item);
            if (item == null || cSession == null)
            {
                // Failure is reported with an empty message because no exception exists here to
                // describe the cause.
                PubSub.Publish(new ObjectFetchFailed(e, string.Empty, e.ObjectId));
                return;
            }

            _FetchFilesRemotely(e, item["ListId"], cSession);
        }

        private void _FetchFilesRemotely(FetchFile e, string listId, ISession session)
        {
            var ctx = new FileFetchContext
            {
                Context = _CreateContext(session),
                User = session.User,
                ListId = listId,
                FileUrls = new[] { e.ServerRelativeUrl },
                ObjectIds = new[] { e.ObjectId }
            };
            _StartFetchFiles(ctx, e);
        }

        private void _StartFetchFiles(FileFetchContext ctx, Message src)
        {
            ParallelHelper
                .StartLongTask(() => _FetchFiles(ctx))
                .OnComplete(t => _FilesFetched(t, ctx, src))
                .OnError(t => _FilesFetchFailed(t, ctx, src));
        }

        private void _FetchFiles(FileFetchContext ctx)
        {
            // The using block disposes the client context when loading finishes, so ctx.Context
            // must not be reused afterwards.
            using (var context = ctx.Context)
            {
                var isOnline = context.IsOnline();
                var list = context.Web.Lists.GetById(new Guid(ctx.ListId));
                context.LoadList(list);
                var files = new List<File>();
                var cIds = ctx.ChronicleIds.ToArray();
                // The index i addresses both FileUrls and the chronicle ids, so ObjectIds and
                // FileUrls must have equal length and matching order. For example, a single
                // FetchFile yields one URL and one id at index 0.
                for (var i = 0; i < ctx.FileUrls.Count(); i++)
                {
                    File file = null;
                    // Online sites resolve a file by treating its chronicle id as the file GUID.
                    // On-premises sites resolve it by server-relative URL instead.
                    if (isOnline)
                    {
                        file = context.Web.GetFileById(new Guid(cIds[i]));
                    }
                    else
                    {
                        file = context.Web.GetFileByServerRelativeUrl(ctx.FileUrls[i]);
                    }
                    context.Load(file, SP.FileAtts);
                    files.Add(file);
                }
                // All file loads queued in the loop go to the server in this one round trip.
                context.ExecuteQuery();
                // ToArray builds the items while the context is still open. A lazy Select would
                // run only after the context had been disposed.
                ctx.ItemsData = files.Select(@file => Factory.Create(list, @file, SP.FSObjFieldNames)).ToArray();
            }
        }

        private void _FilesFetched(Task t, FileFetchContext ctx, Message src)
        {
            // WorkDone is published before ObjectsFetched, and both carry the original message as
            // their source.
            PubSub.Publish(new WorkDone(src, ctx.ChronicleIds)).Publish(new ObjectsFetched(src, ctx.ItemsData, ctx.User));
        }

        private void _FilesFetchFailed(Task t, FileFetchContext ctx, Message src)
        {
            var ex = _CheckTaskError(t);
            Logger.Error(ex, "");
            // The error text may be null if no exception is recovered from the task; all requested
            // object ids are reported as failed.
            PubSub.Publish(new ObjectFetchFailed(src, ex?.Message, ctx.ObjectIds));
        }
    }
    #endregion
}
