using System.Collections.Generic;
using System.Threading;
using Tallatix.InternetUpdate.BL.Configuration;

namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// Manages the download of update items.
    /// </summary>
    public interface IDownloadManager
    {
        /// <summary>
        /// ReaderWriterLock is per thread and reentrant. A thread that holds a reader lock and asks
        /// for a writer lock blocks for good unless it uses UpgradeToWriterLock.
        /// </summary>
        ReaderWriterLock ReadWriteListLock { get; }
        bool IsDownloading { get; }
        IInstallationManager InstallationManager { get; }
        /// <summary>
		///		Gets whether the update process was started manually (by user) or automatically (by LISA).
		/// </summary>
        object ManualOrAutomatic { get; }

        int GetDownloadItemCount(DOWNLOAD_ITEM_STATE downloadState);

        IList<IDownloadItem> GetDownloadItemsWithState(DOWNLOAD_ITEM_STATE downloadState);
        ICollection<IDownloadItem> GetDownloadItems();

        event DownloadModifiedHandler DownloadModified;
        event DownloadCompleteHandler DownloadComplete;
        event DownloadErrorHandler DownloadError;
        event UpdatesAvailableHandler UpdatesAvailable;
        event BeforeDownloadsStartedHandler BeforeDownloadsStarted;
        event LastDownloadCompleteHandler LastDownloadComplete;
        
        bool CheckForUpdates(string strProduct, IContextMode manualMode);
        string GetUpdateFilename(string uniqID);
        bool RemoveFromDownloadList(IDownloadItem item);
        /// <summary>
        /// Takes the same IContextMode as CheckForUpdates, which decides whether error messages
        /// reach the user.
        /// </summary>
        bool Download(ICollection<IDownloadItem> downloadItems, IContextMode manualMode);
        int CheckForAssiToUpdate(IContextMode manualMode);
        /// <summary>
        /// After a undefined stop (exception, oders) of the download, items in state DOWNLOADING will stay in this state.
        /// This method sets DOWNLOADING items back to STATE_AVAILABLE.
        /// </summary>
        void VerifyDownloadingState();
        void SetState(IDownloadItem item, DOWNLOAD_ITEM_STATE state);
        
        /// <summary>
        /// Four bool parameters in a row are easy to swap, so pass them by name.
        /// </summary>
        bool LoadLocalUpdateState(string strProduct, bool bAll, bool bLocal, bool bCheckAssi, bool bCheckPro, IContextMode manualMode);
        
        int UpdatesCount { get; }
    }
}
