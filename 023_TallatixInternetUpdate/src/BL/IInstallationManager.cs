/*
 * Declares installation control: install everything or given items, query or abort a running
 * installation, and events around each installation.
 */
using System.Collections.Generic;

namespace Tallatix.InternetUpdate.BL
{
    public interface IInstallationManager
    {
        event InstallationFinishedHandler InstallationFinished;
        event InstallationStartedHandler InstallationStarted;
        event InstallationProgressHandler InstallationProgress;
        event BeforeInstallationHandler BeforeInstallation;
        event AfterLastInstallationHandler AfterLastInstallation;
        bool InstallAll(bool maunalMode);
        bool InstallDownloads(IEnumerable<IDownloadItem> installItems, bool maunalMode);
        bool IsInstallationInProgress();
        void AbortInstallation();
        /// <summary>
        /// fullTitle is out, so implementations must assign it even when returning false.
        /// </summary>
        bool IsProgramRunning(string ldcCloseApp, out string fullTitle);
    }
}
