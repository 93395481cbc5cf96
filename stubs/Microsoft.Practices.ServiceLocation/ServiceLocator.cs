// Stand-in for the Common Service Locator's static ServiceLocator (Microsoft.Practices.ServiceLocation),
// which no registry serves under this namespace: Current asks the provider that start-up set.
using System;

namespace Microsoft.Practices.ServiceLocation
{
    public static class ServiceLocator
    {
        private static Func<IServiceLocator> sProvider;

        /// <summary>
        /// Throws while no provider has been set.
        /// </summary>
        public static IServiceLocator Current
        {
            get
            {
                if (sProvider == null)
                {
                    throw new InvalidOperationException("ServiceLocator.SetLocatorProvider has not been called.");
                }
                return sProvider();
            }
        }

        public static void SetLocatorProvider(Func<IServiceLocator> newProvider)
        {
            sProvider = newProvider;
        }
    }
}
