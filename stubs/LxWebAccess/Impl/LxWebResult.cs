// Stand-in for the managed LxWebAccess wrapper (Tallatix.Components.LxWebAccess.Impl): the answer of a request, with its
// status code, a copy of the response headers and the body stream.
using System.IO;
using System.Net;

namespace Tallatix.Components.LxWebAccess.Impl
{
    public class LxWebResult : ILxWebResult
    {
        private readonly HttpWebResponse _response;
        private readonly LxHttpHeaders _headers = new LxHttpHeaders();

        public LxWebResult(HttpWebResponse response)
        {
            _response = response;
            for (int i = 0; i < response.Headers.Count; i++)
                _headers.Add(response.Headers.Keys[i], response.Headers.Get(i));
        }

        public HttpStatusCode ResultCode
        {
            get { return _response.StatusCode; }
        }

        public ILxHttpHeaders Headers
        {
            get { return _headers; }
        }

        public Stream DataStream
        {
            get { return _response.GetResponseStream(); }
        }

        public long ContentLength
        {
            get { return _response.ContentLength; }
        }

        public void Dispose()
        {
            _response.Close();
        }
    }
}
