using System.Collections.Generic;
using System.Linq;

using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Query.Cache;


namespace DalveRo.SPO.Query.Depot
{
  /// <summary>
  /// <para>
  ///   The <see cref="ObjectPool"/> is a permanent storage device (in-memory), and is
  ///   used to manage (add/update) CMS objects (<see cref="ICmsObject"/>). The
  ///   <see cref="ICmsObject"/> instances are basically 'copies' of the data received from
  ///   the CMS server. The sole purpose of the
  ///   <see cref="ObjectPool"/> is to keep the <see cref="ICmsObject"/>s up-to-date (or is
  ///   it in tip-top shape?).
  /// </para>
  /// <para>
  ///   The <see cref="Add"/> method takes an <see cref="ICmsObject"/> instance and stuffs
  ///   it into the pool. The object is stored by its ID (<see cref="ICmsObject.ChronicleId"/>).
  ///   Because of the draft versions of
  ///   an <see cref="ICmsObject"/>, the draft <see cref="ICmsObject.ChronicleId"/> should be used
  ///   instead of the version-specific <see cref="ICmsObject.Id"/>.
  /// </para>
  /// <para>
  ///   The <see cref="AddOrUpdate(ICmsData,CmsUser)"/> methods are to be used, because they know how to deal with
  ///   existsing entries.
  /// </para>
  /// </summary>
  internal sealed class ObjectPool : IPurgeable
  {
    /// <summary>
    /// Keyed by chronicle id for objects added directly, and by the data's unique id in the data
    /// path.
    /// </summary>
    readonly IXLogger2 fLogger;
    readonly Dictionary<string, ICmsObject> fStorage = new Dictionary<string, ICmsObject>();
    IDocCache fCache;

    public ObjectPool(IXLogger2 logger,  IDocCache cache)
    {
      this.fLogger = logger;
      this.fCache = cache;
    }

    public void Purge()
    {
      fStorage?.Clear();
      // Cleared on purge; any later lock evaluation for a document checked out by the current user
      // then finds no cached editing file.
      this.fCache = null;
    }

    // Find & Add

    /// <summary>
    /// Finds the <see cref="ICmsObject"/> (in permanent archive).
    /// </summary>
    /// <remarks>
    /// Key is the <see cref="ICmsObject.ChronicleId"/> (not the <see cref="ICmsObject.Id"/>),
    /// because the same 'drafted' document is used for all versions (thus IDs)';
    /// </remarks>
    public ICmsObject Find(string chronicalId)
    {
      if (chronicalId == null) return null;
      fStorage.TryGetValue(chronicalId, out ICmsObject obj);
      return obj;
    }

    /// <inheritdoc cref="Find(string)"/>
    public ICmsObject Find(CmsId cid) => Find(cid?.ChronicleId);

    /// <summary>
    /// Replaces any existing object with the same chronicle id without comparing or reporting.
    /// </summary>
    public void Add(ICmsObject cmsObj) => fStorage[cmsObj.ChronicleId] = cmsObj;

    /// <remarks>This method's the same as <c>AddOrUpdate(data, null)</c>. No bells and whistles.</remarks>
    public CmsSyncResult AddOrUpdate(ICmsData data, CmsUser user) =>
      AddOrUpdate(data.Singleton(), user);

    public CmsSyncResult AddOrUpdate(ICmsData data, ICmsObject container, CmsUser user) =>
      AddOrUpdate(data.Singleton(), container, user);

    public CmsSyncResult AddOrUpdate(IEnumerable<ICmsData> data, CmsUser user) =>
      AddOrUpdate(data, null, user);

    public CmsSyncResult AddOrUpdate(IEnumerable<ICmsData> data, ICmsObject container, CmsUser user)
    {
      // Null data still yields a result bound to the container, so callers always get a result to
      // sync.
      if (data == null) return new CmsSyncResult(CmsSyncResult.Empty, container);

      // Null items from the private overload (invalid ids) are dropped, so the result can be
      // shorter than the input.
      var items = data.Select(datum => this._AddOrUpdate(datum, user))
        .Where(item => item != null).ToArray();
      return new CmsSyncResult(items, container);
    }

    public CmsSyncResult AddOrUpdate(IEnumerable<ICmsObject> cmsObjs)
    {
      if (cmsObjs.IsEmpty()) return new CmsSyncResult(CmsSyncResult.Empty);

      var items = cmsObjs.Select(cmsObj => this._AddOrUpdate(cmsObj)).Where(item => item != null).ToArray();
      return new CmsSyncResult(items);
    }

