/*
 * Keeps one search-history root node whose children are search result nodes, one per search result
 * id, and keeps it in step with search plans and with events on the pub/sub bus. The constructor
 * resolves that root from the Unity container under a localized id, wraps it in an XNodeUpdater
 * and subscribes to five events, so the manager reacts from the moment it is built. A plan
 * execution request either re-requests an existing result node, adds a new one, or replaces one by
 * host id, and raises an event in each case. Plan updates remove or update result nodes and
 * publish a sync request. Logout clears the children and lets Initialize seed the history again.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Practices.Unity;

using DalveRo.Library;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Packet;
using DalveRo.Library.Profile;
using DalveRo.Library.X;

using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;

using DalveRo.SP.Domain.Event;
using DalveRo.SP.Domain.Search.Result;
using DalveRo.SP.Domain.Search.Result.Core;
using DalveRo.SP.Domain.Util;
using DalveRo.SP.Domain.Util.Core;

namespace DalveRo.SP.Domain.Search.Core
{
    internal sealed class SearchHistoryManager : DomainManagerBase, ISearchHistoryManager
    {
        public SearchHistoryManager(IXLogger logger, IPubSub pubsub, IL10NService l10NService, ISearchPlanManager planManager, IUnityContainer container)
            : base(logger, pubsub)
        {
            fPlanManager = planManager;
            // The history node's id is built from the localized SEARCH_HISTORY text and passed by
            // the parameter name "xid", so the constructor of the type registered for
            // ISearchHistoryNode must have a parameter with that exact name.
            fSearchHistoryNode = container.Resolve<ISearchHistoryNode>(new ResolverOverride[]
            {
                new ParameterOverrides
                {
                    { "xid", new XId(l10NService[NlsKey.SEARCH_HISTORY]) }
                }
            });
            // Action responses are applied with the history node as root, so only nodes below it
            // are searched and updated.
            fNodeUpdater = new XNodeUpdater(fSearchHistoryNode, _PubSub);

            // Subscription comes after every field is assigned, so no handler can run against an
            // unset plan manager, history node or updater.
            _SubscribeEvents();
        }

        #region ISearchHistoryManager Members
        /// <summary>
        /// Seeds the history with placeholder result nodes carrying XData.Dummy, at most once until
        /// a logout reset. A null list leaves the manager uninitialized, so a later call can still
        /// seed it.
        /// </summary>
        public void Initialize(IEnumerable<ISearchResultId> resultIds)
        {
            if ((fInitialized == false) && (resultIds != null))
            {
                fSearchHistoryNode.Initialize(resultIds.Select(id => new SearchResultNode(id, XData.Dummy)));
                fInitialized = true;
            }
        }

        public XViewDataPacket QuerySearchNodeViewData()
        {
            return fSearchHistoryNode.CreateViewData();
        }

        /// <summary>
        /// Both this and QuerySearchResultViewData return null when no child of the history node
        /// has the given id as key.
        /// </summary>
        public IXViewData QueryResultNodeViewData(IXId xid)
        {
            var resultNode = _FindSearchResultNode(xid);
            return resultNode is null ? null : resultNode.CreateViewDataForSelf();
        }

        public XViewDataPacket QuerySearchResultViewData(IXId xid)
        {
            var resultNode = _FindSearchResultNode(xid);
            return resultNode is null ? null : resultNode.CreateViewData();
        }

        /// <summary>
        /// Every id is cast to ISearchResultId, so an element that does not implement it throws
        /// InvalidCastException when the result is enumerated. Ids whose plan the plan manager no
        /// longer contains are dropped, and the filtering is deferred until enumeration.
        /// </summary>
        public IEnumerable<ISearchResultId> QuerySearchResultIdsToSave(IEnumerable<IXId> xIds)
        {
            return xIds.Cast<ISearchResultId>().Where(id => fPlanManager.Contains(id.PlanId));
        }

        /// <summary>
        /// Short-circuits: if the plan manager cannot initialize the request for the result's plan,
        /// nothing is refreshed and false is returned. Otherwise it returns true only when a result
        /// node keyed by request.Id exists.
        /// </summary>
        public bool RefreshSearchResult(ISearchResultId resultId, IQueryListItemsRequest request)
        {
            return (_InitializeRequest(resultId, request) && _RefreshSearchResult(request));
        }

        /// <summary>
        /// Keeps the result node in the history but drops its loaded children; an unknown id is
        /// ignored.
        /// </summary>
        public void UnloadSearchResult(ISearchResultId resultId)
        {
            var node = fSearchHistoryNode.FindChildNodeByKey(resultId);
            if (node != null)
            {
                node.RemoveChildren();
            }
        }

        /// <summary>
        /// Removes the whole result node, whereas UnloadSearchResult only empties it.
        /// </summary>
        public void DeleteSearchResult(ISearchResultId resultId)
        {
            var node = fSearchHistoryNode.FindChildNodeByKey(resultId);
            fSearchHistoryNode.RemoveChild(node);
        }

        /// <summary>
        /// Empties each result node while leaving the result nodes themselves in place.
        /// </summary>
        public void UnloadAllSearchResults()
        {
            fSearchHistoryNode.ForEachChild(c =>
            {
                c.RemoveChildren();
            });
        }

        public void DeleteAllSearchResults()
        {
            fSearchHistoryNode.RemoveChildren();
        }

        public IEnumerable<IFieldInfo> QueryDisplayFields(ISearchResultId resultId)
        {
            return fPlanManager.QueryDisplayFields(resultId.PlanId);
        }

        /// <summary>
        /// The path is reset before each walk from the history node; FindNodesByIdPath calls this
        /// once per path.
        /// </summary>
        public IXNode FindNodeByIdPath(IXIdPath xIdPath)
        {
            xIdPath.Reset();
            return fSearchHistoryNode.FindByIdPath(xIdPath);
        }

        public IEnumerable<IXNode> FindNodesByIdPath(IEnumerable<IXIdPath> xIdPaths)
        {
            // Paths that resolve to nothing are dropped, so the array can be shorter than the
            // input.
            return xIdPaths.Select(FindNodeByIdPath).Where(node => node != null).ToArray();
        }
        #endregion

        #region
        /// <summary>
        /// Nodes for removed plans are removed, and nodes for updated plans are updated with each
        /// plan id paired with its current plan name. Both affected collections then go out in a
        /// single sync request.
        /// </summary>
        private void _OnSearchPlanUpdated(SearchPlanUpdatedEvent evt)
        {
            var removedColl = fSearchHistoryNode.Remove(evt.RemovedCollection);
            var updatedColl = fSearchHistoryNode.Update(evt.UpdatedCollection
                .Select(planId => new KeyValue(planId, fPlanManager.FindPlanName(planId))));

            _PubSub.Publish(new SearchResultSyncRequestedEvent(removedColl, updatedColl));
        }

        private void _OnExecuteSearchPlanRequested(ExecuteSearchPlanRequestedEvent evt)
        {
            _ExecuteSearchPlan(evt.ListId, evt.Id, evt.PlanId, evt.HostId, evt.Source);
        }

        private void _OnNodeActionExecuted(NodeActionExecutedEvent evt)
        {
            _UpdateNodesWithActionResponse(evt.Response);
        }

        private void _OnResourceActionExecuted(ResourceActionExecutedEvent evt)
        {
            _UpdateNodesWithActionResponse(evt.Response);
        }

        private void _OnLogoutRequested(LogoutRequestedEvent evt)
        {
            _Reset();
        }

        private void _SubscribeEvents()
        {
            _PubSub.Subscribe<SearchPlanUpdatedEvent>(_OnSearchPlanUpdated);
            _PubSub.Subscribe<ExecuteSearchPlanRequestedEvent>(_OnExecuteSearchPlanRequested);
            _PubSub.Subscribe<NodeActionExecutedEvent>(_OnNodeActionExecuted);
            _PubSub.Subscribe<ResourceActionExecutedEvent>(_OnResourceActionExecuted);
            _PubSub.Subscribe<LogoutRequestedEvent>(_OnLogoutRequested);
        }

        /// <summary>
        /// Does nothing when the plan is not valid for the folder path. The result id combines list
        /// path, folder path, plan id, plan name and host id. With the DEFAULT host, running the
        /// same plan twice on the same folder finds the existing node the second time and raises
        /// SearchResultNodeRequestedEvent instead of adding a node. Any other host id replaces the
        /// node held under that host.
        /// </summary>
        private void _ExecuteSearchPlan(IXId listId, IXId folderId, string planId, SearchResultHostId hostId, object source)
        {
            if (!fPlanManager.IsPlanValid(planId, folderId.Path))
            {
                return;
            }

            var planName = fPlanManager.FindPlanName(planId);
            var resultId = SearchResultId.Create(listId.Path, folderId.Path, planId, planName, hostId);

            if (hostId == SearchResultHostId.DEFAULT)
            {
                if (_RequestSearchResultNode(resultId, source) == false)
                {
                    _CreateSearchResultNode(resultId, source);
                }
            }
            else
            {
                _ReplaceSearchResultNodeByHostId(resultId, source);
            }
        }

        /// <summary>
        /// Raises the event only when the node exists and returns whether it did, so the caller can
        /// fall back to creating the node.
        /// </summary>
        private bool _RequestSearchResultNode(IXId xid, object source)
        {
            var searchResultNode = _FindSearchResultNode(xid);
            if (searchResultNode != null)
            {
                _RaiseEvent(new SearchResultNodeRequestedEvent(xid, source));
            }
            return searchResultNode != null;
        }

        private void _CreateSearchResultNode(IXId xid, object source)
        {
            var searchResultNode = new SearchResultNode(xid, XData.Dummy);
            fSearchHistoryNode.AddChildren(new SearchResultNode[] {searchResultNode});
            _RaiseEvent(new SearchResultNodeCreatedEvent(xid, source));
        }

        /// <summary>
        /// The nodes displaced by the replacement travel in the event along with the new id and the
        /// source.
        /// </summary>
        private void _ReplaceSearchResultNodeByHostId(IXId xid, object source)
        {
            var searchResultNode = new SearchResultNode(xid, XData.Dummy);
            var removedColl = fSearchHistoryNode.ReplaceResultByHostId(searchResultNode);
            _RaiseEvent(new SearchResultNodeReplacedEvent(xid, removedColl, source));
        }

        private IXNode _FindSearchResultNode(IXId xid)
        {
            return fSearchHistoryNode.FindChildNodeByKey(xid);
        }

        private bool _InitializeRequest(ISearchResultId resultId, IQueryListItemsRequest request)
        {
            return fPlanManager.InitializeRequest(resultId.PlanId, request);
        }

        private bool _RefreshSearchResult(IQueryListItemsRequest request)
        {
            var searchResultNode = fSearchHistoryNode.FindChildNodeByKey(request.Id);
            if (searchResultNode != null)
            {
                searchResultNode.Refresh(request);
            }
            return searchResultNode != null;
        }

        /// <summary>
        /// FetchResourceId responses are not applied to the tree, whereas resource action responses
        /// below are applied unconditionally.
        /// </summary>
        private void _UpdateNodesWithActionResponse(IExecuteNodeActionResponse response)
        {
            if (fNodeUpdater.ShouldUpdateNodesWithActionResponse(response))
            {
                fNodeUpdater.UpdateNodesWithActionResponse(response);
            }
        }

        private void _UpdateNodesWithActionResponse(IExecuteResourceActionResponse response)
        {
            fNodeUpdater.UpdateNodesWithActionResponse(response);
        }

        /// <summary>
        /// Clears all result nodes and the flag, so a later Initialize call seeds the history
        /// again.
        /// </summary>
        private void _Reset()
        {
            fSearchHistoryNode.RemoveChildren();
            fInitialized = false;
        }
        #endregion

        #region Fields
        private readonly ISearchPlanManager fPlanManager;
        private readonly ISearchHistoryNode fSearchHistoryNode;
        private readonly IXNodeUpdater fNodeUpdater;
        /// <summary>
        /// Set once Initialize has seeded nodes; cleared on logout.
        /// </summary>
        private bool fInitialized;
        #endregion
    }
}
