/*
 * HTTP verb strings that LxHttpWebRequest compares case-sensitively with Method to decide whether
 * to send the buffered body.
 */
using System;

namespace Tallatix.Components.LxWebRequestNet {
	internal static class LxMethodValues {
		public static String mGet = "GET";
		public static String mPost = "POST";
		public static String mOptions = "OPTIONS";
		public static String mHead = "HEAD";
		public static String mPut = "PUT";
		public static String mDelete = "DELETE";
		public static String mTrace = "TRACE";
		public static String mConnect = "CONNECT";
	}
}
