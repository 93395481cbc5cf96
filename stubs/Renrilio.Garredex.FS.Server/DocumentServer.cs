// Stand-in for the Renrilio.Garredex FS document server (it can't be had): serves the client's
// SOAP service contracts over BasicHttpBinding on the loopback address, at
// <Location>/<module>/<ServiceName> as the client runtime builds its addresses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;
using Renrilio.Garredex.FS.Services.Core;
using Search = Renrilio.Garredex.FS.Services.Search;

namespace Renrilio.Garredex.FS.Server
{
    public sealed class DocumentServer : IDisposable
    {
        private static readonly KeyValuePair<Type, string>[] Services =
        {
            new KeyValuePair<Type, string>(typeof(ObjectServicePort), "ObjectService"),
            new KeyValuePair<Type, string>(typeof(VersionControlServicePort), "VersionControlService"),
            new KeyValuePair<Type, string>(typeof(QueryServicePort), "QueryService"),
            new KeyValuePair<Type, string>(typeof(QueryStoreServicePort), "QueryStoreService"),
            new KeyValuePair<Type, string>(typeof(SchemaServicePort), "SchemaService"),
            new KeyValuePair<Type, string>(typeof(RepositoryInquiryServicePort), "RepositoryInquiryService"),
            new KeyValuePair<Type, string>(typeof(LicenseServicePort), "LicenseService"),
            new KeyValuePair<Type, string>(typeof(Search.SearchServicePort), "SearchService"),
        };

        private const int Limit = 64 * 1024 * 1024;
        private readonly ServiceHost host;

        private DocumentServer(Repository repository, int port)
        {
            Repository = repository;
            Location = "http://127.0.0.1:" + port + "/services";
            host = new ServiceHost(new FsServices(repository), new Uri(Location + "/"));
            host.Description.Behaviors.Find<ServiceDebugBehavior>().HttpHelpPageEnabled = false;
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = Limit, MaxBufferSize = Limit, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            // All endpoints listen on the one base address and are told apart by the request's
            // address: Mono hands every request on a port to the first listener otherwise.
            var listen = new Uri(Location + "/");
            foreach (var service in Services)
            {
                foreach (var module in new[] { "core", "search" })
                {
                    host.AddServiceEndpoint(service.Key, binding, Location + "/" + module + "/" + service.Value, listen)
                        .Behaviors.Add(new BodyDispatch());
                }
            }
            try
            {
                host.Open();
            }
            catch
            {
                host.Abort();
                throw;
            }
        }

        /// <summary>
        /// The address the client's location setting names (the runtime adds /core/ObjectService...).
        /// </summary>
        public string Location { get; }

        public Repository Repository { get; }

        /// <summary>
        /// Serves the repository on 127.0.0.1 at the given port, or a free one.
        /// </summary>
        public static DocumentServer Start(Repository repository, int port = 0)
        {
            // A free port is picked then bound; servers starting side by side may pick the same
            // one, so starts are serialized and a lost race is retried on another port.
            lock (Starting)
            {
                for (int attempt = 1; ; attempt++)
                {
                    try
                    {
                        return new DocumentServer(repository, port == 0 ? FreePort() : port);
                    }
                    catch (Exception e) when (port == 0 && attempt < 5 && (e is HttpListenerException || e is CommunicationException || e is SocketException))
                    {
                    }
                }
            }
        }

        private static readonly object Starting = new object();

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            host.Close();
        }

        /// <summary>
        /// Every operation of these contracts has the empty SOAP action, so a request is sent to
        /// the operation whose wrapper element its body carries.
        /// </summary>
        private sealed class BodyDispatch : IEndpointBehavior, IDispatchMessageInspector, IDispatchOperationSelector
        {
            private const string Property = "Renrilio.Garredex.FS.Server.Operation";
            private readonly Dictionary<string, string> operations = new Dictionary<string, string>();

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                foreach (var operation in endpoint.Contract.Operations)
                {
                    operations[operation.Messages[0].Body.WrapperName ?? operation.Name] = operation.Name;
                }
                endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
                endpointDispatcher.DispatchRuntime.OperationSelector = this;
            }

            /// <summary>
            /// Reading the body consumes the message, so the request goes on as a copy and the
            /// operation is noted for the selector.
            /// </summary>
            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
            {
                var buffer = request.CreateBufferedCopy(int.MaxValue);
                request = buffer.CreateMessage();
                using (var peek = buffer.CreateMessage())
                {
                    var reader = peek.GetReaderAtBodyContents();
                    reader.MoveToContent();
                    request.Properties[Property] = operations.TryGetValue(reader.LocalName, out var name) ? name : reader.LocalName;
                }
                return null;
            }

            public string SelectOperation(ref Message message)
            {
                return message.Properties.TryGetValue(Property, out var name) ? (string)name : "";
            }

            public void BeforeSendReply(ref Message reply, object correlationState)
            {
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }
    }
}
