// Stand-in for the managed LxWebAccess wrapper (Tallatix.Components.LxWebAccess.Impl): one HTTP request, run on
// HttpWebRequest with the configured proxy. HTTP status codes come back in the result; a failed name lookup, connect
// or timeout throws a WebException whose InnerException is a COMException with the server's LxWebAccessError code.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace Tallatix.Components.LxWebAccess.Impl
{
    public class LxWebRequest : ILxWebRequest
    {
        private readonly ILxWebAccess _webAccess;
        private readonly string _url;
        private readonly string _method;
        private readonly LxHttpHeaders _headers = new LxHttpHeaders();
        private readonly MemoryStream _dataStream = new MemoryStream();

        public LxWebRequest(ILxWebAccess webAccess, string url, string method)
        {
            _webAccess = webAccess;
            _url = url;
            _method = string.IsNullOrEmpty(method) ? "GET" : method;
        }

        public ILxHttpHeaders Headers
        {
            get { return _headers; }
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string UserAgent { get; set; }

        public Stream DataStream
        {
            get { return _dataStream; }
        }

        public long ContentLength
        {
            get { return _dataStream.Length; }
        }

        public ILxWebResult Execute()
        {
            var request = (HttpWebRequest)WebRequest.Create(_url);
            request.Method = _method;
            request.Proxy = CreateProxy();
            if (UserAgent != null)
                request.UserAgent = UserAgent;
            if (!string.IsNullOrEmpty(UserName))
            {
                int slash = UserName.IndexOf('\\');
                request.Credentials = slash < 0
                    ? new NetworkCredential(UserName, Password)
                    : new NetworkCredential(UserName.Substring(slash + 1), Password, UserName.Substring(0, slash));
            }
            foreach (var header in _headers)
                SetHeader(request, header.Key, header.Value);

            HttpWebResponse response;
            try
            {
                if (_dataStream.Length > 0)
                {
                    request.ContentLength = _dataStream.Length;
                    using (Stream body = request.GetRequestStream())
                        _dataStream.WriteTo(body);
                }
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                response = ex.Response as HttpWebResponse;
                if (response == null)
                    throw ToServerError(ex);
            }
            return new LxWebResult(response);
        }

        public void Dispose()
        {
            _dataStream.Dispose();
        }

        /// <summary>Mode values: 0 none, 1 automatic, 2 manual (address, port, exclude, noLocal), 3 script.</summary>
        private IWebProxy CreateProxy()
        {
            if (_webAccess.GetConfigurationValue("proxy/useSystemProxy") == "true")
                return WebRequest.GetSystemWebProxy();
            switch (_webAccess.GetConfigurationValue("proxy/mode"))
            {
                case "0":
                    return null;
                case "2":
                    string exclude = _webAccess.GetConfigurationValue("proxy/exclude");
                    var proxy = new WebProxy(_webAccess.GetConfigurationValue("proxy/address"),
                        int.Parse(_webAccess.GetConfigurationValue("proxy/port"), CultureInfo.InvariantCulture));
                    proxy.BypassProxyOnLocal = _webAccess.GetConfigurationValue("proxy/noLocal") == "true";
                    if (!string.IsNullOrEmpty(exclude))
                        proxy.BypassList = exclude.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    return proxy;
                default:
                    // automatic detection and proxy scripts are left to the system's proxy settings
                    return WebRequest.GetSystemWebProxy();
            }
        }

        /// <summary>HttpWebRequest takes its restricted headers only through properties.</summary>
        private static void SetHeader(HttpWebRequest request, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "accept":
                    request.Accept = value;
                    break;
                case "content-type":
                    request.ContentType = value;
                    break;
                case "referer":
                    request.Referer = value;
                    break;
                case "user-agent":
                    request.UserAgent = value;
                    break;
                case "if-modified-since":
                    DateTime date;
                    if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date))
                        request.IfModifiedSince = date;
                    break;
                case "connection":
                case "content-length":
                case "expect":
                case "host":
                case "transfer-encoding":
                    // set by HttpWebRequest itself
                    break;
                default:
                    request.Headers[name] = value;
                    break;
            }
        }

        private static Exception ToServerError(WebException ex)
        {
            LxWebAccessError code;
            switch (ex.Status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    code = LxWebAccessError.lxErrDestHostIsUnknown;
                    break;
                case WebExceptionStatus.ConnectFailure:
                    code = LxWebAccessError.lxErrDestHostIsDown;
                    break;
                case WebExceptionStatus.Timeout:
                    code = LxWebAccessError.lxErrDestHostTimeout;
                    break;
                default:
                    return ex;
            }
            return new WebException(ex.Message, new COMException(ex.Message, (int)code), ex.Status, null);
        }
    }
}
