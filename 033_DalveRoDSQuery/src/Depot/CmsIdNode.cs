/*
 * Holds one node of an object-id tree: an id, a parent link fixed at construction, and an ordered
 * child list; AddChild does not change the child's own Parent.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Query.Depot
{
  /// <summary>
  /// A node of a virtual document's id tree (<see cref="Events.VdmTreeFetched"/>).
  /// </summary>
  public sealed class CmsIdNode
  {
    private readonly List<CmsIdNode> fChildren = new List<CmsIdNode>();

    public CmsIdNode(string objectId, CmsIdNode parent)
    {
      ObjectId = objectId;
      Parent = parent;
    }

    public string ObjectId { get; private set; }

    public CmsIdNode Parent { get; private set; }

    /// <summary>
    /// The list itself is returned, so children added later show through it.
    /// </summary>
    public IEnumerable<CmsIdNode> Children { get { return fChildren; } }

    public void AddChild(CmsIdNode child)
    {
      fChildren.Add(child);
    }
  }
}
