/*
 * Keeps pooled CMS objects and the work set of sessions and entries in step with messages on the
 * pub-sub bus, and answers lookups against both. The constructor subscribes one _Handle overload
 * per message type. Fetch handlers first merge data into the ObjectPool, then sync the resulting
 * CmsSyncResult into the WorkSet, and then publish a follow-up message. Query messages such as
 * QuerySite, FindObject and FindSession are answered by writing the result back onto the message
 * itself. The IObjectDepot methods delegate session and entry lookups to the WorkSet and object
 * lookups to the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.Query.Messages;


namespace DalveRo.SPO.Query.Depot
{
  internal sealed class ObjectDepot : IDisposable, IObjectDepot
  {
    IPubSub fPubSub;
    IXLogger2 fLogger;
    ObjectPool fPool;
    WorkSet fWorkSet;

    public ObjectDepot(IPubSub pubsub, IXLogger2 logger, ObjectPool pool, WorkSet workset)
    {
      fPubSub = pubsub;
      fLogger = logger;
      fPool = pool;
      fWorkSet = workset;
      // Handlers are wired during construction, so every message published after the constructor
      // returns reaches this depot.
      _Subscribe();
    }

    public void Dispose()
    {
      fPubSub?.Purge();
      // ObjectPool.Purge clears every stored object and drops its doc cache, so the pool holds
      // nothing after disposal.
      fPool?.Purge();
      fWorkSet?.Purge();
      this.Nullify();
    }

    #region IObjectDepot

    public ISession FindSession(string entryId) =>
      fWorkSet.FindSession(entryId);

    public ISession FindSession(ISession session) =>
      fWorkSet.FindSession(session);

    public ISession FindSession(CmsSite site) =>
      fWorkSet.FindSession(site);

    public void UpdateSession(ISession session, CmsUser user) =>
      fWorkSet.UpdateSession(session, user);

    public object FindEntryData(string entryId) => fWorkSet.GetEntryData(entryId);

    /// <summary>
    /// Yields null when no session matches the entry id.
    /// </summary>
    public CmsSite FindSite(string entryId) => 
      FindSession(entryId)?.Site;
    
    public string FindEntryId(CmsSite site) => 
      fWorkSet.FindEntryId(site);
    
    /// <summary>
    /// The pool is keyed by chronicle id, not by version-specific id, so every version of a
    /// document resolves to the same object.
    /// </summary>
    public ICmsObject Find(string chronicalId) => fPool.Find(chronicalId);

    public ICmsObject Find(CmsId cid) => fPool.Find(cid);

    /// <summary>
    /// Like FindChildren, ids whose objects are not pooled are dropped.
    /// </summary>
    public IEnumerable<ICmsObject> Find(IEnumerable<CmsId> cids) =>
      cids.Select(this.fPool.Find).Where(obj => obj != null).ToArray();

    public IEnumerable<ICmsObject> FindChildren(CmsId cid)
    {
      var childIds = this.fWorkSet.FindChildren(cid);
      // Returns an empty array when the work set has no children for the id; ids whose
      // objects are not pooled are dropped.
      return childIds?.Select(this.fPool.Find).Where(obj => obj != null).ToArray() ?? Array.Empty<ICmsObject>();
    }

    public void SetLock(ICmsObject obj, CmsUser user)
    {
      // Only concrete CmsObject instances get a lock. Any other ICmsObject is ignored without
      // notice. The pool sets a lock only for documents that have a checkout user.
      if (obj is CmsObject co)
      {
        this.fPool.SetLock(co, user);
      }
    }

    #endregion

    #region Event handling

    void _Subscribe()
    {
      this.fPubSub.Subscribe<WebFetched>(this._Handle)
        .Subscribe<EntryFetched>(this._Handle)
        .Subscribe<RootWebEntryFetched>(this._Handle)
        .Subscribe<ContainerFetched>(this._Handle)
        .Subscribe<SyncWorkSet>(this._Handle)
        .Subscribe<LiftAsEntry>(this._Handle)
        .Subscribe<ClearWorkSet>(this._Handle)
        .Subscribe<DeleteEntries>(this._Handle)
        .Subscribe<EntryLoaded>(this._Handle)
        .Subscribe<ObjectsFetched>(this._Handle)
        .Subscribe<ChildObjectsFetched>(this._Handle)
        .Subscribe<SomeChildObjectsFetched>(this._Handle)
        .Subscribe<ObjectsDeleted>(this._Handle)
        .Subscribe<DalveRo.SPO.Domain.Search.SearchDone>(this._Handle)
        .Subscribe<ContainersInvalidated>(this._Handle)
        .Subscribe<QuerySite>(this._Handle)
        .Subscribe<FindObject>(this._Handle)
        .Subscribe<FindSession>(this._Handle)
        .Subscribe<PurgeWorkSet>(this._Handle)
        .Subscribe<Dump>(this._Handle)
        ;
    }

    #region Receiving

    void _Handle(WebFetched e)
    {
      // With children fetched, e.Data is merged as children of the pooled container and synced as
      // a container. Otherwise only e.WebData is merged and synced as loose objects.
      if (e.ChildrenFetched)
      {
        var container = this.fPool.Find(e.ContainerId);
        // A null user makes the pool skip lock evaluation for these objects.
        var syncResult = this.fPool.AddOrUpdate(e.Data, container, null);
        this.fWorkSet.SyncContainer(syncResult);
        this.fPubSub.Publish(new WebUpdated(e, syncResult, false));
      }
      else
      {
        var syncResult = this.fPool.AddOrUpdate(e.WebData, (CmsUser)null);
        this.fWorkSet.SyncObjects(syncResult);

        this.fPubSub.Publish(new ObjectsUpdated(e, syncResult));
      }
    }

    void _Handle(EntryFetched e)
    {
      this.fWorkSet.AddEntry(e.Container, e.Session, e.EntryId);
      this.fPubSub.Publish(new EntryAdded(e));
    }

    void _Handle(RootWebEntryFetched e)
    {
      this.fWorkSet.AddInternalEntry(e.Container, e.Session, e.EntryId);
      this.fPubSub.Publish(new RootWebEntryLoaded(e, e.EntryId, e.EntryId, e.Container));
    }

    void _Handle(ContainerFetched e)
    {
      // List data, when present, is pooled before the container is looked up by e.ContainerId.
      if (e.ListData != null)
        this.fPool.AddOrUpdate(e.ListData, e.User);

      var container = this.fPool.Find(e.ContainerId);
      var syncResult = this.fPool.AddOrUpdate(e.Data, container, e.User);
      this.fWorkSet.SyncContainer(syncResult);
      this.fPubSub.Publish(new ContainerUpdated(e, syncResult, false));
    }

    void _Handle(SyncWorkSet e) => this.fWorkSet.SyncContainer(e.SyncResult);

    void _Handle(LiftAsEntry e)
    {
      var obj = fPool.Find(e.ObjectId);
      var session = this.FindSession(e.EntryId);
      // EntryFetched goes out before the work set is set up for the new entry id. This depot's own
      // EntryFetched handler adds that entry.
      fPubSub.Publish(new EntryFetched(e, obj, session, e.NewEntryId));
      fWorkSet.Setup(e.NewEntryId, e.ObjectId, e.EntryId);
    }

    void _Handle(ClearWorkSet e)
    {
      // Nothing is cleared until the message reports itself ready.
      if (e.IsReady)
      {
        this.fWorkSet.Clear();
        this.fPubSub.Publish(new WorkSetCleared(e));
      }
    }

    void _Handle(DeleteEntries e)
    {
      if (e.IsReady)
      {
        this.fWorkSet.Remove(e.EntryIds);
        this.fPubSub.Publish(new EntriesDeleted(e));
      }
    }

    void _Handle(EntryLoaded e)
    {
      // Add stores the container under its chronicle id and replaces any pooled object with that
      // key, without comparing the two or evaluating a lock.
      this.fPool.Add(e.Container);
      this.fWorkSet.AddEntry(e.Container, e.Session, e.EntryId);
    }

    void _Handle(ObjectsFetched e)
    {
      // Only the pool changes here. The work set is left as it is.
      var syncResult = this.fPool.AddOrUpdate(e.Data, e.User);
      this.fPubSub.Publish(new ObjectsUpdated(e, syncResult));
    }

    void _Handle(ChildObjectsFetched e)
    {
      var syncResult = this.fPool.AddOrUpdate(e.Data, e.Container, e.User);
      this.fWorkSet.AddOrUpdateChildren(syncResult);
      this.fPubSub.Publish(new ObjectsAdded(e, syncResult));
    }

    void _Handle(SomeChildObjectsFetched e)
    {
      var syncResult = this.fPool.AddOrUpdate(e.Data, e.Container, e.User);
      this.fWorkSet.AddOrUpdateChildren(syncResult);
      this.fPubSub.Publish(new SomeObjectsAdded(e, syncResult));
    }

    void _Handle(ObjectsDeleted e)
    {
      var entries = this.fWorkSet.Remove(e.Objects, e.Site, e.ParentId);
      // EntriesDeleted is published only when the removal actually dropped entries.
      if (!entries.IsEmpty())
      {
        var entryIds = entries.Select(entry => entry.Id).ToArray();
        this.fPubSub.Publish(new EntriesDeleted(e, entryIds));
      }
    }

    void _Handle(DalveRo.SPO.Domain.Search.SearchDone e)
    {
      // New objects are stored, changed ones are patched from the old copy, and unchanged ones are
      // skipped. The sync result is discarded, so nothing is published.
      this.fPool.AddOrUpdate(e.Result.AllObjects);
    }

    void _Handle(ContainersInvalidated e)
    {
      this.fWorkSet.Invalidate(e.ChronicleIds);
    }

    void _Handle(QuerySite e)
    {
      var session = this.FindSession(e.EntryId);
      // Site stays null when no session matches the entry id.
      e.Site = session?.Site;
    }

    void _Handle(FindObject e)
    {
      e.Object = this.fPool.Find(e.ChronicleId);
    }

    void _Handle(FindSession e)
    {
      var obj = fPool.Find(e.ChronicleId);
      // The session is looked up by the object's version-specific Id. An object that is not pooled
      // passes null.
      e.Session = fWorkSet.FindSession(obj?.Id);
    }

    void _Handle(PurgeWorkSet e)
    {
      this.fWorkSet.Remove(e.Site);
    }

    void _Handle(Dump e)
    {
      // The three static dumps and the work set dump are logged between two 80-character dash
      // lines.
      this.fLogger.SplitLine('-', 80);

      fLogger.Info(CmsData.Dump());
      fLogger.Info(CmsObject.Dump());
      fLogger.Info(CmsNode.Dump());

      fLogger.Info(fWorkSet.Dump());

      this.fLogger.SplitLine('-', 80);
    }

    #endregion

    #endregion
  } // ▀▄▀▄▀▄▀▄ ObjectDepot ▄▀▄▀▄▀▄▀
}
