/*
 * Marks every request arriving at an endpoint so the service can tell it passed the inspector. At
 * open, WCF calls ApplyDispatchBehavior, which registers this same instance as a dispatch message
 * inspector. AfterReceiveRequest then runs on each request before the operation and sets the
 * property.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ExampleServer
{
    /// <summary>
    /// Adds a message inspector that marks each request it receives with a message property.
    /// </summary>
    public class MarkingEndpointBehavior : IEndpointBehavior, IDispatchMessageInspector
    {
        public const string PropertyName = "ExampleServer.Inspected";

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // The behaviour is its own inspector, so each endpoint it is added to runs
            // AfterReceiveRequest.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            // EchoService checks for this key in the incoming message properties; only the key's
            // presence matters, not its value.
            request.Properties[PropertyName] = true;
            // No correlation state is needed because BeforeSendReply does nothing.
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }
    }
}
