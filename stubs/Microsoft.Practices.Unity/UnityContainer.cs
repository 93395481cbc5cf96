// Stand-in for Unity 2's UnityContainer (Microsoft.Practices.Unity), which no registry serves. It
// hands every registration and resolve on to the served Unity 5 container; what it adds is Unity 2's
// [Dependency] property injection and its own resolution as IUnityContainer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Unity
{
    public class UnityContainer : IUnityContainer
    {
        private readonly global::Unity.IUnityContainer fInner = new global::Unity.UnityContainer();

        // Registrations made through this container, by registered type and name.
        private readonly HashSet<Tuple<Type, string>> fRegistered = new HashSet<Tuple<Type, string>>();

        public UnityContainer()
        {
            // The container does not own itself, so disposing it does not come back here.
            fInner.RegisterInstance(typeof(IUnityContainer), null, this,
                new global::Unity.Lifetime.ExternallyControlledLifetimeManager());
        }

        public IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            var members = (injectionMembers ?? new InjectionMember[0]).Select(m => m.CreateMember())
                .Concat(_CreatePropertyInjections(to))
                .ToArray();
            var lifetime = lifetimeManager == null ? null : (global::Unity.Lifetime.ITypeLifetimeManager)lifetimeManager.CreateLifetime();
            lock (fRegistered)
            {
                fRegistered.Add(Tuple.Create(from ?? to, name));
                fInner.RegisterType(from ?? to, to, name, lifetime, members);
            }
            return this;
        }

        public IUnityContainer RegisterInstance(Type type, string name, object instance, LifetimeManager lifetimeManager)
        {
            var lifetime = (global::Unity.Lifetime.IInstanceLifetimeManager)(lifetimeManager ?? new ContainerControlledLifetimeManager()).CreateLifetime();
            lock (fRegistered)
            {
                fRegistered.Add(Tuple.Create(type, name));
                fInner.RegisterInstance(type, name, instance, lifetime);
            }
            return this;
        }

        public object Resolve(Type type, string name, params ResolverOverride[] resolverOverrides)
        {
            _EnsurePropertyInjection(type, name);
            var overrides = (resolverOverrides ?? new ResolverOverride[0]).SelectMany(o => o.CreateOverrides()).ToArray();
            return fInner.Resolve(type, name, overrides);
        }

        public void Dispose()
        {
            fInner.Dispose();
        }

        /// <summary>
        /// A concrete class resolved without a registration is built as it is, and a new one each
        /// time; one with [Dependency] properties gets such a registration first, so that they are
        /// filled.
        /// </summary>
        private void _EnsurePropertyInjection(Type type, string name)
        {
            if (!type.IsClass || type.IsAbstract || !_DependencyProperties(type).Any())
            {
                return;
            }
            lock (fRegistered)
            {
                if (!fRegistered.Contains(Tuple.Create(type, name)))
                {
                    RegisterType(null, type, name, null);
                }
            }
        }

        private static IEnumerable<global::Unity.Injection.InjectionMember> _CreatePropertyInjections(Type type)
        {
            return _DependencyProperties(type).Select(p => (global::Unity.Injection.InjectionMember)
                new global::Unity.Injection.InjectionProperty(p.Name,
                    new global::Unity.Injection.ResolvedParameter(p.PropertyType, _DependencyName(p))));
        }

        /// <summary>
        /// A type whose properties the runtime cannot list (one names a WPF type, and Mono has no
        /// WPF) is taken as having no [Dependency] properties, so registering it still goes through.
        /// </summary>
        private static IEnumerable<PropertyInfo> _DependencyProperties(Type type)
        {
            PropertyInfo[] properties;
            try
            {
                properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            }
            catch (TypeLoadException)
            {
                return Enumerable.Empty<PropertyInfo>();
            }
            return properties.Where(p => p.GetSetMethod() != null && _DependencyAttribute(p) != null);
        }

        private static string _DependencyName(PropertyInfo property)
        {
            return _DependencyAttribute(property).Name;
        }

        private static DependencyAttribute _DependencyAttribute(PropertyInfo property)
        {
            return (DependencyAttribute)Attribute.GetCustomAttribute(property, typeof(DependencyAttribute), true);
        }
    }
}
