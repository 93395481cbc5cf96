/*
 * Turns an accepted command event into a node action request and hands it to the site operator.
 * Before the request is built, action keys 1001, 1002 and 1007 publish save or discard events for
 * the resource paths of the targeted id paths. The profile name, parent path and node data are
 * derived from the first id path and from lookups that try the site manager first and the search
 * history manager second. With no id paths, the request is left empty apart from the event's
 * action key, progress monitor and action info. The profile name comes from an event it publishes
 * and then reads back.
 */
using System.Linq;
using System.Collections.Generic;
using DalveRo.Library;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Domain.Site;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Dashboard.Message;
using DalveRo.Library.Extension;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Shared.Command
{
    internal class NodeCommandDispatcher : INodeCommandDispatcher
    {
        private readonly IPublisher fPubSub;
        private readonly ISiteManager fSiteManager;
        private readonly ISiteOperator fSiteOperator;

        private readonly ISearchHistoryManager fSearchResultManager;

        public NodeCommandDispatcher(IPubSub pubSub, ISiteManager siteManager, ISiteOperator siteOperator, 
            ISearchHistoryManager searchResultManager)
        {
            fPubSub = pubSub;
            fSiteManager = siteManager;
            fSiteOperator = siteOperator;
            fSearchResultManager = searchResultManager;
        }

        /// <summary>
        /// Save or discard events are published before DispatchCommand is called.
        /// </summary>
        public void AcceptCommandRequest(CommandAcceptedEvent evt)
        {
            var commandRequest = evt.SourceEvent;

            _PrepareForCommands(commandRequest);

            var request = _CreateNodeActionRequest(commandRequest);
            fSiteOperator.DispatchCommand(request);
        }

        private void _PrepareForCommands(CommandRequestedEvent evt)
        {
            // Only the AnchorId.Path of each id path is used, and any action key other than 1001,
            // 1002 or 1007 publishes nothing.
            var resourceIds = (from p in evt.IdPaths
                               select p.AnchorId.Path).ToArray();
            switch (evt.ActionKey)
            {
                // Save document(s)
                case 1001:
                    fPubSub.Publish(new SaveDocumentsRequestedEvent { ResourceIds = resourceIds });
                    break;
                // Discard document(s)
                case 1002:
                case 1007:
                    fPubSub.Publish(new DiscardDocumentsRequestedEvent { ResourceIds = resourceIds });
                    break;
            }
        }

        private IExecuteNodeActionRequest _CreateNodeActionRequest(CommandRequestedEvent evt)
        {
            // An existing array is reused; otherwise IdPaths is copied once, so the later First()
            // calls do not enumerate a lazy sequence again.
            var xIdPaths = evt.IdPaths as IXIdPath[] ?? evt.IdPaths.ToArray();
            var xidColl = (from p in xIdPaths
                           select p.AnchorId).ToArray();
            // An empty path list takes the overload that never calls First(), which would throw on
            // an empty array.
            return xIdPaths.IsEmpty() ?
                _CreateNodeActionRequestImpl(evt) :
                _CreateNodeActionRequestImpl(evt, xIdPaths, xidColl);
        }

        /// <summary>
        /// Every collection is empty and the parent is a new XIdPath, so no lookup and no
        /// profile-name query takes place.
        /// </summary>
        private static IExecuteNodeActionRequest _CreateNodeActionRequestImpl(CommandRequestedEvent evt)
        {
            return new ExecuteNodeActionRequest
            {
                ActionKey = evt.ActionKey,
                ProfileName = string.Empty,
                IdCollection = new IXId[0],
                NodeDataCollection = new IXNodeData[0],
                ProgressMonitor = evt.ProgressMonitor,
                ParentIdPath = new XIdPath(),
                ActionInfo = evt.ActionInfo
            };
        }

        /// <summary>
        /// The request is built in two steps: the initializer sets every property except
        /// NodeDataCollection, then _CreateNodeDataCollection assigns that property on the same
        /// object.
        /// </summary>
        private IExecuteNodeActionRequest _CreateNodeActionRequestImpl(CommandRequestedEvent evt,
            IXIdPath[] xIdPaths, IEnumerable<IXId> xidColl)
        {
            var request = new ExecuteNodeActionRequest
            {
                ActionKey = evt.ActionKey,
                ProfileName = _FindProfileName(xIdPaths.First()),
                // NodeDataCollection will be setup at _CreateNodeDataCollection() method,
                IdCollection = xidColl,
                ProgressMonitor = evt.ProgressMonitor,
                ParentIdPath = _CreateParentIdPath(evt, xIdPaths),
                ActionInfo = evt.ActionInfo
            };
            _CreateNodeDataCollection(evt, xIdPaths, request);
            return request;
        }

        private void _CreateNodeDataCollection(CommandRequestedEvent evt, IXIdPath[] xIdPaths, IExecuteNodeActionRequest request)
        {
            var currentParentIdPath = _CreateCurrentParentIdPath(evt, xIdPaths);
            request.NodeDataCollection = _CreateNodeDataCollection(currentParentIdPath, xIdPaths);
        }

        /// <summary>
        /// A ParentIdPath given on the event wins. Otherwise a creation action uses the first path
        /// itself as the parent, and any other action uses that path's ParentPath. For example, a
        /// bulk move of two items from folder F with no parent given gets F, the parent of the
        /// first item.
        /// </summary>
        private static IXIdPath _CreateParentIdPath(CommandRequestedEvent evt, IEnumerable<IXIdPath> xIdPaths)
        {
            var parentIdPath = evt.ParentIdPath;

            // ParentIdPath may not be given for Command request by Drop or menu items(like: bulk move, etc.)
            if (parentIdPath == null) 
            {
                if (SpActionKey.IsCreationAction(evt.ActionKey)) // take the first id path as new parent
                    parentIdPath = xIdPaths.First();
                else
                    parentIdPath = xIdPaths.First().ParentPath;
            }
            return parentIdPath;
        }

        /// <summary>
        /// Unlike _CreateParentIdPath, this ignores evt.ParentIdPath, so the node lookup always
        /// uses a parent derived from the first id path.
        /// </summary>
        private static IXIdPath _CreateCurrentParentIdPath(CommandRequestedEvent evt, IEnumerable<IXIdPath> xIdPaths)
        {
            return SpActionKey.IsCreationAction(evt.ActionKey) ?
                 xIdPaths.First() : // For creation action, the provided idPath is the new parent one
                 xIdPaths.First().ParentPath; // For other actions, get parent path from the idPath
        }

        private IEnumerable<IXNodeData> _CreateNodeDataCollection(IXIdPath parentIdPath, IEnumerable<IXIdPath> xIdPaths)
        {
            IEnumerable<IXNode> nodeColl = new IXNode[0];
            // The parent decides the source of the nodes: the site manager if it knows the parent,
            // else the search history manager if it knows it, else an empty result. Nodes whose
            // CreateNodeData returns null are dropped.
            if (fSiteManager.FindNodeByIdPath(parentIdPath) != null)
                nodeColl = fSiteManager.FindNodesByIdPath(xIdPaths);
            else if(fSearchResultManager.FindNodeByIdPath(parentIdPath) != null) // the parent node is a search result node
                nodeColl = fSearchResultManager.FindNodesByIdPath(xIdPaths);
            return (from n in nodeColl select n.CreateNodeData()).Where(data => data != null).ToArray();
        }

        /// <summary>
        /// ProfileName is read back from the event after Publish, and a null value becomes an empty
        /// string.
        /// </summary>
        private string _FindProfileName(IXIdPath xIdPath)
        {
            var evt = new ProfileNameRequestedEvent(xIdPath);
            fPubSub.Publish(evt);
            return evt.ProfileName ?? string.Empty;
        }
    }
}
