using System;

namespace Tallatix.Common.Exceptions
{
    /// <summary>
    /// Precondition checks.
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// Throws a BaseException with the message (and the given exception as inner exception) when the condition is false.
        /// </summary>
        public static void Require(bool assertion, string message, Exception inner)
        {
            if (!assertion)
                throw new BaseException(message, inner);
        }
    }
}
