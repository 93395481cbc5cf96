/*
 * Serves the same VDM fetch requests as the parallel provider, but reads every page one after
 * another on a single worker task. A FetchVdm request whose depot children are present, and which
 * is not forced, gets a cached VdmUpdated reply. Any other request runs a long-running task that
 * reads the first page and then loops over the rest. A continuation on the caller's
 * synchronization context then either publishes VdmFetched or retries once. The retry happens
 * after 100 ms when the first attempt collected errors. fRetried and fRetryContexts together mark
 * the retry's context, so a failed retry publishes whatever data it has instead of retrying again.
 */
using System;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Services.Core;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Dfs;
using DalveRo.DS.Query.Depot;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.DS.Query.Providers
{
    internal sealed class VdmSequentialProvider : IPurgeable
    {
        private IPubSub fPubSub;
        private IXLogger fLogger;
        private IFactory fDfs;
        private Dql fDql;
        private IObjectDepot fDepot;
        /// <summary>
        /// Set only while a retry fetch is being started, so its new context is marked as a retry.
        /// </summary>
        private bool fRetried;
        /// <summary>
        /// Contexts created by a retry; each VDM fetch gets at most one retry.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<FetchVdmContext> fRetryContexts = new System.Collections.Generic.HashSet<FetchVdmContext>();

        public VdmSequentialProvider(IPubSub pubsub, IXLogger logger, IFactory dfs, Dql dql, IObjectDepot depot)
        {
            fPubSub = pubsub;
            fLogger = logger;
            fDfs = dfs;
            fDql = dql;
            fDepot = depot;

            // By default at most 50 pages follow the first one; the property can be changed after
            // construction.
            MaxLoops = 50;
            _Subscribe();
        }

        public void Purge()
        {
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
            fLogger = null;
            fDfs = null;
            fDql = null;
            fDepot = null;
        }

        public int MaxLoops { get; set; }

        // Fetch Vdm object and its related sub-objects.
        private void _FetchVdm(CmsId vdmId, string trigger, bool current)
        {
            _FetchVdmImpl(vdmId, trigger, current);
        }

        private void _FetchVdmImpl(CmsId vdmId, string trigger, bool current)
        {
            var ctx = new FetchVdmContext(vdmId, trigger, current, fDfs.QueryService);
            // fRetried is true only during the synchronous call made from _RetryFetch, so only the
            // context created for that retry is registered.
            if (fRetried)
                fRetryContexts.Add(ctx);
            // No middle continuation is needed because _FetchItems pages through all results
            // inside this one worker task. The final continuation requires a synchronization
            // context on the calling thread.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                _StartFetch(ctx);
            }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Default)
            .ContinueWith(t =>
            {
                _DoneFetch(t, ctx);
            },
            System.Threading.CancellationToken.None,
            System.Threading.Tasks.TaskContinuationOptions.None,
            System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        // Worker thread
        private void _StartFetch(FetchVdmContext ctx)
        {
            ctx.Initialize(fDql);
            _FetchVdmNodes(ctx);
        }

        // Worker thread
        private void _FetchVdmNodes(FetchVdmContext ctx)
        {
            var qCtx = ctx.VdmNodesContext;
            _FetchItems(ctx, qCtx);
        }

        // Worker thread
        private void _FetchItems(FetchVdmContext ctx, QueryContext qCtx)
        {
            try
            {
                var query = qCtx.Query;
                var queryExec = fDql.QueryExecution;
                var queryResult = ctx.QueryService.Execute(query, queryExec, null);
                var dataObjects = queryResult.DataObjects;
                // The first object returned is the VDM itself; the node list later skips it.
                ctx.VdmObject = dataObjects.FirstOrDefault();
                qCtx.DataObjectColl.Add(dataObjects);

                // The stored execution and count feed HasMoreResults, QueryId and BatchSize, which
                // the next steps read from this query context.
                qCtx.Cache(queryExec, queryResult, dataObjects.Count);

                // If there is more, fetch the rest.
                if (qCtx.HasMoreResults == true)
                {
                    _FetchAllItems(ctx, qCtx);
                }
            }
            catch (Exception ex)
            {
                ctx.Errors.Add(ex);
            }
        }

        // Worker thread
        // Fetch all the remaining items one by one.
        private void _FetchAllItems(FetchVdmContext ctx, QueryContext qCtx)
        {
            try
            {
                var query = qCtx.Query;
                var queryService = ctx.QueryService;
                var queryExec = fDql.QueryExecution;

                queryExec.QueryId = qCtx.QueryId;
                // Each pass moves StartingIndex forward by one BatchSize on the same execution
                // object. For example, if StartingIndex starts at 0 and BatchSize is 100, the
                // follow-up requests use offsets 100, 200, 300 and so on, with at most MaxLoops
                // requests.
                var startIndex = qCtx.BatchSize;
                for (var i = 0; i < MaxLoops; i++)
                {
                    queryExec.StartingIndex += startIndex;
                    var queryResult = queryService.Execute(query, queryExec, null);
                    var dataObjects = queryResult.DataObjects;
                    // An empty page ends the loop even if the server did not report the end.
                    if (dataObjects.Count <= 0)
                        break;

                    qCtx.DataObjectColl.Add(dataObjects);
                    if (queryResult.QueryStatus.HasMoreResults == false)
                        break;
                }
            }
            catch (Exception ex)
            {
                // Pages added before the failure are kept, but the recorded error makes _DoneFetch
                // try a retry.
                ctx.Errors.Add(ex);
            }
        }

        // Main thread
        private void _DoneFetch(System.Threading.Tasks.Task t, FetchVdmContext ctx)
        {
            // Errors are logged before the retry decision, so a failed first attempt is logged
            // even when it is retried.
            _LogErrors(t, ctx);
            // Remove both tests whether this context is a retry and removes it from the set, so
            // the set holds only retries still in flight.
            var isRetry = fRetryContexts.Remove(ctx);
            // Only a first attempt is retried. A retry that fails again falls through and
            // publishes whatever data it collected.
            if (ctx.HasErrors && !isRetry)
            {
                // VDM added recently may need a few milliseconds to commit
                // into all nodes. It may cause empty list problems by some
                // nodes due to timing problem.
                // Retry once.
                _RetryFetch(ctx);
                return;
            }
            _DoneFetchImpl(t, ctx);
        }

        // Main thread
        // Log errors if there are any.
        private void _LogErrors(System.Threading.Tasks.Task t, FetchVdmContext ctx)
        {
            ctx.CheckTaskError(t);
            ctx.Log(fLogger, ctx.VdmId);
        }

        // Main thread
        private void _RetryFetch(FetchVdmContext ctx)
        {
            fLogger.Info("_RetryFetch(FetchVdmContext ctx)");
            var vdmId = ctx.VdmId;
            var trigger = ctx.Trigger;
            var current = ctx.IsCurrent;
            // The retry waits 100 ms and then runs on the main thread. The finally block resets
            // fRetried even if starting the fetch throws, so later fetches are not wrongly marked
            // as retries.
            ParallelHelper.ContinueOnMainThread(System.Threading.Tasks.Task.Delay(100), task =>
            {
                fRetried = true;
                try
                {
                    _FetchVdmImpl(vdmId, trigger, current);
                }
                finally
                {
                    fRetried = false;
                }
            });
        }

        // Main thread
        private void _DoneFetchImpl(System.Threading.Tasks.Task t, FetchVdmContext ctx)
        {
            // The main thread converts the objects; Skip(1) leaves out the VDM object, which the
            // first page returned as its first item.
            var vdmData = fDql.CreateDocumentData(ctx.VdmObject);
            var vdmNodeData = ctx.VdmNodes.Skip(1).Select(obj => fDql.CreateDocumentData(obj)).ToArray();

            fPubSub.Publish(new VdmFetched
            {
                VdmId = ctx.VdmId,
                Trigger = ctx.Trigger,
                Vdm = vdmData,
                VdmNodes = vdmNodeData
            });
        }

        // Main thread
        private void _Handle(FetchVdm e)
        {
            var vdmObj = fDepot.Find(e.VdmId, e.IsCurrent);
            var vdmNodeObjs = fDepot.FindChildren(e.VdmId);

            // The request goes to the server when it is forced or when the depot has no children
            // for this VDM; otherwise the cached objects are used.
            if (e.IsForced || vdmNodeObjs == null || vdmNodeObjs.IsEmpty())
            {
                _FetchVdm(e.VdmId, e.Trigger, e.IsCurrent);
            }
            else
            {
                var result = new CmsSyncResult(vdmNodeObjs, vdmObj);
                // A cached reply is published as VdmUpdated with FromCache set, not as VdmFetched.
                fPubSub.Publish<VdmUpdated>(new VdmUpdated(result, e.Trigger) { FromCache = true });
            }
        }

        // Main thread
        private void _Handle(ExecuteAction e)
        {
            if (e.Action == "RefreshVdm")
            {
                var trigger = e.Trigger;
                for (var idx = 0; idx < e.Ids.Count; idx++)
                {
                    // Ids and Current are read by the same index, so Current must have at least as
                    // many entries as Ids.
                    _FetchVdm(e.Ids[idx], trigger, e.Current[idx]);
                }
            }
        }

        // Main thread
        private void _Subscribe()
        {
            fPubSub.Subscribe<FetchVdm>(_Handle)
                   .Subscribe<ExecuteAction>(_Handle);
        }

    } // VdmSequentialProvider
} // DalveRo.DS.Query.Providers
