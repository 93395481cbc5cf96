// Part of the Renrilio.Garredex.FS runtime stand-in: finds the project's WCF client (a
// ClientBase<port> in the service interface's own assembly) for a service interface.
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Renrilio.Garredex.FS.Runtime.Impl.Proxy
{
    public static class RemoteClients
    {
        public static ICommunicationObject Create(Type serviceInterface, Binding binding, EndpointAddress address)
        {
            var clientType = serviceInterface.Assembly.GetTypes().FirstOrDefault(t =>
                !t.IsAbstract && serviceInterface.IsAssignableFrom(t) && IsClientBase(t.BaseType));
            if (clientType == null)
            {
                throw new InvalidOperationException("No WCF client implements " + serviceInterface.FullName);
            }
            return (ICommunicationObject)Activator.CreateInstance(clientType, binding, address);
        }

        private static bool IsClientBase(Type type)
        {
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ClientBase<>);
        }
    }
}
