/*
 * Root node of the tree, which also provides the site, data and event services that descendants
 * look up through the self-or-ancestor search. Each fetch is forwarded unchanged to the data
 * provider along with its callback; FetchFile goes to the provider's FetchItem. Events go to the
 * pub/sub publisher. The logger and image key service come from the wrapped site service. As an
 * SpWeb it fetches like a web, but it calls its own FetchWeb directly.
 */
using System;

using DalveRo.Library;
using DalveRo.Library.Feature;
using DalveRo.Library.Log;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data.Internal;
using DalveRo.SP.Data.Message;
using DalveRo.SP.Data.Visitor;

namespace DalveRo.SP.Data.Model
{
    internal sealed class SpSite : SpWeb, ISpSiteService, ISpDataService, IEventService
    {
        private readonly ISpSiteService fSpSiteService;
        private readonly IPubSub fPubSub;
        private readonly ISpDataProvider fSpDataProvider;

        public SpSite(ISpSiteService spSiteService, IPubSub pubSub, ISpDataProvider spDataProvider, IXId xid) : base(xid)
        {
            fSpSiteService = spSiteService;
            fPubSub = pubSub;
            fSpDataProvider = spDataProvider;
        }

        public IXLogger Logger
        {
            get { return fSpSiteService.Logger; }
        }

        public IImageKeyService ImageKeyService
        {
            get { return fSpSiteService.ImageKeyService; }
        }

        public void FetchWeb(IFetchWebRequest request, Action<IFetchContainerResponse> callback)
        {
            fSpDataProvider.FetchWeb(request, callback);
        }

        public void FetchList(IFetchListRequest request, Action<IFetchContainerResponse> callback)
        {
            fSpDataProvider.FetchList(request, callback);
        }

        public void FetchFolder(IFetchFolderRequest request, Action<IFetchContainerResponse> callback)
        {
            fSpDataProvider.FetchFolder(request, callback);
        }

        public void FetchFile(IFetchItemRequest request, Action<IFetchItemResponse> callback)
        {
            // The file fetch maps onto the provider's general item fetch.
            fSpDataProvider.FetchItem(request, callback);
        }

        public void RaiseEvent<TEvent>(TEvent evt)
        {
            // Every raised event is published unchanged.
            fPubSub.Publish(evt);
        }

        public override IXViewData CreateViewDataForSelf()
        {
            // Only the primary icon is set here, unlike SpWeb, which sets both.
            return new SpContainerViewData(Id, null) { PrimaryIconKey = ImageKey.Site };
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
            // This calls its own FetchWeb, which is what a _SpDataService lookup from this node
            // would reach anyway.
            FetchWeb(request, _HandleFetchContainerResponse);
        }

        protected override void _VisitorCore(ISpNodeVisitor visitor)
        {
            // The cast selects the visitor's SpWeb overload, so collectors treat the site as a
            // web.
            visitor.Visit((SpWeb)this);
        }
    }
}
