using System;

namespace Lannetra.ServiceModel.Runtime
{
    /// <summary>
    /// The event args that is passed when a ServiceApplicationError occurs.
    /// </summary>
    /// <remarks>
    /// When the ServiceApplication needs to signal an exception (of multiple instances) that is unhandled or resulted in a fault, a
    /// ServiceApplicationErrorEventArgs is passed to the error handler.
    /// </remarks>
    public class ServiceApplicationErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of the ServiceApplicationErrorEventArgs class.
        /// </summary>
        /// <param name="ex">The exception that was signalled.</param>
        public ServiceApplicationErrorEventArgs(ServiceApplicationException ex)
        {
            // Holds the exception as given; a null value is not rejected.
            Exception = ex;
        }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        public ServiceApplicationException Exception { get; private set; }
    }
}
