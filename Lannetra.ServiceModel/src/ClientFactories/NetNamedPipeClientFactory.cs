/*
 * Implements IFactory for named-pipe endpoints by pairing each endpoint with a new
 * NetNamedPipeBinding, either as a WCF ChannelFactory aimed at the endpoint's absolute URI or as a
 * ClientFactory that also carries the host and fabric data. Both methods reject a null
 * EndpointInfo before reading it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ClientFactories
{
    public class NetNamedPipeClientFactory : IFactory
    {
        #region IFactory Members

        public static Binding Binding
        {
            // A new binding is created on every read, so no two factories share a binding
            // instance.
            get { return new NetNamedPipeBinding(); }
        }

        public ChannelFactory<T> CreateChannelFactory<T>(ServiceHostInfo hostInfo, ServiceFabricInfo serviceFabricInfo, EndpointInfo endpointInfo)
        {
            if (endpointInfo == null)
                throw new InvalidOperationException("The factory could not be created, because the EndpointInfo property is null.");
            // hostInfo and serviceFabricInfo are not used here; only the endpoint address reaches
            // the channel factory.
            return new ChannelFactory<T>(Binding, endpointInfo.EndpointAddress.AbsoluteUri);
        }

        public ClientFactory<T> CreateClientFactory<T>(ServiceHostInfo hostInfo, ServiceFabricInfo serviceFabricInfo, EndpointInfo endpointInfo) where T : class
        {
            if (endpointInfo == null)
                throw new InvalidOperationException("The factory could not be created, because the EndpointInfo property is null.");
            var result = new ClientFactory<T>(hostInfo, serviceFabricInfo, endpointInfo, Binding, false);
            return result;
        }

        #endregion
    }
}
