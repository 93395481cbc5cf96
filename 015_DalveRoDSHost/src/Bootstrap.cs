/*
 * Registers Host as the one shared IHost and hands it the add-in path from AppData; Resolve then
 * forces that instance to be built.
 */
using Autofac;

using DalveRo.DS.Common;

namespace DalveRo.DS.Host
{
    public class Bootstrap
    {
        public static void Wire(ContainerBuilder builder, AppData data)
        {
            builder.RegisterType<Host>()
                .As<IHost>()
                .WithParameter(new TypedParameter(typeof (string), data.AddinPath))
                .SingleInstance();
        }

        public static void Resolve(IContainer container)
        {
            container.Resolve<IHost>();
        }
    }
}
