namespace Lannetra.ServiceModel.UdpDiscovery
{
    using System;
    using System.Runtime.Serialization;

#if !SILVERLIGHT
    [Serializable]
#endif
    public class ServiceDiscoveryException : SystemException
    {
        public ServiceDiscoveryException()
        {
        }

        public ServiceDiscoveryException( string message )
            : base(message)
        {
        }

        public ServiceDiscoveryException( string message, Exception inner )
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDiscoveryException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/>
        /// that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/>
        /// that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="info"/> parameter is null.
        /// </exception>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">
        /// The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0).
        /// </exception>
        protected ServiceDiscoveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
