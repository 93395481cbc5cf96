/*
 * Fetches current and previous versions of documents in response to FetchDocuments events and
 * RefreshDocument actions. _Handle builds chronicle-id queries for current versions and object-id
 * queries for previous versions. _StartFetch then runs each query in its own child task and
 * collects the results into two separate collections of a FetchObjectContext. _DoneFetch runs on
 * the captured synchronization context, converts both collections and publishes the
 * DocumentsFetched event prepared up front. Failed queries are added to ctx.Errors and logged, so
 * the event is still published with whatever came back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Dfs;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Log;

namespace DalveRo.DS.Query.Providers
{
   internal sealed class ObjectProvider : IDisposable
   {
      private IPubSub fPubSub;
      private IXLogger fLogger;
      private IFactory fDfs;
      private Dql fDql;
      
      public ObjectProvider(IPubSub pubsub, IXLogger logger, IFactory dfs, Dql dql)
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

      /// <summary>
      /// Every query from either list becomes its own action, and all of them start as concurrent
      /// child tasks. Because foreach variables are fresh per iteration, each lambda keeps its own
      /// query.
      /// </summary>
      private void _StartFetch(IEnumerable<PassthroughQuery> cidQueries, IEnumerable<PassthroughQuery> oidQueries, FetchObjectContext ctx)
      {
         var actions = new List<Action>();
         foreach (var query in cidQueries)
         {
            actions.Add(() => _FetchDocuments(query, ctx));
         }

         foreach (var query in oidQueries)
         {
            actions.Add(() => _FetchPrevDocuments(query, ctx));
         }

         foreach (Action action in actions)
         {
            ParallelHelper.StartChildTask(action);
         }
      }

      /// <summary>
      /// Documents comes from the chronicle-id queries and PrevDocuments from the object-id
      /// queries. Errors are logged under the "DocumentsFetched" label before the event is
      /// published.
      /// </summary>
      private void _DoneFetch(Task t, FetchObjectContext ctx, DocumentsFetched e)
      {
         e.Documents = _CreateDocuments(ctx.DataObjects);
         e.PrevDocuments = _CreateDocuments(ctx.PrevDataObjects);

         ctx.CheckTaskError(t);
         ctx.Log(fLogger, "DocumentsFetched");

         fPubSub.Publish(e);
      }

      private void _FetchDocuments(PassthroughQuery query, FetchObjectContext ctx)
      {
         try
         {
            var qe = fDql.QueryExecution;
            var result = fDfs.QueryService.Execute(query, qe, null);
            ctx.DataObjectColl.Add(result.DataObjects);
         }
         catch (Exception ex)
         {
            ctx.Errors.Add(ex);
         }
      }

      private void _FetchPrevDocuments(PassthroughQuery query, FetchObjectContext ctx)
      {
         try
         {
            var qe = fDql.QueryExecution;
            var result = fDfs.QueryService.Execute(query, qe, null);
            ctx.PrevDataObjectColl.Add(result.DataObjects);
         }
         catch (Exception ex)
         {
            ctx.Errors.Add(ex);
         }
      }

      private IEnumerable<ICmsData> _CreateDocuments(IEnumerable<DataObject> dataObjects)
      {
         return dataObjects.Select(obj => fDql.CreateDocumentData(obj)).ToArray();
      }

      /// <summary>
      /// Current versions are looked up by ChronicleId and previous versions by ObjectId. The event
      /// is created here with the request's trigger and id lists, so the reply carries them
      /// unchanged.
      /// </summary>
      private void _Handle(FetchDocuments e)
      {
         var cids = e.Ids.Select(id => id.ChronicleId);
         var oids = e.PrevIds.Select(id => id.ObjectId);

         var cidQueries = fDql.CurrentDocumentQuery(cids);
         var oidQueries = fDql.PreviousDocumentQuery(oids);

         var ctx = new FetchObjectContext();
         var @event = new DocumentsFetched()
         {
            Trigger = e.Trigger,
            Ids = e.Ids,
            PrevIds = e.PrevIds
         };
         Task.Factory
            .StartNew(() => _StartFetch(cidQueries, oidQueries, ctx), CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default)
            .ContinueWith(t => _DoneFetch(t, ctx, @event), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
      }

      /// <summary>
      /// RefreshDocument is turned into an ordinary FetchDocuments request and handled in place, so
      /// a refresh takes the same path as a fetch.
      /// </summary>
      private void _Handle(ExecuteAction e)
      {
         if (e.Action == "RefreshDocument")
         {
            FetchDocuments fetch = _Transform(e);
            _Handle(fetch);
         }
      }

      private void _Subscribe()
      {
         fPubSub
            .Subscribe<FetchDocuments>(_Handle)
            .Subscribe<ExecuteAction>(_Handle);
      }

      /// <summary>
      /// Pairs each id with the entry of e.Current at the same position, so Current needs at least
      /// as many entries as Ids. An empty Ids yields a request with only the trigger set.
      /// </summary>
      private FetchDocuments _Transform(ExecuteAction e)
      {
         var fetch = new FetchDocuments();
         fetch.Trigger = e.Trigger;

         for (int idx = 0; idx < e.Ids.Count; idx++)
         {
            fetch.Add(e.Ids[idx], e.Current[idx]);
         }

         return fetch;
      }
   }
}
