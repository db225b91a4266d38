/*
 * Downloads one item into a temporary file, reports progress to the download manager while
 * copying, and moves the file to its final name once the body is read to its end. Control runs
 * GET, status check, chunked copy with a cancel check per chunk, move, completed event; a non-OK
 * status or an exception ends in the manager's error event instead. The item's Cancel flag, read
 * on every chunk, is how another thread stops a running download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using HMG.Infrastructure.Services;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.Components.LxWebAccess;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Marketing;

namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// Used to download the updates and news files from the server.
	/// Any running download can be cancelled at any time and even by another thread.
	/// </summary>
	internal class PIADownloadThread : CancelableDownloadThread
	{
		private static Logger logger = LogManager.GetLogger("PIADownloadThread");

		/// <summary>
		/// Erstellt ein Objekt vom Typ PIADownloadThread
		/// </summary>
		/// <param name="_updates">Liste der herunter zu ladenen Updates</param>
		public PIADownloadThread(ICollection<IDownloadItem> _updates, DownloadManager manager, IContextMode manualMode) : base(_updates, manager, manualMode)
		{
		}

		protected override void DownloadSingleItem(DownloadItem item, ProUpdates proServices)
		{
			// Without a manager no event can be raised, so the item is skipped with a warning and
			// no request is sent.
			if (_downloadManager == null)
			{
				logger.Warn("No DownloadManager found");
				return;
			}
			try
			{
				// Data goes to a temporary file first; item.FullName is only replaced after the
				// body has been read completely.
				string strtempPath = LisaWebRequest.GetTempFileName(item.FullName);

				// Ggf Zielverzeichnis anlegen
				if (!Directory.Exists(item.DownloadPath))
				{
					// Creates the target directory on demand, including missing parent folders.
					Directory.CreateDirectory(item.DownloadPath);
				}

				// Running total of bytes already reported; it trails the written bytes by whatever
				// has not yet crossed the report threshold.
				int Updated = 0;
				logger.Info("WebAccessDownloadThread: filename: " + strtempPath);

                string strUrl = item.Url;
				using (LxWebAccess lxWebAccess = new LxWebAccess())
				{
					using (ILxWebSession webSession = lxWebAccess.CreateSession(IntPtr.Zero, CreateSessionFlags.WebAccessContext))
					{
						using (ILxWebRequest webRequest = webSession.CreateWebRequest(strUrl, "GET"))
						{
							using (ILxWebResult webResult = webRequest.Execute())
							{
								if (webResult.ResultCode == System.Net.HttpStatusCode.OK)
								{
									if (item.IsProItem())
									{
										// Pro items are flagged through proServices as soon as the
										// server answers OK, before any data is read, so this also
										// happens when the copy later fails or is cancelled.
										proServices.SetUpdateStatus(item.LocalUrl);
									}
                                    Stream responseStream = null;
                                    // The response stream is disposed in the finally block whether
                                    // the copy completes, is cancelled or throws.
                                    try
									{
                                        responseStream = webResult.DataStream;
                                        using (var fs = new FileStream(strtempPath, FileMode.Create))
                                        {
                                            item.SetState(DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING);
                                            ILxHttpHeaders responseHeader = webResult.Headers;
                                            int totalLength = 0;
                                            try
                                            {
                                                // A missing header or an unparsable value leaves
                                                // totalLength at 0; the empty catch lets the
                                                // download go on without a known size.
                                                if (responseHeader != null)
                                                {
                                                    String strLength = responseHeader["Content-Length"];
                                                    totalLength = Int32.Parse(strLength);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            // Reports 0 bytes of totalLength before the first
                                            // chunk is read.
                                            var downloadModified = new DownloadModifiedEventArgs(item, 0, totalLength);
                                            _downloadManager.OnDownloadModified(downloadModified);

                                            // The threshold is 1% of the size: for 1,000,000 bytes
                                            // it is 10,000, so with 4096-byte reads an event fires
                                            // every third read with 12,288 added to Updated; with
                                            // an unknown size it is 0 and every read reports.
                                            int readSoFar = totalLength / 100;
                                            int bytesTransferred = 0;
                                            int bufferSize = 4096;
                                            byte[] buffer = new byte[bufferSize];
                                            int nread;
                                            while (true)
                                            {
                                                // The chunk is read before the cancel flag is
                                                // checked, so a chunk read just before cancelling is
                                                // dropped, not written.
                                                nread = responseStream.Read(buffer, 0, buffer.Length);
                                                if (item.Cancel != CancelMode.none)
                                                {
                                                    fs.Close();
                                                    // Any cancel mode other than Exit reports progress
                                                    // back to 0 and deletes the partial file, ignoring
                                                    // errors; Exit leaves the temporary file on disk and
                                                    // raises no event.
                                                    if (item.Cancel != CancelMode.Exit)
                                                    {
                                                        try
                                                        {
                                                            downloadModified = new DownloadModifiedEventArgs(item, 0, totalLength);
                                                            _downloadManager.OnDownloadModified(downloadModified);

                                                            File.Delete(strtempPath);
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                    // Resetting the flag keeps a later run of this item
                                                    // from stopping at once; the method returns with
                                                    // neither a completed nor an error event.
                                                    item.Cancel = CancelMode.none;
                                                    return;
                                                }
                                                if (nread <= 0)
                                                {
                                                    // we are done
                                                    break;
                                                }
                                                // write to file 
                                                fs.Write(buffer, 0, nread);
                                                bytesTransferred += nread;
                                                if (bytesTransferred >= readSoFar)
                                                {
                                                    Updated += bytesTransferred;
                                                    bytesTransferred = 0;
                                                    downloadModified = new DownloadModifiedEventArgs(item, Updated, totalLength);
                                                    _downloadManager.OnDownloadModified(downloadModified);
                                                }
                                            }

                                            logger.Info("Closing response");
                                            fs.Close();
                                            // Only here does the download reach item.FullName,
                                            // followed by the completed event.
                                            LisaWebRequest.MoveDownloadedFile(strtempPath, item.FullName);
                                            // erzeugt das Eventhandling
                                            _downloadManager.FireDownloadCompleted(item);
                                        }
									}
									finally
									{
										if (responseStream != null)
										{
											responseStream.Dispose();
										}
									}
								}
								else
								{
									// A non-OK status is not an exception: it becomes a readable
									// message for the manager's error event, and no temporary file
									// is created.
									System.Net.HttpStatusCode code = webResult.ResultCode;
									string message = LisaWebRequest.TranslateHttpStatusCode(code, strUrl);
									_downloadManager.OnDownloadError(new DownloadErrorEventArgs(item, message));
								}
							}
						}
					}
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Thread aborts are rethrown so the general catch below does not report them as a
				// failed download.
				throw;
			}
			catch (Exception exc)
			{
				// Any other failure, such as network, file access or the move, is logged with the
				// item's name and sent to the manager with the exception message.
				string message = "Der Download von '" + item.Name + "' war nicht erfolgreich.\n";
				logger.Error(message + ":" + exc.Message);
				if (_downloadManager != null)
					_downloadManager.OnDownloadError(new DownloadErrorEventArgs(item, exc.Message));
			}
		}
	}
}
