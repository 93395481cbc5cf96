/*
 * Loads a folder, its child folders and its child documents from the repository in response to
 * FetchFolder events and RefreshFolder actions, running the lookups in parallel. _FetchFolder
 * builds a FetchFolderContext that holds both queries and runs three chained stages. _StartFetch
 * fetches the folder object and the first page of each query. _ContinueFetch then fans the
 * remaining pages out to one task per start index, and _DoneFetch converts everything and
 * publishes FolderFetched. Each stage writes into the shared context, and failures are added to
 * ctx.Errors instead of propagating, so a partial result is still published.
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
   internal sealed class FolderParallelProvider : IPurgeable
   {
      private IPubSub fPubSub;
      private IXLogger fLogger;
      private IFactory fDfs;
      private Dql fDql;
      private IObjectDepot fDepot;

      public FolderParallelProvider(
         IPubSub pubsub, 
         IXLogger logger, 
         IFactory dfs, 
         Dql dql, 
         IObjectDepot depot)
      {
         fPubSub = pubsub;
         fLogger = logger;
         fDfs = dfs;
         fDql = dql;
         fDepot = depot;
         _Subscribe();
      }

      /// <summary>
      /// Purges the bus first and then clears every reference. The null check means a repeated call
      /// skips the bus.
      /// </summary>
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
      /// The three fetches are independent, so each starts as its own child task. _ContinueFetch
      /// reads the first pages they cache, so the paging stage depends on these having finished.
      /// </summary>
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
            // The summary filter limits the folder lookup to summary properties. Only the first
            // returned object is kept, so ContainerObject is null when none comes back.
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
      /// Runs only the first page of a query and records its execution, result and count through
      /// qCtx.Cache. The paging stage later reads HasMoreResults, QueryId and StartIndices from
      /// this same QueryContext.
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
         }
         catch (Exception ex)
         {
            ctx.Errors.Add(ex);
         }
      }

      /// <summary>
      /// Runs as a continuation of _StartFetch, so the first pages and the container object are
      /// already in the context. Child folders start their page tasks before child documents, but
      /// both sets then run concurrently.
      /// </summary>
      private void _ContinueFetch(Task t, FetchFolderContext ctx)
      {
         ctx.CheckTaskError(t);
         _FetchAllItems(ctx, ctx.ChildFoldersContext);
         _FetchAllItems(ctx, ctx.ChildDocumentsContext);
      }

      /// <summary>
      /// Returns at once when the first page already held everything. Otherwise the folder's total
      /// size, taken from the container object, decides the start indices, and each index gets its
      /// own task. Because foreach variables are fresh per iteration, each lambda captures its own
      /// index.
      /// </summary>
      private void _FetchAllItems(FetchFolderContext ctx, QueryContext qCtx)
      {
         if (!qCtx.HasMoreResults) return;
         long totalSize = ctx.GetTotalSize(ctx.ContainerObject);

         qCtx.CalcStartIndices(totalSize);

         foreach (var index in qCtx.StartIndices)
         {
            ParallelHelper.StartChildTask(() => _FetchItemsFromIndex(ctx, qCtx, index));
         }
      }

      /// <summary>
      /// Reuses the server-side query through QueryId and asks for the page at the given starting
      /// index. Empty pages are not added.
      /// </summary>
      private void _FetchItemsFromIndex(FetchFolderContext ctx, QueryContext qCtx, long index)
      {
         try
         {
            var query = qCtx.Query;
            var execution = fDql.QueryExecution;

            execution.QueryId = qCtx.QueryId;
            execution.StartingIndex = index;

            var result = ctx.QueryService.Execute(query, execution, null);
            var dataObjects = result.DataObjects;
            if (dataObjects.Count > 0)
            {
               qCtx.DataObjectColl.Add(dataObjects);
            }
         }
         catch (Exception ex)
         {
            ctx.Errors.Add(ex);
         }
      }

      /// <summary>
      /// Runs on the synchronization context captured when _FetchFolder was called, so
      /// FolderFetched is published there. The data is built from whatever was collected, even when
      /// some fetches failed, and the recorded errors go to the log through ctx.Log.
      /// </summary>
      private void _DoneFetch(Task t, FetchFolderContext ctx)
      {
         ICmsData folderData = fDql.CreateFolderData(ctx.ContainerObject);
         var childFolders = ctx.ChildFolders.Select(obj => fDql.CreateFolderData(obj)).ToArray();
         var childDocuments = ctx.ChildDocuments.Select(obj => fDql.CreateDocumentData(obj)).ToArray();

         ctx.CheckTaskError(t);
         ctx.Log(fLogger, ctx.ContainerId);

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
      /// Fetches from the repository only when the request is forced or the depot holds no children
      /// for the folder. Otherwise it answers immediately with a FolderUpdated built from the depot
      /// and flagged FromCache.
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
      /// A refresh always fetches and bypasses the depot check. It starts one independent fetch per
      /// id, and all of them share the action's trigger.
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

      /// <summary>
      /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException when the
      /// calling thread has no current synchronization context, so this needs to be called from a
      /// thread that has one. LongRunning keeps the coordinating task off the pool's short-task
      /// queue.
      /// </summary>
      private void _FetchFolder(CmsId folderId, string trigger)
      {
         string folderObjectId = folderId.ObjectId;
         var folderQuery = fDql.FoldersQuery(folderObjectId);
         var documentQuery = fDql.DocumentsQuery(folderObjectId);

         var ctx = new FetchFolderContext(folderId, trigger, fDfs.QueryService, folderQuery, documentQuery);
         Task.Factory
             .StartNew(() => _StartFetch(ctx), CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default)
             .ContinueWith(t => _ContinueFetch(t, ctx))
             .ContinueWith(t => _DoneFetch(t, ctx), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
      }
   }
}
