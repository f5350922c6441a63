/*
 * Tests the ServiceHost wiring extensions with the example's markers. One test opens a host and
 * makes a real call, expecting each marker once even after wiring twice. The others inspect the
 * host description without opening it. They check that each behaviour type appears once per
 * endpoint or operation, and that the serializer behaviour is created or reused when a surrogate
 * is set.
 */
using ExampleServer;
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using Xunit;

namespace Atlas.SoftwareConfiguration.DataServer.Shared.Tests
{
    /// <summary>
    /// Uses the example's service, behaviours and surrogate, each of which marks the greeting.
    /// </summary>
    public class ServiceHostExtensionTests
    {
        /// <summary>
        /// The host is returned unopened, so its description can still be inspected and changed.
        /// </summary>
        private static ServiceHost CreateHost(Uri address)
        {
            ServiceHost host = new ServiceHost(typeof(EchoService), address);
            host.AddServiceEndpoint(typeof(IEchoService), new BasicHttpBinding(), "");
            return host;
        }

        [Fact]
        public void WiredBehavioursAndSurrogateTakeEffectOnceOnACall()
        {
            // Each test uses its own port so hosts in different tests do not clash.
            Uri address = new Uri("http://localhost:8734/echo");
            ServiceHost host = CreateHost(address);
            // Wiring twice must not double any mark.
            for (int i = 0; i < 2; i++)
            {
                host.WireEndpointBehavior(new MarkingEndpointBehavior())
                    .WireOperationBehavior(new MarkingOperationBehavior())
                    .WireDataContractSurrogate(new MarkingSurrogate());
            }
            host.Open();
            try
            {
                ChannelFactory<IEchoService> factory = new ChannelFactory<IEchoService>(new BasicHttpBinding(), address.ToString());
                // The order follows the pipeline. The inspector flags the request before the
                // service builds its text, the invoker appends after the service returns, and the
                // surrogate appends during serialization.
                Assert.Equal("Hello test [endpoint behaviour] [operation behaviour] [surrogate]", factory.CreateChannel().Echo("test").Text);
                factory.Close();
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void EachEndpointAndOperationGetsABehaviourTypeOnce()
        {
            ServiceHost host = CreateHost(new Uri("http://localhost:8735/echo"));
            ServiceEndpoint endpoint = host.Description.Endpoints[0];

            // The endpoint extension is used first; a later wiring through the host must not add a
            // second copy.
            endpoint.WireOperationBehavior(new MarkingOperationBehavior());
            Assert.Single(endpoint.Contract.Operations[0].Behaviors.OfType<MarkingOperationBehavior>());
            host.WireOperationBehavior(new MarkingOperationBehavior());
            host.WireEndpointBehavior(new MarkingEndpointBehavior()).WireEndpointBehavior(new MarkingEndpointBehavior());

            Assert.Single(endpoint.Contract.Operations[0].Behaviors.OfType<MarkingOperationBehavior>());
            // Chained wiring of the same endpoint behaviour still leaves one.
            Assert.Single(endpoint.Behaviors.OfType<MarkingEndpointBehavior>());
        }

        [Fact]
        public void SurrogateReplacesAnyThereAndTheSerializerBehaviourIsCreatedWhereMissing()
        {
            ServiceHost host = CreateHost(new Uri("http://localhost:8736/echo"));
            OperationDescription operation = host.Description.Endpoints[0].Contract.Operations[0];
            MarkingSurrogate created = new MarkingSurrogate();
            MarkingSurrogate replacing = new MarkingSurrogate();

            // The default serializer behaviour is removed so the wiring has to create one.
            operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
            host.WireDataContractSurrogate(created);
            Assert.Same(created, operation.Behaviors.Find<DataContractSerializerOperationBehavior>().DataContractSurrogate);

            host.WireDataContractSurrogate(replacing);
            // Single shows the existing serializer behaviour was reused and its surrogate
            // replaced, not a second behaviour added.
            Assert.Same(replacing, Assert.Single(operation.Behaviors.OfType<DataContractSerializerOperationBehavior>()).DataContractSurrogate);
        }
    }
}
