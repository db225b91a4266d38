/*
 * Contract for adding endpoints to an existing ServiceHost for a service and contract type, using
 * an endpoint name, fabric info and property parameters.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceFactories
{
    public interface IServiceEndpointFactory
    {
        void CreateEndpoints(ServiceHost serviceHost, ServiceFabricInfo serviceFabricInfo, Type serviceType, Type contractType, string endpointName, List<Property> parameters);
    }
}
