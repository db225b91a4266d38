/*
 * Fabric identity plus a property bag, marked both Serializable and DataContract. The same object
 * is handed to applications in other app domains and returned by the admin service's
 * GetServiceFabricInfo.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Lannetra.ServiceModel.Core
{
    [Serializable, DataContract]
    public class ServiceFabricInfo
    {
        public ServiceFabricInfo()
        {
            // Starts empty so callers can add properties right after construction.
            Properties = new PropertyBag();
        }

        [DataMember]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public PropertyBag Properties
        {
            get;
            set;
        }

        [DataMember]
        public string ServiceFabricIdentifier
        {
            get;
            set;
        }
    }
}
