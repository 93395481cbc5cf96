/*
 * Applies the results of node and resource actions to the tree under a given root node and
 * announces the changes on the pub/sub bus. For a node action it locates the parent container, by
 * the response's parent id path or, when that path is empty, by a location match from the root.
 * When no container is found for a non-root-specific action, removed and updated descendants are
 * synced across the whole tree. A found container has its children updated, with moves synced
 * first. For a resource action it updates matching nodes and removes located ones, collecting both
 * into one sync result. Each path publishes an event unless a non-null sync result had no effect.
 */
using System.Collections.Generic;

using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Util.Core
{
  internal sealed class XNodeUpdater : IXNodeUpdater
  {
    public XNodeUpdater(IXNode root, IPubSub pubsub)
    {
      fRoot = root;
      fPubSub = pubsub;
    }

    #region IXNodeUpdater Members
    /// <summary>
    /// Callers check this before UpdateNodesWithActionResponse, so FetchResourceId responses never
    /// reach the tree.
    /// </summary>
    public bool ShouldUpdateNodesWithActionResponse(IExecuteNodeActionResponse response)
    {
      return response.ActionKey != ActionKeys.FetchResourceId;
    }

    /// <summary>
    /// There are three outcomes. No container and a non-root-specific action syncs descendants from
    /// the root. No container and a root-specific action changes nothing. A found container gets
    /// its children updated, unless the action is CreateDoc or a copy or move and the container's
    /// children were never initialized. For MoveHere and MoveHereAsNewFolder, the descendant
    /// removal and child addition run before the general child update.
    /// </summary>
    public void UpdateNodesWithActionResponse(IExecuteNodeActionResponse response)
    {
      var container = _FindContainerForActionResponse(response);
      if (container is null && !ActionKey.IsRootSpecificAction(response.ActionKey))
      {
        _UpdateDescendentsAndNotify(response);
      }
      else if (_ShouldUpdateContainerChildren(response, container))
      {
        switch (response.ActionKey)
        {
          case ActionKey.MoveHere:
          case ActionKey.MoveHereAsNewFolder:
            _UpdateForMoveAction(response, container);
            break;
        }
        _UpdateContainerChildrenAndNotify(response, container);
      }
    }

    /// <summary>
    /// Updates run before removals. A node counts as updated only if it is found and its Update
    /// reports a change.
    /// </summary>
    public void UpdateNodesWithActionResponse(IExecuteResourceActionResponse response)
    {
      var syncResult = new NodeCollectionSyncResult();

      response.UpdatedNodes.ForEach(node => _UpdateNode(node, syncResult));
      response.RemovedLocators.ForEach(locator => _RemoveNode(response, locator, syncResult));

      _NotifySyncResult(response, syncResult);
    }
    #endregion

    #region
    private IXNode _FindContainerForActionResponse(IExecuteNodeActionResponse response)
    {
      // An empty parent path means the container is identified by location through MatchByLocation
      // rather than by id.
      return response.ParentIdPath.IsEmpty ? fRoot.FindBy(response.MatchByLocation) : _FindNodeByIdPath(response.ParentIdPath);
    }

    private IXNode _FindNodeByIdPath(IXIdPath xIdPath)
    {
      xIdPath.Reset();
      return fRoot.FindByIdPath(xIdPath);
    }

    private static bool _ShouldUpdateContainerChildren(IExecuteNodeActionResponse response, IXNode container)
    {
      if (container is null)
      {
        return false;
      }

      var actionKey = response.ActionKey;
      // CreateDoc and copy or move results are not applied to a container whose children have not
      // been initialized.
      if (((actionKey == ActionKeys.CreateDoc) || (ActionKey.IsCopyMoveAction(actionKey))) 
          && (container.ChildrenInitialized == false))
      {
        return false;
      }

      return true;
    }

    private void _UpdateContainerChildrenAndNotify(IExecuteNodeActionResponse response, IXNode container)
    {
      var syncInfo = _UpdateContainerChildren(response, container);
      // The response's parent path is overwritten with the container's own id path before
      // publishing, so a container found by location is reported with a concrete path.
      response.ParentIdPath = container.CreateIdPath();
      _NotifySyncResult(response, syncInfo);
    }

    private static INodeCollectionSyncResult _UpdateContainerChildren(IExecuteNodeActionResponse response, IXNode container)
    {
      // ImportXml changes no children and returns null. _NotifySyncResult does not suppress a null
      // result, so an event with null SyncInfo is still published.
      if (response.ActionKey == ActionKeys.ImportXml)
      {
        return null;
      }
      else
      {
        var updateResult = response.UpdateResult;
        container.AddRemoveUpdateChildren(updateResult);
        return updateResult.SyncResult;
      }
    }

    private void _UpdateDescendentsAndNotify(IExecuteNodeActionResponse response)
    {
      var updateResult = response.UpdateResult;
      // Removals are synced before updates, both starting from the root.
      updateResult.SyncRemovedDescendents(fRoot);
      updateResult.SyncUpdatedDescendents(fRoot);

      _NotifyDescendentsSyncResult(response, updateResult.SyncResult);
    }

    private void _UpdateForMoveAction(IExecuteNodeActionResponse response, IXNode container)
    {
      var updateResult = response.UpdateResult;
      updateResult.SyncRemovedDescendents(fRoot);
      updateResult.SyncAddedChildren(container);

      _NotifyDescendentsSyncResult(response, updateResult.SyncResult);
    }

    /// <summary>
    /// Only a non-null result whose IsEffective is false suppresses the event; a null result is
    /// still published.
    /// </summary>
    private void _NotifySyncResult(IExecuteNodeActionResponse response, INodeCollectionSyncResult syncResult)
    {
      if ((syncResult != null) && (syncResult.IsEffective == false))
      {
        return;
      }

      fPubSub.Publish(new NodeCollectionSyncRequestedEvent
      {
        ActionKey = response.ActionKey,
        ParentIdPath = response.ParentIdPath,
        SyncInfo = syncResult
      });
    }

    private void _NotifyDescendentsSyncResult(IExecuteNodeActionResponse response, INodeCollectionSyncResult syncResult)
    {
      if ((syncResult != null) && (syncResult.IsEffective == false))
      {
        return;
      }

      fPubSub.Publish(new NodeDescendentsSyncRequestedEvent
      {
        ActionKey = response.ActionKey,
        RootNode = fRoot,
        SyncInfo = syncResult
      });
    }

    private void _UpdateNode(IXNode updatedNode, NodeCollectionSyncResult syncResult)
    {
      // Nodes are matched by head id, and an unchanged node is not reported.
      var node = fRoot.FindByHeadId(updatedNode);
      if ((node != null) && (node.Update(updatedNode) == true))
      {
        syncResult.UpdatedCollection.Add(node);
      }
    }

    private void _RemoveNode(IExecuteResourceActionResponse response, ISpLocator locator, NodeCollectionSyncResult syncResult)
    {
      // The node is recorded as removed before it is detached from the tree.
      var node = fRoot.FindBy((n) => response.Match(locator, n));
      if (node != null)
      {
        syncResult.RemovedCollection.Add(node);
        node.Remove();
      }
    }

    private void _NotifySyncResult(IExecuteResourceActionResponse response, INodeCollectionSyncResult syncResult)
    {
      if ((syncResult != null) && (syncResult.IsEffective == false))
      {
        return;
      }

      fPubSub.Publish(new ResourceCollectionSyncRequestedEvent
      {
        ActionKey = response.ActionKey,
        SyncInfo = syncResult
      });
    }
    #endregion

    #region Fields
    private readonly IXNode fRoot;
    private readonly IPubSub fPubSub;
    #endregion
  }
}
