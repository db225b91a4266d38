/*
 * Serializable description of one service endpoint: contract type name, address, name, namespace
 * and a PropertyBag of extra settings, marked for both data-contract and binary serialization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Lannetra.ServiceModel.Core
{
    [DataContract]
    [Serializable]
    public class EndpointInfo
    {
        #region [  CTORS  ]

        /// <summary>
        /// Creates an empty bag so Properties starts non-null; data-contract deserialization does
        /// not run constructors, so after it the bag comes from the serialized data.
        /// </summary>
        public EndpointInfo()
        {
            Properties = new PropertyBag();
        }

        #endregion [  CTORS  ]

        #region [  PROPERTIES  ]

        [DataMember]
        public string ContractTypeName { get; set; }

        [DataMember]
        public Uri EndpointAddress { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Namespace { get; set; }

        [DataMember]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public PropertyBag Properties { get; set; }

        #endregion [  PROPERTIES  ]
    }
}
