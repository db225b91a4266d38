/*
 * Serializable SystemException with the standard constructors; the protected one rebuilds it from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Lannetra.ServiceModel.Runtime
{
    [Serializable]
    public class PortNotAvailableException : SystemException
    {
        public PortNotAvailableException() { }
        public PortNotAvailableException(string message) : base(message) { }
        public PortNotAvailableException(string message, Exception inner) : base(message, inner) { }
        protected PortNotAvailableException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
