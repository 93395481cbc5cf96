/*
 * Builds the view-model data that the site tree uses, reading node and container data from
 * ISiteManager and turning it into view models through IViewModelProvider. The update methods
 * return a packet built from freshly queried data. The sync methods pass CreateXNodeViewModel to
 * the packet as a factory rather than building view models here. The class also exposes the site
 * service and passes itself as the provider when the root view model is created.
 */
namespace DalveRo.SP.Shared.Site {
	using DalveRo.Library.Model;
	using DalveRo.Library.X;
	using DalveRo.SP.Common.Service;
	using DalveRo.SP.Domain.Site;
	using DalveRo.SP.ViewModel;
	using DalveRo.Wpf.Library.Packet;
	using DalveRo.Wpf.Library.ViewModel;

	internal class SiteHandler : ISiteHandler, ISiteServiceProvider {
		private readonly IXspServiceProvider fXspService;
		private readonly ISiteManager fSiteManager;
		private readonly ISiteService fSiteService;
		private readonly IViewModelProvider fViewModelProvider;

		public SiteHandler(IXspServiceProvider xspProvider,
		                   ISiteManager siteManager,
		                   ISiteService siteService,
		                   IViewModelProvider viewModelProvider)
		{
			fXspService = xspProvider;
			fSiteManager = siteManager;
			fSiteService = siteService;
			fViewModelProvider = viewModelProvider;
		}

		public IXContainerViewModel CreateRootViewModel() {
			// Passes this instance, which implements ISiteServiceProvider, to the site service.
			return SiteService.CreateRootViewModel(this);
		}

		public XNodeViewModelPacket CreateNodeViewModelUpdateInfo(IXId xid) {

			var viewData = fSiteManager.QueryNodeViewData(xid);

			var packet = new XNodeViewModelPacket() {
				ViewModel = fViewModelProvider.CreateXNodeViewModel(viewData)
			};

			return packet;
		}

		public XNodeViewModelPacket CreateContainerViewModelUpdateInfo(IXId xid) {

			var response = fSiteManager.QueryContainerViewData(xid);

			return fViewModelProvider.CreateContainerViewModelPacket(response);
		}

		public XNodeViewModelSyncPacket CreateNodeViewModelSyncInfo(
			INodeCollectionSyncResult nodesSyncResult) {

			// The method group is passed as a delegate, so the packet decides which view models to
			// create from the sync result.
			return new XNodeViewModelSyncPacket(nodesSyncResult,
			                                    fViewModelProvider.CreateXNodeViewModel);
		}

		public XNodeViewModelCollectionSyncPacket CreateNodeViewModelCollectionSyncInfo(
			INodeCollectionSyncResult nodesSyncResult) {

			return new XNodeViewModelCollectionSyncPacket(nodesSyncResult,
			                                              fViewModelProvider
				                                              .CreateXNodeViewModel);
		}

		public ISiteService SiteService {
			get { return fSiteService; }
		}
	}
}
