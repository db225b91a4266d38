// Sample services for the fabric server host stand-in (stubs/FabricHost), declared by the attributes of
// Lannetra.ServiceModel: a net.tcp service with a service property and a discovery value, a basicHttp service and a
// net.tcp duplex service with its callback.
using System.ServiceModel;
using Lannetra.ServiceModel.ClientFactories;
using Lannetra.ServiceModel.Core;
using Lannetra.ServiceModel.ServiceDiscovery;
using Lannetra.ServiceModel.ServiceFactories;
using Lannetra.ServiceModel.ServiceLoader;

[assembly: ServiceLoader(typeof(AttributedServicesLoader))]

namespace FabricSamples
{
    [ServiceContract]
    public interface ICalc
    {
        [OperationContract]
        int Add(int a, int b);
    }

    [Service]
    [NetTcpEndpoint("Calc", typeof(ICalc))]
    [ServiceProperty("Region", "north")]
    [ServiceDiscovery(typeof(ICalc), "Tier", "gold")]
    public class Calc : ICalc
    {
        public int Add(int a, int b)
        {
            return a + b;
        }
    }

    [ServiceContract]
    public interface IHttpCalc
    {
        [OperationContract]
        int Multiply(int a, int b);
    }

    [Service]
    [EndpointFactory("HttpCalc", typeof(IHttpCalc), typeof(BasicHttpServiceEndpointFactory), typeof(BasicHttpClientFactory))]
    public class HttpCalc : IHttpCalc
    {
        public int Multiply(int a, int b)
        {
            return a * b;
        }
    }

    [ServiceContract]
    public interface INotifyCallback
    {
        [OperationContract(IsOneWay = true)]
        void Notified(string text);
    }

    [ServiceContract(CallbackContract = typeof(INotifyCallback))]
    public interface INotify
    {
        [OperationContract]
        void Send(string text);
    }

    [Service]
    [NetTcpDuplexEndpoint("Notify", typeof(INotify), "FabricSamples.NotifyCallback, FabricSamples")]
    public class Notify : INotify
    {
        public void Send(string text)
        {
            OperationContext.Current.GetCallbackChannel<INotifyCallback>().Notified(text.ToUpperInvariant());
        }
    }

    /// <summary>
    /// Callback a client gets when it passes no instance of its own: prints what the service sends.
    /// </summary>
    public class NotifyCallback : INotifyCallback
    {
        public void Notified(string text)
        {
            System.Console.WriteLine("Notified: " + text);
        }
    }
}
