/*
 * Describes one service host as a serializable data contract: its name, service type,
 * communication state, endpoints and a property bag that the host-filtering code matches against.
 */
namespace Lannetra.ServiceModel.Core
{
  using System;
  using System.Collections.Generic;
  using System.ServiceModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;

  [Serializable]
  [DataContract]
  public class ServiceHostInfo
  {
    [DataMember]
    [SuppressMessage( "Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly" )]
    public List<Uri> EndpointAddresses { get; set; }

    [DataMember]
    [SuppressMessage( "Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly" )]
    public List<EndpointInfo> Endpoints { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    [SuppressMessage( "Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly" )]
    public PropertyBag Properties { get; set; }
    
    [DataMember]
    public string ServiceTypeName { get; set; }

    [DataMember]
    public CommunicationState State { get; set; }

    public ServiceHostInfo()
    {
      // Endpoints and Properties start empty so callers can enumerate them at once;
      // EndpointAddresses is not created here and stays null until assigned.
      Endpoints = new List<EndpointInfo>();
      Properties = new PropertyBag();
    }
  }
}
