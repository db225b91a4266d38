/*
 * Contract of the update manager. Callers check servers for updates, read and filter the item list
 * by state, start or cancel downloads and follow progress through events. The checking, loading
 * and download calls take an IContextMode, which tells manual from automatic runs and supplies the
 * owner window handle.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Hmg.Core.Diagnostics.Logging;
using System.Windows.Forms;
using Hmg.InstallationService.Client;
using Hmg.InstallationService.Common;

namespace Tallatix.InternetUpdate.BL {
    /// <summary>
    /// Checks for updates and manages their download.
    /// </summary>
    public interface IDownloadManager {
        /// <summary>
        /// The lock and the ManualOrAutomatic mutex are handed out as shared synchronization
        /// objects, so callers coordinate with the implementation through the same instances.
        /// </summary>
        ReaderWriterLock ReadWriteListLock { get; }

        bool IsDownloading { get; }

        IInstallationManager InstallationManager { get; }

        IInstallationServiceClient InstallationService { get; set; }

        Mutex ManualOrAutomatic { get; }

        /// <summary>
        /// The state is a flags value, so a combined mask such as STATE_ALL, which has all ten
        /// state bits set, can be passed. How combinations are matched is left to the
        /// implementation.
        /// </summary>
        int GetDownloadItemCount(DOWNLOAD_ITEM_STATE downloadState);

        IList<IDownloadItem> GetDownloadItemsWithState(DOWNLOAD_ITEM_STATE downloadState);

        ICollection<IDownloadItem> GetDownloadItems();

        event DownloadModifiedHandler DownloadModified;

        event DownloadCompleteHandler DownloadAndUnzipCompleted;

        event DownloadErrorHandler DownloadError;

        event UpdatesAvailableHandler UpdatesAvailable;

        event NotificationISCConnectionHandler ISCConnectionNotification;

        event BeforeDownloadsStartedHandler BeforeDownloadsStarted;

        event LastDownloadCompleteHandler LastDownloadComplete;

        event EventHandler<NoTallatixCustomerServerConnectionArgs> NoTallatixCustomerServerConnection;

        bool CheckForUpdates(string strProduct, IContextMode manualMode, IDictionary<ServerSource, bool> serversCapacity);

        bool CancelDownload(IDownloadItem item);

        bool DeleteDownloadedFiles(IDownloadItem item);

        bool Download(ICollection<IDownloadItem> downloadItems, IContextMode manualMode);

        int CheckForAssiToUpdate(IContextMode manualMode);

        void SetState(IDownloadItem item, DOWNLOAD_ITEM_STATE state);

        IDownloadItem FindDownloadItemBySectionName(string sectionName);

        IUpdate FindUpdateForDownloadItem(IDownloadItem item);

        void TryAddUpdate(IDownloadItem item);

        bool LoadUpdateItemList(string strProduct, bool bCheckAssi, IContextMode manualMode);

        int UpdatesCount { get; }

        void SynchronizeNetSetupLDCsToClient();

        void LoadUpdateListLisaFirst(string strProduct, IContextMode manualMode);

        bool CheckItemVersion(IDownloadItem downloadItem);
    }
}
