/*
 * Loads a folder with its child folders and child documents in the same way as the parallel
 * provider, but pages each query sequentially and retries a failed load once. _FetchFolderImpl
 * creates a FetchFolderContext and starts _StartFetch, whose three child tasks fetch the folder
 * object and the first page of each query. Each query task then walks its remaining pages itself
 * in _FetchAllItems, capped by MaxLoops. _DoneFetch runs on the captured synchronization context.
 * If the context holds errors on a first attempt, it schedules one retry with a fresh context;
 * otherwise it publishes FolderFetched from what was collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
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
   internal sealed class FolderSequentialProvider : IPurgeable
   {
      private IPubSub fPubSub;
      private IXLogger fLogger;
      private IFactory fDfs;
      private Dql fDql;
      private IObjectDepot fDepot;

      public FolderSequentialProvider(IPubSub pubsub, IXLogger logger, IFactory dfs, Dql dql, IObjectDepot depot)
      {
         fPubSub = pubsub;
         fLogger = logger;
         fDfs = dfs;
         fDql = dql;
         fDepot = depot;
         // Caps the extra pages each query may request after its first page. With the default of
         // 50, a query returns at most its first page plus 50 further pages.
         this.MaxLoops = 50;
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

      /// <summary>
      /// MaxLoops is read in the loop condition on every iteration, so a change also affects a
      /// fetch already paging.
      /// </summary>
      public int MaxLoops { get; set; }

      private void _FetchFolder(CmsId folderId, string trigger)
      {
        _FetchFolderImpl(folderId, trigger);
      }

      /// <summary>
      /// retried is false for a first attempt. _RetryFetch passes true, so a second failure
      /// publishes instead of retrying again. Only the final continuation is chained here, because
      /// paging runs inside the child tasks.
      /// </summary>
      private void _FetchFolderImpl(CmsId folderId, string trigger, bool retried = false)
      {
         string folderObjectId = folderId.ObjectId;
         var folderQuery = fDql.FoldersQuery(folderObjectId);
         var documentQuery = fDql.DocumentsQuery(folderObjectId);

         var ctx = new FetchFolderContext(folderId, trigger, fDfs.QueryService, folderQuery, documentQuery);
         Task.Factory
            .StartNew(() => _StartFetch(ctx), CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default)
            .ContinueWith(t => _DoneFetch(t, ctx, retried), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
      }

      private void _StartFetch(FetchFolderContext ctx)
      {
         Action[] actions = 
         {
            () => _FetchFolderObject(ctx),
            () => _FetchChildFolders(ctx),
            () => _FetchChildDocuments(ctx),
         };
         foreach (Action action in actions)
         {
            ParallelHelper.StartChildTask(action);
         }
      }

      private void _FetchFolderObject(FetchFolderContext ctx)
      {
         try
         {
            var propertyProfile = new PropertyProfile();
            propertyProfile.FilterMode = PropertyFilterMode.Summary;

            var opOptions = new OperationOptions();
            opOptions.PropertyProfile = propertyProfile;

            IObjectService service = fDfs.ObjectService;
            ObjectIdentitySet objId = fDfs.CreateIdSet(ctx.ContainerId);
            DataPackage data = service.Get(objId, opOptions);
            ctx.ContainerObject = data.DataObjects.FirstOrDefault();
         }
         catch (Exception ex)
         {
            ctx.Errors.Add(ex);
         }
      }

      private void _FetchChildFolders(FetchFolderContext ctx)
      {
         QueryContext qCtx = ctx.ChildFoldersContext;
         _FetchItems(ctx, qCtx);
      }

      private void _FetchChildDocuments(FetchFolderContext ctx)
      {
         QueryContext qCtx = ctx.ChildDocumentsContext;
         _FetchItems(ctx, qCtx);
      }

      /// <summary>
      /// Unlike the parallel provider, the remaining pages are fetched inside this same child task.
      /// Folders and documents therefore page concurrently with each other, while each query's
      /// pages come one after another. Paging exceptions are caught inside _FetchAllItems, so they
      /// do not discard the first page.
      /// </summary>
      private void _FetchItems(FetchFolderContext ctx, QueryContext qCtx)
      {
         try
         {
            var query = qCtx.Query;
            var execution = fDql.QueryExecution;
            var result = ctx.QueryService.Execute(query, execution, null);
            var dataObjects = result.DataObjects;
            qCtx.DataObjectColl.Add(dataObjects);
            qCtx.Cache(execution, result, dataObjects.Count);

            if (qCtx.HasMoreResults)
            {
               _FetchAllItems(ctx, qCtx);
            }
         }
         catch (Exception ex)
         {
            ctx.Errors.Add(ex);
         }
      }

      /// <summary>
      /// QueryId reuses the server-side query, and each iteration advances StartingIndex by the
      /// batch size before asking. For example, with a batch size of 100 and an execution starting
      /// at 0, requests go to 100, 200 and onward, reaching 5000 on the 50th loop, unless an empty
      /// page or HasMoreResults false stops them earlier. An exception ends paging but keeps the
      /// pages already added.
      /// </summary>
      private void _FetchAllItems(FetchFolderContext ctx, QueryContext qCtx)
      {
         try
         {
            var query = qCtx.Query;
            var service = ctx.QueryService;
            var execution = fDql.QueryExecution;
            execution.QueryId = qCtx.QueryId;

            long batchSize = qCtx.BatchSize;

            for (int i = 0; i < this.MaxLoops; i++)
            {
               // Starting from the next index
               execution.StartingIndex += batchSize;

               var result = service.Execute(query, execution, null);
               var dataObjects = result.DataObjects;

               if (dataObjects.Count <= 0)
               {
                  break;
               }

               qCtx.DataObjectColl.Add(dataObjects);

               if (result.QueryStatus.HasMoreResults == false)
               {
                  break;
               }
            }
         }
         catch (Exception ex)
         {
            ctx.Errors.Add(ex);
         }
      }

      /// <summary>
      /// A first attempt that has errors is discarded and retried, and nothing is published for it.
      /// A retried attempt publishes whatever it gathered, even when it has errors.
      /// </summary>
      private void _DoneFetch(Task t, FetchFolderContext ctx, bool retried)
      {
         _LogErrors(t, ctx);

         if (ctx.HasErrors && retried == false)
         {
            _RetryFetch(ctx);
         }
         else
         {
            _DoneFetchImpl(t, ctx);
         }
      }

      private void _LogErrors(Task t, FetchFolderContext ctx)
      {
         ctx.CheckTaskError(t);
         ctx.Log(fLogger, ctx.ContainerId);
      }

      /// <summary>
      /// Waits 100 ms and then continues through ParallelHelper.ContinueOnMainThread. It rebuilds
      /// the queries and a new context from the same folder id and trigger, so nothing from the
      /// failed attempt carries over.
      /// </summary>
      private void _RetryFetch(FetchFolderContext ctx)
      {
        fLogger.Info("_RetryFetch(FetchFolderContext ctx)");

        var folderId = ctx.ContainerId;
        var trigger = ctx.Trigger;
        ParallelHelper.ContinueOnMainThread(Task.Delay(100), task =>
        {
          _FetchFolderImpl(folderId, trigger, true);
        });
      }

      /// <summary>
      /// Converts the folder object and both child lists collected in the context. ContainerObject
      /// is passed as it is, even when the folder lookup returned nothing.
      /// </summary>
      private void _DoneFetchImpl(Task t, FetchFolderContext ctx)
      {
         ICmsData folderData = fDql.CreateFolderData(ctx.ContainerObject);
         var childFolders = ctx.ChildFolders.Select(obj => fDql.CreateFolderData(obj)).ToArray();
         var childDocuments = ctx.ChildDocuments.Select(obj => fDql.CreateDocumentData(obj)).ToArray();

         var foldersFetched = new FolderFetched()
         {
            FolderId = ctx.ContainerId,
            Trigger = ctx.Trigger,
            Folder = folderData,
            ChildFolders = childFolders,
            ChildDocuments = childDocuments
         };

         fPubSub.Publish(foldersFetched);
      }

      /// <summary>
      /// Forced requests and folders with no children in the depot go to the repository. Other
      /// requests are answered straight from the depot as a FolderUpdated with FromCache set.
      /// </summary>
      private void _Handle(FetchFolder e)
      {
         ICmsObject existing = fDepot.Find(e.FolderId, true);
         IEnumerable<ICmsObject> children = fDepot.FindChildren(e.FolderId);

         if (e.IsForced || children == null || children.IsEmpty())
         {
            _FetchFolder(e.FolderId, e.Trigger);
         }
         else
         {
            var result = new CmsSyncResult(children, existing);
            fPubSub.Publish(new FolderUpdated(result, e.Trigger) { FromCache = true });
         }
      }

      /// <summary>
      /// A refresh bypasses the depot and starts one fetch per id with the shared trigger. Each of
      /// these fetches gets its own single retry.
      /// </summary>
      private void _Handle(ExecuteAction e)
      {
         if (e.Action == "RefreshFolder")
         {
            string trigger = e.Trigger;
            foreach (var folderId in e.Ids)
            {
               _FetchFolder(folderId, trigger);
            }
         }
      }

      private void _Subscribe()
      {
         fPubSub
            .Subscribe<FetchFolder>(_Handle)
            .Subscribe<ExecuteAction>(_Handle);
      }
   }
}
