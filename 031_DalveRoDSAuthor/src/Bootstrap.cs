using Autofac;

using DalveRo.DS.Common;

namespace DalveRo.DS.Author
{
    public class Bootstrap
    {
        public static void Wire(ContainerBuilder builder, AppData data)
        {
            // One port per app, talking to the editor's author object handed in with the app data.
            builder.RegisterType<Port>()
                .WithParameter(new NamedParameter("author", data.Author))
                .SingleInstance();
        }

        public static void Resolve(IContainer container)
        {
            // Resolving here builds the port at startup so it subscribes before any command is
            // published.
            container.Resolve<Port>();
        }
    }
}
