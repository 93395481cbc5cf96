using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Depot
{
  /// <summary>
  /// Invalidates container nodes of the object tree that match the given VDM roots.
  /// </summary>
  internal sealed class ObjectTreeInvalidator : ICmsNodeVisitor
  {
    private IEnumerable<ICmsObject> fVdmRoots;

    public ObjectTreeInvalidator(IEnumerable<ICmsObject> vdmRoots)
    {
      fVdmRoots = vdmRoots;
    }

    /// <summary>
    /// The root is skipped but always descended. Non-containers end the descent, and a matched
    /// container is invalidated without visiting its children.
    /// </summary>
    public bool? Visit(CmsNode node)
    {
      if (node.Parent == null) return true;

      if (!node.IsContainer) return false;

      if (_IsCandidate(node))
      {
        node.Invalidate();
        return false;
      }
      return true;
    }

    private bool _IsCandidate(CmsNode node)
    {
      return fVdmRoots.Any(obj => obj.Id == node.Id);
    }
  }
}
