/*
 * Message-only application exception that only this assembly can construct.
 */
using System;

namespace Tallatix.InternetUpdate.BL.ErrorHandling
{
    class ServerOverloadedException : ApplicationException
    {
        internal ServerOverloadedException(string message) 
            : base(message)
        {
        }
    }
}
