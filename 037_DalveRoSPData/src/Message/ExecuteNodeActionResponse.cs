/*
 * Gathers the per-node results of one executed node action and turns them into an update result,
 * error information and published events. The constructor copies the request's ids, action key,
 * parent path, destination and source, then hands four notifier functions to _AddNotifier. Callers
 * feed results in through AddNodeResult, and the synchronized collection lets several threads add
 * at once. UpdateResult, ErrorInfo and the Provide methods are all recomputed from the accumulated
 * results on each call. TreatAs swaps ActionKey until disposed, which changes how the creation
 * check and the notifiers classify the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ObjectBuilder2;
using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Message
{
//  ----------------------------------------------------------------------------
//  ExecuteNodeActionResponse
//  ----------------------------------------------------------------------------
	internal sealed class ExecuteNodeActionResponse : ActionResponse, IExecuteNodeActionResponse
	{
		/// <summary>
		/// Request ids, compared by head id with result nodes to split them into updated and added
		/// nodes.
		/// </summary>
		private readonly List<IXId> fSourceIds;
		private readonly SynchronizedCollection<SpNodeResult> fFetchResult;

		public ExecuteNodeActionResponse(IExecuteNodeActionRequest request)
		{
			fSourceIds = new List<IXId>();
			fFetchResult = new SynchronizedCollection<SpNodeResult>();

			fSourceIds.AddRange(request.IdCollection);
			ActionKey = request.ActionKey;
			ParentIdPath = request.ParentIdPath;
			ToLocation = request.ActionInfo.ToLocation;
			Source = request.ActionInfo.Source;

			// Handed over in this order: error, properties, recycle bin, then the catch-all, which
			// always returns true.
			new Func<IPublisher, bool>[] {
										     _NotifyActionError,
										     _NotifyPropertiesActionExecuted,
										     _NotifyRecycleBinActionExecuted,
										     _NotifyOtherActionExecuted
									     }
				.ForEach(_AddNotifier);
		}

		public int ActionKey { get; private set; }

		public IXIdPath ParentIdPath { get; set; }

		/// <summary>
		/// False when no result has been added.
		/// </summary>
		public bool HasContent { get { return fFetchResult.Any(r => r.Content != null); } }

		public string ToLocation { get; private set; }

		public INodeCollectionUpdateResult UpdateResult
		{
			get
			{
				// A fresh result is built on every read, so results added later show up on the
				// next read.
				var value = new NodeCollectionUpdateResult();
				_CollectRemovedIds(value);
				_CollectUpdatedNodes(value);
				_CollectAddedNodes(value);
				return value;
			}
		}

		public object Source { get; private set; }

		public ErrorInfo ErrorInfo
		{
			get
			{
				var value = new ErrorInfo();
                // Errors are keyed by each result's Name.
                fFetchResult.Where(result => result.HasError).ForEach((result) => value.Add(result.Name, result.Exception));
                return value;
			}
		}

		public void ProvideContent(Action<SpContent> action)
		{
			fFetchResult.Where(r => r.Content != null).ForEach((r) => action(r.Content));
		}

		public void ProvideNode(Action<IXNode> action)
		{
			// Results with an error are skipped even when they carry a node.
			fFetchResult.Where(r => r.Node != null && ! r.HasError).ForEach(r => action(r.Node));
		}

		public void ProvideId(Action<IXId> action)
		{
			fFetchResult.Where(r => r.Id != null && ! r.HasError).ForEach(r => action(r.Id));
		}

		public void NotifyActionExecuted(IPublisher publisher)
		{
			_NotifyActionExecuted(publisher);
		}

		public bool MatchByLocation(IXNode node)
		{
			var spNode = node as ISpItem;
			// Nodes that are not ISpItem never match.
			return spNode != null && ToLocation == spNode.RelativeUrl;
		}

		public IDisposable TreatAs(int actionKey)
		{
			return new TreatAsContext(this, actionKey);
		}

		public void AddNodeResult(SpNodeResult result)
		{
			fFetchResult.Add(result);
		}

		/// <summary>
		/// Only the first failing result's exception is returned, and null entries are skipped.
		/// </summary>
		public override Exception Exception { get { return fFetchResult.Where(r => r != null && r.HasError).Select(r => r.Exception).FirstOrDefault(); } }

		/// <summary>
		/// A key counts as creation if either the library or the SP key set says so.
		/// </summary>
		private bool _IsCreationAction { get { return Library.Model.ActionKey.IsCreationAction(ActionKey) || SpActionKey.IsCreationAction(ActionKey); } }
		/// <summary>
		/// The first node among the results, and only for creation actions, otherwise null.
		/// </summary>
		private IXNode _AddedNode { get { return _IsCreationAction ? fFetchResult.Where(r => r.Node != null).Select(r => r.Node).FirstOrDefault() : null; } }

//. NotifyActionExecuted

		private bool _NotifyActionError(IPublisher publisher)
		{
			if (HasError) {
				publisher.Publish(new CommandFailedEvent(ErrorInfo));
				return true;
			}
			return false;
		}

		private bool _NotifyPropertiesActionExecuted(IPublisher publisher)
		{
			switch (ActionKey) {
			case 1042:
			case 1043:
				// Assumes at least one result was added, since First throws on an empty
				// collection, and only the first result's list id and field values are published.
				var spNode = fFetchResult.First();
				publisher.Publish(new NodePropertiesFetchedEvent(spNode.ListId, spNode.FieldValues));
				return true;
			default:
				return false;
			}
		}

		private bool _NotifyRecycleBinActionExecuted(IPublisher publisher)
		{
			switch (ActionKey) {
			case 1100:
			case 1101:
			case 1102:
				// Recycle bin keys publish nothing here but still report the case as handled.
				return true;
			default:
				return false;
			}
		}

		private bool _NotifyOtherActionExecuted(IPublisher publisher)
		{
			var addedNode = _AddedNode;
			// Assumes any added node is an ISpItem, and the URL is empty when there is none.
			var addedNodeUrl = _AddedNode == null ? string.Empty : ((ISpItem)_AddedNode).RelativeUrl;
			publisher.Publish(new CommandCompletedEvent(ActionKey) { NewNode = addedNode, NewNodeUrl = addedNodeUrl });
			return true;
		}

//. update result

		private void _CollectRemovedIds(NodeCollectionUpdateResult result)
		{
			result.RemovedCollection = fFetchResult.Select(_QueryRemovedId).Where(xid => xid != null).ToArray();
		}

		private static IXId _QueryRemovedId(SpNodeResult result)
		{
			if (result != null) {
				// Follows the RelatedResult chain; for example, a result that was not removed but
				// whose related result was removed with an id yields that related id.
				return result.Removed && result.Id != null ? result.Id : _QueryRemovedId(result.RelatedResult);
			}
			return null;
		}

		private void _CollectUpdatedNodes(NodeCollectionUpdateResult result)
		{
			// For creation actions every node counts as updated; otherwise only nodes whose head
			// id matches a source id do.
			result.UpdatedCollection = fFetchResult.Where(r => r.Node != null)
				.Where(r => _IsCreationAction || fSourceIds.Any(r.MatchByHeadId))
				.Select(r => r.Node).ToArray();
		}

		private void _CollectAddedNodes(NodeCollectionUpdateResult result)
		{
			if (_IsCreationAction) {
				_CollectAddedNodesForCreationAction(result);
			} else {
				_CollectAddedNodesForAction(result);
			}
		}

		private void _CollectAddedNodesForCreationAction(NodeCollectionUpdateResult result)
		{
			result.AddedCollection = fFetchResult.Where(r => r.Node != null)
				.Select(r => r.Node).ToArray();
		}

		private void _CollectAddedNodesForAction(NodeCollectionUpdateResult result)
		{
			// For non-creation actions this is the complement of the updated set, so each node
			// lands in exactly one of the two.
			result.AddedCollection = fFetchResult.Where(r => r.Node != null)
				.Where(r => ! fSourceIds.Any(r.MatchByHeadId))
				.Select(r => r.Node).ToArray();
		}

		/// <summary>
		/// Saves the current ActionKey, replaces it, and restores it on Dispose; nested uses
		/// restore correctly only when disposed in reverse order.
		/// </summary>
		private class TreatAsContext : IDisposable
		{
			private readonly ExecuteNodeActionResponse fResponse;
			private readonly int fActionKey;

			public TreatAsContext(ExecuteNodeActionResponse response, int treatAsActionKey)
			{
				fResponse = response;
				fActionKey = response.ActionKey;
				fResponse.ActionKey = treatAsActionKey;
			}

			public void Dispose()
			{
				fResponse.ActionKey = fActionKey;
			}
		}
	}
}
