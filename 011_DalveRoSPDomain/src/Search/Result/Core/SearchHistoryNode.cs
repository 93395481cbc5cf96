/*
 * Roots a tree of search result nodes and acts as their event, search-node and image-key service,
 * passing those calls on to injected objects. Children are loaded once, sorted by host id. After
 * that they are replaced by host id, or removed and renamed by plan id. Each change returns the
 * anchor ids of the children it touched, and renames also return fresh view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Common.ViewData;
using DalveRo.SP.Data;
using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.Library.Model;
using DalveRo.Library.X;

namespace DalveRo.SP.Domain.Search.Result.Core {
  internal sealed class SearchHistoryNode : XContainer, ISearchHistoryNode, ISearchNodeService, IEventService, IImageKeyService {
    private readonly IL10NService        fL10NService;
    private readonly IPubSub             fPubSub;
    private readonly IImageKeyService    fImageKeyService;
    private readonly ISpDataProvider     fSpDataProvider;
    private          Boolean             fInitialized;

    public SearchHistoryNode(
        IL10NService     l10NService,
        IPubSub          pubSub,
        IImageKeyService imageKeyService,
        ISpDataProvider  spDataProvider,
        IXId             xid) :
      base(xid, XData.Dummy) {
      fL10NService     = l10NService;
      fPubSub          = pubSub;
      fImageKeyService = imageKeyService;
      fSpDataProvider  = spDataProvider;
    }

    #region ISearchHistoryNode Members

    /// <summary>
    /// Only the first call has any effect, because fInitialized is set after the children load;
    /// later calls are ignored even when they pass different nodes.
    /// </summary>
    public void Initialize(IEnumerable<ISearchResultNode> resultNodes) {
      if (fInitialized == false) {
        Update(this, resultNodes.OrderBy(r => r.HostId));
        fInitialized = true;
      }
    }

    /// <summary>
    /// Removes every child whose HostId equals the new node's, then adds the new node. Returns the
    /// removed anchor ids, which is empty when no child matched.
    /// </summary>
    public IEnumerable<IXId> ReplaceResultByHostId(ISearchResultNode resultNode) {
      var removed = _Remove(resultNode.HostId);
      AddChildren(new[] { resultNode });
      return removed;
    }

    #endregion

    #region ISearchNodeService Members

    public IEnumerable<IXId> Remove(IEnumerable<String> planIds) {
      // ToArray makes the lazy SelectMany run now, so children are removed during this call rather
      // than whenever the caller enumerates the result.
      return planIds.SelectMany(_Remove).ToArray();
    }

    /// <summary>
    /// Same eager evaluation as Remove. Each key is a plan id, and each value is the plan name
    /// given to UpdateWithPlanInfo.
    /// </summary>
    public IEnumerable<Tuple<IXId, IXViewData>> Update(IEnumerable<KeyValue> updateInfo) {
      return updateInfo.SelectMany(_Update).ToArray();
    }

    public void QueryListItems(IQueryListItemsRequest request, Action<IQueryListItemsResponse> callback) {
      fSpDataProvider.QueryListItems(request, callback);
    }

    #endregion

    #region IEventService Members

    public void RaiseEvent<TEvent>(TEvent evt) {
      fPubSub.Publish(evt);
    }

    #endregion

    #region IImageKeyService Members

    public ImageKey FindImageKeyByLockStatus(String lockStatusString) {
      return fImageKeyService.FindImageKeyByLockStatus(lockStatusString);
    }

    public ImageKey FindImageKeyByFormat(String format) {
      return fImageKeyService.FindImageKeyByFormat(format);
    }

    #endregion

    #region XContainer Members

    public override IXViewData CreateViewDataForSelf() {
      return new SearchHistoryNodeViewData(Id);
    }

    #endregion

    private IEnumerable<IXId> _Remove(Common.Model.SearchResultHostId hostId) {
      // The matches are copied to an array first because RemoveChild changes _Children, which the
      // lazy query would still be reading.
      var resultNodes = _FindResultNodes(hostId).ToArray();
      return _RemoveNodes(resultNodes);
    }

    private IEnumerable<IXId> _Remove(String planId) {
      var resultNodes = _FindResultNodes(planId).ToArray();
      return _RemoveNodes(resultNodes);
    }

    private IEnumerable<IXId> _RemoveNodes(IEnumerable<IXNode> resultNodes) {
      var xIds = new List<IXId>();

      foreach (var node in resultNodes) {
        xIds.Add(node.CreateIdPath().AnchorId);
        RemoveChild(node);
      }

      return xIds;
    }

    private IEnumerable<Tuple<IXId, IXViewData>> _Update(KeyValue info) {
      var tuples      = new List<Tuple<IXId, IXViewData>>();
      var resultNodes = _FindResultNodes(info.Key);

      foreach (var node in resultNodes) {
        // The anchor id is taken before UpdateWithPlanInfo gives the node a new id, so the tuple
        // pairs the old id with the new view data.
        var id = node.CreateIdPath().AnchorId;
        node.UpdateWithPlanInfo(info.Value);

        tuples.Add(new Tuple<IXId, IXViewData>(id, node.CreateViewDataForSelf()));
      }

      return tuples;
    }

    private IEnumerable<ISearchResultNode> _FindResultNodes(String planId) {
      // Cast needs every child to implement ISearchResultNode; any other child makes enumeration
      // throw InvalidCastException.
      return _Children
        .Cast<ISearchResultNode>()
        .Where(r => r.MatchByPlanId(planId));
    }

    private IEnumerable<ISearchResultNode> _FindResultNodes(Common.Model.SearchResultHostId hostId) {
      return _Children
        .Cast<ISearchResultNode>()
        .Where(r => r.HostId == hostId);
    }
  }
}
