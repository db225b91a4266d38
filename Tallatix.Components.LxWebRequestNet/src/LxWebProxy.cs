/*
 * Carries proxy settings that LxHttpWebRequest.InitProxy turns into LxWebAccess configuration
 * values. The parameterless constructor selects the system proxy, and the WebProxy constructor
 * selects manual mode with host, port and bypass list. The IWebProxy members do no routing:
 * GetProxy returns the destination unchanged and IsBypassed always returns true.
 */
using System;
using System.Net;

namespace Tallatix.Components.LxWebRequestNet {
	/// <summary>
	/// These numbers are written as the proxy/mode configuration value.
	/// </summary>
	public enum ProxyMode {
		ProxyNone = 0,
		ProxyAuto = 1,
		ProxyManual = 2,
		ProxyScript = 3
	}

	public sealed class LxWebProxy : IWebProxy {

		private ICredentials _credentials;
		private int _port;
		private string _script;
		private bool _sytemProxy;
		private string _exclude;
		private string _host;
		private bool _local;
		private ProxyMode _mode;

		/// <summary>
		/// If proxy or its Address is null, every field keeps its default: SytemProxy false, Mode
		/// ProxyNone, Host null. A bypass list of "a" and "b" gives Exclude "a;b".
		/// </summary>
		public LxWebProxy(WebProxy proxy) {
			
			if (proxy != null && proxy.Address != null) {

				_port = proxy.Address.Port;
				_host = proxy.Address.Host;
				_script = String.Empty;
				_local = proxy.BypassProxyOnLocal;
				_mode = ProxyMode.ProxyManual;

				for (int i = 0; i < proxy.BypassArrayList.Count; i++) {
					if (!String.IsNullOrEmpty(_exclude)) {
						_exclude += ";";
					}
					_exclude += proxy.BypassArrayList[i];
				}
			}
		}

		/// <summary>
		/// With SytemProxy true, InitProxy writes only useSystemProxy and then stops.
		/// </summary>
		public LxWebProxy() {
			_sytemProxy = true;
			_mode = ProxyMode.ProxyNone;
		}

		public int Port {
			get { return _port; }
			set { _port = value; }
		}

		public String Script {
			get { return _script; }
			set { _script = value; }
		}

		public bool SytemProxy {
			get { return _sytemProxy; }
			set { _sytemProxy = value; }
		}

		public String Exclude {
			get { return _exclude; }
			set { _exclude = value; }
		}

		public String Host {
			get { return _host; }
			set { _host = value; }
		}

		public bool NoLocal {
			get { return _local; }
			set { _local = value; }
		}

		public ProxyMode Mode {
			get { return _mode; }
			set { _mode = value; }
		}

		#region Implementierung von IWebProxy

		Uri IWebProxy.GetProxy(Uri destination) {
			return destination;
		}

		bool IWebProxy.IsBypassed(Uri host) {
			return true;
		}

		ICredentials IWebProxy.Credentials {
			get { return _credentials; }
			set { _credentials = value; }
		}

		#endregion
	}
}
