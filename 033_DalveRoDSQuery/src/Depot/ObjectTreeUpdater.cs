using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Depot
{
  /// <summary>
  /// Updates existing tree nodes with synched data. New objects are populated into
  /// the appropriate tree positions.
  /// </summary>
  internal sealed class ObjectTreeUpdater : ICmsNodeVisitor
  {
    private CmsSyncResult fSyncResult;
    private Collection<CmsNode> fContainers = new Collection<CmsNode>();

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="result">Update information.</param>
    public ObjectTreeUpdater(CmsSyncResult result)
    {
      fSyncResult = result;
    }

    /// <summary>
    /// Every node except the root is synced. Containers matching the result's ContainerId are only
    /// collected here and rebuilt later by SyncContainers.
    /// </summary>
    public bool? Visit(CmsNode node)
    {
      if (node.Parent == null) return true;

      if (_ShouldSyncContainer(node))
      {
        fContainers.Add(node);
      }

      _Sync(node);
      return true;
    }

    public void SyncContainer(CmsNode container)
    {
      _SyncContainer(container);
    }

    public void SyncContainers()
    {
      foreach (var container in fContainers)
      {
        _SyncContainer(container);
      }
    }

    #region \ Helpers \

    private void _Sync(CmsNode node)
    {
      var synced = fSyncResult.FindUpdated(node.Id);
      if (synced != null)
      {
        node.Sync(synced);
      }
    }

    private bool _ShouldSyncContainer(CmsNode node)
    {
      return node.Id == fSyncResult.ContainerId;
    }

    /// <summary>
    /// An empty child list invalidates the container instead of clearing its children.
    /// </summary>
    public void _SyncContainer(CmsNode container)
    {
      var children = fSyncResult.UpdatedChildren;
      if (children.IsEmpty())
      {
        container.Invalidate();
        return;
      }

      // The Children setter takes the Select at once, while the old children can still be found.
      // Existing child nodes are kept, and new nodes are created only for unseen ids.
      container.Children = children.Select(obj => _SyncChild(obj, container));
    }

    private CmsNode _SyncChild(ICmsObject newObj, CmsNode container)
    {
      var child = container.FindChild(newObj.Id);
      if (child == null)
      {
        child = new CmsNode(newObj, container);
      }
      return child;
    }

    #endregion
  }
}
