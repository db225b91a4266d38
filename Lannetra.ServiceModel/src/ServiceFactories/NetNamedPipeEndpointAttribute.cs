/*
 * Endpoint attribute that registers a named endpoint for a contract with the named-pipe service
 * and client factory types, through the Type-based EndpointFactoryAttribute constructor.
 */
using System;
using Lannetra.ServiceModel.ClientFactories;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceFactories
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class NetNamedPipeEndpointAttribute : EndpointFactoryAttribute
    {

        public NetNamedPipeEndpointAttribute(string endpointName, Type contractType)
            : base(endpointName, contractType, typeof(NetNamedPipeServiceEndpointFactory), typeof(NetNamedPipeClientFactory))
        {
        }
    }
}
