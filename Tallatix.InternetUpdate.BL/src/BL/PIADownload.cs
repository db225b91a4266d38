/*
 * Asks a status URL whether a download server has capacity, reading only the first byte of the
 * response body, and tries at most twice.
 */
using System;
using System.Net;
using System.IO;

namespace Tallatix.InternetUpdate.BL
{
	public class PIADownload
	{
		private static Hmg.Core.Diagnostics.Logging.Logger logger = Hmg.Core.Diagnostics.Logging.LogManager.GetLogger("PIADownload");

		public PIADownload()
		{
		}

		public static bool GetServerStatus2(string statusUrl)
		{
			// Wenn nicht mitgegeben, dann die Resources-URL zum Checken
			if (String.IsNullOrEmpty(statusUrl))
				statusUrl = Properties.ResourcesEx.StatusUrl;

			int retryCount = 2;

			for (int i = 0; i < retryCount; i++)
			{
				try
				{
                    using (Tallatix.Components.LxWebAccess.LxWebAccess webAccess = new Tallatix.Components.LxWebAccess.LxWebAccess())
                    using (Tallatix.Components.LxWebAccess.ILxWebSession webSession = webAccess.CreateSession(IntPtr.Zero, Tallatix.Components.LxWebAccess.CreateSessionFlags.eLWS_GUERILLA))
                    using (Tallatix.Components.LxWebAccess.ILxWebRequest webRequest = webSession.CreateWebRequest(statusUrl, "GET"))
                    using (Tallatix.Components.LxWebAccess.ILxWebResult webResult = webRequest.Execute())
					{
						// A status other than OK, or a null stream, throws nothing; the loop goes
						// to the next attempt, and after the last one the method returns false.
						if (webResult.ResultCode == HttpStatusCode.OK)
						{
							using (Stream streamReader = webResult.DataStream)
							{								
								if (streamReader != null)
								{									
									byte[] readBuffer = new byte[1];
									int bytesRead = streamReader.Read(readBuffer, 0, readBuffer.Length);
									// An empty body throws, which the general catch counts as a
									// failed attempt.
									if (bytesRead != 1)
									{
										throw new ApplicationException("Keine Verbindung");
									}
									// Byte 48 gives false, 49 gives true, and any other byte
									// throws.
									switch (readBuffer[0])
									{
										case (byte)48:
											return false;
										case (byte)49:
											return true;
										default:
											var msg = string.Format(
												"The request to {0} results in an unexpected response of byte value {1}",
												statusUrl,
												readBuffer[0].ToString());
											throw new ApplicationException(msg);
									}
								}								
							}
						}
					}
				}
				catch (System.Runtime.InteropServices.COMException comEx)
				{
					// COM errors other than E_FAIL are dropped without logging, and the next
					// attempt runs.
					if (comEx.ErrorCode == unchecked((int)0x80004005)) // E_FAIL
				
						// webAccess endet bei Exceptions ebenfalls ohne weitere Aktion -> in diesem Fall wird auch nicht auf 
						// den 2.Versuch gegangen, sondern sofort zum cloud-Server gegangen!!!
						throw;
				}
				catch(Exception ex)
				{
					logger.Error("Fehler beim Statuscheck {0} von {1}: {2}", i + 1, retryCount, ex.Message);
					// Failures are only logged on the first attempt and rethrown on the second, so
					// one failure alone does not reach the caller.
					if (i == retryCount - 1)
						throw;
				}
			}

			return false;
		}
	}
}
