/*
 * Document library container. It is built without data and shows the closed-library icon. Like
 * SpList, it fetches its contents with a FetchListRequest through FetchList. It answers to
 * SpNodeType.List, so list-id lookups from files beneath it resolve to it.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data.Message;
using DalveRo.SP.Data.Visitor;

namespace DalveRo.SP.Data.Model
{
    internal sealed class SpLibrary : SpContainer
    {
        public SpLibrary(IXId xid) : base(xid, null)
        {
            // Set in the constructor so the node counts as a container from creation.
            IsContainer = true;
        }

        public override IXViewData CreateViewDataForSelf()
        {
            return new SpContainerViewData(Id, null)
            {
                PrimaryIconKey = ImageKey.LibraryClosed,
                SecondaryIconKey = ImageKey.LibraryClosed
            };
        }

        protected override void _FetchCore(IXNodeActionPackage package)
        {
            var nodeData = CreateNodeData();
            // This is the same request type and service call SpList uses, so the data service
            // treats libraries and lists alike.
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
        /// Makes ancestor lookups by SpNodeType.List find libraries too, which is how files
        /// resolve their list id.
        /// </summary>
        protected override bool _MatchByNodeTypeCore(int nodeType)
        {
            // Any other node type number returns false.
            return nodeType == (int)SpNodeType.List;
        }
    }
}
