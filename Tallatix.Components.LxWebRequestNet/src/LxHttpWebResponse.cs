/*
 * Presents an ILxWebResult as an HttpWebResponse. LxHttpWebRequest builds it through the
 * serialization constructor and then assigns WebResult. The stream, length, content type and
 * headers are all read from that result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Tallatix.Components.LxWebAccess;

namespace Tallatix.Components.LxWebRequestNet {

	[Serializable]
	internal class LxHttpWebResponse : HttpWebResponse, ISerializable {
		
		/// <summary>
		/// Close, GetResponseStream, ContentLength, ContentType and Headers all dereference this,
		/// so it must be assigned before any of them is used.
		/// </summary>
		private ILxWebResult _webResult;

		internal LxHttpWebResponse (SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext) { 
		}

		public override void Close() {
			_webResult.DataStream.Close();
		}

		public override Stream GetResponseStream() {
			return _webResult.DataStream;
		}

		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		protected override void GetObjectData(SerializationInfo serializationInfo, StreamingContext streamingContext) {
			base.GetObjectData(serializationInfo, streamingContext);
		}

		internal ILxWebResult WebResult
		{
			get { return _webResult; }
			set { _webResult = value; }
		}

		public override Int64 ContentLength
		{
			get { return (Int64)_webResult.ContentLength; }
		}

		public override String ContentType
		{
			get { return _webResult.Headers["Content-Type"]; }
			set { _webResult.Headers["Content-Type"] = value; }
		}

		public override WebHeaderCollection Headers 
		{
			get
			{
				// Builds a fresh copy on each call, so changes to the returned collection do not
				// reach the web result.
				WebHeaderCollection headers = new WebHeaderCollection();

				// The cast selects the key/value pair enumeration of the result's header
				// collection.
				IEnumerator<KeyValuePair<string, string>> enumerator = ((IEnumerable<KeyValuePair<string, string>>)_webResult.Headers).GetEnumerator();
				enumerator.Reset();
				while (enumerator.MoveNext()) {
					headers.Add(enumerator.Current.Key, enumerator.Current.Value);
				}
				return headers;
			}
		}   
	}
}
