/*
 * A file node that picks its icons from its file-type and lock-status fields. It fetches itself
 * through the data service found on itself or an ancestor, sending a FetchItemRequest built from
 * node data gathered up the ancestor chain. The reply comes back to _HandleFetchItemResponse,
 * which stamps the nearest list ancestor's id on the response. On success, _CompleteFetch removes
 * or updates the node. The handler then raises a NodeFetchedEvent.
 */
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data.Internal;
using DalveRo.SP.Data.Message;
using DalveRo.SP.Data.Visitor;

namespace DalveRo.SP.Data.Model
{
    internal sealed class SpFile : SpNode
    {
        public SpFile(IXId xid, IXData data) : base(xid, data) { }

        public override IXViewData CreateViewDataForSelf()
        {
            return new SpViewData(Id, Data)
            {
                PrimaryIconKey = _ImageKeyService.FindImageKeyByFormat(Data["File_x0020_Type"]),
                SecondaryIconKey = _ImageKeyService.FindImageKeyByLockStatus(Data["LockStatus"])
            };
        }

        protected override void _FetchCore(IXNodeActionPackage package)
        {
            var nodeData = CreateNodeData();
            var request = new FetchItemRequest(nodeData)
            {
                WorkPackage = package.WorkPackage,
                ProfileName = package.ProfileName,
                TaskKey = TaskKey.Select,
                Source = package.Source
            };
            // The callback runs whenever the data provider answers.
            _SpDataService.FetchFile(request, _HandleFetchItemResponse);
        }

        protected override void _VisitorCore(ISpNodeVisitor visitor)
        {
            visitor.Visit(this);
        }

        private IImageKeyService _ImageKeyService
        {
            get
            {
                var spSiteService = _FindSelfOrAncestorByType<ISpSiteService>();
                // A site service on the chain is preferred, and its image key service is used.
                // Failing that, any node on the chain implementing IImageKeyService is used. If
                // neither is found, the result is null.
                return spSiteService == null ? _FindSelfOrAncestorByType<IImageKeyService>() : spSiteService.ImageKeyService;
            }
        }

        private void _HandleFetchItemResponse(IFetchItemResponse response)
        {
            // Both SpList and SpLibrary answer to SpNodeType.List, so a file inside a library gets
            // the library's id here.
            response.ListId = FindAncestorIdByNodeType((int)SpNodeType.List);
            // The parent path and the event service are read before _CompleteFetch, because
            // _Remove may detach this node, after which ancestor lookups would no longer reach the
            // site.
            var path = Parent?.CreateIdPath();
            var eventService = _EventService;
            if (response.ActionResult == ActionResult.Succeeded)
            {
                _CompleteFetch(response);
            }
            // The event is raised whether or not the fetch succeeded; a node already detached has
            // no event service, so nothing is raised for it.
            eventService?.RaiseEvent(new NodeFetchedEvent(response, path));
        }

        private void _CompleteFetch(IFetchItemResponse response)
        {
            // A null Self is treated as the item being gone. The node is removed only if it has a
            // parent, and the response records whether removal happened.
            if (response.Self == null && Parent != null)
            {
                response.SelfRemoved = _Remove();
            }
            if (!response.SelfRemoved)
            {
                // With no Self, for example on a parentless node, the node updates from itself.
                Update(response.Self ?? this);
            }
        }
    }
}
