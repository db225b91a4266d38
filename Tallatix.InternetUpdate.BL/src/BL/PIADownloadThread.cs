/*
 * HTTP form of the per-item download. DownloadSingleItem opens a session and a GET request, runs
 * the request through RetryPolicy with the item's retry delays and a Tracker, and passes the
 * result to ReadDataStream, which opens a temp file for Download. Download copies 4 KB reads into
 * the file, raises progress and checks the cancel flag after each read. On completion it moves the
 * file to FullName, sends a success event and unzips. Errors are logged and reported through
 * OnDownloadError rather than thrown, so the base loop goes on with the next item.
 */
namespace Tallatix.InternetUpdate.BL
{
    using System;
    using System.IO;
    using System.Threading;
    using Tallatix.InternetUpdate.BL.ErrorHandling;
    using Hmg.Core.Diagnostics.Logging;
    using Tallatix.Components.LxWebAccess;
    using System.Collections.Generic;

    internal class PIADownloadThread : CancelableDownloadThread
    {
        private static Logger logger = LogManager.GetLogger("PIADownloadThread");
        /// <summary>
        /// Replaced for each item in DownloadSingleItem and read later in Download for the success
        /// event, so one instance tracks one item at a time.
        /// </summary>
        private Tracker _tracker = null;

        public PIADownloadThread(ICollection<IDownloadItem> _updates, DownloadManager manager, IContextMode manualMode)
            : base(_updates, manager, manualMode)
        {
        }

        protected override void DownloadSingleItem(DownloadItem item)
        {
            // Without a manager there is no target for progress or error events, so the item is
            // skipped with a warning.
            if (_downloadManager == null)
            {
                logger.Warn("No DownloadManager found");
                return;
            }

            _tracker = new Tracker(item.Url, item.ServerSource);
            try
            {
                // Data is written under this temp name and reaches item.FullName only through
                // MoveDownloadedFile, after the whole stream has been read.
                string tempFileName = LisaWebRequest.GetTempFileName(item.FullName);
                if (!Directory.Exists(item.DownloadPath)) {
                    Directory.CreateDirectory(item.DownloadPath);
                }
                logger.Info("PIADownloadThread: filename: " + tempFileName);

                IList<int> tryDelays = item.TryDelayMS;

                using (LxWebAccess lxWebAccess = new LxWebAccess())
                {
                    using (var session = lxWebAccess.CreateSession(IntPtr.Zero, CreateSessionFlags.normal))
                    {
                        using (var request = session.CreateWebRequest(item.Url, "GET"))
                        {
                            // The result, request, session and web-access object are disposed in
                            // reverse order of creation when the block ends or throws.
                            using (ILxWebResult result = RetryPolicy.Execute(() => request.Execute(), tryDelays, _tracker))
                            {
                                ReadDataStream(item, result, tempFileName);
                            }
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // _tracker is assigned before the try, so it is already set here even when the
                // temp-name or directory step fails.
                _tracker.ExecuteTrackingRequest(TrackingEvent.Error);
                const string exMessageHeader = "Der Download von '{0}' war nicht erfolgreich.\n";
                string exMessage = string.Format(exMessageHeader, item.Name) + ":" + ex.Message;
                logger.Error(exMessage);
                _downloadManager.OnDownloadError(new DownloadErrorEventArgs(item, ex.Message));
            }
        }

        private void ReadDataStream(DownloadItem item, ILxWebResult result, string tempFileName)
        {
            Stream dataStream = null;
            try
            {
                dataStream = result.DataStream;
                // FileMode.Create truncates a temp file left from an earlier attempt.
                using (FileStream tempFileStream = new FileStream(tempFileName, FileMode.Create))
                {
                    item.SetState(DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING);

                    ILxHttpHeaders headers = result.Headers;
                    int BytesTotal = 0;
                    try
                    {
                        if (null != headers)
                        {
                            string strBytesTotal = headers["Content-Length"];
                            // A missing or non-numeric Content-Length, or one above int.MaxValue,
                            // throws and is ignored, which leaves BytesTotal at 0.
                            BytesTotal = int.Parse(strBytesTotal);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    Download(item, BytesTotal, dataStream, tempFileStream, tempFileName);
                }
            }
            finally
            {
                // Disposed here rather than in a using so the stream is released even if creating
                // the temp file throws.
                if (null != dataStream)
                {
                    dataStream.Dispose();
                }
            }
        }
        private void Download(DownloadItem item, int BytesTotal, Stream stream, FileStream tempFileStream, string tempFileName)
        {
            int BytesReaded = 0;

            DownloadModifiedEventArgs _progressArgs = new DownloadModifiedEventArgs(item, 0);
            _downloadManager.OnDownloadModified(_progressArgs);

            // Progress is raised about once per percent: for a BytesTotal of 1,000,000 the block
            // is 10,000 bytes. When BytesTotal is 0 or below 100, the block is 0, so every read
            // raises progress.
            int iDownloadBlockSizeByte = BytesTotal / 100;
            int iChunkSizeBytes = 0;

            int nBufferSizeBytes = 4 * 1024; //4096;
            byte[] buffer = new byte[nBufferSizeBytes];
            while (true)
            {
                // The read happens before the cancel check, so the block read when a cancel is
                // noticed is dropped.
                int nBytesRead = stream.Read(buffer, 0, buffer.Length);
                if (item.Cancel != CancelMode.none)
                {
                    tempFileStream.Close();

                    // Exit keeps the temp file and sends no reset; any other cancel mode resets
                    // progress to 0 and deletes the temp file, ignoring any failure.
                    if (item.Cancel != CancelMode.Exit)
                    {
                        try
                        {
                            DownloadModifiedEventArgs resetArgs = new DownloadModifiedEventArgs(item, 0);
                            _downloadManager.OnDownloadModified(resetArgs);
                            File.Delete(tempFileName);
                        }
                        catch (Exception)
                        {
                        }

                    }
                    // Cleared so the item can be downloaded again in a later run.
                    item.Cancel = CancelMode.none;
                    return;
                }

                if (nBytesRead <= 0)
                    break;

                tempFileStream.Write(buffer, 0, nBytesRead);

                iChunkSizeBytes += nBytesRead;
                if (iChunkSizeBytes >= iDownloadBlockSizeByte)
                {
                    // Only full chunks are added here, so the bytes of a final chunk smaller than
                    // the block are written but not counted in progress.
                    BytesReaded += iChunkSizeBytes;
                    iChunkSizeBytes = 0;

                    int iPercent = DownloadManager.GetModifiedPercent(BytesReaded, BytesTotal);
                    DownloadModifiedEventArgs _progressArgs3 = new DownloadModifiedEventArgs(item, iPercent);
                    _downloadManager.OnDownloadModified(_progressArgs3);
                }
            }

            logger.Info("Closing response");
            // Closed before the move so the temp file has no open handle from this stream.
            tempFileStream.Close();
            LisaWebRequest.MoveDownloadedFile(tempFileName, item.FullName);

            _tracker.ExecuteTrackingRequest(TrackingEvent.Success);
            _downloadManager.UnzipDownloadedFile(item);
        }
    }
}
