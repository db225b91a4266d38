/*
 * Builds LxHttpWebRequest objects from URIs. Create rewrites the httplx or httpslx prefix to http
 * or https, and has WebRequest.Create build an ordinary HttpWebRequest. It copies that request's
 * default settings into a SerializationInfo and passes it to the deserialization constructor of
 * LxHttpWebRequest.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace Tallatix.Components.LxWebRequestNet {
	internal class LxHttpWebRequestCreator : IWebRequestCreate {

		private SerializationInfo _siRequest;
		private readonly object _siRequestLock = new object();

		public WebRequest Create(Uri uri) {

			// The shared field is rebuilt and then read here, so the lock keeps concurrent calls
			// from swapping it in between.
			lock (_siRequestLock) {
				this.InitRequest(uri);

				return new LxHttpWebRequest(_siRequest, new StreamingContext());
			}
		}

		private void InitRequest(Uri uri) {

			String httpUri = uri.AbsoluteUri.Replace("httplx://", "http://");
			httpUri = httpUri.Replace("httpslx://", "https://");
			
			// The cast throws InvalidCastException if the registered creator for the rewritten
			// scheme returns something other than an HttpWebRequest.
			HttpWebRequest hwRequest = (HttpWebRequest)WebRequest.Create(httpUri);
			// The base HttpWebRequest deserialization constructor reads these field names, so each
			// name must match the one it expects.
			_siRequest = new SerializationInfo(typeof(HttpWebRequest), new FormatterConverter());

			_siRequest.AddValue("_HttpRequestHeaders", hwRequest.Headers, typeof(WebHeaderCollection));
			_siRequest.AddValue("_Proxy", hwRequest.Proxy, typeof(IWebProxy));
			_siRequest.AddValue("_KeepAlive", hwRequest.KeepAlive);
			_siRequest.AddValue("_Pipelined", hwRequest.Pipelined);
			_siRequest.AddValue("_AllowAutoRedirect", hwRequest.AllowAutoRedirect);
			_siRequest.AddValue("_AllowWriteStreamBuffering", hwRequest.AllowWriteStreamBuffering);
			// The write mode and redirect count start at zero, as for a fresh request.
			_siRequest.AddValue("_HttpWriteMode", 0);
			_siRequest.AddValue("_MaximumAllowedRedirections", hwRequest.MaximumAutomaticRedirections);
			_siRequest.AddValue("_AutoRedirects", 0);
			_siRequest.AddValue("_Timeout", hwRequest.Timeout);
			_siRequest.AddValue("_ReadWriteTimeout", hwRequest.ReadWriteTimeout);
			_siRequest.AddValue("_MaximumResponseHeadersLength", hwRequest.MaximumResponseHeadersLength);
			_siRequest.AddValue("_ContentLength", hwRequest.ContentLength);
			_siRequest.AddValue("_MediaType", hwRequest.MediaType);
			_siRequest.AddValue("_OriginVerb", hwRequest.Method);
			_siRequest.AddValue("_ConnectionGroupName", hwRequest.ConnectionGroupName);
			_siRequest.AddValue("_Version", hwRequest.ProtocolVersion, typeof(Version));
			_siRequest.AddValue("_OriginUri", hwRequest.RequestUri, typeof(Uri));
		}
	}
}
