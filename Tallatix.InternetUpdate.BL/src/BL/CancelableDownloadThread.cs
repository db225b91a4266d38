/*
 * Downloads every item marked for download on a background thread, and leaves the network transfer
 * of each item to a subclass. Start creates a background thread, registers it in a static list
 * shared by all instances, and starts it. AbortAllThreads aborts each registered thread that is
 * still alive and empties the list. The thread body clears every item's cancel flag, then walks
 * the items once: file-scheme URLs are copied straight to the target path, and all other URLs go
 * to DownloadSingleItem.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Hmg.Core.Diagnostics.Logging;

using Tallatix.InternetUpdate.BL.ErrorHandling;

namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// Führt den Download aller als "marked for download" gekennzeichneten Updates durch.
    /// </summary>
    public abstract class CancelableDownloadThread
    {
        private static Logger logger = LogManager.GetLogger("CancelableDownloadThread");

        /// <summary>
        /// Shared by every instance and guarded by locking on itself, so AbortAllThreads reaches
        /// threads started from any instance.
        /// </summary>
        private static readonly ICollection<Thread> _downloadThreadList = new List<Thread>();

        private readonly ICollection<IDownloadItem> _updateItems;
        protected DownloadManager _downloadManager;
        protected IContextMode _manualMode;

        /// <summary>
        /// Called on the download thread for each marked, non-cancelled item whose URL is not a
        /// file URL.
        /// </summary>
        protected abstract void DownloadSingleItem(DownloadItem item);

        public CancelableDownloadThread(
            ICollection<IDownloadItem> _updates, 
            DownloadManager manager,
            IContextMode manualMode)
        {
            _updateItems = _updates;
            this._downloadManager = manager;
            this._manualMode = manualMode;
        }

        /// <summary>
        /// Startet den Download Thread.
        /// </summary>
        public void Start()
        {
            logger.Info("LISA-Integrated download-thread started ...");
            Thread downloadThread = new Thread(_Download);
            downloadThread.IsBackground = true;
            // The suffix is the number of registered threads at this moment, so the first thread
            // after startup or after AbortAllThreads is named CancelableDownloadThread0.
            downloadThread.Name = "CancelableDownloadThread" + _downloadThreadList.Count;
            lock (_downloadThreadList)
            {
                _downloadThreadList.Add(downloadThread);
            }
            downloadThread.Start();
        }
        public static void AbortAllThreads()
        {
            lock (_downloadThreadList)
            {
                foreach (Thread thread in _downloadThreadList)
                {
                    if (thread.IsAlive)
                    {
                        thread.Abort();
                    }
                }
                _downloadThreadList.Clear();
            }
        }
        /// <summary>
        /// Thread-Funktion, die die Kommunikation und die Umsetzung der Befehle aus den 
        /// Nachrichten steuert.
        /// </summary>
        private void _Download()
        {
            try
            {
                // Cleared first so a cancel request left over from an earlier run does not skip
                // items now; the foreach casts each item to DownloadItem.
                foreach (DownloadItem item in _updateItems)
                {
                    item.Cancel = CancelMode.none;
                }

                foreach (DownloadItem item in _updateItems)
                {
                    // Cancel is checked per item, so setting an item's Cancel from another thread
                    // before its turn skips that item.
                    if (item.State == DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD && item.Cancel == CancelMode.none)
                    {
                        Uri file = new Uri(item.Url);
                        if (file.Scheme == "file") //special case for local files
                        {
                            System.IO.File.Copy(item.Url, item.FullName, true);
                            _downloadManager.UnzipDownloadedFile(item);
                        }
                        else
                        {
                            DownloadSingleItem(item);
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Rethrown before the general handler so an abort is not shown to the user as a
                // download error.
                throw;
            }
            catch (Exception ex)
            {
                // The handler sits outside the loop, so one failing item ends the loop and the
                // remaining items are not processed.
                Error.ShowErrorMessage(ErrorCode.PiaDownloadThreadError, 
                    "Beim Herunterladen ist eine Fehler aufgetreten:" + ex.Message,
                    "Thread:" + Thread.CurrentThread.Name + "\n");
            }
        }
    }
}
