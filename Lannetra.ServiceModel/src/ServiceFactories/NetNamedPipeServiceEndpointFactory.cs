/*
 * Adds one named-pipe endpoint for the given contract to an existing service host. Its address is
 * the IPC base address followed by the endpoint name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.ServiceModel.Description;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceFactories
{
    public class NetNamedPipeServiceEndpointFactory : IServiceEndpointFactory
    {
        #region IServiceEndpointFactory Members

        public void CreateEndpoints(ServiceHost serviceHost, ServiceFabricInfo serviceFabricInfo, Type serviceType, Type contractType, string endpointName, List<Property> parameters)
        {
            if (serviceHost == null)
            {
                throw new ArgumentNullException("serviceHost");
            }

            Uri address = BaseAddressUtils.AvailableIpcBaseAddress;

            Uri uri = new Uri(address + endpointName);

            var serviceEndpoint = new ServiceEndpoint(ContractDescription.GetContract(contractType), new NetNamedPipeBinding(), new EndpointAddress(uri));

            serviceEndpoint.Name = endpointName;
            // The contract description of this endpoint is renamed to the endpoint name, so the
            // contract is published under that name instead of the interface name.
            serviceEndpoint.Contract.Name = endpointName;

            serviceHost.AddServiceEndpoint(serviceEndpoint);
        }

        #endregion IServiceEndpointFactory Members
    }
}
