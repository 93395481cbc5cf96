// Stand-in for Prism 4's module catalog (Microsoft.Practices.Prism.Modularity), which no registry
// serves: the modules to load, by name and assembly-qualified type name, in the order added.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Modularity
{
    public class ModuleInfo
    {
        public ModuleInfo(string name, string type)
        {
            ModuleName = name;
            ModuleType = type;
        }

        public string ModuleName { get; private set; }

        public string ModuleType { get; private set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        void AddModule(ModuleInfo moduleInfo);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> fModules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules
        {
            get { return fModules; }
        }

        public void AddModule(ModuleInfo moduleInfo)
        {
            fModules.Add(moduleInfo);
        }
    }
}
