/*
 * Defines the contract for installing downloaded update items, together with the delegate
 * signatures for the events it raises. Callers start work through InstallAll or InstallUpdates,
 * and can query or abort a running installation. An InstallationConfirmation event carries an item
 * and a message, and the caller answers it by passing that item to InstallationConfirmed. Progress
 * and confirmation handlers get the IDownloadItem as sender, while the started and finished
 * handlers get an object sender with an event-argument class.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Feedback;
using Tallatix.Lisa.Interfaces;
using Tallatix.InternetUpdate.BL.Configuration;

namespace Tallatix.InternetUpdate.BL
{
    public delegate void InstallationConfirmationHandler(IDownloadItem sender, string messageToDisplay);
    public delegate void InstallationRebootPossibleHandler(IInstallationManager sender);
    public delegate void InstallationStartedHandler(object sender, InstallationStartedEventArgs e);
    public delegate void InstallationFinishedHandler(object sender, InstallationFinishedEventArgs e);
    public delegate void InstallationProgressHandler(IDownloadItem sender, int installationPercent, string action);

    public interface IInstallationManager
    {
        //events
        event InstallationFinishedHandler InstallationFinished;
        event InstallationStartedHandler InstallationStarted;
        event InstallationProgressHandler InstallationProgress;
        event InstallationConfirmationHandler InstallationConfirmation;
        event InstallationRebootPossibleHandler InstallationRestartPossible;
        event AfterLastInstallationHandler AfterLastInstallation;

        //methods
        void InstallAll();

        void InstallUpdates(IEnumerable<IDownloadItem> installItems, bool maunalMode);

        bool IsInstallationInProgress();

        void AbortInstallation();

        /// <summary>
        /// fullTitle is an out parameter, so every implementation must assign it before returning,
        /// even when it returns false.
        /// </summary>
        bool IsProgramRunning(string ldcCloseApp, out string fullTitle);

        void InstallationConfirmed(IDownloadItem item);

        //properties
        bool RestartRequired { get; }
   }
}
