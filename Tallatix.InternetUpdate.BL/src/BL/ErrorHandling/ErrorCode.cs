/*
 * Enumerates the numeric error codes, with none as zero and the others numbered consecutively from
 * 1 to 34. Each number is given explicitly, so a code keeps its value however the members are
 * ordered. A new code therefore takes the next free number instead of shifting existing ones.
 */
namespace Tallatix.InternetUpdate.BL.ErrorHandling
{
  public enum ErrorCode : int
  {
    /// <summary>
    /// An ErrorCode that was never assigned holds zero and so reads as none.
    /// </summary>
    none = 0,                                                 // um standardisiert bei 32bit anzuzeigen
    GeneralError = 1,
    ErrorAccess = 2,
    PackageNotFound = 3,
    CouldNotStartBitsDownload = 4,
    MergeError = 5,
    WebExceptionError = 6,
    GeneralDownloadError = 7,
    CoundNotFindUpdates = 8,
    CoundNotLoadLDCList = 9,
    GeneralCoundNotLoadLDCList = 10,
    CouldNotDetermineUpdates = 11,
    CouldNotStartDownload = 12,
    DownloadThreadDownloadError = 13,
    ErrorInternetThread = 14,
    LxBitsStartDownloadError = 15,
    InstallListError = 16,
    LxWebAccessDownloadError = 17,
    PiaDownloadThreadError = 18,
    ConfigFileInvalid = 19,
    DownloadThreadError = 20,
    /// <summary>
    /// This is a separate code (21) from DownloadThreadError (20), so callers can tell the two
    /// failure points apart.
    /// </summary>
    DownloadThreadError2 = 21,
    FeedManagerXmlException = 22,
    FeedManagerException = 23,
    ConditionalGet = 24,
    InstallationGenerateXML = 25,
    DiagnosticsMessage = 26,
    FeedBack = 27,
    ErrorNoWebAccess = 28,
    LDCProcessingError = 29,
    FilteringDownloads = 30,
    WinFormsException = 31,
    UnhandledException = 32,
    StartInstallationAfterProcessesTerminated = 33,             //Wenn nach Download nach Beenden blockierender Prozesse Installation startet; spezieller Fehler, weil ganz anderer Message-Ablauf
    InstallationConfirmed_InstallSingleDownload = 34
  }
}
