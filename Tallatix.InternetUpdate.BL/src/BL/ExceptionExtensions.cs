/*
 * Extension form of Error.IsCriticalException, which makes the whole decision.
 */
using System;
using Tallatix.InternetUpdate.BL.ErrorHandling;

namespace Tallatix.InternetUpdate.BL
{
    public static class ExceptionExtensions
    {
        public static bool IsCriticalException(this Exception exception)
        {
            return Error.IsCriticalException(exception);
        }
    }
}
