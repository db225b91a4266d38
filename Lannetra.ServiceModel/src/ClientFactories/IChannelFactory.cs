/*
 * Contract for building a WCF ChannelFactory for a contract type from host, fabric and endpoint
 * descriptions.
 */
using System.ServiceModel;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ClientFactories
{
    public interface IChannelFactory
    {
        ChannelFactory<T> CreateFactory<T>(
            ServiceHostInfo hostInfo,
            ServiceFabricInfo serviceFabricInfo,
            EndpointInfo endpointInfo);
    }
}
