/*
 * Builds view-model packets for the browser from view data queried through ISiteManager and
 * converted through IViewModelProvider. The root view model comes from ISiteService, with this
 * controller passed as the argument. A single node is converted alone, while a container brings
 * its child view data, which is converted and sorted by name. Sync results are wrapped with the
 * same conversion function.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Log;
using DalveRo.Library.Packet;
using DalveRo.Library.X;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Site;
using DalveRo.SP.ViewModel;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Display.Browser.Core
{
    internal sealed class BrowserController : IBrowserController, ISiteServiceProvider
    {
        private readonly ISiteService fSiteService;
        private readonly ISiteManager fSiteManager;
        private readonly IViewModelProvider fViewModelProvider;

        // Constructors
        public BrowserController(IXLogger logger, ISiteService siteService, ISiteManager siteManager, IViewModelProvider viewModelProvider)
        {
            fSiteService = siteService;
            fSiteManager = siteManager;
            fViewModelProvider = viewModelProvider;
        }

        public ISiteService SiteService
        {
            get { return fSiteService; }
        }

        // IBrowserController
        public IXContainerViewModel CreateRootViewModel()
        {
            // Passes this controller to the site service as the argument.
            return SiteService.CreateRootViewModel(this);
        }

        // IBrowserController
        public XNodeViewModelPacket CreateNodeViewModelUpdateInfo(IXId xid)
        {
            // Queries one node's view data only; the container variant below also returns child
            // data.
            IXViewData viewData = fSiteManager.QueryNodeViewData(xid);
            return new XNodeViewModelPacket
                {
                    ViewModel = fViewModelProvider.CreateXNodeViewModel(viewData)
                };
        }

        // IBrowserController
        public XNodeViewModelPacket CreateContainerViewModelUpdateInfo(IXId xid)
        {
            XViewDataPacket dataPacket = fSiteManager.QueryContainerViewData(xid);
            IXNodeViewModel viewModel = fViewModelProvider.CreateXNodeViewModel(dataPacket.ViewData);
            // Select and OrderBy are deferred, so child view models are built when the collection
            // is enumerated, and fresh ones on each enumeration.
            IEnumerable<IXNodeViewModel> viewModelCollection = dataPacket.ViewDataCollection.Select(fViewModelProvider.CreateXNodeViewModel).OrderBy(vm => vm.Name);
            return new XNodeViewModelPacket
                {
                    ViewModel = viewModel,
                    ViewModelCollection = viewModelCollection
                };
        }

        // IBrowserController
        public XNodeViewModelSyncPacket CreateNodeViewModelCollectionSyncInfo(DalveRo.Library.Model.INodeCollectionSyncResult nodeCollectionSyncResult)
        {
            // The conversion is passed as a method group, leaving the packet to create view models
            // from the sync result.
            return new XNodeViewModelSyncPacket(nodeCollectionSyncResult, fViewModelProvider.CreateXNodeViewModel);
        }
    }
}
