using System;
using System.Collections.Generic;

namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// Raised by the installation manager before an item is installed.
    /// </summary>
    public class InstallationStartedEventArgs : EventArgs
    {
        public InstallationStartedEventArgs(IDownloadItem item)
        {
            Item = item;
        }

        public IDownloadItem Item { get; private set; }
    }

    /// <summary>
    /// Raised by the installation manager once an item's installation has ended.
    /// </summary>
    public class InstallationFinishedEventArgs : EventArgs
    {
        public InstallationFinishedEventArgs(bool succeeded, bool canceled, string errorMessage, string errorMessageDetail, IDownloadItem item)
        {
            Succeeded = succeeded;
            Canceled = canceled;
            ErrorMessage = errorMessage;
            ErrorMessageDetail = errorMessageDetail;
            Item = item;
        }

        public bool Succeeded { get; private set; }
        public bool Canceled { get; private set; }
        public string ErrorMessage { get; private set; }
        public string ErrorMessageDetail { get; private set; }
        public IDownloadItem Item { get; private set; }
        public bool RestartRequired { get; set; }
    }

    /// <summary>
    /// Raised after the last installation of a run, with the applications that were still open.
    /// </summary>
    public class AfterLastInstallationEventArgs : EventArgs
    {
        public AfterLastInstallationEventArgs(IList<string> openApplications)
        {
            OpenApplications = openApplications;
        }

        public IList<string> OpenApplications { get; private set; }
    }
}
