/*
 * Serializable subtype of ServiceDiscoveryException with the usual four constructors, so catch
 * blocks can tell this failure apart from other discovery errors. The protected constructor
 * restores instances during deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lannetra.ServiceModel.UdpDiscovery
{
    [Serializable]
    public class ServiceDiscoveryCountException : ServiceDiscoveryException
    {
        public ServiceDiscoveryCountException()
        {
        }

        public ServiceDiscoveryCountException(string message)
            : base(message)
        {
        }

        public ServiceDiscoveryCountException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ServiceDiscoveryCountException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
