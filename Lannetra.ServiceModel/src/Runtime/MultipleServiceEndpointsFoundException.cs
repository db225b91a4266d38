/*
 * Serializable exception deriving from SystemException, with the usual set of constructors. None
 * of them adds state; each passes a message, an inner exception or serialization data to the base
 * class.
 */
using System;
using System.Runtime.Serialization;

namespace Lannetra.ServiceModel.Runtime
{
    [Serializable]
    public class MultipleServiceEndpointsFoundException : SystemException
    {
        #region .ctor

        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraising.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        public MultipleServiceEndpointsFoundException()
        {
        }

        public MultipleServiceEndpointsFoundException(string message) : base(message)
        {
        }

        public MultipleServiceEndpointsFoundException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Lets the runtime rebuild the exception from serialized data, for example when it crosses
        /// an AppDomain boundary.
        /// </summary>
        protected MultipleServiceEndpointsFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
