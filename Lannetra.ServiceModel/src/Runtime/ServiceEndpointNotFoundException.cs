using System;
using System.Runtime.Serialization;

namespace Lannetra.ServiceModel.Runtime
{
    /// <summary>
    /// Gets thrown when the ServiceApplication can't find the service endpoint declared by a client 
    /// </summary>
    [Serializable]
    public class ServiceEndpointNotFoundException : SystemException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ServiceEndpointNotFoundException() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Error message.</param>
        public ServiceEndpointNotFoundException(string message) : base(message) { }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="inner">Inner exception.</param>
        public ServiceEndpointNotFoundException(string message, Exception inner) : base(message, inner) { }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        protected ServiceEndpointNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
