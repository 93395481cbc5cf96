// Stand-in for Prism 4's module manager (Microsoft.Practices.Prism.Modularity), which no registry
// serves: builds each catalogued module through the container and initializes it, in catalog order.
using System;
using System.Linq;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModuleManager
    {
        void Run();
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IModuleCatalog fCatalog;
        private readonly IUnityContainer fContainer;
        private readonly ILoggerFacade fLogger;

        public ModuleManager(IModuleCatalog catalog, IUnityContainer container, ILoggerFacade logger)
        {
            fCatalog = catalog;
            fContainer = container;
            fLogger = logger;
        }

        public void Run()
        {
            foreach (var moduleInfo in fCatalog.Modules.ToList())
            {
                var module = (IModule)fContainer.Resolve(_FindType(moduleInfo.ModuleType));
                module.Initialize();
                fLogger.Log(string.Format("Module {0} initialized.", moduleInfo.ModuleName), Category.Debug, Priority.None);
            }
        }

        /// <summary>
        /// An assembly the host loaded from a path is not found by name alone, so the loaded
        /// assemblies are searched as well.
        /// </summary>
        private static Type _FindType(string assemblyQualifiedName)
        {
            var type = Type.GetType(assemblyQualifiedName);
            if (type != null)
            {
                return type;
            }
            var typeName = assemblyQualifiedName.Split(',')[0].Trim();
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(typeName))
                .FirstOrDefault(t => t != null)
                ?? Type.GetType(assemblyQualifiedName, true);
        }
    }
}
