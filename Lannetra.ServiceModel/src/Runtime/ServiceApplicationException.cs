/*
 * Serializable exception type derived from SystemException that offers the usual constructor set.
 * The protected SerializationInfo constructor lets the runtime rebuild an instance when it is
 * deserialized.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lannetra.ServiceModel.Runtime
{
    [Serializable]
    public class ServiceApplicationException : SystemException
    {
        public ServiceApplicationException()
        {
        }

        public ServiceApplicationException(string message)
            : base(message)
        {
        }

        public ServiceApplicationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ServiceApplicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
