/*
 * Configuration keys that LxHttpWebRequest.InitProxy passes to SetConfigurationValue, with values
 * written as strings such as lowercase booleans or mode numbers.
 */
using System;

namespace Tallatix.Components.LxWebRequestNet {
	internal static class LxConfigValues {
		public static String useSystemProxy = "proxy/useSystemProxy";
		public static String proxyMode = "proxy/mode";
		public static String proxyScript = "proxy/script";
		public static String proxyExclude = "proxy/exclude";
		public static String proxyAddress = "proxy/address";
		public static String proxyPort = "proxy/port";
		public static String proxyNoLocal = "proxy/noLocal";
	}
}
