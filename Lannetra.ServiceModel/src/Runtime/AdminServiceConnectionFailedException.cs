/*
 * A SystemException subclass with no members of its own that offers the standard message,
 * inner-exception and serialization constructors. [Serializable] and the protected constructor let
 * instances be serialized, for example across AppDomain boundaries.
 */
using System;
namespace Lannetra.ServiceModel.Runtime
{
    [Serializable]
    public class AdminServiceConnectionFailedException : SystemException
    {
        public AdminServiceConnectionFailedException() { }
        public AdminServiceConnectionFailedException(string message) : base(message) { }
        public AdminServiceConnectionFailedException(string message, Exception inner) : base(message, inner) { }
        protected AdminServiceConnectionFailedException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
