// Stand-in for the managed LxWebAccess wrapper (Tallatix.Components.LxWebAccess.Impl): a session hands out requests
// that use the configuration of its access object.
namespace Tallatix.Components.LxWebAccess.Impl
{
    public class LxWebSession : ILxWebSession
    {
        private readonly ILxWebAccess _webAccess;

        public LxWebSession(ILxWebAccess webAccess)
        {
            _webAccess = webAccess;
        }

        public ILxWebRequest CreateWebRequest(string url, string method)
        {
            return new LxWebRequest(_webAccess, url, method);
        }

        public void Dispose()
        {
        }
    }
}
