/*
 * Keeps an object pool and an object tree in step with data events from the pub/sub bus, and
 * answers lookups against them. Each fetched-data handler first merges the data into the pool,
 * which yields a sync result, then passes that result to the tree, then publishes an "updated"
 * event carrying it. QueryLockStatus and FindChronicleId are answered by writing the result into
 * the event object itself. FetchActions builds the context-menu action names for a selection from
 * object types, lock state, clipboard and cache, and filters them through the connector's menu
 * config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Dfs;
using DalveRo.DS.Query.Cache;
using DalveRo.DS.Query.Events;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.DS.Query.Depot
{
  internal sealed class ObjectDepot : IDisposable, IObjectDepot
  {
    private IPubSub fPubSub;
    private IXLogger fLogger;
    private ObjectPool fPool;
    private ObjectTree fTree;
    private ICacheDepot fCache;
    private IClipboard fClipboard;
    /// <summary>
    /// Set only by the ConnectorConfigured handler; FetchActions filters its action list through
    /// it.
    /// </summary>
    private Common.Models.ContextMenuConfig fUIConfig;

    public ObjectDepot(IPubSub pubsub, IXLogger logger, ObjectPool pool, ObjectTree tree, ICacheDepot cache, IClipboard clipboard)
    {
      fPubSub = pubsub;
      fLogger = logger;
      fPool = pool;
      fTree = tree;
      fCache = cache;
      fClipboard = clipboard;

      // Handlers are registered during construction, so the depot reacts to events as soon as it
      // exists.
      _Subscribe();
    }

    public void Dispose()
    {
      // Each shared part is purged once and then nulled, so a second Dispose call does nothing.
      if (fPubSub != null)
      {
        fPubSub.Purge();
        fPubSub = null;
      }
      fLogger = null;
      if (fPool != null)
      {
        fPool.Purge();
        fPool = null;
      }
      if (fTree != null)
      {
        fTree.Purge();
        fTree = null;
      }
      fCache = null;
      fClipboard = null;
    }

    /// <summary>
    /// Hands the internal pool and tree to the caller's callback.
    /// </summary>
    public void Dump(Action<ObjectPool, ObjectTree> dump)
    {
      dump(fPool, fTree);
    }

    public ICmsObject Find(CmsId id, bool current = true)
    {
      return fPool.Find(id, current);
    }

    public IEnumerable<ICmsObject> Find(IEnumerable<CmsId> ids, IEnumerable<bool> currColl)
    {
      // Zip pairs ids with flags by position and stops at the shorter sequence, so 3 ids with 2
      // flags give 2 results; ToArray runs the lookups at once.
      return ids.Zip(currColl, (id, curr) => fPool.Find(id, curr)).ToArray();
    }

    public IEnumerable<ICmsObject> FindChildren(CmsId id)
    {
      var childIds = fTree.FindChildren(id);
      // Null means the id has no node in the tree, which is different from a node with no
      // children.
      if (childIds == null) return null;

      // Children whose ids are no longer in the pool are dropped.
      return childIds.Select(aId => fPool.Find(aId)).Where(obj => obj != null).ToArray();
    }

    public void QueryCabinets()
    {
      // Builds the answer from the cabinets already in the tree and pool, and marks the event
      // FromCache.
      var result = new CmsSyncResult(fTree.Cabinets.Select(nd => fPool.Find(nd.Id)).ToArray(), null);
      fPubSub.Publish(new CabinetsUpdated(result, DfSession.User) { FromCache = true });
    }

    #region \ Event handling \

    private void _Handle(CabinetsFetched e)
    {
      // The pool is updated first because the tree sync and the published event both need the sync
      // result it returns.
      var syncResult = fPool.AddOrUpdate(e.Data);
      fTree.SyncCabinets(syncResult);
      fPubSub.Publish(new CabinetsUpdated(syncResult, DfSession.User));
    }

    private void _Handle(ConnectorConfigured e)
    {
      fUIConfig = e.UIConfig.ContextMenuConfig;
    }

    private void _Handle(FolderFetched e)
    {
      // The container is looked up first so the new data is merged into the pool under that
      // folder; the tree then rebuilds that folder's children.
      var container = fPool.FindContainer(e.FolderId);
      var syncRes = fPool.AddOrUpdate(e.Data, container);
      fTree.SyncContainer(syncRes);
      fPubSub.Publish(new FolderUpdated(syncRes, e.Trigger));
    }

    private void _Handle(VdmFetched e)
    {
      var container = fPool.FindContainer(e.VdmId);
      var syncRes = fPool.AddOrUpdate(e.Data, container);
      fTree.SyncContainer(syncRes);
      fPubSub.Publish(new VdmUpdated(syncRes, e.Trigger));
    }

    private void _Handle(DocumentsFetched e)
    {
      var syncResult = fPool.AddOrUpdate(e.Data);
      fTree.SyncObjects(syncResult);
      fPubSub.Publish(new DocumentsUpdated(syncResult, e.Trigger));
    }

    private void _Handle(VdmTreeFetched e)
    {
      var syncResult = fPool.AddOrUpdate(e.Data);
      fTree.SyncObjects(syncResult);
      fPubSub.Publish(new DocumentsUpdated(syncResult, e.Trigger));
    }

    private void _Handle(FetchActions e)
    {
      // Lazy query: each Count, First, Any and Select below runs the pool lookups again.
      var objects = e.Ids.Select(id => fPool.Find(id));
      int objCount = objects.Count();
      var actions = new List<string>();
      if (objCount > 1)
      {
        _PopulateActions(actions, objects);
      }
      else if (objCount == 1)
      {
        _PopulateActions(actions, objects.First());
      }
      else
      {
        // Nothing selected, so the actions apply to the current folder background.
        actions.Add("CreateDocument");
        actions.Add("CreateFolder");
        actions.Add("Import");
        actions.Add("RefreshFolder");
        _PopulateClipboardActions(actions);
      }

      if (e.InsideVdm)
      {
        actions.Remove("CreateDocument");
        actions.Remove("CreateFolder");
        actions.Remove("Import");
        // RemoveAll is needed because a checked-in File or Vdm gets "Delete" twice, from its type
        // list and from its edit actions.
        actions.RemoveAll(action => action == "Delete");
      }
      if (objCount == 0)
      {
        actions.Remove("Delete");
        actions.Remove("AddToClipboard");
      }
      // Pasting needs a single target outside a virtual document and something on the clipboard.
      if (objCount > 1 || e.InsideVdm || fClipboard.IsEmpty)
      {
        actions.Remove("CopyHere");
        actions.Remove("MoveHere");
      }
      if (fClipboard.IsEmpty)
      {
        actions.Remove("ViewClipboard");
      }

      if (objects.Any(obj => obj.Lock != CmsLock.CheckedIn))
      {
        actions.Remove("Delete");
      }

      var objTypes = objects.Select(obj => obj.BaseType).Distinct().ToArray();
      if (objTypes.Any(t => t == CmsType.Cabinet))
      {
        actions.Remove("AddToClipboard");
      }

      bool hasFolder = objTypes.Any(t => t == CmsType.Folder || t == CmsType.Cabinet);
      // Example: nothing selected gives Folder; two Files give File; a Folder and a File give
      // Mixed; a File and a Vdm give File.
      var baseType = objCount == 0 ? CmsType.Folder
        : objTypes.Count() == 1 ? objTypes[0]
        : hasFolder ? CmsType.Mixed
        : CmsType.File;
      var actionCollection = fUIConfig.Exclude(actions);

      fPubSub.Publish(new ActionsFetched
      {
        Trigger = e.Trigger,
        Ids = e.Ids,
        IsBusy = e.IsBusy,
        BaseType = baseType,
        Actions = actionCollection
      });
    }

    private void _Handle(ObjectsChanged e)
    {
      CmsSyncResult syncResult = null;
      // Failures in the update steps are caught and logged, so the pending event below is still
      // published.
      var ex = Language.NoThrow(() =>
      {
        var docs = e.UpdatedDocs.Concat(e.UpdatedVdms);
        syncResult = _UpdateDocuments(docs, e.Trigger);
        _InvalidateVdmRoots(syncResult, e.Trigger);

        fPubSub.Publish(new FetchVdmTrees()
        {
          Trigger = e.Trigger,
          ObjectIds = e.UpdatedVdms.Select(data => data.ObjectId)
        });
      });
      if (ex != null)
      {
        fLogger.Error(ex);
      }

      // The follow-up event is given the changed object's id before it is published.
      if (e.PendingEvent != null)
      {
        e.PendingEvent.ObjectId = e.ObjectId;
        fPubSub.Publish(e.PendingEvent);
      }
    }

    private void _Handle(ObjectCreated e)
    {
      var ex = Language.NoThrow(() =>
      {
        var container = fPool.FindContainer(e.FolderId);
        var syncResult = fPool.AddOrUpdate(e.NewData, container);
        // Hands the first added object, or null if none was added, back to the event.
        e.Collect(syncResult.AddedObjects.FirstOrDefault());
        fTree.AddObjects(syncResult);
        fPubSub.Publish(new ObjectAdded(syncResult, e.Trigger));
      });
      if (ex != null)
      {
        fLogger.Error(ex);
      }

      if (e.PendingEvent != null)
      {
        fPubSub.Publish(e.PendingEvent);
      }
    }

    private void _Handle(QueryLockStatus e)
    {
      var lockStatus = CmsLock.CheckedIn;
      // No owner means checked in; the current user as owner means checked out; any other owner
      // means locked.
      if (e.LockOwner.HasValue())
      {
        if (DfSession.User.Match(e.LockOwner))
        {
          lockStatus = CmsLock.CheckedOut;
        }
        else
        {
          lockStatus = CmsLock.Locked;
        }
      }
      e.CmsLock = lockStatus;
    }

    private void _Handle(FindChronicleId e)
    {
      e.ChronicleId = fPool.FindChronicleId(e.ObjectId);
    }

    #endregion

    #region \ Helpers \

    private void _PopulateActions(List<string> actions, IEnumerable<ICmsObject> cmsObjs)
    {
      var actionLists = cmsObjs.Select(obj =>
      {
        var list = new List<string>();
        _PopulateActions(list, obj);
        return list;
      });

      // Intersect keeps only actions shared by every object, without duplicates. Example: a Folder
      // and a checked-in File share Delete, Properties, the create and import actions and the
      // clipboard actions; the line below then leaves Delete and the five clipboard actions.
      var shared = actionLists.Aggregate((common, coll) => common == null ? coll
        : common.Intersect(coll).ToList());
      actions.AddRange(shared);
      
      new[] { "CreateDocument", "CreateFolder", "Import", "Properties" }
        .ForEach(action => actions.Remove(action));
    }

    private void _PopulateActions(List<string> actions, ICmsObject cmsObj)
    {
      switch (cmsObj.BaseType)
      {
        case CmsType.Cabinet:
          actions.AddRange(new[] {
            "CreateDocument", "CreateFolder", "Import",
            "Properties", "RefreshFolder" });
          _PopulateClipboardActions(actions);
          break;

        case CmsType.Folder:
          actions.AddRange(new[] {
            "CreateDocument", "CreateFolder", "Import",
            "Delete", "Properties", "RefreshFolder" });
          _PopulateClipboardActions(actions);
          break;

        case CmsType.Vdm:
          actions.AddRange(new[] {
            "CreateDocument", "CreateFolder", "Import",
            "Delete", "Properties", "RefreshVdm",
            "Export" });
          _PopulateEditActions(actions, cmsObj);
          _PopulateClipboardActions(actions);
          break;

        case CmsType.File:
          actions.AddRange(new[] {
            "CreateDocument", "CreateFolder", "Import",
            "Delete", "Properties", "RefreshDocument",
            "Export" });
          _PopulateEditActions(actions, cmsObj);
          _PopulateClipboardActions(actions);
          break;

        default: break;
      }
    }

    private void _PopulateEditActions(List<string> actions, ICmsObject cmsObj)
    {
      // Objects the cache reports as chunks get only view actions, whatever their lock state.
      if (fCache.IsChunk(cmsObj.Id))
      {
        actions.Add("View");
        actions.Add("ViewRemote");
        if (cmsObj.IsVdm())
        {
          actions.Add("ViewVdm");
          actions.Add("ViewVdmRemote");
        }
        return;
      }
      
      switch (cmsObj.Lock)
      {
        case CmsLock.CheckedOut:
          // Edit and Checkin are offered only when the cache has a local editing file for the
          // object; CancelCheckout always is.
          if (fCache.EditingFile(cmsObj.Id).HasValue())
          {
            actions.AddRange(new[] { "Edit", "Checkin" });
          }
          actions.Add("CancelCheckout");
          break;

        case CmsLock.CheckedIn:
          actions.AddRange(new[] {
            "Edit", "View", "ViewRemote",
            "Checkout", "Delete" });
          if (cmsObj.IsVdm())
          {
            actions.Add("ViewVdm");
            actions.Add("ViewVdmRemote");
          }
          break;

        case CmsLock.Locked:
          actions.Add("View");
          actions.Add("ViewRemote");
          if (cmsObj.IsVdm())
          {
            actions.Add("ViewVdm");
            actions.Add("ViewVdmRemote");
          }
          break;
      }
    }

    private void _PopulateClipboardActions(List<string> actions)
    {
      actions.AddRange(new[] {
        "Organize", "AddToClipboard", "CopyHere",
        "MoveHere", "ViewClipboard" });
    }

    #endregion

    #region \ Subscribe \

    private void _Subscribe()
    {
      fPubSub
        .Subscribe<CabinetsFetched>(_Handle)
        .Subscribe<ConnectorConfigured>(_Handle)
        .Subscribe<FolderFetched>(_Handle)
        .Subscribe<VdmFetched>(_Handle)
        .Subscribe<DocumentsFetched>(_Handle)
        .Subscribe<VdmTreeFetched>(_Handle)
        .Subscribe<ObjectsChanged>(_Handle)
        .Subscribe<ObjectCreated>(_Handle)
        .Subscribe<QueryLockStatus>(_Handle)
        .Subscribe<FindChronicleId>(_Handle);

      fPubSub.Subscribe<FetchActions>(_Handle);
    }

    #endregion

    #region \ Helpers \

    private CmsSyncResult _UpdateDocuments(IEnumerable<ICmsData> updated, string trigger)
    {
      var syncResult = fPool.AddOrUpdate(updated);
      fTree.SyncObjects(syncResult);

      fPubSub.Publish(new DocumentsUpdated(syncResult, trigger));
      return syncResult;
    }

    private void _InvalidateVdmRoots(CmsSyncResult syncResult, string trigger)
    {
      var updatedRoots = new List<ICmsObject>();
      // Only pairs where both the new and the old object are non-null are collected as roots to
      // invalidate.
      syncResult.Select((newObj, oldObj) =>
      {
        if (newObj != null && oldObj != null)
        {
          updatedRoots.Add(newObj);
        }
      });

      // No event is published when nothing qualified.
      if (!updatedRoots.IsEmpty())
      {
        fTree.Invalidate(updatedRoots);
        fPubSub.Publish(new VdmInvalidated(updatedRoots, trigger));
      }
    }

    #endregion
  }
}
