// Part of the Renrilio.Garredex.FS runtime stand-in: puts a client under a service context.
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Renrilio.Garredex.FS.Runtime.Context;
using Renrilio.Garredex.FS.Runtime.Impl.Common;

namespace Renrilio.Garredex.FS.Runtime.Impl.ServiceProvider.WCF
{
    /// <summary>
    /// Attach replaces any earlier instance on the client's endpoint and any content behaviors on
    /// its operations, so attaching again does not stack; registered as inspector, it adds the
    /// context's ToServiceContext result as a header to each request.
    /// </summary>
    public sealed class ServiceContextBehavior : IEndpointBehavior, IClientMessageInspector
    {
        private readonly IServiceContext context;

        private ServiceContextBehavior(IServiceContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Every request of the client gets the context as a header, and its contents move as the
        /// context's or the call's content transfer profile asks.
        /// </summary>
        public static void Attach(ICommunicationObject client, IServiceContext context)
        {
            var endpoint = (ServiceEndpoint)client.GetType().GetProperty("Endpoint").GetValue(client, null);
            endpoint.Behaviors.Remove<ServiceContextBehavior>();
            endpoint.Behaviors.Add(new ServiceContextBehavior(context));
            foreach (var operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<ContentTransferBehavior>();
                operation.Behaviors.Add(new ContentTransferBehavior(context));
            }
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            if (context != null)
            {
                request.Headers.Add(new ServiceContextHeader(context.ToServiceContext()));
            }
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
