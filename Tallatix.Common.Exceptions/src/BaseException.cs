using System;

namespace Tallatix.Common.Exceptions
{
    /// <summary>
    /// Base of the product's exceptions: a message meant for the user and an identifier of the error
    /// (empty unless set; the exception dialogs then show the user message in its place).
    /// </summary>
    public class BaseException : Exception
    {
        public BaseException(string message, Exception innerException)
            : base(message, innerException)
        {
            UserMessage = message;
            ErrorIdentifier = string.Empty;
        }

        public string ErrorIdentifier { get; set; }

        public string UserMessage { get; set; }
    }
}
