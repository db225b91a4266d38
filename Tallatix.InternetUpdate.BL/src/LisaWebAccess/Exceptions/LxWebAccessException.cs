/*
 * Defines an exception type for the web access layer that adds no data of its own and passes every
 * constructor's arguments straight to ApplicationException.
 */
namespace Tallatix.InternetUpdate.LisaWebAccess.Exceptions
{
    [System.Serializable]
    public class LxWebAccessException : System.ApplicationException
    {
        public LxWebAccessException() : base() { }
        public LxWebAccessException(string message) : base(message) { }
        public LxWebAccessException(string message, System.Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Restores the exception from serialized data when the runtime deserializes it.
        /// </summary>
        protected LxWebAccessException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
