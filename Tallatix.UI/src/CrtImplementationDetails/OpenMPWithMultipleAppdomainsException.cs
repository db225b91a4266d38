/*
 * Declares an exception with no members of its own. The protected constructor rebuilds an instance
 * from serialized data, which a [Serializable] exception needs.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Security.Permissions;

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        // Methods
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
