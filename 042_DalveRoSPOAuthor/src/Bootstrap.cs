using Autofac;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.Author
{
    public static class Bootstrap
    {
        /// <summary>
        /// One port, talking to the editor's author object handed in with the host's env.
        /// </summary>
        public static void Wire(ContainerBuilder builder, EnvData env)
        {
            builder.RegisterType<Port>()
                .WithParameter(new NamedParameter("author", env.Author))
                .SingleInstance();
        }

        /// <summary>
        /// Built at start-up so it subscribes before any command is published.
        /// </summary>
        public static void Resolve(ILifetimeScope scope, EnvData env)
        {
            scope.Resolve<Port>();
        }
    }
}
