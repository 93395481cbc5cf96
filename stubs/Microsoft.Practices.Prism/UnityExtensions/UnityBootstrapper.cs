// Stand-in for Prism 4's UnityBootstrapper (Microsoft.Practices.Prism.UnityExtensions), which no
// registry serves: runs an application's start-up steps in order around a Unity container.
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected IUnityContainer Container { get; set; }

        protected DependencyObject Shell { get; set; }

        /// <summary>
        /// Logger, module catalog, container and its registrations, service locator, shell, then
        /// the modules. A step's result is in place before the next step runs.
        /// </summary>
        public void Run()
        {
            Logger = CreateLogger();
            if (Logger == null) throw new InvalidOperationException("CreateLogger returned no logger.");
            _Log("Logger was created.");

            ModuleCatalog = CreateModuleCatalog();
            if (ModuleCatalog == null) throw new InvalidOperationException("CreateModuleCatalog returned no catalog.");
            ConfigureModuleCatalog();
            _Log("Module catalog was configured.");

            Container = CreateContainer();
            if (Container == null) throw new InvalidOperationException("CreateContainer returned no container.");
            ConfigureContainer();
            _Log("Container was configured.");

            ConfigureServiceLocator();
            _Log("Service locator was configured.");

            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
                _Log("Shell was created.");
            }

            InitializeModules();
            _Log("Bootstrapper sequence completed.");
        }

        protected virtual ILoggerFacade CreateLogger()
        {
            return new TraceLogger();
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual IUnityContainer CreateContainer()
        {
            return new UnityContainer();
        }

        /// <summary>
        /// Registers the logger, the module catalog and Prism's services; the event aggregator is
        /// made here, so it finds the UI thread of the thread that runs the bootstrapper.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<ILoggerFacade>(Logger);
            Container.RegisterInstance<IModuleCatalog>(ModuleCatalog);
            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            Container.RegisterType<IServiceLocator, UnityServiceLocatorAdapter>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IModuleManager, ModuleManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
        }

        protected virtual void ConfigureServiceLocator()
        {
            var locator = Container.Resolve<IServiceLocator>();
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual void InitializeModules()
        {
            Container.Resolve<IModuleManager>().Run();
        }

        private void _Log(string message)
        {
            Logger.Log(message, Category.Debug, Priority.None);
        }
    }
}
