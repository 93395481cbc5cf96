/*
 * Turns view data into node view models through a visitor-style factory. CreateXNodeViewModel has
 * the view data accept the factory and then takes the result from it, so no other factory call may
 * run between those two steps. CreateContainerViewModelPacket builds the container's own view
 * model plus its children, ordered by name unless the packet disables the built-in sort.
 */
using System.Linq;
using DalveRo.Library.Packet;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.ViewModel
{
    internal sealed class ViewModelProvider : IViewModelProvider
    {
        #region Fields

        readonly IViewModelFactory fViewModelFactory;

        #endregion

        #region Constructor

        public ViewModelProvider(IViewModelFactory viewModelFactory)
        {
            fViewModelFactory = viewModelFactory;
        }

        #endregion

        #region IViewModelProvider implementation

        public XNodeViewModelPacket CreateContainerViewModelPacket(XViewDataPacket packet)
        {
            // The children are left as deferred LINQ queries, so their view models are built only
            // when the collection is enumerated, and each enumeration builds new ones.
            var viewModelPacket = new XNodeViewModelPacket
            {
                ViewModel = CreateXNodeViewModel(packet.ViewData),
                ViewModelCollection = packet.BuildInSortDisabled
                    ? packet.ViewDataCollection.Select(CreateXNodeViewModel)
                    : packet.ViewDataCollection.Select(CreateXNodeViewModel).OrderBy(vm => vm.Name)
            };

            // The disable flag is carried over so consumers keep the source order as well.
            if (packet.BuildInSortDisabled)
            {
                viewModelPacket.DisableBuildInSort();
            }

            return viewModelPacket;
        }

        public IXNodeViewModel CreateXNodeViewModel(IXViewData viewData)
        {
            // Accept must run before TakeResult, because the factory holds the result built by the
            // visit.
            viewData.Accept(fViewModelFactory);
            return fViewModelFactory.TakeResult<IXNodeViewModel>();
        }

        #endregion
    }
}
