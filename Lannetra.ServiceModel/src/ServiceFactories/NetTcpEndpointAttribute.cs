/*
 * Endpoint attribute that registers a named endpoint with the NetTcp service and client factory
 * types, and also records the message size limits as extra endpoint properties.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Lannetra.ServiceModel.ClientFactories;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceFactories
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class NetTcpEndpointAttribute : EndpointFactoryAttribute
    {
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public NetTcpEndpointAttribute(string endpointName, Type contractType, int maxReceivedMessageSize = default(int), int maxStringContentLength = default(int))
            : base(endpointName, contractType, typeof(NetTcpServiceEndpointFactory), typeof(NetTcpClientFactory))
        {
            // Both limits are always added, so an omitted argument is stored as 0 rather than left
            // out.
            EndpointFactoryParameters.Add(new EndpointPropertyAttribute(endpointName, "MaxReceivedMessageSize", maxReceivedMessageSize));
            EndpointFactoryParameters.Add(new EndpointPropertyAttribute(endpointName, "MaxStringContentLength", maxStringContentLength));
        }
    }
}
