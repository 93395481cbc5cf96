using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Depot
{
  /// <summary>
  /// A node of the <see cref="ObjectTree"/>: the id of one repository object, its parent and its
  /// children. The root has no object and no parent.
  /// </summary>
  internal sealed class CmsNode
  {
    private ICmsObject fObject;
    private List<CmsNode> fChildren = new List<CmsNode>();

    public CmsNode() { }

    public CmsNode(ICmsObject obj, CmsNode parent)
    {
      fObject = obj;
      Parent = parent;
    }

    public CmsId Id { get { return fObject?.Id; } }

    public CmsNode Parent { get; private set; }

    public bool IsContainer { get { return fObject != null && fObject.IsContainer; } }

    /// <summary>
    /// The given children are taken at once, so a sequence built from the current children is
    /// read before they are replaced.
    /// </summary>
    public IEnumerable<CmsNode> Children
    {
      get { return fChildren; }
      set { fChildren = value.ToList(); }
    }

    public void AddChild(ICmsObject obj)
    {
      fChildren.Add(new CmsNode(obj, this));
    }

    public CmsNode FindChild(CmsId id)
    {
      return fChildren.FirstOrDefault(child => child.Id == id);
    }

    /// <summary>
    /// Takes the synced object, which may carry a new id (vstamp).
    /// </summary>
    public void Sync(ICmsObject obj)
    {
      fObject = obj;
    }

    /// <summary>
    /// Forgets the children, so the container is fetched again on its next use.
    /// </summary>
    public void Invalidate()
    {
      fChildren = new List<CmsNode>();
    }

    public override string ToString()
    {
      return fObject?.ToString() ?? string.Empty;
    }
  }
}
