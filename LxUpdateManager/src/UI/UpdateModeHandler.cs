using System;
using System.Linq;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL;
using Tallatix.InternetUpdate.BL.Configuration;

namespace Tallatix.InternetUpdate.UI
{
    /// <summary>
    /// Handles found updates as the update mode says: AutomaticInstall downloads and installs
    /// them, DownloadOnly downloads them and tells the user, Manual leaves both to the user.
    /// </summary>
    public class UpdateModeHandler
    {
        private static readonly Logger logger = LogManager.GetLogger("UpdateModeHandler");

        private readonly CoreForm _coreForm;
        private readonly EventManager _eventManager;
        private readonly IDownloadManager _downloadManager;
        private volatile bool _autoDownloadRunning;

        public UpdateModeHandler(CoreForm coreForm, EventManager eventManager, IDownloadManager downloadManager)
        {
            _coreForm = coreForm;
            _eventManager = eventManager;
            _downloadManager = downloadManager;
            _downloadManager.LastDownloadComplete += _downloadManager_LastDownloadComplete;
        }

        /// <summary>
        /// Called after a successful search: downloads the available updates, or installs the
        /// downloaded ones when nothing is left to download.
        /// </summary>
        public void StartAutohandling()
        {
            IConfigManager config = ConfigManager.Instance;
            logger.Info("StartAutohandling: UpdateMode=" + config.UpdateMode);
            if (!config.IsAutoDownload || _downloadManager.IsDownloading)
            {
                return;
            }

            // An update of a product that must be registered first is left to the update window,
            // whose download asks for the registration; nobody is asked here.
            var checker = new OnlineRegistrationChecker();
            var available = _downloadManager.GetDownloadItemsWithState(DOWNLOAD_ITEM_STATE.STATE_AVAILABLE)
                .Where(item => !checker.IsOnlineRegistrationRequired(item) || checker.IsProductRegistered(item)).ToList();
            if (available.Count > 0)
            {
                _autoDownloadRunning = true;
                if (!_downloadManager.Download(available, new ContextMode(null)))
                {
                    _autoDownloadRunning = false;
                }
            }
            else if (config.IsAutoInstall)
            {
                _downloadManager.InstallationManager.InstallAll();
            }
        }

        private void _downloadManager_LastDownloadComplete(object sender)
        {
            // Only the downloads started here go on by themselves.
            if (!_autoDownloadRunning)
            {
                return;
            }
            _autoDownloadRunning = false;

            if (ConfigManager.Instance.IsAutoInstall)
            {
                _downloadManager.InstallationManager.InstallAll();
            }
            else if (!_coreForm.IsDisposed)
            {
                int downloaded = _downloadManager.GetDownloadItemCount(DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
                _coreForm.BeginInvoke(new Action(() => _eventManager.UpdatesDownloadedEvent(downloaded)));
            }
        }
    }
}
