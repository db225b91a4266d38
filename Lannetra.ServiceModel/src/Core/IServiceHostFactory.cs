/*
 * Contract for a factory configured through settable parameters, fabric info and a service type or
 * instance, which then produces a WCF ServiceHost from them.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;

namespace Lannetra.ServiceModel.Core
{
    public interface IServiceHostFactory
    {
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        Hashtable Parameters { get; set; }

        ServiceFabricInfo ServiceFabricInfo { get; set; }

        ServiceHostInfo ServiceHostInfo { get; }

        object ServiceTypeOrInstance { get; set; }

        ServiceHost CreateServiceHost();
    }
}
