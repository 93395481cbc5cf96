/*
 * A search result node that takes its host id and plan match from its id when that id is an
 * ISearchResultId, and loads its list items on refresh. Refresh either queries through the nearest
 * ancestor search-node service or builds a skipped response locally. Both paths end in one handler
 * that merges nodes on success and publishes ListItemsQueriedEvent in every case.
 */
using System; 
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.ViewData;
using DalveRo.SP.Domain.Message;
using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.Library.Work;
using DalveRo.Library.X;

namespace DalveRo.SP.Domain.Search.Result.Core {
  internal sealed class SearchResultNode : XContainer, ISearchResultNode {
    public SearchResultNode(IXId xid, IXData data) :
      base(xid, data) {
    }

    #region ISearchInfoHost Members

    public SearchResultHostId HostId {
      get {
        var resultId = Id as ISearchResultId;
        return resultId == null ? SearchResultHostId.None : resultId.HostId;
      }
    }

    public Boolean MatchByPlanId(string planId) {
      var resultId = Id as ISearchResultId;
      return (resultId != null) && resultId.MatchByPlanId(planId);
    }

    /// <summary>
    /// Unlike HostId, this casts directly, so a node whose id is not an ISearchResultId throws
    /// here. The children are dropped after the id changes, which leaves none, so the next refresh
    /// fetches again.
    /// </summary>
    public ISearchResultId UpdateWithPlanInfo(String planName) {
      var newResultId = ((ISearchResultId)Id).Copy(planName);
      Update(new SearchResultNode(newResultId, XData.Dummy));
      RemoveChildren();
      return newResultId;
    }

    #endregion

    #region XContainer Members

    public override void Refresh(IXNodeActionPackage package) {
      if (_ShouldFetch(package.TaskSeverity))
        _Fetch(package);
      else
        _SkipFetch(package);
    }

    #endregion

    public override IXViewData CreateViewDataForSelf() {
      return new SearchResultNodeViewData(Id, HostId);
    }

    /// <summary>
    /// Safe with children loaded skips; Safe with no children fetches; any other severity always
    /// fetches.
    /// </summary>
    private Boolean _ShouldFetch(TaskSeverity severity) {
      return (severity != TaskSeverity.Safe) || !_HasChildren;
    }

    private void _HandleQueryListItemsResponse(IQueryListItemsResponse response) {
      if (response.ActionResult == ActionResult.Success)
        Update(this, response.Nodes);

      _EventService.RaiseEvent(new ListItemsQueriedEvent(response, CreateIdPath()));
    }

    private void _SkipFetch(IXNodeActionPackage package) {
      var request  = (IQueryListItemsRequest)package;
      // Agitated is not Success, so the handler leaves the children alone but still publishes the
      // event, carrying the request's display fields.
      var response = new QueryListItemsSkippedResponse { ActionResult = ActionResult.Agitated, DisplayFields = request.DisplayFields };
      _HandleQueryListItemsResponse(response);
    }

    private void _Fetch(IXNodeActionPackage package) {
      var request = (IQueryListItemsRequest)package;
      _SearchNodeService.QueryListItems(request, _HandleQueryListItemsResponse);
    }

    private IEventService _EventService {
      get { return _FindSelfOrAncestorByType<IEventService>(); }
    }

    private ISearchNodeService _SearchNodeService {
      get { return _FindSelfOrAncestorByType<ISearchNodeService>(); }
    }
  }
}
