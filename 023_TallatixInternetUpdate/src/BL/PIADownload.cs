/*
 * Asks a status URL whether the server is available and turns the one-byte answer into a bool.
 * Each attempt opens and disposes its own web access session, request and result; up to three
 * attempts are made, each exception is logged, and only the third failure reaches the caller.
 */
using System;
using System.Net;
using Hmg.Core.Diagnostics.Logging;

using HMG.Infrastructure.Services;
using Tallatix.Components.LxWebAccess;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Marketing;
using Properties=Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.BL
{
	public class PIADownload
	{
	    private static Logger logger = LogManager.GetLogger("PIADownload");
	
		public PIADownload() { }

		public static bool GetServerStatus2(string statusUrl, IContextMode manualMode)
		{
			// A null or empty URL falls back to the status URL from the resource file.
			if (String.IsNullOrEmpty(statusUrl))
			{
				statusUrl = Properties.Resources.StatusUrl;
			}

			// A non-OK reply or a missing data stream ends an attempt without an exception, so the
			// loop tries again without logging anything.
			for (int i = 0; i < 3; i++)
			{
				try
				{
					using (LxWebAccess lxWebAccess = new LxWebAccess())
					{
						using (ILxWebSession webSession = lxWebAccess.CreateSession(IntPtr.Zero, CreateSessionFlags.WebAccessContext))
						{
							using (ILxWebRequest webRequest = webSession.CreateWebRequest(statusUrl, "GET"))
							{
								using (ILxWebResult webResult = webRequest.Execute())
								{
									if (webResult.ResultCode == HttpStatusCode.OK)
									{
										using (var dataStream = webResult.DataStream)
										{
											if (dataStream != null)
											{
												byte[] buffer = new byte[1];
												int bytesRead = dataStream.Read(buffer, 0, buffer.Length);
                                                // wenn nur ein Byte zurück kommt, ist das fehlerhaft
                                                // die PIA-Versionen vor Mai 2009 lieferten ein 2. Byte, die Internetseitenstruktur ist aber zu Beginn 2009 geändert worden
                                                if (bytesRead != 1)
                                                {
                                                    throw new ApplicationException("Keine Verbindung");
                                                }

												// A '1' byte means available and a '0' byte means
												// not; any other byte throws, which the catch below
												// counts as a failed attempt.
												switch (buffer[0])
												{
													case (byte) '0':
														return false;
													case (byte) '1':
														return true;
													default:
														string message = string.Format("The request to {0} results in an unexpected response of byte value {1}", statusUrl, buffer[0].ToString());
														throw new ApplicationException(message);
												}
											}
										}
									}
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					logger.Error("Fehler beim Statuscheck {0} von {1}: {2}", i + 1, 3, e.Message);
					// Only the third attempt (i == 2) rethrows, keeping the original stack;
					// earlier failures are logged and retried.
					if (i == 2)
					{
						throw;
					}
				}
			}
			// Reached only when all three attempts got a non-OK status or no stream.
			return false;
		}

	}
}
