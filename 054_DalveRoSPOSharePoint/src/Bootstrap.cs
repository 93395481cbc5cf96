using Autofac;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.SharePoint
{
    /// <summary>
    /// Registers the SharePoint service that operations and providers open their contexts with.
    /// </summary>
    public static class Bootstrap
    {
        public static void Wire(ContainerBuilder builder, EnvData env)
        {
            builder.RegisterSingleton<Service, IService>();
        }

        public static void Resolve(ILifetimeScope scope)
        {
            scope.Provision<IService>();
        }
    }
}
