using Autofac;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.Connector {
    /// <summary>
    /// The editor creates the Adapter through COM and hands it to Runner.Connect, which connects it
    /// to a child scope. Registered here, a scope can also give the connector to a host without COM.
    /// </summary>
    public static class Bootstrap {
        public static void Wire(ContainerBuilder builder, EnvData env) {
            builder.RegisterType<Adapter>().AsSelf().As<IConnector>();
        }

        /// <summary>
        /// Nothing is built up front: the Adapter resolves its services when it is connected.
        /// </summary>
        public static void Resolve(ILifetimeScope scope, EnvData env) {
        }
    }
}
