using System.ServiceModel;

namespace ExampleServer
{
    /// <summary>
    /// Greets the caller, and says so when the endpoint behaviour's inspector saw the request.
    /// </summary>
    public class EchoService : IEchoService
    {
        public Greeting Echo(string name)
        {
            string text = "Hello " + name;
            if (OperationContext.Current.IncomingMessageProperties.ContainsKey(MarkingEndpointBehavior.PropertyName))
            {
                text += " [endpoint behaviour]";
            }
            return new Greeting { Text = text };
        }
    }
}
