// Stand-in for Prism 4's module contract (Microsoft.Practices.Prism.Modularity), which no registry
// serves: a module registers its parts when the module manager initializes it.
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}
