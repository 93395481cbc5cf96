/*
 * Holds the object hierarchy under a parentless root node whose children are the cabinets. Sync
 * methods walk the whole tree depth-first with a visitor built from a pool sync result; lookups
 * search the tree recursively by id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit;

namespace DalveRo.DS.Query.Depot
{
  /// <summary>
  /// Hierarchical representation of content server.
  /// </summary>
  internal sealed class ObjectTree : IPurgeable
  {
    /// <summary>
    /// Root node with no parent; it is skipped by Dump and by both visitors.
    /// </summary>
    private CmsNode fCabinets = new CmsNode();

    public ObjectTree() { }

    public void Purge()
    {
      fCabinets = null;
    }

    public IEnumerable<string> Dump()
    {
      var coll = new Collection<string>();
      _Dump(fCabinets, coll);
      return coll;
    }

    private void _Dump(CmsNode node, ICollection<string> output, int depth = 0)
    {
      if (node.Parent != null)
      {
        // Example: a node at depth 2 gets the prefix "++++2|".
        var prefix = new string('+', depth * 2) + depth + "|";
        output.Add(prefix + node);
      }

      foreach (var child in node.Children)
      {
        _Dump(child, output, depth + 1);
      }
    }

    public IEnumerable<CmsNode> Cabinets
    {
      get { return fCabinets.Children; }
    }

    public void SyncCabinets(CmsSyncResult result)
    {
      var visitor = new ObjectTreeUpdater(result);
      _Walk(fCabinets, visitor);
      // The root is forced to take the result's children, so the cabinet list is replaced.
      visitor.SyncContainer(fCabinets);
    }

    public void SyncContainer(CmsSyncResult result)
    {
      var visitor = new ObjectTreeUpdater(result);
      _Walk(fCabinets, visitor);
      // Only containers whose id matched the result's container id during the walk get their
      // children replaced.
      visitor.SyncContainers();
    }

    public void SyncObjects(CmsSyncResult result)
    {
      var visitor = new ObjectTreeUpdater(result);
      _Walk(fCabinets, visitor);
    }

    public void AddObjects(CmsSyncResult result)
    {
      // insert the first added object into the container
      CmsNode container = null;
      // Only the first added object is inserted, and nothing happens when the container id is not
      // in the tree.
      _Find(fCabinets, result.ContainerId, ref container);

      var added = result.AddedObjects.FirstOrDefault();
      if (added != null)
      {
        container?.AddChild(added);
      }
    }

    public void Invalidate(IEnumerable<ICmsObject> vdmRoots)
    {
      var visitor = new ObjectTreeInvalidator(vdmRoots);
      _Walk(fCabinets, visitor);
    }

    public IEnumerable<CmsId> FindChildren(CmsId id)
    {
      CmsNode node = null;
      _Find(fCabinets, id, ref node);
      
      return node?.Children?.Select(nd => nd.Id).ToArray();
    }

    #region \ Helpers \

    private void _Walk(CmsNode node, ICmsNodeVisitor visitor)
    {
      var more = visitor.Visit(node);
      // Only an explicit false stops descent; true and null both continue into children.
      if (more == false) return;

      foreach (var child in node.Children)
      {
        _Walk(child, visitor);
      }
    }

    private void _Find(CmsNode node, CmsId id, ref CmsNode result)
    {
      // Once a match is set, the rest of the search returns at once, so the first depth-first
      // match wins.
      if (result != null) return;

      if (node.Id == id)
      {
        result = node;
        return;
      }

      foreach (var child in node.Children)
      {
        _Find(child, id, ref result);
      }
    }

    #endregion
  }
}
