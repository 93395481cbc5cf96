/*
 * Adds shorthand for mapping TInterface to TInstance in a Unity container with a
 * ContainerControlledLifetimeManager. The container builds one TInstance on the first resolve and
 * returns that same object for every later resolve through this registration.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Practices.Unity;

namespace DalveRo.Library.Extension
{
	public static class UnityExtensions
	{
		[ SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter") ]
		[ SuppressMessage ("Microsoft.Reliability", "CA2000:Dispose objects before losing scope") ]
		public static void RegisterSingleton<TInterface, TInstance> (this IUnityContainer container)
			where TInstance : TInterface
		{
			container.RegisterType<TInterface, TInstance>(new ContainerControlledLifetimeManager());
		}

		[ SuppressMessage ("Microsoft.Reliability", "CA2000:Dispose objects before losing scope") ]
		[ SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter") ]
		public static void RegisterSingleton<TInterface, TInstance> (this IUnityContainer container, InjectionConstructor arg)
			where TInstance : TInterface
		{
			// arg fixes which constructor and values Unity uses when it builds that single
			// instance.
			container.RegisterType<TInterface, TInstance>(new ContainerControlledLifetimeManager(), arg);
		}
	}
}
