/*
 * Builds the browser's root container view model, packets that update one node or container by id,
 * and a sync packet from a node collection sync result.
 */
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Display.Browser {

  internal interface IBrowserController {

    IXContainerViewModel CreateRootViewModel();

    XNodeViewModelPacket CreateNodeViewModelUpdateInfo(IXId xid);

    XNodeViewModelPacket CreateContainerViewModelUpdateInfo(IXId xid);

    XNodeViewModelSyncPacket CreateNodeViewModelCollectionSyncInfo(INodeCollectionSyncResult nodeCollectionSyncResult);
  }
}
