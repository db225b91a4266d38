/*
 * Implements HttpWebRequest on top of an LxWebAccess session instead of the framework's own
 * networking. GetRequestStream buffers the body in memory. GetResponse then calls InitWebResult,
 * which lazily builds the access object, applies proxy settings, creates a session and a native
 * request, copies headers, credentials, user agent and body, and executes it. InitResponse packs
 * the result into a SerializationInfo that feeds the serialization constructor of
 * LxHttpWebResponse, which wraps the result. The access object and session persist across calls,
 * while the native request is dropped after each response. The Begin methods only fire the
 * callback on a new thread, and the End methods do the blocking work.
 */
using System;
using System.Net;
using System.IO;
using System.Runtime.Serialization;
using System.Globalization;
using System.Security.Permissions;
using System.Threading;
using Tallatix.Components.LxWebAccess;

namespace Tallatix.Components.LxWebRequestNet
{
    [Serializable]
    internal class LxHttpWebRequest : HttpWebRequest, ISerializable
    {

        /// <summary>
        /// Rebuilt by InitResponse on every GetResponse and handed to the LxHttpWebResponse
        /// constructor.
        /// </summary>
        private SerializationInfo _siResponse;

        /// <summary>
        /// Created on first use and reused by every later request made through this object.
        /// </summary>
        private ILxWebAccess _webAccess;
        private ILxWebSession _session;
        /// <summary>
        /// Per-call native request, which GetResponse sets back to null so the next call builds a
        /// new one.
        /// </summary>
        private ILxWebRequest _request;
        /// <summary>
        /// Set only through the Proxy setter. While null, no proxy configuration is written and the
        /// getter falls back to base.Proxy.
        /// </summary>
        private IWebProxy _proxy;
        /// <summary>
        /// Body buffer, copied to the native request only for OPTIONS, POST and PUT.
        /// </summary>
        private MemoryStream _requestStream;

