/*
 * Sets up a Prism application on a Unity container from an environment object supplied by the
 * host. Prism's bootstrapper calls these overrides in its own order. The logger is built first
 * from the environment's config and log path. The container is then registered from the same
 * environment, after which that reference is cleared. Five module types are added to the catalog,
 * the shell is created through the container's view service, and after the modules initialize, six
 * controller interfaces are resolved so that each is built up front. AttachShellViewToUIHost lets
 * the host embed the finished shell.
 */
using DalveRo.SP.Module.Shell;
using DalveRo.Library.Extension;
using DalveRo.SP.Module.ControlPanel;
using DalveRo.SP.Module.Creation;
using DalveRo.SP.Module.Creation.Controller;
using DalveRo.SP.Module.Dashboard;
using DalveRo.SP.Module.ControlPanel.Dashboard;
using DalveRo.SP.Module.Operation;
using DalveRo.SP.Module.Session;
using DalveRo.Wpf.Library.Service;
using DalveRo.SP.Common.Model;
using DalveRo.Library.Log;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Collections.Generic;
using System;

namespace DalveRo.SP.Application
{
    sealed class XspBootstrapper : UnityBootstrapper
    {
        public Object AttachShellViewToUIHost(Object uihost)
        {
            // Shell holds what CreateShell returned. The host is reached through dynamic binding,
            // so it only needs a public Attach method that accepts the element, and this is
            // checked at run time.
            var shell = (FrameworkElement)Shell;
            ((dynamic)uihost).Attach(shell);
            // Returns whatever DataContext the view service gave the shell view.
            return shell.DataContext;
        }



        public XspBootstrapper(Object env)
        {
            _Env = env;
        }

        protected override ILoggerFacade CreateLogger()
        {
            ISpConfig spConfig = _Env.Invoke<ISpConfig>("spConfig");
            String filePath = _CreateLogFilePath(_Env);
            // Any log file left from a previous run is deleted, so each session starts with a
            // fresh log.
            filePath.RemoveFile();
            return new PrismLogger(filePath, spConfig.DebugLoggingEnabled);
        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            BootStrapper.Register(Container, _Env);
            // The environment is cleared after registration. CreateLogger has already used it
            // earlier in Prism's sequence, and any later override that read _Env would get null.
            _Env = null;
        }

        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();
            IEnumerable<Type> moduleTypes = _CreateModuleTypes();
            foreach (Type moduleType in moduleTypes)
            {
                ModuleCatalog.AddModule(_CreateModuleInfo(moduleType));
            }
        }

        protected override DependencyObject CreateShell()
        {
            IViewService viewService = Container.Resolve<IViewService>();
            return viewService.CreateView<ShellView, IShellViewModel>();
        }

        protected override void InitializeModules()
        {
            base.InitializeModules();
            _InitializeControllers();
        }

        private object _Env
        {
            get;
            set;
        }

        private static String _CreateLogFilePath(object env)
        {
            string folderPath = env.ReturnString("spLogPath").CreatePathToAppData();
            return folderPath.AddPathSeg("xmsp.log");
        }

        private static IEnumerable<Type> _CreateModuleTypes()
        {
            return new[]
            {
                typeof(ConfigModule),
                typeof(CreationModule),
                typeof(DashboardModule),
                typeof(SessionModule),
                typeof(OperationModule)
            };
        }

        private static ModuleInfo _CreateModuleInfo(Type moduleType)
        {
            // Each module is described by its type name and assembly-qualified name, so Prism
            // loads it from that type string.
            return new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName);
        }

        private static IEnumerable<Type> _CreateControllerTypes()
        {
            return new[]
            {
                typeof(ISessionController),
                typeof(IDashboardController),
                typeof(IOperationController),
                typeof(IConfigDashboardController),
                typeof(ICreationController),
                typeof(IShellController)
            };
        }

        private void _InitializeControllers()
        {
            // Each interface is resolved only to build its instance, and the result is discarded.
            // IDashboardController is registered as a singleton in DashboardModule, so this
            // creates the shared instance whose constructor subscribes to events.
            _CreateControllerTypes().ForEach(t => Container.Resolve(t));
        }
    }
}
