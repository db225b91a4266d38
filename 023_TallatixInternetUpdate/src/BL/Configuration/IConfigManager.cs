/*
 * Declares the settings contract the update component reads through: test, diagnostics and
 * automatic download or install modes, timeouts and intervals, stored dates, versions, and access
 * to web access and the download and installation managers. Some settings are properties and
 * others Get or Set methods, so callers must match each form.
 */
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.INet;

namespace Tallatix.InternetUpdate.BL.Configuration
{
    public interface IConfigManager
    {
        bool BrandLess { get; set; }
        bool Initialized { get; }
        bool ProductUpdateMode { get; set; }
        /// <summary>
        /// WebAccess is only a getter, so an implementation builds it here and ReleaseWebProxy lets
        /// it go later.
        /// </summary>
        void CreateWebAccess();
        bool IsTestMode { get; }
        string LastVersion { get; }
        WebAccess WebAccess { get; }
        IInternetAccess InternetAccess { get; }
        /// <summary>
        /// Write-only, so callers can set this flag but never read it back.
        /// </summary>
        bool ForceRelease { set; }
        void ReleaseWebProxy();
        void ShowWebConfig(Form parent);
        bool UseLxWebAccess { get; }
        IInstallationManager InstallationManager { get; }
        IDownloadManager DownloadManager { get; }
        bool IsTallatixSetupRunning { get; }
        bool DiagnosticsMode { get; set; }
        void OpenConfigFile();
        void CloseXml();
        string LISA { get; }
        int MutexTimeout { get; }
        int ShortTimeout { get; }
        bool LoggingEnabled { get; }
        bool StopInstalling { get; }
        System.DateTime LastPopupDate { get; set; }
        void ResetFirstStart();
        bool IsFirstStart();
        int GetNotifyAfterDays();
        string GetUpdateComponents();
        int GetHttpRequestTimeout();
        bool GetUseRandomValues();
        int GetCheckAfterTime();
        int GetConnectIntervall();
        System.DateTime LastSuccessfulNewsUpdateDate { get; set; }
        /// <summary>
        /// The last check date uses a Get and Set method pair, unlike the news update date above,
        /// which is a property.
        /// </summary>
        System.DateTime GetLastSuccessfulCheckDate();
        void SetLastSuccessfulCheckDate(System.DateTime lastSuccessfulCheckDate);
        bool IsAutoDownload { get; }
        bool IsAutoInstall { get; }
        Tallatix.Lisa.Interfaces.UpdateMode UpdateMode { get; set; }
        /// <summary>
        /// Declared with no arguments, so any settings written come from the implementation's own
        /// state.
        /// </summary>
        void WriteXML();
        string CurrentVersion { get; }
    }
}
