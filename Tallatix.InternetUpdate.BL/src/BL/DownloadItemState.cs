using System;

namespace Tallatix.InternetUpdate.BL {

  /// <summary>
  /// The states a download item can be in.
  /// </summary>
  [Flags]
  public enum DOWNLOAD_ITEM_STATE {
    /// <summary>
    /// Flag values are separate bits so that states can be combined for queries. STATE_ALL is every
    /// bit from 1 through 512 combined.
    /// </summary>
    None = 0,
    STATE_BLOCKED = 1,
    STATE_AVAILABLE = 2,
    STATE_MARKED_FOR_DOWNLOAD = 4,
    STATE_DOWNLOADING = 8,
    STATE_DOWNLOADED = 16,
    STATE_INSTALLING = 32,
    STATE_INSTALLED = 64,
    STATE_INSTALL_ERROR = 128,
    STATE_DOWNLOAD_ERROR = 256,
    STATE_RESTART_REQUIRED = 512,
    STATE_ALL = 1023,
  }

  /// <summary>
  /// The way a download item is downloaded and installed.
  /// </summary>
  public enum DownloadItemMethod {
    MethodLisaIntegrated = 0,
    MethodInstallationService = 1,
  }

  /// <summary>
  /// How an operation was cancelled.
  /// </summary>
  public enum CancelMode {
    /// <summary>
    /// No operation was cancelled.
    /// </summary>
    none = 0,
    Cancel = 1,
    Exit = 2,
  }
}
