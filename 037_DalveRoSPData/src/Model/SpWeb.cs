/*
 * Web container that reports its own url as RelativeWebUrl, which ends the ancestor search
 * descendants use in SpNode. It shows the web icon and fetches its contents with a FetchWebRequest
 * through the data service found up the chain.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data.Message;
using DalveRo.SP.Data.Visitor;

namespace DalveRo.SP.Data.Model
{
    internal class SpWeb : SpContainer
    {
        public SpWeb(IXId xid) : base(xid, null) { }

        public override string RelativeWebUrl
        {
            get { return _SpId.RelativeUrl; }
        }

        public override IXViewData CreateViewDataForSelf()
        {
            return new SpContainerViewData(Id, null)
            {
                PrimaryIconKey = ImageKey.Web,
                SecondaryIconKey = ImageKey.Web
            };
        }

        protected override void _FetchCore(IXNodeActionPackage package)
        {
            var request = new FetchWebRequest
            {
                Id = package.Id,
                Guid = Guid,
                WorkPackage = package.WorkPackage,
                TaskKey = _TaskKey,
                Source = package.Source
            };
            _SpDataService.FetchWeb(request, _HandleFetchContainerResponse);
        }

        protected override void _VisitorCore(ISpNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
