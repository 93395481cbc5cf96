// Stand-in for the Common Service Locator's IServiceLocator (Microsoft.Practices.ServiceLocation),
// which no registry serves under this namespace: the services a container hands out, by type.
namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator
    {
        TService GetInstance<TService>();
    }
}
