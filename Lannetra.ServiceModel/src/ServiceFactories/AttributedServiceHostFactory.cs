using System;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceFactories
{
    /// <summary>
    /// ServiceHost factory for attributed service hosts.
    /// </summary>
    /// <seealso cref="ServiceHostFactoryBase" />
    public class AttributedServiceHostFactory : ServiceHostFactoryBase
    {
        /// <summary>
        /// Creates the endpoints of all <see cref="IServiceEndpointFactory" /> declared for the service.
        /// </summary>
        /// <param name="serviceHost"></param>
        protected override void OnApplyServiceHostConfiguration(ServiceHost serviceHost)
        {
            // For each endpointFactoryNames
            var endpointNames = ServiceHostHelper.GetEndpointFactoryParametersEndpointNames((System.Type)ServiceTypeOrInstance).ToList();
            // Each endpoint name gets its own factory instance and its own property list.
            foreach (var endpointName in endpointNames)
            {
                // Extract data out of parameters and create IServiceEndpointFactory.
                var endpointProperties = ServiceHostHelper.GetEndpointPropertiesByEndpointName((System.Type)ServiceTypeOrInstance, endpointName);

                // parameter.Value and parameter.Key cannot be null by property definition.
                // ReSharper disable PossibleNullReferenceException
                var endpointFactoryTypeFullQualifiedName = (string)endpointProperties.Where(p => p.Key == "ServiceEndpointFactory").Single().Value;
                // Type.GetType returns null for a name it cannot resolve, and that null is then
                // passed on as the contract type.
                var contractType = System.Type.GetType((string)endpointProperties.Where(p => p.Key == "ContractType").Single().Value);
                // ReSharper restore PossibleNullReferenceException

                var endpointFactory = Activator.CreateInstance(System.Type.GetType(endpointFactoryTypeFullQualifiedName)) as IServiceEndpointFactory;
                if (endpointFactory == null)
                {
                    // Reached when the named type exists but does not implement
                    // IServiceEndpointFactory.
                    throw new InvalidOperationException(
                        string.Format(
                        CultureInfo.InvariantCulture,
                        "Could not create ServiceEndpointFactory of type: {0}. Check that the type implements IServiceEndpointFactory", endpointFactoryTypeFullQualifiedName));
                }

                // Move application parameters into endpointproperties list.
                if (Parameters.ContainsKey("ApplicationDescriptionParameters"))
                {
                    // The whole application parameter bag is attached under section
                    // "ApplicationDescriptionParameters", key "All", which is where endpoint
                    // factories look for suggested ports.
                    endpointProperties.Add(new Property("ApplicationDescriptionParameters",
                        "All", (PropertyBag)Parameters["ApplicationDescriptionParameters"]));
                }

                // The service type is cast here, so this path needs ServiceTypeOrInstance to be a
                // Type, not an instance.
                endpointFactory.CreateEndpoints(serviceHost, ServiceFabricInfo, (System.Type)ServiceTypeOrInstance, contractType, endpointName, endpointProperties);
            }
        }

        /// <summary>
        /// Creates the service host.
        /// </summary>
        /// <returns>the new service host</returns>
        protected override ServiceHost OnCreateServiceHost()
        {
            // Get parameters to create the service host -> type or instance?
            ServiceHost host;

            var serviceInstance = ServiceTypeIsInstance;
            // For an instance, the host is built from the object itself so every call uses that
            // single instance.
            var type = serviceInstance ? ServiceTypeOrInstance.GetType() : (System.Type)ServiceTypeOrInstance;
            if (serviceInstance)
            {
                host = new ServiceHost(ServiceTypeOrInstance);
            }
            else
            {
                host = new ServiceHost(type);
            }

            return host;
        }
    }
}
