// Stand-in for the maker's installation-service contract (Hmg.InstallationService.Common): the update
// description, the results and the event data that the "Tallatix Update Service" hands to its clients.
using System;
using System.Net;

namespace Hmg.InstallationService.Common
{
    /// <summary>
    /// One result enum for downloads and installations; the callers use several spellings of the
    /// same results, which stand here as aliases.
    /// </summary>
    public enum ActionResult
    {
        Complete,
        SuccessRestartRequired,
        Failed,
        ApplicationRunning,
        Canceled,
        CompleteNoUpdate,
        Warning,
        Success = Complete,
        SuccessRestartRequested = SuccessRestartRequired,
        Error = Failed,
        NotPerformed = CompleteNoUpdate,
        success = Complete,
        failed = Failed,
        cancel = Canceled
    }

    public enum UpdateRight { User, Administrator }

    public enum SetupType { Msi, Exe }

    public enum SetupCodeType { Full, Patch }

    public enum UserInteraction { None, Required }

    public interface IUpdate
    {
        Guid UpdateId { get; }
        bool IsEmergency { get; }
        bool RunAtServer { get; }
        UpdateRight UpdateRight { get; }
        UserInteraction UserInteraction { get; }
        string File { get; }
        string Name { get; }
        string InstallParameter { get; }
        string ProductId { get; }
        string MessageBeforeLongRunningUpdate { get; }
        SetupType SetupType { get; }
        SetupCodeType SetupCodeType { get; }
        string LdcSectionName { get; }
        string MsiProductCodeString { get; }
    }

    public class DownloadProgressEventArgs : EventArgs
    {
        public DownloadProgressEventArgs(Guid id, long downloadedBytes, long totalBytes)
        {
            Id = id;
            DownloadedBytes = downloadedBytes;
            TotalBytes = totalBytes;
        }

        public Guid Id { get; private set; }
        public long DownloadedBytes { get; private set; }
        public long TotalBytes { get; private set; }
    }

    public class DownloadCompleteEventArgs : EventArgs
    {
        public DownloadCompleteEventArgs(Guid id, ActionResult result, Exception error)
        {
            Id = id;
            Result = result;
            Error = error;
        }

        public Guid Id { get; private set; }
        public ActionResult Result { get; private set; }
        public Exception Error { get; private set; }
    }

    public class DownloadAuthenticationRequiredEventArgs : EventArgs
    {
        public DownloadAuthenticationRequiredEventArgs(Guid id, Uri url)
        {
            Id = id;
            Url = url;
        }

        public Guid Id { get; private set; }
        public Uri Url { get; private set; }
        public NetworkCredential ProxyCredentials { get; set; }
    }

    public class NotificationConnectionLostEventArgs : EventArgs
    {
    }

    public class InstallationProgressEventArgs : EventArgs
    {
        public InstallationProgressEventArgs(IUpdate update, long currentTicks, long totalTicks, string action)
        {
            Update = update;
            CurrentTicks = currentTicks;
            TotalTicks = totalTicks;
            Action = action;
        }

        public IUpdate Update { get; private set; }
        public long CurrentTicks { get; private set; }
        public long TotalTicks { get; private set; }
        public string Action { get; private set; }
    }

    public class InstallationCompleteEventArgs : EventArgs
    {
        public InstallationCompleteEventArgs(IUpdate update, ActionResult result, Exception error)
        {
            Update = update;
            Result = result;
            Error = error;
        }

        public IUpdate Update { get; private set; }
        public ActionResult Result { get; private set; }
        public Exception Error { get; private set; }
    }
}
