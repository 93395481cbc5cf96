/*
 * Folder container that always marks itself as a container and shows the closed-folder icon in
 * both slots. It fetches its contents with a FetchFolderRequest. The reply goes to the container
 * handler inherited from SpContainer.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data.Message;
using DalveRo.SP.Data.Visitor;

namespace DalveRo.SP.Data.Model
{
    internal sealed class SpFolder : SpContainer
    {
        public SpFolder(IXId xid, IXData xData) : base(xid, xData)
        {
            IsContainer = true;
        }

        public string FolderPath
        {
            // This is the same value as Id.Path, which SpId takes from RelativeUrl.
            get { return _SpId.RelativeUrl; }
        }

        public override IXViewData CreateViewDataForSelf()
        {
            // No data is passed, so the view data carries only the id and icons.
            return new SpContainerViewData(Id, null)
            {
                PrimaryIconKey = ImageKey.FolderClosed,
                SecondaryIconKey = ImageKey.FolderClosed
            };
        }

        protected override void _FetchCore(IXNodeActionPackage package)
        {
            var nodeData = CreateNodeData();
            var request = new FetchFolderRequest(nodeData)
            {
                WorkPackage = package.WorkPackage,
                ProfileName = package.ProfileName,
                TaskKey = _TaskKey,
                Source = package.Source
            };
            _SpDataService.FetchFolder(request, _HandleFetchContainerResponse);
        }

        protected override void _VisitorCore(ISpNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
