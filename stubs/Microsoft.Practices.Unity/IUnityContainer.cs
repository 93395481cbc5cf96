// Stand-in for Unity 2's IUnityContainer (Microsoft.Practices.Unity), which no registry serves. The
// served Unity 5 package does the work behind UnityContainer; this is the surface the SP parts call.
using System;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer : IDisposable
    {
        IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers);

        IUnityContainer RegisterInstance(Type type, string name, object instance, LifetimeManager lifetimeManager);

        object Resolve(Type type, string name, params ResolverOverride[] resolverOverrides);
    }
}
