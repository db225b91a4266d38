/*
 * Exposes ServiceHostHelper.GetServiceHostInfoObject as a ServiceHost extension method, so
 * host.GetServiceHostInfo() builds the same metadata snapshot.
 */
using System.ServiceModel;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceFactories
{
    public static class ServiceHostExtensions
    {
        public static ServiceHostInfo GetServiceHostInfo(this ServiceHost serviceHost)
        {
            return ServiceHostHelper.GetServiceHostInfoObject(serviceHost);
        }
    }
}
