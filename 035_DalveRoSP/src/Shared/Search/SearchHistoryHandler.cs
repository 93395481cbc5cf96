/*
 * Keeps the children of the search history container in step with search-related events.
 * SearchHistoryHandler subscribes to nine event types in its constructor and forwards each one to
 * a SearchHistoryHandlerImpl, which does the work on the history node. Results are looked up by id
 * through the history node's FindChild and are handled only when they are containers. Selecting
 * and expanding a result, and refreshing after a search, happen only for requests that the host
 * service recognizes as its own. SyncSearchResults lets a caller drop removed results and refresh
 * others in one pass.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Shared.Search
{
    internal sealed class SearchHistoryHandler
    {
        private readonly SearchHistoryHandlerImpl fImpl;

        public SearchHistoryHandler(IPubSub pubsub, IXContainerViewModel searchHistoryNode, 
            ISearchHistoryHostService hostService)
        {
            // The impl is created before any subscription, so a handler never runs while fImpl is
            // unset.
            fImpl = new SearchHistoryHandlerImpl(pubsub, searchHistoryNode, hostService);
            _SubscribeEvents(pubsub);
        }

        public void SyncSearchResults(IEnumerable<IXId> removedResultIds, 
            IEnumerable<Tuple<IXId, IXNodeViewModel>> updateInfo)
        {
            fImpl.SyncSearchResults(removedResultIds, updateInfo);
        }

        #region Subscribed BO Service <--Event handling methods

        private void _OnExecuteSearchRequested(ExecuteSearchRequestedEvent evt)
        {
            fImpl.ExecuteSearch(evt);
        }

        private void _OnSearchResultNodeCreated(SearchResultNodeCreatedEvent evt)
        {
            fImpl.CreateSearchResult(evt.Id, evt.Source);
        }

        private void _OnSearchResultNodeReplaced(SearchResultNodeReplacedEvent evt)
        {
            fImpl.ReplaceSearchResult(evt.Id, evt.RemovedIds, evt.Source);
        }

        private void _OnSearchResultNodeRequested(SearchResultNodeRequestedEvent evt)
        {
            fImpl.LoadSearchResult(evt.Id, evt.Source);
        }

        private void _OnListItemsQueried(ListItemsQueriedEvent evt)
        {
            // The anchor of the queried parent path is used as the result id, and
            // UpdateSearchResult drops responses whose parent is not found in the history.
            fImpl.UpdateSearchResult(evt.ParentIdPath.AnchorId, evt.Response);
        }

        private void _OnSearchResultUnloaded(SearchResultUnloadedEvent evt)
        {
            fImpl.UnloadSearchResult(evt.Id);
        }

        private void _OnAllSearchResultsUnloaded(AllSearchResultsUnloadedEvent evt)
        {
            fImpl.UnloadAllSearchResults();
        }

        private void _OnSearchResultRemoved(SearchResultRemovedEvent evt)
        {
            fImpl.RemoveSearchResult(evt.Id);
        }

        private void _OnAllSearchResultsRemoved(AllSearchResultsRemovedEvent evt)
        {
            fImpl.RemoveAllSearchResults();
        }

        #endregion

        private void _SubscribeEvents(IPubSub pubsub)
        {
            pubsub.Subscribe<ExecuteSearchRequestedEvent>(_OnExecuteSearchRequested);
            pubsub.Subscribe<SearchResultNodeCreatedEvent>(_OnSearchResultNodeCreated);
            pubsub.Subscribe<SearchResultNodeReplacedEvent>(_OnSearchResultNodeReplaced);
            pubsub.Subscribe<SearchResultNodeRequestedEvent>(_OnSearchResultNodeRequested);

            pubsub.Subscribe<ListItemsQueriedEvent>(_OnListItemsQueried);

            pubsub.Subscribe<SearchResultUnloadedEvent>(_OnSearchResultUnloaded);
            pubsub.Subscribe<AllSearchResultsUnloadedEvent>(_OnAllSearchResultsUnloaded);

            pubsub.Subscribe<SearchResultRemovedEvent>(_OnSearchResultRemoved);
            pubsub.Subscribe<AllSearchResultsRemovedEvent>(_OnAllSearchResultsRemoved);
        }
    }

    internal sealed class SearchHistoryHandlerImpl
    {
        private readonly IPublisher fPublisher;
        private readonly IXContainerViewModel fSearchHistoryNode;
        private readonly ISearchHistoryHostService fHostService;

        public SearchHistoryHandlerImpl(IPublisher publisher, IXContainerViewModel searchHistoryNode,
            ISearchHistoryHostService hostService)
        {
            fPublisher = publisher;
            fSearchHistoryNode = searchHistoryNode;
            fHostService = hostService;
        }

        /// <summary>
        /// Both checks must pass: the event must come from the host, and the host must report that
        /// it searched the selected container. Only then is the selected result refreshed.
        /// </summary>
        public void ExecuteSearch(ExecuteSearchRequestedEvent evt)
        {
            if (!fHostService.IsRequestFromHost(evt.Source))
                return;
            // This action maybe triggered by other nodes(Startup -> SearchResult)
            if (fHostService.SearchSelectedContainer(evt))
                _RefreshSelectedSearchResult();
        }

        public void CreateSearchResult(IXId xid, object source)
        {
            // If the update info carries a null view model, nothing is added and the expand and
            // select step does nothing either, because its cast fails. UpdateDisplay still runs in
            // that case.
            var info = fHostService.LoadService.CreateNodeViewModelUpdateInfo(xid);
            var resultNode = info.ViewModel;
            _AddSearchResult(resultNode);
            _ExpandAndSelectSearchResult(resultNode, source);
            fSearchHistoryNode.UpdateDisplay();
        }

        public void ReplaceSearchResult(IXId xid, IEnumerable<IXId> removedIds, object source)
        {
            // Old results are removed first and the new one is created afterwards; ids not found
            // in the history are skipped.
            removedIds.ForEach(RemoveSearchResult);
            CreateSearchResult(xid, source);
        }

        public void LoadSearchResult(IXId xid, object source)
        {
            // A missing id gives null, which _ExpandAndSelectSearchResult ignores.
            var resultNode = _FindSearchResultById(xid);
            _ExpandAndSelectSearchResult(resultNode, source);
        }

        public void UpdateSearchResult(IXId xid, IQueryListItemsResponse response)
        {
            var resultNode = _FindSearchResultById(xid);
            if (resultNode == null) 
                return;
            // The result is expanded after the update, whatever ActionResult the response carries.
            _UpdateSearchResultViewModel(response, resultNode);
            resultNode.IsExpanded = true;
        }

        public void UnloadSearchResult(IXId xid)
        {
            var node = _FindSearchResultById(xid);
            if (node != null)
                node.Unload();
        }

        public void UnloadAllSearchResults()
        {
            // Unload-all acts on the children, while remove-all below unloads the history node
            // itself rather than removing each child.
            fSearchHistoryNode.UnloadChildren();
        }

        public void RemoveSearchResult(IXId xid)
        {
            var node = _FindSearchResultById(xid);
            if (node != null)
                fHostService.RemoveViewModel(node);
        }

        public void RemoveAllSearchResults()
        {
            fSearchHistoryNode.Unload();
        }

        public void SyncSearchResults(IEnumerable<IXId> removedResultIds, 
            IEnumerable<Tuple<IXId, IXNodeViewModel>> updateInfo)
        {
            // Remove the removed node first and then do the update, in case some results were saved with same name
            fSearchHistoryNode.RemoveChildren(removedResultIds);
            // Each id that resolves to a container child is passed its paired view model through
            // UpdateSelfAndUnload; missing ids and children that are not containers are skipped.
            foreach (var tuple in updateInfo)
            {
                var node = fSearchHistoryNode.FindChild(tuple.Item1) as IXContainerViewModel;
                if (node != null)
                    node.UpdateSelfAndUnload(tuple.Item2);
            }
        }

        private IXContainerViewModel _FindSearchResultById(IXId xid)
        {
            return fSearchHistoryNode.FindChild(xid) as IXContainerViewModel;
        }

        private void _AddSearchResult(IXNodeViewModel searchResult)
        {
            if (searchResult == null)
                return;
            // The history node is expanded after the insert, so the new entry can be seen.
            fSearchHistoryNode.AddChildInOrder(searchResult);
            fSearchHistoryNode.IsExpanded = true;
        }

        private void _ExpandAndSelectSearchResult(IXNodeViewModel resultNode, object source)
        {
            // Events from other sources still update the tree, but they do not change expansion or
            // selection.
            if (!fHostService.IsRequestFromHost(source))
                return;
            var result = resultNode as IXContainerViewModel;
            if (result == null)
                return;
            result.IsExpanded = true;
            // The bring-into-view request is published between expanding the result and selecting
            // it.
            fPublisher.Publish(new SelectionBringIntoViewRequestedEvent { Node = result });
            result.IsSelected = true;
        }

        private void _UpdateSearchResultViewModel(IQueryListItemsResponse response, IXContainerViewModel resultNode)
        {
            // The view model is rebuilt on success, or on failure only when the result has no
            // children yet. A failed query on a result showing five children keeps them, while a
            // failure on an empty result rebuilds it. Any other ActionResult leaves the view model
            // unchanged.
            if (response.ActionResult == ActionResult.Success ||
                (response.ActionResult == ActionResult.Failed && !resultNode.HasChildren))
            {
                XNodeViewModelPacket info = fHostService.LoadService.CreateSearchResultViewModelUpdateInfo(resultNode.Id);
                resultNode.Update(info);
            }
            // Only a selected result announces the update, passing along the response's display
            // fields.
            if (resultNode.IsSelected)
                fPublisher.Publish(new SearchResultUpdatedEvent(resultNode, response.DisplayFields));
        }

        private void _RefreshSelectedSearchResult()
        {
            // Nothing happens when no container is selected; otherwise action 13 is run on the
            // selected one.
            var resultNode = fSearchHistoryNode.FindSelectedContainer();
            if (resultNode != null)
                resultNode.DoAction(13);
        }
    }
}
