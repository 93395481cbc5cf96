using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;

namespace DalveRo.Wpf.Library.Base
{
    /// <summary>
    /// Base of the Prism modules: Initialize registers the module's parts in the container the
    /// module manager resolved the module from.
    /// </summary>
    public abstract class ModuleBase : IModule
    {
        [Dependency]
        public IUnityContainer Container { get; set; }

        public abstract void Initialize();

        protected void RegisterType<T>()
        {
            Container.RegisterType<T>();
        }

        protected void RegisterType<T>(string name)
        {
            Container.RegisterType<T>(name);
        }

        protected void RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            Container.RegisterType<TFrom, TTo>();
        }

        /// <summary>
        /// One instance per container, built on first resolve.
        /// </summary>
        protected void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            Container.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager());
        }
    }
}
