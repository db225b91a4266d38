/*
 * Builds WCF client factories for net.tcp duplex endpoints with transport security off.
 * CreateChannelFactory reads a type name from the endpoint's property bag and creates an instance
 * of that type. It wraps the instance in an InstanceContext, so callbacks sent by the service are
 * dispatched to that object. CreateClientFactory passes the host, fabric and endpoint data, plus
 * the same binding, to ClientFactory<T> with its last argument set to true.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ClientFactories
{
    public class NetTcpDuplexClientFactory : IFactory
    {
        /// <summary>
        /// Each read builds a new NetTcpBinding, so callers never share or change one binding
        /// instance.
        /// </summary>
        public static Binding Binding
        {
            get
            {
                var binding = new NetTcpBinding { Security = { Mode = SecurityMode.None } };
                return binding;
            }
        }

        public ChannelFactory<T> CreateChannelFactory<T>(ServiceHostInfo hostInfo, ServiceFabricInfo serviceFabricInfo, EndpointInfo endpointInfo)
        {
            if (endpointInfo == null)
                throw new InvalidOperationException("The factory could not be created, because the EndpointInfo property is null.");

            var endpointAddress = endpointInfo.EndpointAddress;
            // Single throws unless the bag holds exactly one property with this key, and the cast
            // requires its value to be a string.
            var clientTypeName = (string)endpointInfo.Properties.Where(p => p.Key == "ClientFactoryFullQualifiedTypeName").Single().Value;
            // The named type must be resolvable by Type.GetType and needs a public parameterless
            // constructor for Activator.CreateInstance.
            var handlerObject = Activator.CreateInstance(Type.GetType(clientTypeName));
            var callbackInstance = new InstanceContext(handlerObject);
            // The factory targets the endpoint's absolute URI and dispatches every callback to the
            // one handler object created above.
            return new DuplexChannelFactory<T>(callbackInstance, Binding, endpointAddress.AbsoluteUri);
        }

        public ClientFactory<T> CreateClientFactory<T>(ServiceHostInfo hostInfo, ServiceFabricInfo serviceFabricInfo, EndpointInfo endpointInfo)
            where T : class
        {
            if (endpointInfo == null)
                throw new InvalidOperationException("The factory could not be created, because the EndpointInfo property is null.");
            
            var factory = new ClientFactory<T>(hostInfo, serviceFabricInfo, endpointInfo, Binding, true);
            return factory;
        }
    }
}
