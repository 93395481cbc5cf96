/*
 * Holds the site tree delivered by SiteFetchedEvent and answers lookups on it by head id, id path
 * or path, along with view-data, list-id and version queries. Node and resource action events are
 * applied through an updater built for each new site. Logout drops the tree and resets the meta
 * profile manager. fSite is null until a site is fetched and again after logout, and the queries
 * use it without a check, so they need a loaded site.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Data;
using DalveRo.SP.Domain.Event;
using DalveRo.SP.Domain.Util;
using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.Library.Log;
using DalveRo.Library.Packet;
using DalveRo.Library.X;

namespace DalveRo.SP.Domain.Site.Core {
  internal sealed class SiteManager : DomainManagerBase, ISiteManager {
    /// <summary>
    /// Node type given to FindAncestorIdByNodeType, both for QueryListId and for choosing a meta
    /// profile.
    /// </summary>
    private const    Int32               cListNodeType = 2;

    private readonly IMetaProfileManager fMetaProfileManager;
    private readonly ISpNodeService      fNodeService;
    private          IXNode              fSite;
    private          IXNodeUpdater       fNodeUpdater;

    public SiteManager(
        IXLogger              logger,
        IPubSub               pubsub,
        IMetaProfileManager   metaProfileManager,
        ISpNodeService        nodeService) :
      base(logger, pubsub) {
      fMetaProfileManager = metaProfileManager;
      fNodeService        = nodeService;
      _SubscribeEvents();
    }

    #region ISiteManager Members

    public IXViewData QuerySiteViewData() {
      var packet = fSite.CreateViewData();
      return packet.ViewData;
    }

    public IXViewData QueryNodeViewData(IXId xid) {
      var node = fSite.FindByHeadId(xid);
      return node == null ? null : node.CreateViewData().ViewData;
    }

    public XViewDataPacket QueryContainerViewData(IXId xid) {
      var node = fSite.FindByHeadId(xid);
      return node == null ? null : node.CreateViewData();
    }

    public IXId QueryListId(IXIdPath xIdPath) {
      xIdPath.Reset();
      var node = fSite.FindByIdPath(xIdPath);
      // Null both when no node matches and when the node has no ancestor of this type.
      return node == null ? null : node.FindAncestorIdByNodeType(cListNodeType);
    }

    public VersionData QueryVersionData(IEnumerable<IXIdPath> xIdPaths) {
      // An array is reused as it is; any other sequence is copied once so it can be counted and
      // read.
      var idPathArray        = xIdPaths is IXIdPath[] ? (IXIdPath[])xIdPaths : xIdPaths.ToArray();
      // Only the first path is looked up, and First throws on an empty sequence, so at least one
      // path is required.
      var idPath             = idPathArray.First();
      idPath.Reset();
      var node               = fSite.FindByIdPath(idPath);
      var metaProfile        = _FindMetaProfile(node);
      var versionMode        = metaProfile == null ? VersionMode.Last : metaProfile.VersionMode;
      // Version info is queried only for a single path; with three paths it is null, and the mode
      // still comes from the profile or defaults to Last.
      var versionInfo        = idPathArray.Count() == 1 ? fNodeService.QueryVersion(node) : null;
      return new VersionData(versionMode, versionInfo);
    }

    public IXNode FindNodeByHeadId(IXId xid) {
      return fSite.FindByHeadId(xid);
    }

    public IEnumerable<IXNode> FindNodesByHeadId(IEnumerable<IXId> xIds) {
      return xIds
        .Select(xid => fSite.FindByHeadId(xid))
        .Where(node => node != null)
        .ToArray();
    }

    public IXNode FindNodeByIdPath(IXIdPath xIdPath) {
      xIdPath.Reset();
      return fSite.FindByIdPath(xIdPath);
    }

    public IEnumerable<IXNode> FindNodesByIdPath(IEnumerable<IXIdPath> xIdPaths) {
      return xIdPaths
        .Select(FindNodeByIdPath)
        .Where(node => node != null)
        .ToArray();
    }

    /// <summary>
    /// Clears the children of the first node matching each path but keeps the node. Unmatched paths
    /// are skipped, and a repeated path adds the same node to the result twice.
    /// </summary>
    public IEnumerable<IXNode> ResetContainersByPath(IEnumerable<String> paths) {
      var affectedNodes = new List<IXNode>();

      foreach (var aPath in paths) {
        var node = fSite.FindBy(n => n.MatchByPath(aPath));
        if (node != null) {
          node.RemoveChildren();
          affectedNodes.Add(node);
        }
      }

      return affectedNodes;
    }

    #endregion

    private void _OnSiteFetched(SiteFetchedEvent evt) {
      fSite        = evt.RootWeb;
      // The updater is built on the fetched tree, so a new one is made for each site.
      fNodeUpdater = new Util.Core.XNodeUpdater(fSite, _PubSub);
    }

    private void _OnNodeActionExecuted(NodeActionExecutedEvent evt) {
      _UpdateNodesWithActionResponse(evt.Response);
    }

    private void _OnResourceActionExecuted(ResourceActionExecutedEvent evt) {
      _UpdateNodesWithActionResponse(evt.Response);
    }

    private void _OnLogoutRequested(LogoutRequestedEvent evt) {
      _Reset();
    }

    private void _SubscribeEvents() {
      _PubSub.Subscribe<SiteFetchedEvent>(_OnSiteFetched);
      _PubSub.Subscribe<NodeActionExecutedEvent>(_OnNodeActionExecuted);
      _PubSub.Subscribe<ResourceActionExecutedEvent>(_OnResourceActionExecuted);
      _PubSub.Subscribe<LogoutRequestedEvent>(_OnLogoutRequested);
    }

    private IMetaProfile _FindMetaProfile(IXNode node) {
      if (node == null)
        return null;
      var listId = node.FindAncestorIdByNodeType(cListNodeType);
      return listId == null ? null : fMetaProfileManager.SelectProfile(listId);
    }

    /// <summary>
    /// Node action responses are applied only when the updater accepts them; resource action
    /// responses below are always applied.
    /// </summary>
    private void _UpdateNodesWithActionResponse(IExecuteNodeActionResponse response) {
      if (fNodeUpdater.ShouldUpdateNodesWithActionResponse(response))
        fNodeUpdater.UpdateNodesWithActionResponse(response);
    }

    private void _UpdateNodesWithActionResponse(IExecuteResourceActionResponse response) {
      fNodeUpdater.UpdateNodesWithActionResponse(response);
    }

    private void _Reset() {
      // _ResetSite copes with a missing site. The cast that follows needs the manager to implement
      // IResetable, otherwise it throws InvalidCastException.
      _ResetSite();
      ((IResetable)fMetaProfileManager).Reset();
    }

    private void _ResetSite() {
      if (fSite == null)
        return;

      fSite.RemoveChildren();
      fSite = null;
    }
  }
}