    public void SetLock(CmsObject obj, CmsUser user) => _SetLock(obj, user);

    public void Clear() => fStorage.Clear();

    CmsSyncItem _AddOrUpdate(ICmsData data, CmsUser user)
    {
      // First see if we need to do anything
      var key = data.UniqueId;
      bool found = fStorage.TryGetValue(key, out ICmsObject existing);
      // retro means the pooled copy is stale and must be rebuilt.
      bool retro = found && !_ExactMatch(existing, data, user);

      if (!found || retro)
      {
        // The rebuilt object is stored even when its id is invalid; null is then returned and
        // dropped by the caller.
        var updated = _Create(key, data); // we need it either way
        if (updated == null) return null;
        this._SetLock(updated, user);

        // When the parent folder changed, the old object is left out of the item, so it reads as a
        // new object.
        if (retro && _IsFolderChanged(existing, updated))
        {
          return new CmsSyncItem(null, updated);
        }

        return new CmsSyncItem(existing, updated);
      }

      // Unchanged: the item carries only the existing object.
      return new CmsSyncItem(existing, null);
    }

    static bool _ExactMatch(ICmsObject oldObj, ICmsData data,CmsUser user)
    {
      var coUser = data["CheckoutUser"];
      var matchRetro = !oldObj.IsDraft
                  && oldObj.Id.ExactEquals(data.UniqueId, data.VStamp, data.Name)
                  && oldObj["CheckoutUser"] == coUser
                  && oldObj.ServerRelativeUrl.MatchUrl(data.ServerRelativeUrl);
      
      // A match checked out by the current user still counts as changed, so the lock and cached
      // editing file are re-evaluated.
      if (matchRetro && coUser != null && user != null && coUser.MatchIgnoreCase(user.Title))
      {
        // this user may be editing it in another session: need to check if there is a file in the temp folder
        return false;
      }
      return matchRetro;
    }

    static bool _IsFolderChanged(ICmsObject oldObj, ICmsObject newObj)
    {
      if (oldObj == null || newObj == null) return false;
      // Compares parent folders, so a rename in the same folder is not a folder change.
      return !oldObj.ServerRelativeUrl.MatchParentUrl(newObj.ServerRelativeUrl);
    }

    CmsObject _Create(string key, ICmsData data)
    {
      var obj = new CmsObject(data);
      fStorage[key] = obj;
      if (!obj.Id.IsValid)
      {
        fLogger.Info("Invalid: " + obj.Id);
        return null;
      }
      return obj;
    }

    void _SetLock(CmsObject obj, CmsUser user)
    {
      // Only documents with a known user and a checkout user get a lock; otherwise the lock is
      // left as created.
      if (!obj.IsDocument || user == null) return;
      var coUser = obj["CheckoutUser"];
      if (!coUser.HasValue()) return;

      if (coUser.MatchIgnoreCase(user.Title))
      {
        // An editing file in the cache means the user's checkout is backed by a local copy here.
        if (this.fCache?.HasEditingFile(obj.Id) == true)
        {
          obj.Lock = CmsLock.MineAndCached;
          return;
        }
        obj.Lock = CmsLock.MineAndLocal;
      }
      else
      {
        obj.Lock = CmsLock.Other;
      }
    }

    CmsSyncItem _AddOrUpdate(ICmsObject newObj)
    {
      var key = newObj.ChronicleId;
      bool found = this.fStorage.TryGetValue(key, out ICmsObject existing);

      if (!found)
      {
        this.fStorage[key] = newObj;
        return new CmsSyncItem(null, newObj);
      }

      // Unchanged objects return null and are dropped from the result; a changed one inherits
      // state from the old copy before replacing it.
      if (!_ExactMatch(existing, newObj))
      {
        newObj.PatchDeltaFrom(existing);
        this.fStorage[key] = newObj;
        return new CmsSyncItem(existing, newObj);
      }

      return null;
    }

    static bool _ExactMatch(ICmsObject oldObj, ICmsObject newObj) =>
      !oldObj.IsDraft
      && oldObj.Id.ExactEquals(newObj.Id)
      && oldObj["CheckoutUser"] == newObj["CheckoutUser"]
      && oldObj.ServerRelativeUrl.MatchUrl(newObj.ServerRelativeUrl)
      && oldObj.Lock != CmsLock.MineAndLocal;
  }
}
