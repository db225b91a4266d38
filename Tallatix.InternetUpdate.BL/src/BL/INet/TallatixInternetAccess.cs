/*
 * Downloads a URL into a local file through LisaWebRequest. It creates the target folder first and
 * can send extra request headers taken from a hashtable.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Tallatix.Components.LxWebAccess;
using System.IO;
using Hmg.Core.Diagnostics.Logging;

namespace Tallatix.InternetUpdate.BL.INet
{
	public class TallatixInternetAccess : Tallatix.InternetUpdate.BL.INet.IInternetAccess
	{
		private static Logger logger = LogManager.GetLogger("TallatixInternetAccess");
		public TallatixInternetAccess()
		{
		}
		
		public void DownloadFile(string url, string fileName, IContextMode manualMode) 
		{
			// This overload sends no extra headers; both overloads use the static implementation.
			DownloadFile(url, fileName, null, manualMode);
		}
		public static void DownloadFile(string url, string fileName, Hashtable headers, IContextMode manualMode) 
		{
			try
			{
				string dir =Path.GetDirectoryName(fileName);
				if (! Directory.Exists(dir)) 
				{
					Directory.CreateDirectory(dir);
				}
				using (LisaWebRequest request = LisaWebRequest.Create(url, manualMode))
				{
					if (headers != null)
					{
						foreach (object key in headers.Keys)
						{
							object value= headers[key];
							// Entries with a null value are skipped, and keys and values are sent
							// as their ToString text.
							if (value != null)
								request.AddHeader(key.ToString(), value.ToString());	

						}
					}
					request.ExecuteRequest();
					request.WriteToFile(fileName);
				}
			}
			catch (System.Exception ex)
			{
				// A failure is logged together with the URL and then rethrown unchanged, so
				// callers still get the original exception and stack.
				string logmsg = String.Format("DownloadFile: Url: '{0}' Fehler: '{1}'", url, ex.Message); 
				logger.Error(logmsg);
				throw;
			}
		}

	}
}
