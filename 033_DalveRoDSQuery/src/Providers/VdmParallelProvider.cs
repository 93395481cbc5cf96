/*
 * Serves VDM fetch requests that arrive over the pub/sub bus, and reads the VDM's node pages in
 * parallel. A FetchVdm request whose children are already in the object depot, and which is not
 * forced, gets a cached VdmUpdated reply. A forced request, an empty depot or a "RefreshVdm"
 * action starts a three-step task chain instead. First a long-running task reads the first page. A
 * continuation then starts one child task for each remaining start index. A final continuation, on
 * the caller's synchronization context, turns the results into document data and publishes
 * VdmFetched. Each fetch keeps its own FetchVdmContext, which carries the query state, the
 * collected objects and the errors between these threads.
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
    internal sealed class VdmParallelProvider : IPurgeable
    {
        private IPubSub fPubSub;
        private IXLogger fLogger;
        private IFactory fDfs;
        private Dql fDql;
        private IObjectDepot fDepot;

        public VdmParallelProvider(IPubSub pubsub, IXLogger logger, IFactory dfs, Dql dql, IObjectDepot depot)
        {
            fPubSub = pubsub;
            fLogger = logger;
            fDfs = dfs;
            fDql = dql;
            fDepot = depot;

            // Subscribing here means the handlers are live as soon as construction finishes, so
            // every dependency must already be assigned.
            _Subscribe();
        }

        public void Purge()
        {
            // The null check makes a second Purge harmless: it skips the bus purge and only clears
            // the remaining fields again.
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

        // Fetch Vdm object and its related sub-objects.
        private void _FetchVdm(CmsId vdmId, string trigger, bool current)
        {
            // The context takes the query service at call time and keeps it for the whole chain,
            // so the worker steps never read fDfs.
            var ctx = new FetchVdmContext(vdmId, trigger, current, fDfs.QueryService);
            // The last continuation uses FromCurrentSynchronizationContext, which is evaluated
            // here and throws InvalidOperationException if the calling thread has no
            // synchronization context. _FetchVdm must therefore be called from the main thread, as
            // both handlers do.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                _StartFetch(ctx);
            }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Default)
            .ContinueWith(t =>
            {
                _ContinueFetch(t, ctx);
            })
            .ContinueWith(t =>
            {
                _DoneFetch(t, ctx);
            }, System.Threading.CancellationToken.None,
            System.Threading.Tasks.TaskContinuationOptions.None,
            System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        // Worker thread
        private void _StartFetch(FetchVdmContext ctx)
        {
            // Initialize must run before VdmNodesContext is read in the next step.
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
                // This reads only the first page; the remaining pages come from _ContinueFetch
                // through _FetchAllItems.
                var queryResult = ctx.QueryService.Execute(query, queryExec, null);
                var dataObjects = queryResult.DataObjects;
                // The first returned object is the VDM itself, which is why _DoneFetch skips one
                // object when it builds the node list; an empty page leaves VdmObject null.
                ctx.VdmObject = dataObjects.FirstOrDefault();
                qCtx.DataObjectColl.Add(dataObjects);

                // The execution, the result and the page count are stored on this query context,
                // and HasMoreResults, QueryId and CalcStartIndices later read from it.
                qCtx.Cache(queryExec, queryResult, dataObjects.Count);
            }
            catch (Exception ex)
            {
                // Errors are collected instead of thrown, so the task completes normally, the
                // later steps still run, and _DoneFetch logs the failure.
                ctx.Errors.Add(ex);
            }
        }

        // Worker thread
        private void _ContinueFetch(System.Threading.Tasks.Task t, FetchVdmContext ctx)
        {
            // Any fault of the first-page task is recorded on the context before the remaining
            // pages are requested.
            ctx.CheckTaskError(t);
            _FetchAllItems(ctx, ctx.VdmNodesContext);
        }

        // Create child task to fetch all VDM nodes.
        private void _FetchAllItems(FetchVdmContext ctx, QueryContext qCtx)
        {
            // If the first page held everything, no child tasks are started.
            if (qCtx.HasMoreResults == false)
                return;

            // The size of the VDM object sets how many start indices are computed, so each child
            // task gets one page offset.
            var totalSize = ctx.GetTotalSize(ctx.VdmObject);
            qCtx.CalcStartIndices(totalSize);
            foreach (var index in qCtx.StartIndices)
            {
                // The foreach variable is fresh on each pass, so each child task captures its own
                // index, not the last one.
                ParallelHelper.StartChildTask(() =>
                {
                    _FetchItemsFromIndex(ctx, qCtx, index);
                });
            }
        }

        // Worker thread
        private void _FetchItemsFromIndex(FetchVdmContext ctx, QueryContext qCtx, long index)
        {
            try
            {
                var query = qCtx.Query;
                var queryExec = fDql.QueryExecution;
                // Reusing the QueryId makes each request continue the same server-side query at
                // its own offset rather than start a new one.
                queryExec.QueryId = qCtx.QueryId;
                queryExec.StartingIndex = index;
                var queryResult = ctx.QueryService.Execute(query, queryExec, null);
                var dataObjects = queryResult.DataObjects;
                if (dataObjects.Count > 0)
                {
                    // Empty pages are skipped; the order in which child pages are added depends on
                    // when each task finishes.
                    qCtx.DataObjectColl.Add(dataObjects);
                }
            }
            catch (Exception ex)
            {
                // A failed page is recorded and does not stop the other child tasks.
                ctx.Errors.Add(ex);
            }
        }

        // Main thread
        private void _DoneFetch(System.Threading.Tasks.Task t, FetchVdmContext ctx)
        {
            // The data is converted before the error check, so VdmFetched is published even when
            // some pages failed; the errors are only logged.
            var vdmData = fDql.CreateDocumentData(ctx.VdmObject);
            // Skip(1) drops the VDM object, which the first page returned as its first item; only
            // the node objects remain.
            var vdmNodeData = ctx.VdmNodes.Skip(1).Select(obj => fDql.CreateDocumentData(obj)).ToArray();

            ctx.CheckTaskError(t);
            ctx.Log(fLogger, ctx.VdmId);

            fPubSub.Publish<VdmFetched>(new VdmFetched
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

            // A cached reply is used only when the request is not forced and the depot holds at
            // least one child; otherwise a server fetch starts.
            if (e.IsForced || vdmNodeObjs == null || vdmNodeObjs.IsEmpty())
            {
                _FetchVdm(e.VdmId, e.Trigger, e.IsCurrent);
            }
            else
            {
                var result = new CmsSyncResult(vdmNodeObjs, vdmObj);
                // FromCache marks the reply as built from depot data, and a cached reply is
                // published as VdmUpdated rather than VdmFetched.
                fPubSub.Publish<VdmUpdated>(new VdmUpdated(result, e.Trigger) { FromCache = true });
            }
        }

        // Main thread
        private void _Handle(ExecuteAction e)
        {
            if (e.Action == "RefreshVdm")
            {
                var trigger = e.Trigger;
                // Ids and Current are read by the same index, so Current must have at least as
                // many entries as Ids; each id starts its own independent fetch.
                for (var idx = 0; idx < e.Ids.Count; idx++)
                {
                    _FetchVdm(e.Ids[idx], trigger, e.Current[idx]);
                }
            }
        }

        // Main thread
        private void _Subscribe()
        {
            // Subscribe returns the bus, so the calls chain; both handlers are named _Handle and
            // are told apart by their event type.
            fPubSub.Subscribe<FetchVdm>(_Handle)
                   .Subscribe<ExecuteAction>(_Handle);
        }

    } // VdmParallelProvider
} // DalveRo.DS.Query.Providers
