/*
 * Contract for one update entry as the download, installation and registration code reads it. Only
 * ErrorText, DateVer, LongRunningInstallationConfirmed and, through SetState, State can be changed
 * through it.
 */
using System;
using System.Collections.Generic;

namespace Tallatix.InternetUpdate.BL {

  /// <summary>
  /// A single update that can be downloaded and installed.
  /// </summary>
  public interface IDownloadItem {
    string FullName { get; }

    string ErrorText { get; set; }

    string GetStringValue(string name);

    IList<int> TryDelayMS { get; }

    ServerSource ServerSource { get; }

    /// <summary>
    /// OnlineRegistrationChecker reads the Reg/Status value of this INI file. An empty name or a
    /// missing file counts as not registered.
    /// </summary>
    string OnlineRegFile { get; }

    string CloseApp { get; }

    string Section { get; }

    string DownloadPath { get; }

    string Url { get; }

    /// <summary>
    /// Together with Section, names the INI file and section whose ShowDlg value of 1 makes online
    /// registration required.
    /// </summary>
    string LDCFilename { get; }

    string Filename { get; }

    string Name { get; }

    string UniqID { get; }

    string Description { get; }

    string Product { get; }

    int Size { get; }

    DOWNLOAD_ITEM_STATE State { get; }

    string InfoFile { get; }

    int DateVer { get; set; }

    void SetState(DOWNLOAD_ITEM_STATE state);

    string LocalUrl { get; }

    string Version { get; }

    Guid MSIProductCode { get; }

    bool EmergencyUpdate { get; }

    DateTime BuildDate { get; }

    DownloadItemMethod DownloadMethod { get; }

    bool BlockedUpdate { get; }

    string UnzipFolder { get; }

    bool LongRunningInstallationConfirmed { get; set; }

    string WaitForExit { get; }

    bool IsZip { get; }

    TargetGroupEnum TargetGroup { get; }

    StartupMode StartupMode { get; }
  }
}
