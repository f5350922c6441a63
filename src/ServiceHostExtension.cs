/*
 * Extension methods that attach WCF endpoint behaviors, operation behaviors and a data contract
 * surrogate across every endpoint in a ServiceHost's description. Each method returns its input so
 * calls can be chained.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Atlas.SoftwareConfiguration.DataServer.Shared
{
    public static class ServiceHostExtension
    {
        public static ServiceHost WireEndpointBehavior(this ServiceHost host, IEndpointBehavior behavior)
        {
            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
            {
                // An endpoint that already has a behavior of the same runtime type is skipped, so
                // repeated calls add no duplicates; the one behavior instance is shared by all
                // endpoints.
                if (!(endpoint.Behaviors.Any(x => x.GetType() == behavior.GetType())))
                {
                    endpoint.Behaviors.Add(behavior);
                }
            }
            return host;
        }

        public static ServiceHost WireOperationBehavior(this ServiceHost host, IOperationBehavior behavior)
        {
            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
            {
                endpoint.WireOperationBehavior(behavior);
            }
            return host;
        }

        public static ServiceEndpoint WireOperationBehavior(this ServiceEndpoint endpoint, IOperationBehavior behavior)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                // Same rule per operation: one behavior of each runtime type, with the instance
                // shared by every operation that receives it.
                if (!(operation.Behaviors.Any(x => x.GetType() == behavior.GetType())))
                {
                    operation.Behaviors.Add(behavior);
                }
            }
            return endpoint;
        }

        public static ServiceHost WireDataContractSurrogate(this ServiceHost host, IDataContractSurrogate surrogate)
        {
            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
            {
                foreach (OperationDescription operation in endpoint.Contract.Operations)
                {
                    // Reuses the operation's existing serializer behavior, or adds a new one. The
                    // surrogate is then set on every operation, replacing any surrogate set
                    // before.
                    DataContractSerializerOperationBehavior operationBehaviour = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();

                    if (operationBehaviour == null)
                    {
                        operationBehaviour = new DataContractSerializerOperationBehavior(operation);
                        operation.Behaviors.Add(operationBehaviour);
                    }

                    operationBehaviour.DataContractSurrogate = surrogate;
                }
            }
            return host;
        }
    }
}
