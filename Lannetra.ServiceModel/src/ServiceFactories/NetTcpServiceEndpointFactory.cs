/*
 * Adds one net.tcp endpoint for a contract to a service host, with security off, optional size
 * limits, and an address on a port that is either suggested by the application's parameters or
 * chosen by BaseAddressUtils. The limits come from parameters whose Section equals the endpoint
 * name. The suggested port comes from a nested PropertyBag stored under section
 * "ApplicationDescriptionParameters" with key "All".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Lannetra.ServiceModel.Core;
using System.Globalization;

namespace Lannetra.ServiceModel.ServiceFactories
{
	public class NetTcpServiceEndpointFactory : IServiceEndpointFactory
	{
		/// <summary>
		/// Creates a net.tcp endpoint for the contract and adds it to the service host.
		/// </summary>
		/// <param name="serviceHost">The service host.</param>
		/// <param name="serviceFabricInfo"></param>
		/// <param name="serviceType">Type of the service.</param>
		/// <param name="contractType">Type of the contract.</param>
		/// <param name="endpointName">The endpoint name.</param>
		/// <param name="parameters">The parameters.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public void CreateEndpoints(ServiceHost serviceHost, ServiceFabricInfo serviceFabricInfo, Type serviceType, Type contractType, string endpointName, List<Property> parameters)
		{
			if (serviceHost == null)
			{ throw new ArgumentNullException(nameof(serviceHost)); }
			if (contractType == null)
			{ throw new ArgumentNullException(nameof(contractType)); }


            var propertyMaxReceivedMessageSize = parameters.SingleOrDefault(p => p.Section.Equals(endpointName) && p.Key.Equals("MaxReceivedMessageSize"));
            var propertyMaxStringContentLength = parameters.SingleOrDefault(p => p.Section.Equals(endpointName) && p.Key.Equals("MaxStringContentLength"));

            var port = 0;

			var findPortsBag = parameters.SingleOrDefault(p => p.Section.Equals("ApplicationDescriptionParameters") && p.Key.Equals("All"));
			if (findPortsBag != null)
			{
				// The stored value must be a PropertyBag, or this cast throws
				// InvalidCastException.
				var propertyBag = (PropertyBag)findPortsBag.Value;
				// Example: contract type Ns.IOrders and endpoint "Orders" give the key
				// "Ns.IOrders;Orders", since a Type converts to its full name here.
				var key = contractType + ";" + endpointName;

				var findPort = propertyBag.SingleOrDefault(p => p.Section.Equals("SuggestedPorts") && p.Key.Equals(key));
				if (findPort != null)
				{
					// This is an unboxing cast, so the stored value must be a boxed int, not a
					// string or a long.
					port = (int)findPort.Value;
				}
			}

            // A port of 0 means no suggestion was found, and BaseAddressUtils picks an available
            // address itself.
            var baseAddress = port == 0 ? BaseAddressUtils.AvailableTcpBaseAddress :  BaseAddressUtils.GetAvailableTcpBaseAddress(ref port);
			// The endpoint name is appended directly to the base address text.
			var serviceAddress = baseAddress + endpointName;

			var netTcpBinding = new NetTcpBinding();
			netTcpBinding.Security.Mode = SecurityMode.None;

			if (propertyMaxReceivedMessageSize != null)
            {
                var lmaxReceivedMessageSize = Int32.Parse(propertyMaxReceivedMessageSize.Value.ToString(), CultureInfo.InvariantCulture);
                // A configured 0 keeps the binding's default, the same rule the client factories
                // apply to the same property keys.
                netTcpBinding.MaxReceivedMessageSize = lmaxReceivedMessageSize != 0 ? lmaxReceivedMessageSize : netTcpBinding.MaxReceivedMessageSize;
            }
			if (propertyMaxStringContentLength != null)
            {
                var lmaxStringContentLength = Int32.Parse(propertyMaxStringContentLength.Value.ToString(), CultureInfo.InvariantCulture);
                netTcpBinding.ReaderQuotas.MaxStringContentLength = lmaxStringContentLength != 0 ? lmaxStringContentLength : netTcpBinding.ReaderQuotas.MaxStringContentLength;
            }

			var endpoint = new ServiceEndpoint(ContractDescription.GetContract(contractType), netTcpBinding, new EndpointAddress(serviceAddress));
			endpoint.Name = endpointName;
			// The contract description's name is replaced by the endpoint name, so the endpoint's
			// contract is exposed under that name instead of the interface name.
			endpoint.Contract.Name = endpointName;

			serviceHost.AddServiceEndpoint(endpoint);
		}
	}
}
