using System;
using Lannetra.ServiceModel.ClientFactories;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceFactories
{
    /// <summary>
    /// Attribute to connected a <see cref="NetTcpDuplexClientFactory" />
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class NetTcpDuplexEndpointAttribute : EndpointFactoryAttribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="endpointName">Name of the endpoint.</param>
        /// <param name="contractType">Permissible contract type that this service class implements.</param>
        /// <param name="clientFullQualifiedName">Fully qualified Type name the client</param>
        public NetTcpDuplexEndpointAttribute(string endpointName, Type contractType, string clientFullQualifiedName)
            : base(endpointName, contractType, typeof(NetTcpServiceEndpointFactory), typeof(NetTcpDuplexClientFactory))
        {
            // The client factory type name travels as an endpoint property keyed by this endpoint
            // name, next to the factory parameters set by the base.
            EndpointFactoryParameters.Add(new EndpointPropertyAttribute(endpointName, "ClientFactoryFullQualifiedTypeName", clientFullQualifiedName));
        }
    }
}
