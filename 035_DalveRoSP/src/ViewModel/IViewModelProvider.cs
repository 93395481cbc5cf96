/*
 * Declares view-model creation: an XViewDataPacket yields an XNodeViewModelPacket, and a single
 * IXViewData yields an IXNodeViewModel.
 */
using DalveRo.Library.Packet;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.ViewModel
{
    interface IViewModelProvider
    {
        XNodeViewModelPacket CreateContainerViewModelPacket(XViewDataPacket packet);

        IXNodeViewModel CreateXNodeViewModel( IXViewData viewData );
    }
}
