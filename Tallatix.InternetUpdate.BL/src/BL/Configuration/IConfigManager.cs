using System;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.Lisa.Interfaces;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate.BL.Configuration
{
  /// <summary>
  /// Central access point for update settings and for the shared managers (installation, download,
  /// web and internet access). WaitForExitSeconds is a count of seconds, while MutexTimeout carries
  /// no unit in this contract. ForceRelease can only be set, never read back. The last successful
  /// check date is read and written through a Get/Set method pair, but the news update date and the
  /// popup date are plain properties. OpenConfigFile, CloseXml and WriteXML work on the settings
  /// file, so changes made through setters such as UpdateMode or DiagnosticsMode may not persist
  /// until WriteXML runs. Initialized reports whether this instance has finished setting up.
  /// IsAutoDownload and IsAutoInstall can only be read here, even though UpdateMode can be set.
  /// </summary>
  public interface IConfigManager
  {
    /// <summary>
    /// Wenn <c>true</c> wird das Brandless-Logo der Internet Update Starter angezeigt falls 
    /// das aktuelle Produkt mehr als eine Tallatix Produkt ID besitzt.
    /// </summary>
    bool BrandLess{get;set;}

    /// <summary>
    /// Gets a value indicating whether this instance is initialized.
    /// </summary>
    /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
    bool Initialized{get;}

    /// <summary>
    /// Gets or sets a value indicating whether [product update mode].
    /// </summary>
    /// <value><c>true</c> if [product update mode]; otherwise, <c>false</c>.</value>
    bool ProductUpdateMode{get;set;}

    /// <summary>
    /// Creates the web access.
    /// </summary>
    void CreateWebAccess();

    /// <summary>
    /// Gets a value indicating whether this instance is test mode.
    /// </summary>
    /// <value><c>true</c> if this instance is test mode; otherwise, <c>false</c>.</value>
    bool IsTestMode {get;}

    /// <summary>
    /// Gets the last version.
    /// </summary>
    /// <value>The last version.</value>
    string LastVersion {get;}

    /// <summary>
    /// Gets the web access.
    /// </summary>
    /// <value>The web access.</value>
    WebAccess WebAccess {get;}

    /// <summary>
    /// Gets the internet access.
    /// </summary>
    /// <value>The internet access.</value>
    IInternetAccess InternetAccess { get;}
    /// <summary>
    /// Sets a value indicating whether [force release].
    /// </summary>
    /// <value><c>true</c> if [force release]; otherwise, <c>false</c>.</value>
    bool ForceRelease {set;}

    /// <summary>
    /// Releases the web proxy.
    /// </summary>
    void ReleaseWebProxy();

    /// <summary>
    /// Shows the web config.
    /// </summary>
    /// <param name="parent">The parent.</param>
    void ShowWebConfig(Form parent);

    /// <summary>
    /// Gets the installation manager.
    /// </summary>
    /// <value>The installation manager.</value>
    IInstallationManager InstallationManager {get;}

    /// <summary>
    /// Gets the download manager.
    /// </summary>
    /// <value>The download manager.</value>
    IDownloadManager DownloadManager {get;}

    /// <summary>
    /// Gets or sets a value indicating whether [diagnostics mode].
    /// </summary>
    /// <value><c>true</c> if [diagnostics mode]; otherwise, <c>false</c>.</value>
    bool DiagnosticsMode {get;set;}
    /// <summary>
    /// Opens the config file.
    /// </summary>
    void OpenConfigFile();
    /// <summary>
    /// Closes the xml.
    /// </summary>
    void CloseXml();

    /// <summary>
    /// Gets the LISA.
    /// </summary>
    /// <value>The LISA.</value>
    string LISA {get;}

    /// <summary>
    /// Gets the mutex timeout.
    /// </summary>
    /// <value>The mutex timeout.</value>
    int MutexTimeout {get;}

    /// <summary>
    /// Gets the wait for exit seconds, wie lange maximal auf beenden der Installationsprozesse
    /// gewartet werden soll
    /// </summary>
    /// <value>The wait for exit seconds.</value>
    int WaitForExitSeconds { get;}

    /// <summary>
    /// Gets a value indicating whether [logging enabled].
    /// </summary>
    /// <value><c>true</c> if [logging enabled]; otherwise, <c>false</c>.</value>
    bool LoggingEnabled {get;}

    /// <summary>
    /// Gets a value indicating whether [is tallatix setup running].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [is tallatix setup running]; otherwise, <c>false</c>.
    /// </value>
    bool IsTallatixSetupRunning {get;}

    /// <summary>
    /// Gets or sets the last popup date.
    /// </summary>
    /// <value>The last popup date.</value>
    DateTime LastPopupDate {get;set;}

    /// <summary>
    /// Gets the update components.
    /// </summary>
    /// <returns></returns>
    string GetUpdateComponents();

    /// <summary>
    /// Gets the use random values.
    /// </summary>
    /// <returns></returns>
    bool GetUseRandomValues();

    /// <summary>
    /// Gets the check after time.
    /// </summary>
    /// <returns></returns>
    int GetCheckAfterTime();

    /// <summary>
    /// Gets the connect intervall.
    /// </summary>
    /// <returns></returns>
    int GetConnectIntervall();

    /// <summary>
    /// Gets or sets the last successful news update date.
    /// </summary>
    /// <value>The last successful news update date.</value>
    DateTime LastSuccessfulNewsUpdateDate { get; set; }

    /// <summary>
    /// Gets the last successful check date.
    /// </summary>
    /// <returns></returns>
    DateTime GetLastSuccessfulCheckDate();

    /// <summary>
    /// Sets the last successful check date.
    /// </summary>
    /// <param name="lastSuccessfulCheckDate">Last successful check date.</param>
    void SetLastSuccessfulCheckDate(DateTime lastSuccessfulCheckDate);

    /// <summary>
    /// Gets a value indicating whether this instance is auto download.
    /// </summary>
    /// <value><c>true</c> if this instance is auto download; otherwise, <c>false</c>.</value>
    bool IsAutoDownload { get;}

    /// <summary>
    /// Gets a value indicating whether this instance is auto install.
    /// </summary>
    /// <value><c>true</c> if this instance is auto install; otherwise, <c>false</c>.</value>
    bool IsAutoInstall { get;}

    /// <summary>
    /// Gets or sets the update mode.
    /// </summary>
    /// <value>The update mode.</value>
    UpdateMode UpdateMode {get;set;}

    /// <summary>
    /// Writes the XML.
    /// </summary>
    void WriteXML();

    /// <summary>
    /// Gets the current version.
    /// </summary>
    /// <value>The current version.</value>
    string CurrentVersion { get;}
  }
}
