/*
 * Site handler, also an ISiteServiceProvider, that builds the root container view model. It also
 * builds packets for refreshing a node or a container by id, and for syncing a node or a node
 * collection from one INodeCollectionSyncResult.
 */
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Shared.Site
{
    internal interface ISiteHandler : ISiteServiceProvider
    {
         IXContainerViewModel CreateRootViewModel();

        XNodeViewModelPacket CreateNodeViewModelUpdateInfo(IXId xid);

        XNodeViewModelPacket CreateContainerViewModelUpdateInfo(IXId xid);

        XNodeViewModelSyncPacket CreateNodeViewModelSyncInfo(INodeCollectionSyncResult nodesSyncResult);

       XNodeViewModelCollectionSyncPacket CreateNodeViewModelCollectionSyncInfo(INodeCollectionSyncResult nodesSyncResult);
    }
}
