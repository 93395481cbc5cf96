using DalveRo.Library;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace DalveRo.Wpf.Library.Service
{
    /// <summary>
    /// The framework services view models and controllers take in one constructor argument.
    /// </summary>
    public interface IPrismServiceProvider
    {
        IPubSub PubSub { get; }

        IRegionManager RegionManager { get; }

        IUnityContainer Container { get; }

        IServiceLocator ServiceLocator { get; }

        IViewService ViewService { get; }
    }

    public sealed class PrismServiceProvider : IPrismServiceProvider
    {
        public PrismServiceProvider(IPubSub pubSub, IRegionManager regionManager, IUnityContainer container,
            IServiceLocator serviceLocator, IViewService viewService)
        {
            RegionManager = regionManager;
            Container = container;
            ServiceLocator = serviceLocator;
            ViewService = viewService;
        }

        /// <summary>
        /// A bus of its own for each user (IPubSub is registered transient): one that unsubscribes
        /// all on shutdown silences no one else.
        /// </summary>
        public IPubSub PubSub { get { return Container.Resolve<IPubSub>(); } }

        public IRegionManager RegionManager { get; private set; }

        public IUnityContainer Container { get; private set; }

        public IServiceLocator ServiceLocator { get; private set; }

        public IViewService ViewService { get; private set; }
    }
}
