/*
 * Builds a WCF client proxy for contract T from a stored endpoint address and binding. The duplex
 * flag decides whether the proxy is a DuplexClientProxy wrapped around a callback object or a
 * plain ClientProxy. CreateClient looks for a KeepConnectionAliveAttribute on T and, if one is
 * found, passes its method name and period to the proxy's keep-alive setup before returning the
 * proxy. The caller owns the returned proxy and must dispose it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lannetra.ServiceModel.Core;
using Lannetra.ServiceModel.Runtime;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Lannetra.ServiceModel.ClientFactories
{
    public class ClientFactory<T> where T : class
    {
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "For later extensibility")]
        private readonly ServiceHostInfo _hostInfo;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "For later extensibility")]
        private readonly ServiceFabricInfo _serviceFabricInfo;
        private readonly EndpointInfo _endpointInfo;
        private readonly Binding _binding;
        /// <summary>
        /// When true, CreateClient builds a duplex proxy, which needs a callback object and a
        /// ClientFactoryFullQualifiedTypeName endpoint property.
        /// </summary>
        private readonly bool _duplex;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "For later extensibility")]
        public ClientFactory(ServiceHostInfo hostInfo, ServiceFabricInfo serviceFabricInfo, EndpointInfo endpointInfo, Binding binding, bool duplex)
        {
            _hostInfo = hostInfo;
            _serviceFabricInfo = serviceFabricInfo;
            _endpointInfo = endpointInfo;
            _binding = binding;
            _duplex = duplex;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The caller is responsible for disposing the proxy.")]
        public virtual IClientProxy<T> CreateClient(object instance)
        {
            // These defaults apply when T has no KeepConnectionAliveAttribute: keepAlive stays
            // false, so the empty method name and zero period are never passed on.
            IClientProxy<T> result   = null;
            Uri endpointAddress      = _endpointInfo.EndpointAddress;
            string serviceMethodName = string.Empty;
            int period               = 0;
            bool keepAlive           = false;

            // Attributes inherited by T count too, and if several apply, only the first one
            // returned is used.
            var clientAttr = typeof(T).GetCustomAttributes(typeof(KeepConnectionAliveAttribute), true).FirstOrDefault() as KeepConnectionAliveAttribute;
            if (clientAttr != null)
            {
                keepAlive         = true;
                serviceMethodName = clientAttr.ServiceMethodName;
                period            = clientAttr.Period;
            }

            if (_duplex)
            {
                // Single throws if the endpoint properties lack this key or hold it more than
                // once, and the cast throws if the value is not a string.
                var clientFactoryFullQualifiedTypeName = (string)_endpointInfo.Properties.Single(p => p.Key == "ClientFactoryFullQualifiedTypeName").Value;
                // A caller-supplied instance is used as the callback object. Only when it is null
                // is one created with the named type's parameterless constructor, and a name that
                // does not resolve leaves Type.GetType returning null, which makes CreateInstance
                // throw.
                var duplexProxy = instance ?? Activator.CreateInstance(Type.GetType(clientFactoryFullQualifiedTypeName));
                var context = new InstanceContext(duplexProxy);
                var dcp = new DuplexClientProxy<T>(context, _binding, new EndpointAddress(endpointAddress));

                if (keepAlive)
                {
                    dcp.InitializeKeepAliveBehavior(serviceMethodName, period);
                }

                result = dcp;
            }
            else
            {
                // In the non-duplex branch the instance argument is ignored.
                var cp = new ClientProxy<T>(_binding, new EndpointAddress(endpointAddress));

                if (keepAlive)
                {
                    cp.InitializeKeepAliveBehavior(serviceMethodName, period);
                }

                result = cp;
            }

            return result;
        }
    }
}
