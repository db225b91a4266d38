/*
 * Contract that turns fabric info and an application description into a read-only list of service
 * instantiation descriptions.
 */
using System.Collections.ObjectModel;
using Lannetra.ServiceModel.Runtime;

namespace Lannetra.ServiceModel.Core
{
    public interface IServiceLoader
    {
        ReadOnlyCollection<ServiceInstantiationInfo> GetServiceInstantiationInfos(
            ServiceFabricInfo serviceFabricInfo,
            ApplicationDescription applicationDescription);
    }
}
