using System;

namespace Tallatix.Common.Exceptions
{
    /// <summary>
    /// An error the user is told about in plain words; the original error is its inner exception.
    /// </summary>
    public class UserException : BaseException
    {
        public UserException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
