/*
 * Answers two kinds of VDM requests from the bus. For FetchVdmTrees, each object id gets its own
 * long task. That task runs the tree query and pages through all results, then turns the rows into
 * document data. The main thread logs any error and always publishes VdmTreeFetched, which has
 * empty data on failure. QueryVdmLocks is answered at once on the handler's thread: the lock query
 * runs there and the answer is written back into the event's DescendantLocked flag. _CreateTree
 * rebuilds a CmsIdNode hierarchy from rows ordered by their "depth" value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Context;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Services.Core;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Dfs;
using DalveRo.DS.Query.Depot;
using DalveRo.DS.Query.Events;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.DS.Query.Providers
{
    internal sealed class VdmTreeProvider
    {
        private IPubSub fPubSub;
        private IXLogger fLogger;
        private IFactory fDfs;
        private Dql fDql;

        public VdmTreeProvider(IPubSub pubsub, IXLogger logger, IFactory dfs, Dql dql)
        {
            fPubSub = pubsub;
            fLogger = logger;
            fDfs = dfs;
            fDql = dql;
            _Subscribe();
        }

        public void Dispose()
        {
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
            fLogger = null;
            fDfs = null;
            fDql = null;
        }

        // Worker thread
        private OpResult<VdmTreeFetched> _StartFetchVdmTree(string trigger, string objectId)
        {
            var fetched = new VdmTreeFetched { Trigger = trigger };
            // The event is created before the query runs, so the trigger stays with the reply even
            // when the query fails.
            var result = new OpResult<VdmTreeFetched> { Value = fetched };
            try
            {
                var dataObjs = _Query(objectId);
                var dataArray = dataObjs.Select(obj => fDql.CreateDocumentData(obj)).ToArray();
                fetched.Data = dataArray;
            }
            catch (Exception ex)
            {
                // The reply still goes out, with no data, so its subscribers can take it in.
                fetched.Data = new ICmsData[0];
                result.Exception = ex;
            }
            return result;
        }

        // Main thread
        private void _DoneFetchVdmTree(OpResult<VdmTreeFetched> result)
        {
            if (result.HasError)
            {
                fLogger.Error(result.Exception);
            }
            // Value is published whether or not an error occurred, so every requested object id
            // gets exactly one reply.
            fPubSub.Publish(result.Value);
        }

        // Main thread
        private void _Handle(FetchVdmTrees e)
        {
            var trigger = e.Trigger;
            foreach (var oid in e.ObjectIds)
            {
                // oid is a fresh variable on each pass, so each task queries its own object id;
                // the replies may arrive in any order.
                ParallelHelper.ContinueOnMainThread(
                    ParallelHelper.StartLongTask(() => { return _StartFetchVdmTree(trigger, oid); }),
                    result => { _DoneFetchVdmTree(result); });
            }
        }

        // Main thread
        private void _Handle(QueryVdmLocks e)
        {
            var oid = e.ObjectId;
            // The query runs synchronously on the handler's thread, and any exception goes back to
            // whoever published QueryVdmLocks.
            var dataObjs = _QueryLocks(oid);
            var dataObj = dataObjs.FirstOrDefault(dob =>
            {
                var props = dob.Properties;
                var lockOwner = props.Get("r_lock_owner");
                var lockOwnerStr = lockOwner?.GetValueAsString();
                var objectWithLock = props.Get("r_object_id");
                var objectWithLockStr = objectWithLock?.GetValueAsString();
                // A row counts as a lock only if it has a non-empty lock owner and is not the
                // queried object itself, so a lock on the root alone leaves DescendantLocked
                // false.
                return string.IsNullOrEmpty(lockOwnerStr) == false && objectWithLockStr != oid;
            });
            e.DescendantLocked = dataObj != null;
        }

        // Main thread
        private void _Subscribe()
        {
            fPubSub.Subscribe<FetchVdmTrees>(_Handle)
                   .Subscribe<QueryVdmLocks>(_Handle);
        }

        // Worker thread
        // Search query through QueryService.
        private IList<DataObject> _Query(string objectId)
        {
            var query = fDql.VdmTreeQuery(objectId);
            return _Query(objectId, query);
        }

        private IList<DataObject> _QueryLocks(string objectId)
        {
            var query = fDql.VdmLockQuery(objectId);
            return _Query(objectId, query);
        }

        private IList<DataObject> _Query(string objectId, PassthroughQuery query)
        {
            List<DataObject> result = new List<DataObject>();

            var queryService = fDfs.QueryService;
            var execution = fDql.QueryExecution;
            var queryResult = queryService.Execute(query, execution, null);
            result.AddRange(queryResult.DataObjects);
            var queryId = queryResult.QueryId;
            // The first page's row count sets the offset step. For example, a first page of 100
            // rows at StartingIndex 0 gives follow-up requests at 100, 200 and so on.
            var unitSize = result.Count;
            var startIndex = execution.StartingIndex;
            var status = queryResult.QueryStatus;
            const int MAX_LOOP = 50;
            var count = 0;
            while (status.HasMoreResults)
            {
                // The check comes after the increment, so at most 50 follow-up requests run, 51
                // requests in all.
                if (++count > MAX_LOOP)
                {
                    break;
                }
                startIndex += unitSize;
                // The execution is read again on each pass and given the first result's QueryId,
                // so the server continues the same query.
                execution = fDql.QueryExecution;
                execution.QueryId = queryId;
                execution.StartingIndex = startIndex;
                queryResult = queryService.Execute(query, execution, null);
                result.AddRange(queryResult.DataObjects);
                status = queryResult.QueryStatus;
            }
            return result;
        }

        // Worker thread
        // Create tree through the data.
        private CmsIdNode _CreateTree(IList<ICmsData> data)
        {
            CmsIdNode rootNode = null;
            var stack = new Stack<CmsIdNode>();
            var loopIndent = 0;
            foreach (var datum in data)
            {
                // The first datum always becomes the root, whatever its depth; every later datum
                // is placed by its "depth" value.
                if (rootNode == null)
                {
                    rootNode = _CreateNode(datum, null);
                    stack.Push(rootNode);
                }
                else // Child node
                {
                    var findIndent = datum.Get("depth").ToInt(0);
                    // For example, with depths 1, 2, 1 after the root, the third row resets
                    // loopIndent to 0 and pops the stack back to the root, so the root becomes its
                    // parent.
                    if (loopIndent >= findIndent)
                    {
                        // Pop the item up to the sibling
                        loopIndent = findIndent - 1;
                        while (stack.Count > loopIndent + 1)
                        {
                            stack.Pop();
                        }
                    }
                    // Peek leaves the parent on the stack, so any later siblings attach to the
                    // same parent.
                    var parentNode = stack.Peek(); // Do not pop
                    var node = _CreateNode(datum, parentNode);
                    if (loopIndent < findIndent)
                    {
                        loopIndent = findIndent;
                        stack.Push(node);
                    }
                }
            }
            return rootNode;
        }

        private CmsIdNode _CreateNode(ICmsData datum, CmsIdNode parent)
        {
            var newNode = new CmsIdNode(datum.ObjectId, parent);
            // The root has no parent, so nothing is linked for it; every other node is added to
            // its parent's children.
            parent?.AddChild(newNode);
            return newNode;
        }

    } // VdmTreeProvider
} // DalveRo.DS.Query.Providers
