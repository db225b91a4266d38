/*
 * Registers the httplx and httpslx prefixes so WebRequest.Create passes such URIs to
 * LxHttpWebRequestCreator.
 */
using System.Net;

namespace Tallatix.Components.LxWebRequestNet {
	public sealed class LxHttpWebRequestHelper {

		private LxHttpWebRequestHelper() {
		}
		
		public static void RegisterProtocols() {
			WebRequest.RegisterPrefix("httplx", new LxHttpWebRequestCreator());
			WebRequest.RegisterPrefix("httpslx", new LxHttpWebRequestCreator());
		}
	}
}
