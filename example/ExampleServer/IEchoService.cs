/*
 * WCF contract for one operation that takes a name and returns a Greeting whose Text is
 * serialized.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ExampleServer
{
    [ServiceContract]
    public interface IEchoService
    {
        [OperationContract]
        Greeting Echo(string name);
    }

    [DataContract]
    public class Greeting
    {
        [DataMember]
        public string Text { get; set; }
    }
}
