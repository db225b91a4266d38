// Stand-in for the exceptions of the maker's installation-service client (Hmg.InstallationService.Client).
using System;

namespace Hmg.InstallationService.Client
{
    public class InstallServiceClientException : Exception
    {
        public InstallServiceClientException(string message, Exception inner = null) : base(message, inner)
        {
        }

        public string ErrorMessage { get { return Message; } }
    }

    public class InstallServiceClientConnectionException : InstallServiceClientException
    {
        public InstallServiceClientConnectionException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class InstallationServiceException : Exception
    {
        public InstallationServiceException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