        internal LxHttpWebRequest(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        { 
        }

        private void InitResponse(ILxWebResult webResult)
        {

            // A null result leaves the status code at 0.
            HttpStatusCode hsResultCode = 0;

            if (webResult != null)
            {
                hsResultCode = webResult.ResultCode;
            }

            // The keys are the field names the HttpWebResponse serialization constructor reads.
            // Headers start empty because LxHttpWebResponse.Headers reads them from the web
            // result.
            _siResponse = new SerializationInfo(typeof(HttpWebResponse), new FormatterConverter());
            _siResponse.AddValue("m_HttpResponseHeaders", new WebHeaderCollection(), typeof(WebHeaderCollection));
            _siResponse.AddValue("m_Uri", RequestUri, typeof(Uri));
            _siResponse.AddValue("m_Certificate", null, typeof(System.Security.Cryptography.X509Certificates.X509Certificate));
            _siResponse.AddValue("m_Version", ProtocolVersion, typeof(Version));
            _siResponse.AddValue("m_StatusCode", hsResultCode);
            // This is the request's own length at this point, while
            // LxHttpWebResponse.ContentLength reads the web result instead.
            _siResponse.AddValue("m_ContentLength", ContentLength);
            _siResponse.AddValue("m_Verb", Method);
            _siResponse.AddValue("m_StatusDescription", null);
            _siResponse.AddValue("m_MediaType", MediaType);
        }

        private void InitRequest()
        {
            if (_webAccess == null)
            {
                _webAccess = new LxWebAccess.LxWebAccess();
            }

            // Runs on every InitRequest and before the session is first created, so configuration
            // values are set by then.
            this.InitProxy();

            if (_session == null)
            {
                _session = _webAccess.CreateSession(IntPtr.Zero, CreateSessionFlags.FreeThreaded);
            }
            // Uses the absolute URI and the verb from the base request.
            _request = _session.CreateWebRequest(RequestUri.AbsoluteUri, base.Method);

            for (int i = 0; i < base.Headers.Count; i++)
            {
                _request.Headers.Add(base.Headers.Keys[i], base.Headers.Get(i));
            }
        }

        private void InitProxy()
        {
            // With no proxy set, the access object's existing configuration is left untouched.
            if (_proxy == null) return;

            LxWebProxy ilxProxy = null;
            // An LxWebProxy is used as it is and a WebProxy is converted; any other IWebProxy
            // writes nothing.
            if (_proxy is LxWebProxy)
            {
                ilxProxy = _proxy as LxWebProxy;
            }
            else if (_proxy is WebProxy)
            {
                WebProxy wpProxy = _proxy as WebProxy;
                if (wpProxy != null)
                {
                    ilxProxy = new LxWebProxy(wpProxy);
                }
            }

            if (ilxProxy == null) return;

            _webAccess.SetConfigurationValue(LxConfigValues.useSystemProxy, ilxProxy.SytemProxy.ToString().ToLower(CultureInfo.InvariantCulture));

            // When the system proxy is used, no mode-specific keys are written.
            if (ilxProxy.SytemProxy)
            {
                return;
            }
            // The mode strings equal the ProxyMode numeric values, for example ProxyManual gives
            // "2".
            switch (ilxProxy.Mode)
            {
                case ProxyMode.ProxyNone:
                    _webAccess.SetConfigurationValue(LxConfigValues.proxyMode, "0");
                    break;
                case ProxyMode.ProxyAuto:
                    _webAccess.SetConfigurationValue(LxConfigValues.proxyMode, "1");
                    break;
                case ProxyMode.ProxyScript:
                    _webAccess.SetConfigurationValue(LxConfigValues.proxyMode, "3");
                    _webAccess.SetConfigurationValue(LxConfigValues.proxyScript, ilxProxy.Script);
                    break;
                case ProxyMode.ProxyManual:
                    _webAccess.SetConfigurationValue(LxConfigValues.proxyMode, "2");
                    _webAccess.SetConfigurationValue(LxConfigValues.proxyAddress, ilxProxy.Host);
                    _webAccess.SetConfigurationValue(LxConfigValues.proxyPort, ilxProxy.Port.ToString(CultureInfo.InvariantCulture));
                    _webAccess.SetConfigurationValue(LxConfigValues.proxyExclude, ilxProxy.Exclude);
                    _webAccess.SetConfigurationValue(LxConfigValues.proxyNoLocal, ilxProxy.NoLocal.ToString().ToLower(CultureInfo.InvariantCulture));
                    break;
                default:
                    _webAccess.SetConfigurationValue(LxConfigValues.useSystemProxy, ilxProxy.SytemProxy.ToString().ToLower(CultureInfo.InvariantCulture));
                    break;
            }
        }

        private ILxWebResult InitWebResult()
        {
            if (_request == null)
            {
                this.InitRequest();
            }

            NetworkCredential ncCredentials = Credentials as NetworkCredential;
            if (ncCredentials != null)
            {
                _request.UserName = ncCredentials.UserName;
                if (!String.IsNullOrEmpty(ncCredentials.Domain))
                {
                    _request.UserName = ncCredentials.Domain + '\\' + _request.UserName;
                }
                _request.Password = ncCredentials.Password;
            }
            if (UserAgent != null)
            {
                _request.UserAgent = UserAgent;
            }

            // String.Equals is ordinal and case-sensitive, so a method of "post" would not send
            // the buffered body.
            if (Method.Equals(LxMethodValues.mOptions) || Method.Equals(LxMethodValues.mPost) || Method.Equals(LxMethodValues.mPut))
            {
                if (_requestStream != null)
                {
                    Byte[] bytes = _requestStream.ToArray();
                    _request.DataStream.Write(bytes, 0, bytes.Length);
                    // After closing, CanWrite is false, so the next GetRequestStream starts a new,
                    // empty buffer.
                    _requestStream.Close();
                }
            }

            return _request.Execute();
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        protected override void GetObjectData(SerializationInfo serializationInfo, StreamingContext streamingContext)
        {
            base.GetObjectData(serializationInfo, streamingContext);
        }

        public override void Abort()
        {
        }

        public override IAsyncResult BeginGetRequestStream(AsyncCallback callback, Object state)
        {
            return this.BeginAsyncAction(callback);
        }

        public override IAsyncResult BeginGetResponse(AsyncCallback callback, Object state)
        {
            return this.BeginAsyncAction(callback);
        }

        public override Stream EndGetRequestStream(IAsyncResult asyncResult)
        {
            // The End methods ignore asyncResult and do the work synchronously on the calling
            // thread.
            return this.GetRequestStream();
        }

        public override WebResponse EndGetResponse(IAsyncResult asyncResult)
        {
            return this.GetResponse();
        }

        public override Stream GetRequestStream()
        {
            // While the buffer is still open the same stream is returned, so repeated calls keep
            // appending to one body.
            if (_requestStream == null || !_requestStream.CanWrite)
            {
                _requestStream = new MemoryStream();
            }
            _requestStream.Flush();

            return _requestStream;
        }

        public override WebResponse GetResponse()
        {

            // The result must come first, because InitResponse takes the status code from it.
            ILxWebResult webResult = this.InitWebResult();

            this.InitResponse(webResult);

            LxHttpWebResponse ilxResponse = new LxHttpWebResponse(_siResponse, new StreamingContext());
            ilxResponse.WebResult = webResult;
            // Copies the length reported by the native request back onto this request.
            base.ContentLength = (Int64)_request.ContentLength;

            _request = null;

            return ilxResponse;
        }

        public override IWebProxy Proxy
        {
            get
            {
                if (_proxy != null)
                {
                    return _proxy;
                }
                return base.Proxy;
            }
            set
            {
                _proxy = value;
            }
        }

        /// <summary>
        /// The returned result already reports completion. A new thread per call only invokes the
        /// callback, which is expected to call the matching End method.
        /// </summary>
        private IAsyncResult BeginAsyncAction(AsyncCallback callback)
        {
            IAsyncResult r = new LxAsyncResult(this, callback);
            Thread t = new Thread(new ParameterizedThreadStart(LxHttpWebRequest.EndAsyncAction));
            t.Start(r);
            return r;
        }

        private static void EndAsyncAction(Object result)
        {
            LxAsyncResult r = result as LxAsyncResult;
            // A null callback is skipped.
            if (r != null && r.Callback != null)
            {
                r.Callback(r);
            }
        }
    }
}
