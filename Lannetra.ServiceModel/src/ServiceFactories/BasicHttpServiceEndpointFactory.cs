/*
 * Adds one plain BasicHttpBinding endpoint for a contract to a service host. After rejecting a
 * null host, fabric info or contract type, it looks in the parameters for the application-wide
 * property bag and, inside it, for a suggested port for this contract and endpoint. A found port
 * fixes the HTTP base address; otherwise an available one is used. The endpoint name is appended
 * to that base to form the address.
 */
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceFactories
{
    /// <summary>
    /// A service endpoint creator for plain (unencrypted) BasicHttpBinding.
    /// </summary>
    public class BasicHttpServiceEndpointFactory : IServiceEndpointFactory
    {
        /// <summary>
        /// Creates the service endpoints.
        /// </summary>
        /// <param name="serviceHost">The ServiceHost.</param>
        /// <param name="serviceFabricInfo">The ServiceFabricInfo.</param>
        /// <param name="serviceType">Type of the service.</param>
        /// <param name="contractType">Type of the contract.</param>
        /// <param name="endpointName">Name of the endpoint.</param>
        /// <param name="parameters">Parameters used when creating the endpoint.</param>
        /// <exception cref="System.ArgumentNullException">
        /// serviceHost
        /// or
        /// serviceFabricInfo
        /// or
        /// contractType
        /// </exception>
        public void CreateEndpoints(
            ServiceHost serviceHost,
            ServiceFabricInfo serviceFabricInfo,
            System.Type serviceType,
            System.Type contractType,
            string endpointName,
            System.Collections.Generic.List<Property> parameters)
        {
            if (serviceHost == null)
            {
                throw new System.ArgumentNullException("serviceHost");
            }

            if (serviceFabricInfo == null)
            {
                throw new System.ArgumentNullException("serviceFabricInfo");
            }

            if (contractType == null)
            {
                throw new System.ArgumentNullException("contractType");
            }

            // Zero means no suggested port was found, which selects the available base address
            // below.
            var suggestedPortToUse = 0;
            // SingleOrDefault throws if more than one property has this section and key.
            var appParameterProperty = parameters.SingleOrDefault(p => p.Section.Equals("ApplicationDescriptionParameters") && p.Key.Equals("All"));
            if (appParameterProperty != null)
            {
                var appParameterBag = (PropertyBag)appParameterProperty.Value;
                // The contract type's string form joined with the endpoint name, e.g. type Ns.IFoo
                // and endpoint "Svc" give the key "Ns.IFoo;Svc".
                var key = contractType + ";" + endpointName;
                var suggestedPortsBag = appParameterBag.SingleOrDefault(p => p.Section.Equals("SuggestedPorts") && p.Key.Equals(key));
                if (suggestedPortsBag != null)
                {
                    // The value must be a boxed int, or this cast throws InvalidCastException.
                    suggestedPortToUse = (int)suggestedPortsBag.Value;
                }
            }

            var baseAddress = suggestedPortToUse == 0 ? BaseAddressUtils.AvailableHttpBaseAddress : BaseAddressUtils.GetHttpBaseAddress(suggestedPortToUse);
            var address = baseAddress + endpointName;
            var serviceEndpoint = new ServiceEndpoint(
                ContractDescription.GetContract(contractType),
                new BasicHttpBinding(),
                new EndpointAddress(address))
            {
                Name = endpointName
            };
            // The contract description also takes the endpoint name, so the endpoint and its
            // contract share one name.
            serviceEndpoint.Contract.Name = endpointName;
            serviceHost.AddServiceEndpoint(serviceEndpoint);
        }
    }
}
