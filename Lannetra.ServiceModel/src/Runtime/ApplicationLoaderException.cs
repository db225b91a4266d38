using System;
using System.Runtime.Serialization;

namespace Lannetra.ServiceModel.Runtime
{
    /// <summary>
    /// The Exception that is thrown when something goes wrong while loading the ServiceApplication.
    /// </summary>
    [Serializable]
    public class ApplicationLoaderException : SystemException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ApplicationLoaderException() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Error message.</param>
        public ApplicationLoaderException(string message) : base(message) { }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="inner">Inner exception.</param>
        public ApplicationLoaderException(string message, Exception inner) : base(message, inner) { }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        protected ApplicationLoaderException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
