// Stand-in for Prism 4's UnityServiceLocatorAdapter (Microsoft.Practices.Prism.UnityExtensions), which
// no registry serves: the service locator over a Unity container.
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public class UnityServiceLocatorAdapter : IServiceLocator
    {
        private readonly IUnityContainer fContainer;

        public UnityServiceLocatorAdapter(IUnityContainer container)
        {
            fContainer = container;
        }

        public TService GetInstance<TService>()
        {
            return fContainer.Resolve<TService>();
        }
    }
}
