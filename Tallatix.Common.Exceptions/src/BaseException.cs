using System;
using System.Runtime.Serialization;

namespace Tallatix.Common.Exceptions
{
    /// <summary>
    /// Base of the product's exceptions: a message meant for the user and an identifier of the error
    /// (empty unless set; the exception dialogs then show the user message in its place).
    /// </summary>
    [Serializable]
    public class BaseException : Exception
    {
        public BaseException(string message, Exception innerException)
            : base(message, innerException)
        {
            UserMessage = message;
            ErrorIdentifier = string.Empty;
        }

        protected BaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            UserMessage = info.GetString("UserMessage");
            ErrorIdentifier = info.GetString("ErrorIdentifier");
        }

        public string ErrorIdentifier { get; set; }

        public string UserMessage { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("UserMessage", UserMessage);
            info.AddValue("ErrorIdentifier", ErrorIdentifier);
        }
    }
}
