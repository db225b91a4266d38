/*
 * Runs the update cycle. It reads the LDC descriptions listed in the registry, downloads fresh LDC
 * files, turns their XML update lists into download items, downloads the items the caller picks,
 * unpacks them, and reports each stage through events. CheckForUpdates drives the first half by
 * calling LoadLdcList, DownloadLDCs and then the update-list loader, which fill _ldcItems and
 * _updateItems, each under its own ReaderWriterLock. Download sends each chosen item either to an
 * in-process PIADownloadThread or to the installation service client, whose progress, completion
 * and failure callbacks are matched back to items through a Guid dictionary. Download progress is
 * scaled to 0–80 percent and unzip progress to 80–100, and LastDownloadComplete fires once no item
 * is marked or downloading.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Security;
using Hmg.Core.Diagnostics.Logging;
using Hmg.InstallationService.Client;
using Hmg.InstallationService.Common;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Feedback;
using Tallatix.InternetUpdate.BL.ProxyHandling;
using Tallatix.InternetUpdate.BL.SpecialServices;
using LxInfoService.General;
using Tallatix.Components.LxWebAccess;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// Central state holder for one update session: the LDC list, the current update items, and the
    /// download ids issued by the installation service all live here and are changed only through
    /// the methods below.
    /// </summary>
    public class DownloadManager : IDownloadManager
    {
        #region constants ...

        /// <summary>
        /// Downloading fills 0 to this value on the progress bar and unzipping fills the remaining
        /// 20 points, so one item's bar runs 0–100 across both stages (see GetModifiedPercent and
        /// UnzipProgress).
        /// </summary>
        internal const int ProgressDownloadSplitPercent = 80;
    
        #endregion constants ...

        #region member variables ...

        /// <summary>
        /// Guards _updateItems. Readers take it to count, copy or change item state; writers take
        /// it when the list is cleared or new items are built in GetAllDownloadItems.
        /// </summary>
        private readonly ReaderWriterLock _rwListLock = new ReaderWriterLock();
        /// <summary>
        /// Guards _ldcItems. It is held as writer while the list is cleared or appended and as
        /// reader while DownloadLDCs or LoadUpdateItemList walk it.
        /// </summary>
        private readonly ReaderWriterLock _ldcItemsLock = new ReaderWriterLock();
        /// <summary>
        /// Static counter shared by all instances, used only to give unnamed threads a numbered
        /// name in OnDownloadModified.
        /// </summary>
        private static int _threadCount;
        /// <summary>
        /// Items produced from the LDC update lists after version and target-group filtering;
        /// protected so derived managers can read it directly.
        /// </summary>
        protected readonly List<IDownloadItem> _updateItems = new List<IDownloadItem>();
        /// <summary>
        /// One entry per LDC file listed in the registry, rebuilt from scratch on every LoadLdcList
        /// call.
        /// </summary>
        private readonly IList<LDCDownloadItem> _ldcItems = new List<LDCDownloadItem>();
        /// <summary>
        /// Maps the Guid returned by DownloadFileAsync to its item, because service callbacks carry
        /// only that Guid. Entries are added in SubscribeToIscDownloadEvents and removed when a
        /// download succeeds or is cancelled.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IDownloadItem> _itemsInDownloadByIsc = new ConcurrentDictionary<Guid, IDownloadItem>();
        /// <summary>
        /// Named mutex shared across processes, created without initial ownership. This class only
        /// exposes it through ManualOrAutomatic and never waits on it itself.
        /// </summary>
        private readonly Mutex _ManualOrAutomatic = new Mutex(false, "Tallatix.Lisa.DownloadOrLoadLDCs");
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion member variables ...
        #region properties ...
        /// <summary>
        /// Exposes the update-list lock so collaborators such as the installation manager can take
        /// the same lock as this class.
        /// </summary>
        public ReaderWriterLock ReadWriteListLock
        {
            get
            {
                return _rwListLock;
            }
        }

        public ReaderWriterLock LdcItemsLock
        {
            get
            {
                return _ldcItemsLock;
            }
        }

        public Mutex ManualOrAutomatic
        {
            get
            {
                return _ManualOrAutomatic;
            }
        }

        /// <summary>
        /// Created in both constructors with a back reference to this manager, so it is never null
        /// after construction.
        /// </summary>
        private readonly IInstallationManager _installationManager;

        public IInstallationManager InstallationManager
        {
            get
            {
                return _installationManager;
            }
        }

        private IInstallationServiceClient _installationService;

        /// <summary>
        /// On first read, creates the client and attaches event handlers when none was injected.
        /// The setter replaces the client without attaching any handlers, so callbacks come only
        /// from a client that was wired up elsewhere.
        /// </summary>
        public IInstallationServiceClient InstallationService
        {
            get
            {
                if (_installationService == null)
                {
                    InitializeInstallationService();
                }
                return _installationService;
            }
            set
            {
                _installationService = value;
            }
        }

       
        #endregion properties ...
        #region Constructors ...

        /// <summary>
        /// Leaves the client field null so the first InstallationService read creates and
        /// subscribes a default client.
        /// </summary>
        public DownloadManager()
         {
            _installationManager = new InstallationManager(this);
         }

        /// <summary>
        /// Uses the given client as is. InitializeInstallationService runs only while the field is
        /// null, so none of this manager's handlers are attached to it here.
        /// </summary>
        public DownloadManager(IInstallationServiceClient isc)
        {
            _installationService = isc;
            _installationManager = new InstallationManager(this);
        }

        #endregion Constructors ...

        #region methods ...
        #region INSTALLATION SERVICE CLIENT

        private void InitializeInstallationService()
        {
            // The field is assigned before the try block, so if subscribing fails the
            // half-initialized client stays in place and the property getter does not try again.
            Logger.Info(CultureInfo.InvariantCulture, "Start InitializeInstallationService");
            _installationService = new InstallationServiceClient();

             try
            {
                // The download handlers are attached before SubscribeNotifications so no
                // notification arriving right after subscription is missed; authentication and
                // connection-lost handlers follow.
                _installationService.DownloadProgress += IscDownloadProgress;
                _installationService.DownloadComplete += IscDownloadComplete;
                _installationService.DownloadFailed += IscDownloadFailed;

                _installationService.SubscribeNotifications();
                _installationService.DownloadAuthenticationRequired += DownloadAuthenticationRequired;
                _installationService.NotificationConnectionLost += NotificationConnectionLost;
            }
            catch (InstallServiceClientException isce)
            {
                string errorMessage = isce.ErrorMessage;
                Logger.Error("InitializeInstallationService failed: " + errorMessage);
                // Feedback is sent on a background task so the possibly slow upload does not hold
                // up start-up; the same message then goes to connection listeners as a lost
                // connection.
                Task.Factory.StartNew(() => TrySendFeedBack(isce, "InitializeInstallationService"));

                NotifyConnectionEvent(true, errorMessage);
            }

            Logger.Info(CultureInfo.InvariantCulture, "End InitializeInstallationService");
        }
                
        /// <summary>
        /// Raised by the client when its notification channel drops. The message is forwarded as a
        /// connection-lost notification so the UI can warn that progress updates may stop.
        /// </summary>
        internal void NotificationConnectionLost(object sender, NotificationConnectionLostEventArgs eventInfo)
        {
            var message = "Connection to Installation Service lost. Progress notification of Lisa may not work any more.";
            NotifyConnectionEvent(true, message);
            Logger.Error(message);
        }
        #endregion

        #region PROXY
        /// <summary>
        /// Handles a service download that needs proxy credentials. It optionally sends a feedback
        /// report, asks the user for credentials for the system proxy, applies them to the default
        /// proxy and to the event arguments, and restarts the same download id. If the user cancels
        /// the prompt, the download is left as is and only an info line is logged.
        /// </summary>
        internal void DownloadAuthenticationRequired(object sender, DownloadAuthenticationRequiredEventArgs e)
        {
            try
            {
                // Inner try so a failed feedback upload is only logged and the credential prompt
                // is still shown.
                try
                {
                    var feedback = new FeedbackManager();
                    if (feedback.IsFeedBackAllowedToSend)
                    {
                        var fb = new LisaFeedback
                        {
                            Result = Feedback.ActionResult.Failed,
                            Operation = Operation.Download,
                            Method = "DownloadAuthenticationRequired",
                            ErrorType = "DownloadAuthenticationRequired",
                            ErrorDescription = string.Format("Id={0}, Url = {1}, Errorcode: DownloadAuthenticationRequired", e.Id, e.Url.OriginalString)
                        };
                        feedback.CreateFeedback(fb);
                        // Attaches the service's own log file list to the report; this reads the
                        // field directly, so the client must already exist, which it does because
                        // the event comes from it.
                        feedback.AddFilesToUpload(_installationService.GetFeedbackFileList());
                        feedback.SendFeedback();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Warn("Exception sending feedback in DownloadAuthenticationRequired: {0}", ex.Message);
                }

                var proxy = WebRequest.GetSystemWebProxy();
                // When the URL bypasses the proxy there is no proxy address to show, so the prompt
                // shows a fixed label instead.
                var proxieUrl = proxy.IsBypassed(e.Url) ? "InfoService Proxy" : proxy.GetProxy(e.Url).AbsoluteUri;
                using (var password = new SecureString())
                {
                    StringBuilder nameBuilder;
                    if (AquireProxyCredentials.GetCredentials("InfoService", 
                        "Bitte geben Sie den Benutzernamen und das Passwort für Ihren Proxy ein.",
                            proxieUrl, out nameBuilder, true, password))
                    {
                        // Each credential gets its own Copy of the SecureString because the
                        // original is disposed when the using block ends.
                        proxy.Credentials = new NetworkCredential(nameBuilder.ToString(), password.Copy());
                        WebRequest.DefaultWebProxy = proxy;
                        // Setting the credentials on the event arguments hands them back to the
                        // service side, and the download is restarted by id right after.
                        e.ProxyCredentials = new NetworkCredential(nameBuilder.ToString(), password.Copy());

                        _installationService.RestartDownloadFileAsync(e.Id);
                    }
                    else
                    {
                        Logger.Info(string.Format(CultureInfo.CurrentCulture, "User didd't provide credentials for proxy authentication "));
                    }
                }
            }
            catch (InstallServiceClientException isce)
            {
                // A restart failure reported by the client is only logged; other exceptions are
                // logged as fatal and also swallowed, so this handler never throws back into the
                // client.
                Logger.Warn("RestartDownloadFileAsync operation failed due to following error " + isce.ErrorMessage);
            }
            catch (Exception ex)
            {
                Logger.Fatal(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", ex.GetType(), ex.Message));
            }
        }
        #endregion

        /// <summary>
        /// Returns false only when unpacking throws, after showing an error to the user. A non-zip
        /// item skips unpacking and goes straight to the 100 percent report, so callers treat it as
        /// unpacked.
        /// </summary>
        private bool UnzipInstallationFile(IDownloadItem item)
        {
            if (item.IsZip)
            {
                try
                {
                    // Removes the folder left by an earlier unpack so it holds only this archive's
                    // files. A failed delete is logged and unpacking is tried anyway.
                    if (Directory.Exists(item.UnzipFolder))
                    {
                        Directory.Delete(item.UnzipFolder, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Could not delete UnzipFolder {0}", ex.Message);
                }

                string fileName = item.FullName;

                try
                {
                    Logger.Info("Entpacken von {0} wird vorbereitet", fileName);
                    var fileUnzipper = new FileUnzipper(item);
                    // UnzipProgress turns the unzipper's 0–100 into the 80–100 part of the item's
                    // bar.
                    fileUnzipper.Progress += UnzipProgress;
                    Logger.Info("Unzip-step started for " + item.Name + ", attempting to unzip to " + item.UnzipFolder + " location");
                    fileUnzipper.UnzipFile(fileName, item.UnzipFolder);
                    // The handler is detached after success; on an exception the unzipper object
                    // is dropped with it still attached.
                    fileUnzipper.Progress -= UnzipProgress;
                    Logger.Info("Unzip step completed for " + item.Name + ", now will proceed to next step ...");
                }
                catch (Exception ex)
                {
                    Logger.Error("Fehler beim Entpacken: {0}, {1}", ex.Message, ex.StackTrace);
                    Error.ErrorException("Die Datei " + fileName + " konnte nicht entpackt werden. Bitte beenden Sie alle Programme und versuchen es erneut.", ex);
                    return false;
                }
            }

            // The final 100 percent is reported even when the unzipper's last progress step fell
            // short of it.
            OnDownloadModified(new DownloadModifiedEventArgs(item, 100));

            return true;
        }

        /// <summary>
        /// Scales a byte count into 0..ProgressDownloadSplitPercent. Example: 512 of 1024 bytes
        /// gives 512*80/1024 = 40. A total of zero yields 0 instead of dividing by zero. The
        /// multiplication is done in long before dividing, so small fractions are not cut to 0
        /// first.
        /// </summary>
        internal static int GetModifiedPercent(long bytesDownloaded, long totalBytes)
        {
            int percent = 0;
            if (totalBytes != 0)
            {
                percent = (int) (((bytesDownloaded * ProgressDownloadSplitPercent)/totalBytes));
            }
            return percent;
        }
        
        /// <summary>
        /// Maps unzip progress into the upper 20 points: 50 percent gives 50*0.2 = 10, so 80+10 =
        /// 90; 100 percent gives 100. A null item is ignored.
        /// </summary>
        private void UnzipProgress(IDownloadItem item, int percent)
        {
            if (item != null)
            {
                //Multiply by a factor and add the difference to li_downloadprogress_split_percent(e.g. 80)
                float temp_percent = percent*0.2f;
                int totalPercent = ProgressDownloadSplitPercent + (int) temp_percent;

                OnDownloadModified(new DownloadModifiedEventArgs(item, totalPercent));
            }
        }

        /// <summary>
        /// Gives the current thread a name if it has none (helps tell log lines apart), then raises
        /// DownloadModified synchronously on the calling thread, which may be a service callback or
        /// download thread.
        /// </summary>
        internal void OnDownloadModified(DownloadModifiedEventArgs e)
        {
            Thread t;
            try
            {
                t = Thread.CurrentThread;
                if (String.IsNullOrEmpty(t.Name))
                {
                    _threadCount++;
                    t.Name = @"Thread: " + _threadCount.ToString();
                }
            }
            catch (Exception ex)
            {
                // Only critical exceptions leave this method; anything else from naming the thread
                // is logged and the event is still raised.
                if (Error.IsCriticalException(ex))
                    throw;

                Logger.Warn("DownloadModified Nachricht konnte nicht verarbeitet werden {0}", ex.Message);
            }

            if (DownloadModified != null)
            {
                DownloadModified(this, e);
            }
        }

        /// <summary>
        /// Raises LastDownloadComplete only when no item carries the marked or downloading flag. It
        /// runs after every completion and every error, so the event follows whichever item of a
        /// batch finishes last, successfully or not.
        /// </summary>
        protected void ReportResult()
        {
            // The two flags are combined into one mask; GetDownloadItemCount counts items matching
            // either of them.
            bool downloading = GetDownloadItemCount(DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD | DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING) > 0;

            if (downloading)
                return;

            if (LastDownloadComplete != null)
            {
                LastDownloadComplete(this);
            }
        }

        /// <summary>
        /// Unpacks, registers the result with the service, then raises the completion event.
        /// Returns true only when unpacking succeeded; a non-critical exception from the completion
        /// listeners is logged and does not change the result.
        /// </summary>
        internal bool UnzipDownloadedFile(IDownloadItem item)
        {
            try
            {
                if (UnzipInstallationFile(item))
                {
                    TryAddUpdate(item);
                    try
                    {
                        OnDownloadAndUnzipCompleted(new DownloadCompleteEventArgs(item));
                    }
                    catch (Exception ex)
                    {
                        if (Error.IsCriticalException(ex))
                            throw;

                        Logger.Warn("DownloadCompleted Nachricht konnte nicht verarbeitet werden {0}", ex.Message);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                // Critical exceptions are logged and rethrown; all others make the method return
                // false without marking the item as failed.
                if (Error.IsCriticalException(e))
                {
                    Logger.Error("Unzip operation raised an error {0}", e.Message);
                    throw;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Registers the unpacked folder with the service only for items with an MSI product code,
        /// and only when no available update already has this item's LDC section, so a repeated
        /// completion does not add it twice. Service errors are stored in the item's ErrorText
        /// instead of being thrown.
        /// </summary>
        public void TryAddUpdate(IDownloadItem item)
        {
            if (item.MSIProductCode != Guid.Empty)
            {
                try
                {
                    var updateAvailable = FindUpdateForDownloadItem(item);
                    if (updateAvailable == null)
                    {
                        InstallationService.AddUpdate(item.UnzipFolder, item.EmergencyUpdate);
                    }
                }
                catch (InstallationServiceException isse)
                {
                    item.ErrorText = "Es ist ein Fehler bei AddUpdate aufgetreten: " + isse.Message;
                    Logger.Warn("AddUpdate call failed " + item.Name + " due to following error :" + isse.Message);
                }
                catch (InstallServiceClientException isce)
                {
                    item.ErrorText = "Es ist ein Fehler bei AddUpdate aufgetreten: " + isce.Message;
                    Logger.Warn("AddUpdate call failed " + item.Name + " due to following error :" + isce.Message);
                }
            }
        }

        /// <summary>
        /// The state is set to downloaded before listeners run so they see the final state, and
        /// ReportResult comes last so LastDownloadComplete follows the per-item event.
        /// </summary>
        internal void OnDownloadAndUnzipCompleted(DownloadCompleteEventArgs e)
        {
            SetState(e.DownloadItem, DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
            if (DownloadAndUnzipCompleted != null)
            {
                DownloadAndUnzipCompleted(this, e);
            }

            ReportResult();
        }

        /// <summary>
        /// The item may be null, for example when a callback had an unknown Guid; then only the
        /// event and ReportResult run.
        /// </summary>
        internal void OnDownloadError(DownloadErrorEventArgs e)
        {
            IDownloadItem item = e.DownloadItem;
            if (item != null)
            {
                item.ErrorText = e.ErrorText;
                SetState(item, DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR);
            }

            if (DownloadError != null)
            {
                DownloadError(this, e);
            }

            ReportResult();
        }

        /// <summary>
        /// Thin raiser; callers decide when updates count as available (see LoadUpdateItemList).
        /// </summary>
        protected void OnUpdatesAvailable(UpdatesAvailableEventArgs e)
        {
            if (UpdatesAvailable != null)
            {
                UpdatesAvailable(this, e);
            }
        }

        /// <summary>
        /// Read without taking the list lock.
        /// </summary>
        public int UpdatesCount
        {
            get
            {
                return _updateItems.Count;
            }
        }

        /// <summary>
        /// Counts items whose State shares at least one flag with the mask, so STATE_AVAILABLE |
        /// STATE_DOWNLOADED counts items in either state.
        /// </summary>
        public int GetDownloadItemCount(DOWNLOAD_ITEM_STATE downloadState)
        {
            ReadWriteListLock.AcquireReaderLock(Int32.MaxValue);
            try
            {
                return _updateItems.Count(item => (item.State & downloadState) != 0);
            }
            finally
            {
                ReadWriteListLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Returns a new list so callers can walk the result after the reader lock has been
        /// released.
        /// </summary>
        public IList<IDownloadItem> GetDownloadItemsWithState(DOWNLOAD_ITEM_STATE downloadState)
        {
            ReadWriteListLock.AcquireReaderLock(Int32.MaxValue);
            try
            {
                var items = new List<IDownloadItem>();

                items.AddRange(_updateItems.Where(item => (item.State & downloadState) != 0));

                return items;
            }
            finally
            {
                ReadWriteListLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Snapshot copy taken under the reader lock; later changes to _updateItems do not show up
        /// in it.
        /// </summary>
        public ICollection<IDownloadItem> GetDownloadItems()
        {
            ReadWriteListLock.AcquireReaderLock(Int32.MaxValue);
            try
            {
                return new List<IDownloadItem>(_updateItems);
            }
            finally
            {
                ReadWriteListLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Unlike GetDownloadItemCount this compares State for equality, so an item whose State
        /// combines several flags counts only when it is exactly one of these two values.
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                ReadWriteListLock.AcquireReaderLock(Int32.MaxValue);
                try
                {
                    return _updateItems.Any(item => item.State == DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING || item.State == DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD);
                }
                finally
                {
                    ReadWriteListLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// starts the update process.
        /// </summary>
        /// <returns>true when updates can be downloaded, false on errors</returns>
        public bool CheckForUpdates(string strProduct, IContextMode manualMode, IDictionary<ServerSource, bool> serversCapacity)
        {
            // Returns false only when the LDC list cannot be loaded. Exceptions from DownloadLDCs,
            // such as ServerOverloadedException or any error in product update mode, pass to the
            // caller. Otherwise the result is whether _updateItems holds anything after loading,
            // read without the list lock.
            Logger.Info("CheckForUpdates mit bForcedSearch = " + manualMode.ManualMode);

            Logger.Info("checkForUpdates({0}) \r\n LoadLdcList", strProduct);
            bool result = LoadLdcList(strProduct);

            if (!result)
                return false;

            Logger.Info("Start downloading ldc files ...");
            DownloadLDCs(manualMode, serversCapacity);

            LoadUpdateListLisaFirst(strProduct, manualMode);
            var updatesAvailable = _updateItems.Count > 0;
            
            Logger.Info(updatesAvailable ? "Updates are available" : "No updates are available (check online if there are updates there)");

            return updatesAvailable;
        }

        public void LoadUpdateListLisaFirst(string strProduct, IContextMode manualMode)
        {
            // The product's own list is loaded only when the Assi check found nothing or failed (0
            // or -1); if it found updates, those stay in _updateItems.
            if (CheckForAssiToUpdate(manualMode) <= 0)
            {
                LoadUpdateItemList(strProduct, false, manualMode);
            }
        }

        /// <summary>
        /// loads updates for the Assistent.
        /// Should be used to update the Assistent when there is no Update available
        /// for Lisa.
        /// </summary>
        /// <returns>-1 on any error...</returns>
        public int CheckForAssiToUpdate(IContextMode manualMode)
        {
            // Uses the configured update-components string as the product and reloads the list
            // with checkAssi set. Returns -1 when the writer lock times out (ReaderWriterLock
            // signals that with an ApplicationException) or when loading fails, otherwise the
            // number of items found.
            string strProduct = ConfigManager.Instance.GetUpdateComponents();

            try
            {
                ReadWriteListLock.AcquireWriterLock(ConfigManager.Instance.MutexTimeout);

                try
                {
                    _updateItems.Clear();
                }
                finally
                {
                    ReadWriteListLock.ReleaseWriterLock();
                }
            }
            catch (ApplicationException rwLockEx)
            {
                Logger.Warn("CheckForAssiToUpdate - exception " + rwLockEx.Message + " was thrown !");

                return -1;
            }

            if (!LoadUpdateItemList(strProduct, true, manualMode))
            {
                return -1;
            }

            return _updateItems.Count;
        }

        /// <summary>
        /// Makes sure the folder of localUrl exists. An empty URL or one without a folder part
        /// counts as fine; false only when creating the folder throws, as with an unreachable
        /// network share.
        /// </summary>
        private bool BeforeDownloadCheck(string localUrl)
        {
            if (!String.IsNullOrEmpty(localUrl))
            {
                string path = Path.GetDirectoryName(localUrl);
                if (!String.IsNullOrEmpty(path))
                {
                    try
                    {
                        Directory.CreateDirectory(path);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// starts download and raises event whenever download finished
        /// </summary>
        /// <returns>true on success, false when no item can be downloaded</returns>
        public bool Download(ICollection<IDownloadItem> downloadItems, IContextMode manualMode)
        {
            // The reader lock spans the path checks and the state changes; it is released on the
            // early return and in the finally block.
            ReadWriteListLock.AcquireReaderLock(Int32.MaxValue);

            // Only the first item whose folder cannot be created gets the error text and triggers
            // the server-connection event; later failing items are just dropped by the filter
            // below.
            var itemWithoutPath = downloadItems.FirstOrDefault(item => !BeforeDownloadCheck(item.LocalUrl));
            if (itemWithoutPath != null)
            {
                string text = "Der Pfad '" + Path.GetDirectoryName(itemWithoutPath.LocalUrl) + "' ist nicht erreichbar. Bitte stellen Sie sicher, dass Ihr Tallatix Server eingeschaltet und erreichbar ist.";
                itemWithoutPath.ErrorText = text;
                EventHandler<NoTallatixCustomerServerConnectionArgs> handler = NoTallatixCustomerServerConnection;
                if (handler != null)
                {
                    handler(this, new NoTallatixCustomerServerConnectionArgs(text));
                }
            }

            // This second pass runs the folder check again for every item and keeps those whose
            // folder can be created.
            var downloadItemsX = downloadItems.Where(item => BeforeDownloadCheck(item.LocalUrl)).ToList();
            if (!downloadItemsX.Any())
            {
                ReadWriteListLock.ReleaseReaderLock();
                return false;
            }
                  
            try
            {
                foreach (var downloadItem in downloadItemsX)
                {
                    // Blocked items keep their state and error text here but still stay in
                    // downloadItemsX, so they go into the method groups below.
                    if (downloadItem.BlockedUpdate)
                    {
                        continue;
                    }

                    downloadItem.ErrorText = string.Empty;
                    // Marking all items before BeforeDownloadsStarted and before any download
                    // begins lets IsDownloading and ReportResult see the batch as running, so an
                    // early finisher cannot raise LastDownloadComplete too soon.
                    SetState(downloadItem, DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD);
                }
            }
            finally
            {
                ReadWriteListLock.ReleaseReaderLock();
            }

            if (BeforeDownloadsStarted != null)
            {
                BeforeDownloadsStarted(this);
            }

            // Items whose DownloadMethod has any other value fall into neither group and are not
            // started.
            var installationServiceMethodGroup = downloadItemsX.Where(item => item.DownloadMethod == DownloadItemMethod.MethodInstallationService).ToList();
            var lisaMethodGroup = downloadItemsX.Where(item => item.DownloadMethod == DownloadItemMethod.MethodLisaIntegrated).ToList();
             Logger.Info("Start download using method according to value of 'DownloadMethod'");

            if (lisaMethodGroup.Count > 0)
            {
                Logger.Info("Use LisaIntegrated method ('old' method from Lisa 2.9) for {0} download-items", lisaMethodGroup.Count);
                // The in-process thread gets its whole group at once; it is started and not waited
                // for.
                var downloadThread = new PIADownloadThread(lisaMethodGroup, this, manualMode);
                downloadThread.Start();
            }

            if (installationServiceMethodGroup.Count > 0)
            {
                Logger.Info("Use InstallationServiceClient ('new' method from Lisa 3.0) for {0} download-items", installationServiceMethodGroup.Count);
                foreach (DownloadItem downloadItem in installationServiceMethodGroup)
                {
                    // Items with a pending cancel request are not started again.
                    if (downloadItem.Cancel != CancelMode.none)
                    {
                        continue;
                    }
                    // The state is set before the start call, so an error or completion raised
                    // during the start is kept.
                    downloadItem.SetState(DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING);
                    StartAsyncDownload(downloadItem);
                }
            }

            // True as soon as at least one item passed the folder check, even when every item was
            // later skipped.
            return true;
        }

        /// <summary>
        /// Walks _ldcItems without taking LdcItemsLock.
        /// </summary>
        public void SynchronizeNetSetupLDCsToClient()
        {
            foreach (LDCDownloadItem item in _ldcItems)
            {
                CheckCopyLdcToClient(item);
            }
        }

        /// <summary>
        /// Returns true only when the item IsProItem, another client is updating that server, the
        /// server copy exists and the copy to the client path succeeded. Copy failures are logged
        /// and give false.
        /// </summary>
        private static bool CheckCopyLdcToClient(LDCDownloadItem item)
        {
            // check if another client is updating this server
            if (item.IsProItem && ProUpdates.IsOtherClientUpdating(item.LocalUrl))
            {
                if (File.Exists(item.LocalUrl))
                {
                    try
                    {
                        File.Copy(item.LocalUrl, item.LDCFilename, true);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(CultureInfo.InvariantCulture, "Could not copy LDC to client: {0}", ex.Message);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// downloads all ldc files using ItemDownload.GetFile
        /// </summary>
        private void DownloadLDCs(IContextMode manualMode, IDictionary<ServerSource, bool> serversCapacity)
        {
            bool serverOverloaded = false;
            try
            {
                try
                {
                    LdcItemsLock.AcquireReaderLock(Int32.MaxValue);
  
                    foreach (var item in _ldcItems)
                    {
                        try
                        {
                            // In automatic mode, pro items that another client is already updating
                            // are skipped; manual mode downloads them anyway.
                            if (!manualMode.ManualMode)
                            {
                                if (item.IsProItem && ProUpdates.IsOtherClientUpdating(item.LocalUrl))
                                    continue;
                            }
                            string DownloadLDC = item.LDCFilename + ".download";

                            string url = item.Url;
                            Logger.Info("Download von " + url + " nach " + DownloadLDC);

                            try
                            {
                                var uri = new Uri(url);

                                // file: URLs are copied straight from disk and bypass the server
                                // capacity check and retries.
                                if (uri.Scheme == "file")
                                {
                                    File.Copy(uri.LocalPath, DownloadLDC, true);
                                }
                                else
                                {
                                    // The Source entry in the header of the LDC currently on disk
                                    // picks the server whose capacity is checked.
                                    var sourceFromLdc = IniFile.GetValue(item.LDCFilename, "Header", "Source");
                                    var serverSource = GetServerSource(sourceFromLdc);
                                
                                    // The dictionary indexer throws KeyNotFoundException for a
                                    // server missing from serversCapacity; the per-item catch
                                    // below handles it like any other failure.
                                    if (serversCapacity[serverSource])
                                    {
                                        try
                                        {
                                            var tryDelayMs = RetryPolicy.GetTryDelayMS(item.LDCFilename);
                                            // When every attempt fails, TryDownload returns false
                                            // and the item is skipped, leaving the old LDC in
                                            // place.
                                            if (!TryDownload(manualMode, DownloadLDC, url, tryDelayMs))
                                                continue;
                                        }
                                        catch (Exception)
                                        {
                                            // In product update mode any download exception aborts
                                            // the whole run; otherwise the item is skipped.
                                            if (ConfigManager.Instance.ProductUpdateMode)
                                                throw;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // In product update mode an overloaded server ends the run
                                        // at once; otherwise it is remembered and reported after
                                        // all other items were processed.
                                        if (ConfigManager.Instance.ProductUpdateMode)
                                            throw new Exception(Resources.MessageServerOverloaded);
                                        serverOverloaded = true;
                                        continue;
                                    }
                                }

                                // For pro items the new file is also copied to the server path and
                                // the server status is updated; a failed copy is only logged and
                                // the status is still set.
                                if (item.IsProItem)
                                {
                                    Logger.Info("Copy downloaded {0} file to pro server {1}", DownloadLDC, item.LocalUrl);

                                    try
                                    {
                                        string dir = Path.GetDirectoryName(item.LocalUrl);
                                        if (!string.IsNullOrEmpty(dir))
                                        {
                                            if (!Directory.Exists(dir))
                                                Directory.CreateDirectory(dir);
                                            File.Copy(DownloadLDC, item.LocalUrl, true);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Error("Could not copy file {0} to server {1} Message{2}", DownloadLDC, item.LocalUrl, ex.Message);
                                    }

                                    ProUpdates.SetUpdateStatus(item.LocalUrl);
                                }
                            }
                            catch (UnauthorizedAccessException)
                            {
                                // Access errors are shown to the user only in manual mode; the
                                // item is skipped either way.
                                if (manualMode.ManualMode)
                                {
                                    string message = string.Format("Der Zugriff auf {0} wurde verweigert. Bitte überprüfen Sie, ob Sie die notwendigen Rechte haben, diese Datei zu schreiben. Falls Sie Windows Vista verwenden, überprüfen Sie bitte, ob Ihre installierten Programme Vista-fähig sind. Falls nicht, bitte prüfen Sie ob es eine neuere Version des Programmes {1} gibt.", DownloadLDC, item.Name);
                                    Error.ShowError(null, message);
                                }

                                continue;
                            }

                            // The backup path points into the "save" folder next to the LDC, built
                            // in AppendLdcItemsFromRegistrySubKey; it is created here if missing.
                            var fi = new FileInfo(item.LDCBackupPath);
                            // create the backup directory if it doesn't exist
                            if (!fi.Directory.Exists)
                            {
                                fi.Directory.Create();
                            }

                            //file could not be present if LDCFilename is Online.
                            if (File.Exists(item.LDCFilename))
                            {
                                FileAttributes fileAttributes = File.GetAttributes(item.LDCFilename);

                                // File.Copy with overwrite fails on a read-only target, so the
                                // attribute is cleared before the file is backed up and then
                                // replaced.
                                if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                {
                                    File.SetAttributes(item.LDCFilename, fileAttributes & (~FileAttributes.ReadOnly));
                                }

                                File.Copy(item.LDCFilename, item.LDCBackupPath, true);
                            }

                            // The temporary file replaces the LDC only after the backup copy, then
                            // is deleted.
                            File.Copy(DownloadLDC, item.LDCFilename, true);
                            File.Delete(DownloadLDC);

                            // Update the Update Date in the LDC-File
                            try
                            {
                                // The "s" pattern gives a sortable local timestamp in the form
                                // yyyy-MM-ddTHH:mm:ss without a time zone offset.
                                DateTime now = DateTime.Now;
                                string updateDateTimeStringInIsoFormat = now.ToString("s");

                                IniFile.WritePrivateProfileString("Header", "UpdateDate", updateDateTimeStringInIsoFormat, item.LDCFilename);
                            }
                            catch (Exception updateDateException)
                            {
                                Logger.Warn("Could not set UpdateDate for {0} : {1}", item.LDCFilename, updateDateException.Message);
                                // continue ... it's only update date and is not so important for further update operations ...
                            }
                        }
                        catch (Exception ex)
                        {
                            // Per-item failure: logged, rethrown in product update mode, shown to
                            // the user in manual mode, otherwise the loop goes on with the next
                            // LDC.
                            Logger.Warn("Fehler beim Herunterladen der ldc-Datei: " + item.Url);
                            Logger.Warn(ex.Message);
                            Logger.Warn(ex.StackTrace);

                            if (ConfigManager.Instance.ProductUpdateMode)
                                throw;

                            if (manualMode.ManualMode) //in interactive mode show message
                            {
                                string text = string.Format("Es trat ein Fehler beim Bearbeiten der ldc-Datei {0} auf.", item.Url);
                                Error.ShowErrorMessage(ErrorCode.LDCProcessingError, text, ex.Message + "\n");
                            }
                        }
                    }
                }
                catch (ApplicationException rwLockEx)
                {
                    Logger.Warn("DownloadLDCs - exception " + rwLockEx.Message + " was thrown !");
                }
                catch (InvalidOperationException rwLockEx)
                {
                    Logger.Warn("DownloadLDCs - exception " + rwLockEx.Message + " was thrown !");
                }
                finally
                {
                    LdcItemsLock.ReleaseReaderLock();
                }
            }
            catch (Exception ex)
            {
                // Outer catch for anything the inner blocks rethrow; it is only rethrown in
                // product update mode, so in other modes the overload check below still runs.
                Logger.Warn("Fehler beim Herunterladen der LDC-Datei: ");
                Logger.Warn(ex.Message);
                Logger.Warn(ex.StackTrace);

                if (ConfigManager.Instance.ProductUpdateMode)
                    throw;
            }

            // Thrown only after the lock is released and all remaining items are processed, so one
            // overloaded server does not stop the others.
            if (serverOverloaded)
            {
                throw new ServerOverloadedException(Resources.MessageServerOverloaded);
            }
        }

        /// <summary>
        /// An empty source falls back to the default in the registry; a value that Enum.TryParse
        /// cannot map falls back to ServerSource.Legacy. Example: "Legacy" parses directly, while
        /// an unknown name ends as Legacy too.
        /// </summary>
        internal static ServerSource GetServerSource(string sourceFromLdc)
        {
            var serverKeyValue = string.IsNullOrEmpty(sourceFromLdc) ? 
                RegUtil.GetRegString("HKLM\\Software\\Tallatix\\Gemeinsame Dateien\\Update Manager\\DefaultSource") : sourceFromLdc;
            ServerSource serverSource;
            if (!Enum.TryParse(serverKeyValue, out serverSource))
            {
                serverSource = ServerSource.Legacy;
            }
            return serverSource;
        }

        /// <summary>
        /// Makes tryDelayMs.Count + 1 attempts; after a retriable failure of attempt i it sleeps
        /// tryDelayMs[i]. Example: delays {1000, 5000} give three attempts, waiting 1000 ms after
        /// the first and 5000 ms after the second; a third failure is reported. Only retriable HTTP
        /// status codes and the three listed host errors from an inner COMException are retried.
        /// </summary>
        private static bool TryDownload(IContextMode manualMode,  string DownloadLDC, string url, IList<int> tryDelayMs)
        {
            bool retry = true;
            int iter = tryDelayMs.Count + 1;

            for (int i = 0; i < iter; i++)
            {
                try
                {
                    ConfigManager.Instance.InternetAccess.DownloadFile(url, DownloadLDC, manualMode);
                    break; //success
                }
                catch (Exception ex)
                {
                    // The last attempt always goes to the reporting branch, so the loop ends
                    // through break or return and never runs out silently.
                    if (i == iter - 1)
                        retry = false;

                    if (retry)
                    {
                        var lxEx = ex as LxWebException;
                        if (lxEx != null)
                        {
                            if (!RetryPolicy.IsRetriableError(lxEx.HttpStatusCode))
                                retry = false;
                            else
                                Thread.Sleep(tryDelayMs[i]);
                        }
                        else
                        {
                            // A COM error inside a non-web exception is retried without any sleep;
                            // any other exception ends the retries.
                            var comErr = ex.InnerException as COMException;
                            if (comErr != null)
                            {
                                var e = (LxWebAccessError)comErr.ErrorCode;
                                if (e != LxWebAccessError.lxErrDestHostIsDown
                                    && e != LxWebAccessError.lxErrDestHostTimeout
                                    && e != LxWebAccessError.lxErrDestHostIsUnknown)
                                {
                                    retry = false;
                                }
                            }
                            else
                            {
                                retry = false;
                            }
                        }
                    }

                    // Reporting path: logs with the attempt number, rethrows in product update
                    // mode, shows a message box in manual mode, and returns false.
                    if (!retry)
                    {
                        string msg = string.Format("Bitte überprüfen Sie Ihre Internetkonfiguration (Proxy, Firewall, Routing).\r\n" +
                                        "Es ist ein Fehler beim Herunterladen von der Url '{0}' aufgetreten: {1}"
                                        , url, ex.Message);
                        string retryInfo = string.Format(", (Versuch Nr. {0} von {1})", i + 1, iter);
                        Logger.Error(msg + retryInfo);
                        if (ConfigManager.Instance.ProductUpdateMode)
                            throw;

                        if (manualMode.ManualMode)
                            System.Windows.Forms.MessageBox.Show(manualMode.Window, msg);

                        return false;
                    }
                }
            }
            // Reached only after a successful attempt broke out of the loop.
            return true;
        }

        /// <summary>
        /// Creates the target folder, asks the service to download, and records the returned Guid
        /// so callbacks can find the item. An empty Guid is only logged, leaving the item in the
        /// downloading state its caller set. Exceptions set the item to error state through
        /// OnDownloadError.
        /// </summary>
        internal void StartAsyncDownload(DownloadItem item)
        {
            try
            {
                if (!Directory.Exists(item.DownloadPath))
                {
                    Directory.CreateDirectory(item.DownloadPath);
                }
                var newGuid = InstallationService.DownloadFileAsync(new Uri(item.Url), item.FullName);
                if (newGuid != Guid.Empty)
                {
                    Logger.Info("Download started for"+ item.Name + " to " + item.DownloadPath + " using mechanism provided by IInstallationServiceClient");
                    SubscribeToIscDownloadEvents(newGuid, item); //Subscribe to async downloadevents...
                }
                else
                {
                    Logger.Error("IInstallationServiceClient method fails to start asynchronously the download for " + item.Name);
                }
            }
            catch (InstallServiceClientException isce)
            {
                string sErrorMessageBasis = "Der Download von '" + item.Name + "' war nicht erfolgreich.\n";
                Logger.Error(sErrorMessageBasis + ":" + isce.ErrorMessage);

                OnDownloadError(new DownloadErrorEventArgs(item, isce.ErrorMessage));
            }
            catch (Exception exc)
            {
                string sErrorMessageBasis = "Der Download von '" + item.Name + "' war nicht erfolgreich.\n";
                Logger.Error(sErrorMessageBasis + ":" + exc.Message);

                OnDownloadError(new DownloadErrorEventArgs(item, exc.Message));
            }
        }
        
        /// <summary>
        /// Reads the update XML for one LDC from its backup and current file, turns it into items
        /// and filters them.
        /// </summary>
        private IEnumerable<IDownloadItem> GetFilteredDownloadItems(LDCDownloadItem ldcItem, bool checkAssi)
        {
            Logger.Info("GetFilteredDownloadItems\r\nldcItem-Url = {0}", ldcItem.Url);

            var strXMLUpdates = InternetUpdateAssistent.GetUpdates(ldcItem.LDCBackupPath, ldcItem.LDCFilename, false, true, checkAssi);
            IList<IDownloadItem> allUpdateItems = GetAllDownloadItems(ldcItem, strXMLUpdates).ToList();

            IEnumerable<IDownloadItem> filtered = FilterUpdateItemsForUsage(allUpdateItems); 
            
            return filtered;
        }

        /// <summary>
        /// Keeps every item without a product code and every blocked item, plus, for each product
        /// code, the non-blocked item with the latest BuildDate; ties go to the first in list
        /// order. Example: A built earlier, A built later and a blocked B give the later A and B.
        /// On an exception an error is shown and the unfiltered list is returned.
        /// </summary>
        private static IEnumerable<IDownloadItem> FilterUpdateItemsForUsage(IList<IDownloadItem> allUpdateItems)
        {
            try
            {
                var downloadItems = new List<IDownloadItem>();
                downloadItems.AddRange(allUpdateItems.Where(item => item.MSIProductCode == Guid.Empty || item.BlockedUpdate));

                IEnumerable<Guid> MSIProductCodes = allUpdateItems.Where(item => item.MSIProductCode != Guid.Empty).Select(item => item.MSIProductCode);
                MSIProductCodes = MSIProductCodes.Distinct();

                foreach (Guid msiProductCode in MSIProductCodes)
                {
                    // A product code whose items are all blocked adds nothing here, since those
                    // items were already kept above.
                    IList<IDownloadItem> notBlockedItems = allUpdateItems.Where(item => !item.BlockedUpdate && item.MSIProductCode == msiProductCode).ToList();

                    if (notBlockedItems.Count > 0)
                    {
                        DateTime lastBuildDate = notBlockedItems.Max(item => item.BuildDate);
                        IDownloadItem lastBuildDateItem = notBlockedItems.First(item => item.BuildDate == lastBuildDate);
                        if (lastBuildDateItem != null)
                        {
                            downloadItems.Add(lastBuildDateItem);
                            Logger.Info("Select download item for display: MSIProductCode = {0}, Url = {1}", lastBuildDateItem.MSIProductCode, lastBuildDateItem.Url);
                        }
                    }
                }
                return downloadItems;
            }
            catch (Exception ex)
            {
                Logger.Error(CultureInfo.InvariantCulture, "Fehler beim Ermittlen der Aktualitätsgarantie.{0}", ex.Message);
                Error.ShowErrorMessage(ErrorCode.FilteringDownloads, "Fehler beim Ermittlen der Aktualitätsgarantie.", ex.Message);
            }

            return allUpdateItems;
        }

        /// <summary>
        /// Turns one LDC's update XML into items. XmlResolver is null so no external resources are
        /// resolved while parsing. Each Updates/Update node gives one item; a node that fails is
        /// reported to the user and skipped.
        /// </summary>
        private IEnumerable<IDownloadItem> GetAllDownloadItems(LDCDownloadItem item, string strXmlUpdates)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            var xmlFrag = xmlDocument.CreateDocumentFragment();
            xmlFrag.InnerXml = strXmlUpdates;

            var ldcProdName = item.Name;
            var ldcFileName = item.LDCFilename; //Name of intended product is Important, do not rely on LAUNCHNAME (3rd Party's may change the current folder to any other)
            var localUrl = item.LocalUrl;

            IList<IDownloadItem> updateItems = new List<IDownloadItem>();

            XmlNodeList xmlNodeList = xmlFrag.SelectNodes("Updates/Update");
            if (xmlNodeList == null)
                return updateItems;

            Logger.Info(CultureInfo.InvariantCulture, "GetAllDownloadItems: Processing LDCFilename='{0}'", item.LDCFilename);

            foreach (XmlNode node in xmlNodeList)
            {
                XmlNode lastProcessedXmlNode = null;
                try
                {
                    lastProcessedXmlNode = node;

                    // Section, FileURL, File, Name, InfoText and Size must be present; a missing
                    // one causes a NullReferenceException that the outer catch turns into a
                    // skipped node. InfoFile is optional and defaults to empty.
                    string section = node.SelectSingleNode("Section").InnerText;
                    string url = node.SelectSingleNode("FileURL").InnerText;
                    string fileName = node.SelectSingleNode("File").InnerText;
                    string prodName = node.SelectSingleNode("Name").InnerText;
                    string description = node.SelectSingleNode("InfoText").InnerText;
                    int size = int.Parse(node.SelectSingleNode("Size").InnerText);
                    string infoFile = "";
                    XmlNode ifNode = node.SelectSingleNode("InfoFile");
                    if (ifNode != null)
                    {
                        infoFile = ifNode.InnerText;
                    }

                    // The writer lock is held for each node; SetState below takes a reader lock,
                    // which ReaderWriterLock grants to a thread that holds the writer lock.
                    ReadWriteListLock.AcquireWriterLock(Int32.MaxValue);

                    try
                    {
                        var state = DOWNLOAD_ITEM_STATE.STATE_AVAILABLE;
                        IDownloadItem newItem = CreateDownloadItem(section, url, fileName, ldcFileName, prodName, ldcProdName, description, state, size, localUrl, infoFile, item);

                        Logger.Info(CultureInfo.InvariantCulture, "GetAllDownloadItems: Processing DownloadItem Section={0}", newItem.Section);

                        // An existing unzip folder, or the downloaded file for non-zip items,
                        // marks the item as already downloaded.
                        if (newItem.IsZip ? Directory.Exists(newItem.UnzipFolder) : File.Exists(newItem.FullName))
                        {
                            SetState(newItem, DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
                        }

                        try
                        {
                            // DateVer is optional: a missing node throws NullReferenceException,
                            // which is logged and leaves the item's default value.
                            int dateVer = int.Parse(node.SelectSingleNode("DateVer").InnerText);
                            newItem.DateVer = dateVer;
                        }
                        catch (NullReferenceException rwLockEx)
                        {
                            Logger.Warn("GetAllDownloadItemsForLdc - exception " + rwLockEx.Message + " was thrown !");
                        }
                        try
                        {
                            Logger.Info(CultureInfo.InvariantCulture, "Before CheckItemVersion");

                            // Items that are not newer than the installed product or do not match
                            // the target group are dropped entirely.
                            bool includeItem = CheckItemVersion(newItem);

                            Logger.Info(CultureInfo.InvariantCulture, "After CheckItemVersion, GetAllDownloadItems: includeItem={0}", includeItem);

                            if (includeItem)
                            {
                                bool isBlocked = CalculateBlockedState(newItem);

                                if (isBlocked)
                                {
                                    SetState(newItem, DOWNLOAD_ITEM_STATE.STATE_BLOCKED);
                                }

                                updateItems.Add(newItem);

                                // Blocked items are still registered with the service as potential
                                // updates so users see everything that exists.
                                if (newItem.BlockedUpdate)
                                {
                                    //If package is blocked, add as potential update so users can see all the available updates.
                                    InstallationService.AddPotentialUpdate(newItem.MSIProductCode, newItem.Name);
                                    Logger.Info("InstallationServiceClient.AddPotentialUpdate for update with MSIProductCode = {0} ", newItem.MSIProductCode);

                                }
                            }
                        }
                        catch (InstallServiceClientException isce)
                        {
                            // On a service error the item is kept but marked blocked with a
                            // message, listeners get a connection notice, and feedback is sent
                            // synchronously on this thread.
                            Logger.Info("Error " + isce.ErrorMessage + " occurred during start-up handling of item " + newItem.FullName + ", so this was marked with appropriate error-state.");
                            newItem.SetState(DOWNLOAD_ITEM_STATE.STATE_BLOCKED); //at least need to make this update item NOT downloaded state...
                            var text = "Der 'Tallatix Update Service' meldete einen Fehler: " + Environment.NewLine + "Das Update wird geblockt. " + Environment.NewLine + isce.Message;
                            newItem.ErrorText = text;
                            updateItems.Add(newItem);
                            NotifyConnectionEvent(true, isce.ErrorMessage);
                            TrySendFeedBack(isce, "GetAllDownloadItems(CheckItemVersion/CalculateBlockedState)");
                        }
                        catch (Exception ex)
                        {
                            // Any other error drops the item after logging; the node loop
                            // continues.
                            Logger.Error("Unexpected error - " + ex.Message + " during LDC-load operation for item " + newItem.Name);
                        }
                    }
                    finally
                    {
                        ReadWriteListLock.ReleaseWriterLock();
                    }
                }
                catch (Exception ex)
                {
                    // e.g. NullReferenceException
                    Logger.Warn("Ein unvorhergesehener Fehler beim Laden der Updatedaten");
                    // Walks the inner exception chain to log each level and collect every stack
                    // trace for the error dialog.
                    var strStackTrace = "";
                    Exception exTrace = ex;
                    do
                    {
                        Logger.Warn(exTrace.Message);
                        Logger.Warn(exTrace.StackTrace);
                        strStackTrace = strStackTrace + exTrace.StackTrace + "\r\n";
                        exTrace = exTrace.InnerException;
                    } while (exTrace != null);

                    // lastProcessedXmlNode is set on the first line of the try, so it refers to
                    // the failing node here.
                    Logger.Warn(lastProcessedXmlNode.InnerXml);
                    Logger.Warn(item.LDCFilename);

                    var text = "Die Aktualisierungen für das Produkt " + item.Name + " konnten nicht ermittelt werden: " + ex.Message;
                    Error.ShowErrorMessage(ErrorCode.CoundNotFindUpdates, text, strStackTrace);
                }
            }

            return updateItems;
        }

        /// <summary>
        /// Tries to send Feedback based on passed exception
        /// </summary>
        internal void TrySendFeedBack(Exception ex, string method)
        {
            // Adds the innermost exception's message when it differs from the outer one and sends
            // only when sending feedback is allowed. Any failure is logged and never thrown, so
            // this can run on a background task.
            try
            {
                string postfix = string.Empty;
                Exception innermost = ex.GetBaseException(); // get innermost exception
                if (innermost != ex)
                {
                    postfix = "; " + innermost.Message;
                }
                var feedback = new FeedbackManager();
                if (feedback.IsFeedBackAllowedToSend)
                {
                    var fb = new LisaFeedback
                    {
                        Result = Feedback.ActionResult.Failed,
                        Operation = Operation.ClientServerConnection,
                        Method = method,
                        ErrorType = ex.GetType().Name,
                        ErrorDescription = ex.Message,
                    };
                    fb.ErrorDescription += postfix;

                    feedback.CreateFeedback(fb);
                    feedback.SendFeedback();
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in SendFeedback: {0}, {1}{2}{3}", exception.Message, exception.GetType(), Environment.NewLine, exception.StackTrace);
            }
        }

        /// <summary>
        /// An item is blocked only when it has a product code, the product uses the update
        /// guarantee model, the item is no emergency update, and a known guarantee end lies before
        /// the item's BuildDate. Example: an end one month before the build date blocks it. This
        /// uses the field directly; CheckItemVersion has already created the client through the
        /// property for any item with a product code.
        /// </summary>
        private bool CalculateBlockedState(IDownloadItem downloadItem)
        {
            var itemWillBeBlocked = false;
            if (downloadItem.MSIProductCode != Guid.Empty)
            {
                bool isUpdateGuaranteeModel = _installationService.UpdateGuaranteeModel(downloadItem.MSIProductCode);
                Logger.Info("UpdateGuaranteeModel = {0}", isUpdateGuaranteeModel.ToString(CultureInfo.InvariantCulture));

                if (isUpdateGuaranteeModel && !downloadItem.EmergencyUpdate)
                {
                    var endGuaranteeDate = _installationService.GetEndOfUpdateGuarantee(downloadItem.MSIProductCode);
                    if (endGuaranteeDate.HasValue)
                    {
                        itemWillBeBlocked = endGuaranteeDate.Value < downloadItem.BuildDate;
                        Logger.Info("EndOfGuaranteeDate = {0}", endGuaranteeDate.Value.ToString(CultureInfo.InvariantCulture));
                    }
                    Logger.Info("BlockedUpdate = {0}", itemWillBeBlocked);
                }
            }
            return itemWillBeBlocked;
        }

        /// <summary>
        /// Items without a product code are always included. Otherwise an item is included only
        /// when an installed version is known, is not 0.0, and is lower than the item's version,
        /// and its target group fits. Example: installed 3.1, item 3.2, group All gives true;
        /// installed 3.2 or 0.0 gives false.
        /// </summary>
        public bool CheckItemVersion(IDownloadItem downloadItem)
        {
            if (downloadItem.MSIProductCode == Guid.Empty)
                return true;

            Version curVersion = InstallationService.GetInstalledVersion(downloadItem.MSIProductCode);
            // new Version throws on a malformed version string; GetAllDownloadItems catches that
            // as an unexpected error and drops the item.
            Version newVersion = new Version(downloadItem.Version);

            if (curVersion >= newVersion || curVersion == new Version())
                return false;

            TargetGroupEnum targetGroup = downloadItem.TargetGroup;

            Logger.Info(CultureInfo.InvariantCulture, "CheckItemVersion: TargetGroupd = {0}", targetGroup);

            if (targetGroup != TargetGroupEnum.All)
            {
                bool msiUpdateGuaranteeModel = _installationService.UpdateGuaranteeModel(downloadItem.MSIProductCode);
                // Group UpdateGuaranteeModel includes only products in that model; any other group
                // except All includes only products outside it.
                bool isUpdateGuaranteeModel = targetGroup == TargetGroupEnum.UpdateGuaranteeModel;

                bool include = msiUpdateGuaranteeModel == isUpdateGuaranteeModel;

                Logger.Info(CultureInfo.InvariantCulture, "CurrentUpdateGuaranteeModel={0}, requiredUpdateGuaranteeModel={1}, include = {2}", msiUpdateGuaranteeModel, isUpdateGuaranteeModel, include);

                return include;
            }

            return true;
        }

        #region load ldc list
        /// <summary>
        /// Clears _ldcItems and rebuilds it from each semicolon-separated registry key in
        /// RegBaseEx. pushOnly is true unless product update mode is on. Returns false on a lock
        /// timeout or when loading throws (an error is shown); otherwise true once the loop has
        /// finished.
        /// </summary>
        private bool LoadLdcList(string strProduct)
        {
            bool result = false;
            try
            {
                bool pushOnly = ConfigManager.Instance.ProductUpdateMode == false;

                try
                {
                    LdcItemsLock.AcquireWriterLock(Int32.MaxValue);
                    _ldcItems.Clear();
                }
                catch (ApplicationException rwLockEx)
                {
                    Logger.Warn("LoadLdcList - exception " + rwLockEx.Message + " was thrown !");

                    return false;
                }
                finally
                {
                    LdcItemsLock.ReleaseWriterLock();
                }

                string regBaseEx = ResourcesEx.RegBaseEx;
                if (string.IsNullOrEmpty(regBaseEx))
                {
                    // An empty key list throws into the general catch below, which shows an error
                    // and returns false.
                    throw new InvalidOperationException("regBaseEx cannot be empty.");
                }

                string[] subKeys = regBaseEx.Split(new[] { ';' });

                foreach (var key in subKeys)
                {
                    Logger.Info("Read registry key {0} for {1}", key, string.IsNullOrEmpty(strProduct) ? "\"\"" : strProduct);
                    bool read = AppendLdcItemsFromRegistrySubKey(strProduct, pushOnly, key);
                    // result is then set to true unconditionally, so the value returned does not
                    // depend on what each key read.
                    result |= read; // at least one read was successful 
                }

                result = true;
            }
            catch (XmlException ex)
            {
                Logger.Warn("zu ladende ldc-Liste ist kein gültiges xml-Dokument");
                Logger.Warn(ex.Message);
                Logger.Warn(ex.StackTrace);
                Error.ShowErrorMessage(ErrorCode.CoundNotLoadLDCList, "Fehler beim Laden der ldc Liste, XML Fehler", ex.Message);
            }

            catch (Exception ex)
            {
                Logger.Warn("unbekannter Fehler beim Laden der LDC-Dateien");
                Logger.Warn(ex.Message);
                Logger.Warn(ex.StackTrace);
                Error.ShowErrorMessage(ErrorCode.GeneralCoundNotLoadLDCList, "Fehler beim Laden der ldc Liste", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Reads the LDC list XML for one registry base key and adds one LDCDownloadItem per
        /// ldcs/ldc node. Returns false only on a lock timeout; items added before that remain in
        /// the list.
        /// </summary>
        private bool AppendLdcItemsFromRegistrySubKey(string strProduct, bool pushOnly, string regBase)
        {
            string strLdcList = InternetUpdateAssistent.GetLdcToDownload3(strProduct, pushOnly, regBase);

            var xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strLdcList);
            XmlNodeList xnl = xmlDoc.SelectNodes("ldcs/ldc");

            foreach (XmlNode xn in xnl)
            {
                string LDCUrl = xn.SelectSingleNode("LDCFilename").InnerText;
                Logger.Info("LoadLdcList-LDCFilename: " + LDCUrl);

                Logger.Info("Ldc-Item {0}\r\n\r\n", xn.InnerXml);

                var file = new FileInfo(LDCUrl);

                string fileName = file.Name;
                // The backup copy lives in a "save" subfolder beside the LDC, using the same file
                // name.
                var dir = new DirectoryInfo(file.DirectoryName + @"\save");
                string backupPath = dir.FullName + "\\" + fileName;

                string name = xn.SelectSingleNode("Name").InnerText;
                string redirUrl = xn.SelectSingleNode("RedirURL").InnerText;
                XmlNode regSubPathNode = xn.SelectSingleNode("regSubPath");

                string onlineRegfile = "";

                // When regSubPath is given, the reg value under that subkey of regBase is read
                // from HKLM and stored as the item's online registration file.
                if (regSubPathNode != null)
                {
                    var regSubPath = regSubPathNode.InnerText; //Online\L1EKonto
                    string regPath = Path.Combine(regBase, regSubPath);
                    var regEntry = Path.Combine(regPath, "reg");
                    // regBase names a key below HKLM, as GetLdcToDownload3 reads it
                    onlineRegfile = RegUtil.GetRegString("HKLM\\" + regEntry);
                }

                // Guarantees a separator, so a redirect base ".../ldc" and file "x.ldc" give
                // ".../ldc/x.ldc" instead of ".../ldcx.ldc".
                if (!redirUrl.EndsWith("/"))
                {
                    redirUrl += "/";
                }

                string url = redirUrl + fileName;
                string localUrl = xn.SelectSingleNode("LocalUrl").InnerText;

                // LocalUrl holds a registry key that resolves to a folder; the LDC file name is
                // appended. An empty value stays empty.
                if (!string.IsNullOrEmpty(localUrl))
                {
                    localUrl = Path.Combine(GetLocalUrlPath(localUrl), fileName);
                }

                try
                {
                    // The writer lock is taken per node with the configured timeout, so other
                    // readers can run between nodes.
                    LdcItemsLock.AcquireWriterLock(ConfigManager.Instance.MutexTimeout);
                    try
                    {
                        _ldcItems.Add(new LDCDownloadItem(url, LDCUrl, backupPath, name, localUrl, onlineRegfile));
                    }
                    finally
                    {
                        LdcItemsLock.ReleaseWriterLock();
                    }
                }
                catch (ApplicationException rwLockEx)
                {
                    Logger.Warn("AppendLdcItemsFromRegistrySubKey - exception " + rwLockEx.Message + " was thrown !");
                    return false;
                }
            }

            return true;
        }
        #endregion load ldc list

        /// <summary>
        /// A reader lock is enough because only the item's own state changes, not the list. An
        /// unchanged state is not passed on to item.SetState.
        /// </summary>
        public void SetState(IDownloadItem item, DOWNLOAD_ITEM_STATE state)
        {
            ReadWriteListLock.AcquireReaderLock(Int32.MaxValue);

            try
            {
                if (item.State != state)
                {
                    item.SetState(state);
                }
            }
            finally
            {
                ReadWriteListLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Returns the first item with the given section, or null; it walks _updateItems without a
        /// lock.
        /// </summary>
        public IDownloadItem FindDownloadItemBySectionName(string sectionName)
        {
            foreach (IDownloadItem item in _updateItems)
            {
                if (item.Section == sectionName)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the last available update in the service's list whose LDC section matches the
        /// item, or null.
        /// </summary>
        public IUpdate FindUpdateForDownloadItem(IDownloadItem item)
        {
            //This assumes downloadmanager doesn't have right lock on LDC section.
            var availablePackages = InstallationService.GetAvailableUpdates();
            var updateAvailable = availablePackages.LastOrDefault(x => x.LdcSectionName == item.Section);
            return updateAvailable;
        }

        /// <summary>
        /// Sets the cancel flag on DownloadItem instances; other IDownloadItem types are left
        /// alone. For service downloads with a product code it also asks the service to cancel the
        /// first Guid mapped to the same UniqID. Always returns false; the flag is reset when the
        /// service reports the cancellation.
        /// </summary>
        public virtual bool CancelDownload(IDownloadItem item)
        {
            var downloadItem = item as DownloadItem;
            if (downloadItem != null)
            {
                downloadItem.Cancel = CancelMode.Cancel; //Set the cancel flag ...
                if (downloadItem.DownloadMethod == DownloadItemMethod.MethodInstallationService && downloadItem.MSIProductCode != Guid.Empty)
                {
                    foreach (KeyValuePair<Guid, IDownloadItem> entryValue in _itemsInDownloadByIsc)
                    {
                        if (entryValue.Value.UniqID == item.UniqID)
                        {
                            try
                            {
                                InstallationService.CancelDownload(entryValue.Key);
                            }
                            catch (InstallServiceClientException isce)
                            {
                                //Assume it isn't possible to have concurrent download for this downloadItem
                                //Hence break out the loop at this point.
                                Logger.Warn("CancelDownload-request for item " + item.Name + " failed due to a " + isce.ErrorMessage);
                            }
                            break;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the download file and, for zips, the top-level files of the unzip folder and
        /// then the folder itself. Directory.Delete without recursion throws when subfolders
        /// remain, which makes the method return false, as any other exception does.
        /// </summary>
        public virtual bool DeleteDownloadedFiles(IDownloadItem item)
        {
            try
            {
                File.Delete(item.FullName);
                if (item.IsZip)
                {
                    foreach (string tmpFile in Directory.EnumerateFiles(item.UnzipFolder))
                    {
                        File.Delete(tmpFile);
                    }
                    Directory.Delete(item.UnzipFolder); //This should throw exception if not empty..................
                }
            }
            catch (Exception)
            {
                Logger.Warn("Error during removal of unzipped file from downloaded archive !");
                return false;
            }
            return true;
        }

        /// <summary>
        /// loads updates
        /// </summary>
        /// <returns>false on error...</returns>
        public bool LoadUpdateItemList(string strProduct, bool bCheckAssi, IContextMode manualMode)
        {
            // Reloads the LDC list and returns its result unchanged when loading failed or found
            // no LDC. It then rebuilds _updateItems per LDC, first creating the backup copy when
            // missing; LDCs without a file on disk are skipped and per-LDC failures only logged.
            // Returns true once the list could be cleared.
            bool result = LoadLdcList(strProduct);

            if (!result || _ldcItems.Count <= 0)
                return result;

            try
            {
                ReadWriteListLock.AcquireWriterLock(ConfigManager.Instance.MutexTimeout);
                try
                {
                    _updateItems.Clear();
                }
                finally
                {
                    ReadWriteListLock.ReleaseWriterLock();
                }
            }
            catch (ApplicationException rwLockEx)
            {
                Logger.Warn("LoadUpdateStates - exception " + rwLockEx.Message + " was thrown !");

                return false;
            }
            try
            {
                LdcItemsLock.AcquireReaderLock(ConfigManager.Instance.MutexTimeout);
                foreach (LDCDownloadItem item in _ldcItems)
                {
                    try
                    {
                        var file = new FileInfo(item.LDCBackupPath);

                        if (!file.Exists)
                        {
                            if (!Directory.Exists(file.DirectoryName))
                            {
                                Directory.CreateDirectory(file.DirectoryName);
                            }

                            if (File.Exists(item.LDCFilename))
                            {
                                File.Copy(item.LDCFilename, item.LDCBackupPath, true);
                            }
                            else
                            {
                                Logger.Warn("Die LDC-Datei " + item.LDCFilename + " existiert nicht.");
                                continue;
                            }
                        }

                        IEnumerable<IDownloadItem> updateItems = GetFilteredDownloadItems(item, bCheckAssi);  //Process the final shortlisted ones only...
                        // Items are appended here without taking the list's writer lock;
                        // GetAllDownloadItems took and released it per node.
                        _updateItems.AddRange(updateItems);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("Die Aktualisierungen von " + item.Name + " können nicht ermittelt werden.");
                        Logger.Warn(ex.Message);
                        Logger.Warn(ex.StackTrace);
                    }
                }
            }
            finally
            {
                // The check is needed because acquiring with a timeout may have failed before the
                // loop, leaving no reader lock to release.
                if (LdcItemsLock.IsReaderLockHeld)
                {
                    LdcItemsLock.ReleaseReaderLock();
                }
            }
            // Blocked and failed items are not counted, only available and already downloaded
            // ones.
            int updatesCount = GetDownloadItemCount(DOWNLOAD_ITEM_STATE.STATE_AVAILABLE | DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
            // For the update-components product the event fires only when updates exist; for any
            // other product it always fires, even with a count of 0.
            if (strProduct != ConfigManager.Instance.GetUpdateComponents() || updatesCount > 0)
            {
                Logger.Info("Raise event UpdatesAvailable(UpdatesCount={0}, manualMode={1})", updatesCount, manualMode);
                OnUpdatesAvailable(new UpdatesAvailableEventArgs(updatesCount, manualMode));
            }
            
            return true;
        }

        private static string GetLocalUrlPath(string localurlkey)
        {

            return LxRegistry.GetLxPathFromRegistry(localurlkey);
        }

        /// <summary>
        /// Builds the item and passes on the LDC's online registration file; the caller decides
        /// whether it goes into _updateItems.
        /// </summary>
        protected DownloadItem CreateDownloadItem(string section, string url, string fileName, string ldcFilename, 
               string name, string product, string description, DOWNLOAD_ITEM_STATE state, int size, string localurl,
               string infoFile, LDCDownloadItem ldcItem)
        {

            return new DownloadItem(section, url, fileName, ldcFilename, name, product, description, state, size, localurl, infoFile, ldcItem.OnlineRegFile);
            //Don't put this item into the list, since someone else is responsible for adding such items...
        }

        #region Support for Installation Manager ...

        public void SubscribeToIscDownloadEvents(Guid newGuid, DownloadItem itemToDownload)
        {
            // The indexer overwrites an existing entry for the same Guid instead of throwing.
            _itemsInDownloadByIsc[newGuid] = itemToDownload;
        }

        /// <summary>
        /// NOTE: feedback function from Isc, Download Progress event reporting....
        /// </summary>
        internal void IscDownloadProgress(object sender, DownloadProgressEventArgs e)
        {
            // Progress for a Guid not in the map, for example one already removed after
            // completion, is only logged.
            IDownloadItem itemToDownload;
            if (_itemsInDownloadByIsc.TryGetValue(e.Id, out itemToDownload))
            {
                int modifiedPercent = GetModifiedPercent(e.DownloadedBytes, e.TotalBytes);
                OnDownloadModified(new DownloadModifiedEventArgs(itemToDownload, modifiedPercent));
            }
            else
            {
                Logger.Warn("Download Progress event received an unexpected Guid " + e.Id + "value !");
            }
        }

        /// <summary>
        /// NOTE: feedback function from Isc, Handles Download Failed event reporting....
        /// </summary>
        internal void IscDownloadFailed(object sender, Hmg.InstallationService.Common.DownloadCompleteEventArgs e)
        {
            // Failure notifications share the completion handler; e.Result decides what happens.
            IscDownloadComplete(sender,e); 
        }

        /// <summary>
        /// NOTE: feedback function from Isc, Handles Download Complete event reporting....
        /// </summary>
        internal void IscDownloadComplete(object sender, Hmg.InstallationService.Common.DownloadCompleteEventArgs e)
        {
            IDownloadItem itemToDownload;
            // An unknown Guid raises an error event without an item, which still triggers
            // ReportResult.
            if (_itemsInDownloadByIsc.TryGetValue(e.Id, out itemToDownload))
            {
                itemToDownload = _itemsInDownloadByIsc[e.Id];
            }
            else
            {
                OnDownloadError(new DownloadErrorEventArgs(null, "Unexpected Guid " + e.Id + "received"));
                return;
            }

            switch (e.Result)
            {
                case Hmg.InstallationService.Common.ActionResult.success:
                    // The entry is removed before unpacking so later events for this Guid count as
                    // unknown.
                    _itemsInDownloadByIsc.TryRemove(e.Id, out itemToDownload);
                    Logger.Info("Download completed for " + itemToDownload.Name + " using mechanism provided by IInstallationServiceClient interface.");
                    UnzipDownloadedFile(itemToDownload);
                    break;
                case Hmg.InstallationService.Common.ActionResult.failed:
                    var detailedMessage = "Es ist ein Fehler beim Herunterladen aufgetreten. Bitte überprüfen Sie ihre Internetverbindung und versuchen Sie es erneut." +
                                          Environment.NewLine + "Details: " + e.Error.Message;
                    // On failure the Guid entry stays in the map; the item moves to the error
                    // state with the service's error message appended.
                    OnDownloadError(new DownloadErrorEventArgs(itemToDownload, detailedMessage));
                    break;
                case Hmg.InstallationService.Common.ActionResult.cancel:
                    // The cast is taken before TryRemove overwrites itemToDownload through its out
                    // parameter.
                    var itemX = itemToDownload as DownloadItem;
                    _itemsInDownloadByIsc.TryRemove(e.Id, out itemToDownload);
                    if (itemX != null)
                    {
                        // Clearing the flag lets a later Download start this item again, since
                        // Download skips items whose Cancel is not none.
                        itemX.Cancel = CancelMode.none;
                    }
                    Logger.Warn("Download canceled for " + itemToDownload.Name + " - which used mechanism provided by IInstallationServiceClient interface.");
                    var progress = new DownloadModifiedEventArgs(itemToDownload, 0);
                    // Reports 0 percent so the item's progress display resets after the
                    // cancellation.
                    OnDownloadModified(progress); //Assume 0 progress complete....
                    break;
                default:
                    break;
            }
        }

        #endregion //Support for Installation Manager
        
        /// <summary>
        /// Sends the connection-lost flag and message to ISCConnectionNotification listeners. The
        /// handler is copied to a local first so an unsubscribe between the null check and the call
        /// cannot leave a null delegate.
        /// </summary>
        public void NotifyConnectionEvent(bool connectionLost, string message)
        {
            var handler = ISCConnectionNotification;
            if (handler != null)
            {
                var eventArgs = new NotificationISCConnectionEventArgs(connectionLost, message);
                handler(this, eventArgs);
            }
        }
        #endregion

        #region events ...
        /// <summary>
        /// Raised with per-item progress in 0–100, where 0–80 is the download and 80–100 the
        /// unpacking.
        /// </summary>
        public event DownloadModifiedHandler DownloadModified;
        public event DownloadCompleteHandler DownloadAndUnzipCompleted;
        public event DownloadErrorHandler DownloadError;
        public event UpdatesAvailableHandler UpdatesAvailable;
        public event NotificationISCConnectionHandler ISCConnectionNotification;
        public event BeforeDownloadsStartedHandler BeforeDownloadsStarted;
        /// <summary>
        /// Raised by ReportResult once nothing is marked or downloading any more.
        /// </summary>
        public event LastDownloadCompleteHandler LastDownloadComplete;
        /// <summary>
        /// Raised by Download when an item's target folder cannot be created.
        /// </summary>
        public event EventHandler<NoTallatixCustomerServerConnectionArgs> NoTallatixCustomerServerConnection;

        #endregion events ...
    }

}
