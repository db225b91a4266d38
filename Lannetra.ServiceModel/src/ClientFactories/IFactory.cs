/*
 * Contract that builds either a channel factory or, for reference-type contracts, a ClientFactory,
 * both from the same host, fabric and endpoint descriptions.
 */
using System.ServiceModel;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ClientFactories
{
    public interface IFactory
    {
        ChannelFactory<T> CreateChannelFactory<T>(
            ServiceHostInfo hostInfo,
            ServiceFabricInfo serviceFabricInfo,
            EndpointInfo endpointInfo);

        ClientFactory<T> CreateClientFactory<T>(
            ServiceHostInfo hostInfo,
            ServiceFabricInfo serviceFabricInfo,
            EndpointInfo endpointInfo)
            where T : class;
    }
}
