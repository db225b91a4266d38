/*
 * Attribute that records, for one named endpoint, three endpoint properties: ContractType,
 * ClientEndpointFactory and ServiceEndpointFactory, each holding an assembly-qualified type name.
 * It may be applied several times to one class, once for each endpoint, and derived attributes add
 * further properties for the same endpoint name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceFactories
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class EndpointFactoryAttribute : EndpointPropertyListAttribute
    {

        public EndpointFactoryAttribute(string endpointName, Type contractType, string serviceEndpointFactory, string clientEndpointFactory)
        {
            // Only contractType is checked; null factory names are stored as given.
            if (contractType == null) 
                throw new ArgumentNullException("contractType");

            EndpointFactoryParameters.Add(new EndpointPropertyAttribute(endpointName, "ContractType", contractType.AssemblyQualifiedName));
            EndpointFactoryParameters.Add(new EndpointPropertyAttribute(endpointName, "ClientEndpointFactory", clientEndpointFactory));
            EndpointFactoryParameters.Add(new EndpointPropertyAttribute(endpointName, "ServiceEndpointFactory", serviceEndpointFactory));
        }

        /// <summary>
        /// The Type overload reads AssemblyQualifiedName from both factory types, so a null type
        /// throws NullReferenceException before the string constructor runs. The service factory
        /// comes before the client factory here as well.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
        public EndpointFactoryAttribute(string endpointName, Type contractType, Type serviceEndpointFactoryType, Type clientEndpointFactoryType) :
            this(endpointName, contractType, serviceEndpointFactoryType.AssemblyQualifiedName, clientEndpointFactoryType.AssemblyQualifiedName)
        {
        }
    }
}
