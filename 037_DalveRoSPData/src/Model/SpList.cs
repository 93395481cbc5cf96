/*
 * List container built without data that shows the closed-list icon. It fetches its contents with
 * a FetchListRequest, and the reply goes to SpContainer's shared handler. Its node-type match is
 * what makes list-id lookups from descendants stop here.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data.Message;
using DalveRo.SP.Data.Visitor;

namespace DalveRo.SP.Data.Model
{
    internal sealed class SpList : SpContainer
    {
        public SpList(IXId xid) : base(xid, null)
        {
            // Set in the constructor so the node counts as a container from creation.
            IsContainer = true;
        }

        public override IXViewData CreateViewDataForSelf()
        {
            return new SpContainerViewData(Id, null)
            {
                PrimaryIconKey = ImageKey.ListClosed,
                SecondaryIconKey = ImageKey.ListClosed
            };
        }

        protected override void _FetchCore(IXNodeActionPackage package)
        {
            var nodeData = CreateNodeData();
            // Node data comes from the upward visitor walk, so the request carries this list's
            // ancestry.
            var request = new FetchListRequest(nodeData)
            {
                WorkPackage = package.WorkPackage,
                ProfileName = package.ProfileName,
                TaskKey = _TaskKey,
                Source = package.Source
            };
            _SpDataService.FetchList(request, _HandleFetchContainerResponse);
        }

        protected override void _VisitorCore(ISpNodeVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// A list answers to SpNodeType.List, so it is the ancestor found by list-id lookups.
        /// </summary>
        protected override bool _MatchByNodeTypeCore(int nodeType)
        {
            // Other node type numbers do not match.
            return nodeType == (int)SpNodeType.List;
        }
    }
}
