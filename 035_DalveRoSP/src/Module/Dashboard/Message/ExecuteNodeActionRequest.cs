/*
 * Carries the parameters of one node action and caches per-id lookups made before it runs. Callers
 * set IdCollection, then call the Collect methods; each one scans that collection with a supplied
 * callback and stores the hits. HasCacheForEdit, CacheKeyForEdit, HasCacheForView and
 * FindLocalFilePath then read those stores, and ActionInfo supplies named values and can override
 * the local file path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Module.Dashboard.Message
{
  public sealed class ExecuteNodeActionRequest : IExecuteNodeActionRequest
  {
    /// <summary>
    /// Maps each id to its edit-cache path; entries are added or overwritten, never removed.
    /// </summary>
    private readonly IDictionary<IXId, string> fXidsWithEditCache = new Dictionary<IXId, string> ();
    private IEnumerable<IXId> fXidsWithViewCache = new List<IXId> ();
    private IDictionary<IXId, string> fCheckinInfo = new Dictionary<IXId, string> ();

    public int ActionKey { get; set; }

    public SpActionInfo ActionInfo { get; set; }

    public IProgressMonitor ProgressMonitor { get; set; }

    public IEnumerable<IXId> IdCollection { get; set; }

    public IEnumerable<IXNodeData> NodeDataCollection { get; set; }

    public string ProfileName { get; set; }

    public IXIdPath ParentIdPath { get; set; }

    public ISearchResultId SearchResultId
    {
      // Null when the anchor is not a search result id.
      get { return ParentIdPath.AnchorId as ISearchResultId; }
    }

    public void CollectInfoFromEditCache (Func<IXId, string> collector)
    {
      foreach (var id in IdCollection)
      {
        var filepath = collector (id);
        if (!string.IsNullOrEmpty (filepath))
        {
          fXidsWithEditCache[id] = filepath;
        }
      }
    }

    public void CollectInfoFromViewCache (Predicate<IXId> filter)
    {
      fXidsWithViewCache = IdCollection.Where (xid => filter (xid)).ToArray ();
    }

    public void CollectCheckinInfo (Func<IXId, string> collector)
    {
      // Ids whose collector result is null or empty are dropped; a duplicate id in IdCollection
      // makes ToDictionary throw, whereas the edit cache just overwrites.
      fCheckinInfo = IdCollection.Select (xid => Tuple.Create (xid, collector (xid)))
                                 .Where (b => !string.IsNullOrEmpty (b.Item2))
                                 .Select (b => Tuple.Create (b.Item1, b.Item2))
                                 .ToDictionary (info => info.Item1, info => info.Item2);
    }

    public bool HasCacheForEdit (IXId xid)
    {
      return fXidsWithEditCache.ContainsKey (xid);
    }

    public string CacheKeyForEdit (IXId xid)
    {
      return fXidsWithEditCache.ContainsKey (xid) ? fXidsWithEditCache[xid] : string.Empty;
    }

    public bool HasCacheForView (IXId xid)
    {
      return fXidsWithViewCache.Contains (xid);
    }

    public string FindLocalFilePath (IXId xid)
    {
      // A from-location in ActionInfo overrides the per-id check-in path; otherwise an id with no
      // entry yields an empty string.
      return !ActionInfo.HasFromLocation ? (fCheckinInfo.ContainsKey (xid) ? fCheckinInfo[xid] : string.Empty) : ActionInfo.FromLocation;
    }

    public T GetValue<T> (string name)
    {
      return ActionInfo.GetValue<T> (name);
    }
  }
}
