// Stand-in for the Renrilio.Garredex.FS client runtime's ServiceFactory (no registry serves the
// runtime). It builds the project's own WCF client of the asked service (003/004) pointed at
// <address>/<module>/<ServiceName>, with the service context sent as a SOAP header.
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Renrilio.Garredex.FS.Runtime.Context;
using Renrilio.Garredex.FS.Runtime.Impl.Proxy;
using Renrilio.Garredex.FS.Runtime.Impl.ServiceProvider.WCF;

namespace Renrilio.Garredex.FS.Runtime
{
    public sealed class ServiceFactory
    {
        private static readonly ServiceFactory instance = new ServiceFactory();
        private Binding binding;

        public static ServiceFactory Instance
        {
            get { return instance; }
        }

        private ServiceFactory()
        {
        }

        /// <summary>
        /// The binding every later client uses; without one a plain BasicHttpBinding is used.
        /// </summary>
        public void SetBinding(Binding binding)
        {
            this.binding = binding;
        }

        /// <summary>
        /// T is a service interface (IObjectService, ISearchService...); the service name is its
        /// name without the leading I.
        /// </summary>
        public T GetRemoteService<T>(IServiceContext context, string module, string address)
        {
            string service = typeof(T).Name.StartsWith("I") ? typeof(T).Name.Substring(1) : typeof(T).Name;
            var uri = new Uri(address.TrimEnd('/') + "/" + module + "/" + service);
            // Mono allows two connections to a server by default; a call made on the callers' UI
            // thread that has to wait for a free one stalls there until a timeout.
            ServicePointManager.FindServicePoint(uri).ConnectionLimit = int.MaxValue;
            var client = RemoteClients.Create(typeof(T), ClientBindings.For(binding, uri), new EndpointAddress(uri));
            ServiceContextBehavior.Attach(client, context);
            // Opened here: two first calls on one client would otherwise both try to open it.
            client.Open();
            return (T)(object)client;
        }
    }
}
