/*
 * Tracks work entries, each tying an entry id to a session and to an ObjectTree rooted at a
 * container object. WorkSet finds entries by id, session, site or CMS id. It fans sync,
 * invalidation and session updates out to every entry, and it removes entries by site, by id or by
 * containment. WorkSetEntry hands tree work to its ObjectTree and answers session questions
 * through ISession.Match. WorkSetSelector picks the entries whose tree is, or lies under, one of
 * the given containers on a site.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Query.Depot
{
// ========== internal sealed class WorkSet ========== //

internal sealed class WorkSet : IPurgeable
{
    /// <summary>
    /// Insertion order matters: the FindSession overloads, FindEntryId and _FindEntry all return
    /// the first matching entry.
    /// </summary>
    private readonly List<WorkSetEntry> fEntries = new List<WorkSetEntry>();

    // ----- IPurgeable ----- //

    public void Purge()
    {
        fEntries.Clear();
    }

    // ----- members ----- //

    public void AddEntry(ICmsObject container, ISession session, string entryId)
    {
        _AddEntry(container, session, entryId);
    }

    public void AddInternalEntry(ICmsObject container, ISession session, string worksetId)
    {
        var entry = _AddEntry(container, session, worksetId);
        // When worksetId is already present, _AddEntry returns an entry that was never stored. The
        // flag then lands only on that copy, and the stored entry is unchanged.
        entry.IsInternal = true;
    }
    
    /// <summary>
    /// Copies the subtree under cid from the source entry into the target entry. A missing target
    /// makes this a no-op. A missing source entry, or a cid absent from its tree, passes a null
    /// root to SetupTree.
    /// </summary>
    public void Setup(string entryId, CmsId cid, string srcEntryId)
    {
        var entry = _FindEntry(entryId);
        if (entry == null)
        {
            return;
        }
        var root = _FindEntry(srcEntryId)?.CloneTree(cid);
        entry.SetupTree(root);
    }

    public ISession FindSession(string entryId)
    {
        // Reads the Session member of the anonymous object returned by GetEntryData through
        // dynamic binding. An unknown id yields null through the ?. operator.
        return ((dynamic)GetEntryData(entryId))?.Session;
    }
    
    public ISession FindSession(ISession session)
    {
        foreach (var entry in fEntries)
        {
            var s = entry.SelectSession(session);
            if (s != null)
            {
                return s;
            }
        }
        // Falls back to the given session when no entry matches it, whereas the site and CmsId
        // overloads return null.
        return session;
    }

    public ISession FindSession(CmsSite site)
    {
        foreach (var entry in fEntries)
        {
            var s = entry.SelectSession(site);
            if (s != null)
            {
                return s;
            }
        }
        return null;
    }

    public ISession FindSession(CmsId cid)
    {
        foreach (var entry in fEntries)
        {
            var s = entry.GetSession(cid);
            if (s != null)
            {
                return s;
            }
        }
        return null;
    }

    public void UpdateSession(ISession session, CmsUser user)
    {
        fEntries.ForEach(entry => entry.Update(session, user));
    }
    
    public string FindEntryId(CmsSite site)
    {
        return fEntries.FirstOrDefault(e => e.From(site))?.Id;
    }

    public IEnumerable<CmsId> FindChildren(CmsId cid)
    {
        foreach (var entry in fEntries)
        {
            var cids = entry.FindChildren(cid);
            // Entries with a null or empty child list are skipped, so the result is the first
            // non-empty list, or null when there is none.
            if (cids != null && !cids.IsEmpty())
            {
                return cids;
            }
        }
        return null;
    }
    
    public void SyncObjects(CmsSyncResult syncResult)
    {
        fEntries.ForEach(entry => entry.SyncObjects(syncResult));
    }
    
    public void SyncContainer(CmsSyncResult syncResult)
    {
        fEntries.ForEach(entry => entry.SyncContainer(syncResult));
    }
    
    public void AddOrUpdateChildren(CmsSyncResult syncResult)
    {
        fEntries.ForEach(entry => entry.AddOrUpdateChildren(syncResult));
    }

    public void Remove(CmsSite site)
    {
        // ToArray snapshots the matches first, because removing from fEntries while enumerating it
        // would throw.
        fEntries.Where(entry => entry.From(site)).ToArray().ForEach(del => fEntries.Remove(del));
    }

    public void Clear()
    {
        fEntries.Clear();
    }

    public void Remove(IEnumerable<string> entryIds)
    {
        var entries = fEntries.Where(entry => !entryIds.Any(eid => entry.HasId(eid))).ToArray();
        fEntries.ReplaceRange(entries);
    }

    /// <summary>
    /// Removes and returns every entry whose tree is, or lies under, one of the given container
    /// objects on site. The remaining entries of that site then prune these object ids under
    /// parentId. Non-container objects take part only in the pruning, because WorkSetSelector
    /// ignores them.
    /// </summary>
    public IEnumerable<WorkSetEntry> Remove(IEnumerable<ICmsObject> cmsObjs, CmsSite site, CmsId parentId)
    {
        var selector = new WorkSetSelector(cmsObjs, site);
        var entries = fEntries.Where(entry => selector.Select(entry)).ToArray();
        var targets = fEntries.Except(entries).ToArray();
        fEntries.ReplaceRange(targets);
        var cids = cmsObjs.Select(cmsObj => cmsObj.Id).ToArray();
        fEntries.ForEach(entry => entry.Remove(cids, site, parentId));
        return entries;
    }
    
    public object GetEntryData(string entryId)
    {
        var entry = _FindEntry(entryId);
        return entry?.Data;
    }
    
    public void Invalidate(IEnumerable<string> chronicleIds)
    {
        fEntries.ForEach(entry => entry.Invalidate(chronicleIds));
    }
    
    // ----- privates ----- //
    
    private WorkSetEntry _AddEntry(ICmsObject container, ISession session, string entryId)
    {
        // The entry is built before the duplicate check and is returned even when an entry with
        // the same id already exists.
        var entry = new WorkSetEntry(container, session, entryId);
        if (_FindEntry(entryId) == null)
        {
            fEntries.Add(entry);
        }
        return entry;
    }
    
    private WorkSetEntry _FindEntry(string entryId)
    {
        return fEntries.FirstOrDefault(entry => entry.HasId(entryId));
    }
    
    // ----- debug ----- //
    
    public IEnumerable<string> Dump()
    {
        // Lazily yields each entry's id, followed by the lines of its tree.
        foreach (var entry in fEntries)
        {
            foreach (var s in entry.Dump())
            {
                yield return s;
            }
        }
    }
}

// ========== internal sealed class WorkSetEntry ========== //

internal sealed class WorkSetEntry
{
    // ----- privates ----- //
    
    private readonly ObjectTree fTree;
    private readonly ISession fSession;
    private readonly string fId;

    // ----- members ----- //
    
    public IEnumerable<string> Dump()
    {
        yield return fId;
        foreach (var s in fTree.Dump())
        {
            yield return s;
        }
    }
    
    public WorkSetEntry(ICmsObject rootObj, ISession session, string entryId)
    {
        var tree = new ObjectTree(rootObj);
        var s = session;
        var eid = entryId;
        fTree = tree;
        fSession = s;
        fId = eid;
    }
    
    public string Id => fId;

    public bool IsInternal { get; set; }
    
    public bool HasId(string entryId)
    {
        return fId == entryId;
    }

    public ISession GetSession(string entryId)
    {
        return fId != entryId ? null : fSession;
    }
    
    public ISession GetSession(CmsId cid)
    {
        return !fTree.HasId(cid) ? null : fSession;
    }
    
    public ISession SelectSession(ISession session)
    {
        // Parsed as (fSession?.Match(session) ?? false) ? fSession : null, so an entry without a
        // session never matches.
        return fSession?.Match(session) ?? false ? fSession : null;
    }

    public ISession SelectSession(CmsSite site)
    {
        return fSession?.Match(site) ?? false ? fSession : null;
    }

    public void Update(ISession session, CmsUser user)
    {
        fSession.Update(session, user);
    }
    
    public bool From(CmsSite site)
    {
        return fSession?.Match(site) ?? false;
    }
    
    public IEnumerable<CmsId> FindChildren(CmsId cid)
    {
        return fTree.FindChildren(cid);
    }

    public void SyncObjects(CmsSyncResult syncResult)
    {
        fTree.SyncObjects(syncResult);
    }
    
    public void SyncContainer(CmsSyncResult syncResult)
    {
        fTree.SyncContainer(syncResult);
    }
    
    public void AddOrUpdateChildren(CmsSyncResult syncResult)
    {
        fTree.AddOrUpdateChildren(syncResult);
    }
    
    public CmsNode CloneTree(CmsId cid)
    {
        var original = fTree.Find(cid);
        // Returns null when cid is not in this entry's tree.
        return original?.CloneTree(null);
    }
    
    public void SetupTree(CmsNode root)
    {
        fTree.SetupRoot(root);
    }

    /// <summary>
    /// WorkSet.FindSession reads this anonymous object dynamically. Renaming Session would break
    /// that lookup at run time, not at compile time.
    /// </summary>
    public object Data => new { Session = fSession, Id = fTree.Id };

    public bool SelfOrDescendantOf(ICmsObject cmsObj, CmsSite site)
    {
        // Unlike From, this reads fSession.Site directly and needs a non-null session.
        return fTree.SelfOrDescendantOf(cmsObj) && fSession.Site == site;
    }

    public void Remove(IEnumerable<CmsId> cids, CmsSite site, CmsId parentId)
    {
        // Entries bound to another site leave their trees untouched.
        if (fSession.Site != site)
        {
            return;
        }
        fTree.Remove(cids, parentId);
    }

    public void Invalidate(IEnumerable<string> chronicleIds)
    {
        fTree.Invalidate(chronicleIds);
    }
}

// ========== internal sealed class WorkSetSelector ========== //

internal sealed class WorkSetSelector
{
    // ----- privates ----- //

    private IEnumerable<ICmsObject> fContainers;
    
    private CmsSite fSite;
    
    // ----- ctor ----- //
    
    public WorkSetSelector(IEnumerable<ICmsObject> cmsObjs, CmsSite site)
    {
        // Only container objects can own entries. ToArray snapshots them so that each Select call
        // does not re-run the filter over cmsObjs.
        fContainers = cmsObjs.Where(o => o.IsContainer).ToArray();
        fSite = site;
    }
    
    // ----- members ----- //
    
    public bool Select(WorkSetEntry entry)
    {
        // With no containers in the input, every entry is rejected.
        return fContainers.Any(cmsObj => entry.SelfOrDescendantOf(cmsObj, fSite));
    }
}
}
