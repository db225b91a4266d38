/*
 * Keeps the program's preferences in an XML document that belongs to one shared instance, and
 * exposes typed properties over the document's nodes. OpenConfigFile must run before any setting
 * is read or written: until then the document is empty, so its DocumentElement is null. Getters
 * add a missing node with its default value, and setters change only the in-memory document.
 * WriteXML saves the document through SecureSave2, which writes a .tmp file, renames it to .new
 * and then replaces the real file. PrepareSecureLoad, run by the next OpenConfigFile, puts back a
 * .new file left by an unfinished save. The same instance also holds the web access, internet
 * access and download manager objects, created when first requested.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Configuration;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Xml;

using Valvavel.Core.Diagnostics.Logging;

using Tallatix.Lisa.Interfaces;

using LxInfoService.General;

using Tallatix.InternetUpdate.BL.INet;
using Tallatix.InternetUpdate.BL.DownloadSystem;

using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Interfaces;

namespace Tallatix.InternetUpdate.BL.Configuration
{
    /// <summary>
    /// Parameters and Configuration Access.
    /// </summary>
    public sealed class ConfigManager : IConfigManager
    {
        /// <summary>
        /// Name of Global Mutex to check if Tallatix Setup is running.
        /// </summary>
        private const string SetupMutexName = "Tallatix_Setup_running";

        /// <summary>
        /// Element name under the root for the last notification date, stored as German-culture
        /// text.
        /// </summary>
        private const string NodeNameLastPopupDate = "LastNotificationDate";

        private const string PubBaseUrl = "updates.example/pub/";
        private const string PrivBaseUrl = "updates.example/priv/";

        /// <summary>
        /// Element name under the root for the last news update date, stored like the notification
        /// date.
        /// </summary>
        private const string LastSuccessFullNewsUpdateNodeName = "LastSuccessfulNewsUpdate";


        private bool _brandLess;

        /// <summary>
        /// Set only at the very end of OpenConfigFile, so it stays false when opening threw.
        /// </summary>
        private bool _initialized;

 
        private bool _productUpdateMode = false;

        /// <summary>
        /// Assigned in the static constructor before the instance is created, so it is ready for
        /// any later use by the instance.
        /// </summary>
        private static readonly Logger logger;
        private readonly string _fullConfigFileName;
        /// <summary>
        /// Every getter and setter reads or changes this in-memory document; disk is touched only
        /// by SecureSave2.
        /// </summary>
        private readonly XmlDocument _preferencesXml;
        /// <summary>
        /// Runs once per application domain, so every caller of Instance shares the same object and
        /// the same preferences document.
        /// </summary>
        static ConfigManager() {
          logger = LogManager.GetLogger("ConfigManager");
          instance = new ConfigManager();
        }

        private static readonly IConfigManager instance;

        private WebAccess _webAccess;
        private bool _forceRelease;
        private IInternetAccess _internetAccess;
        private bool _initComplete;
        private IDownloadManager _downloadManager;
        /// <summary>
        /// Holds the file open only while OpenConfigFile loads it; CloseXml closes it and sets it
        /// back to null.
        /// </summary>
        private FileStream _xmlFileStream;

    
        public bool Initialized
        {
            get { return _initialized; }
        }

     
        public bool BrandLess
        {
            get { return _brandLess; }
            set { _brandLess = value; }
        }

  

       
       
        public bool ProductUpdateMode
        {
            get { return _productUpdateMode; }
            set { _productUpdateMode = value; }
        }




        public bool IsTestMode
        {
            get
            {
                // Read from the current user's registry on every access, so a change takes effect
                // without restarting.
                string strMode = LxInfoService.General.RegUtil.GetRegString("HKEY_CURRENT_USER\\Software\\Tallatix\\Update Manager\\TestMode");
                // Only the exact string "1" turns test mode on; a missing value, "0" or "true" all
                // give false.
                return (strMode == "1");
            }
        }

        public string LastVersion
        {
            get
            {
                // A missing LastVersion node is added with an empty value. WriteXML overwrites
                // this value before each save.
                return GetStringValue("LastVersion", "");
            }
            set
            {
                SetStringValue("LastVersion", value);
            }
        }

        #region Version fuer den UpdateAssistent

        /// <summary>
        /// Decides whether ReleaseWebProxy hands a forced release to the web access object.
        /// </summary>
        public bool ForceRelease
        {
            get { return _forceRelease; }
            set { _forceRelease = value; }
        }

        public WebAccess WebAccess
        {
            get { return _webAccess; }
        }

        public IInternetAccess InternetAccess
        {
            get { return _internetAccess; }
        }

        public void ShowWebConfig(Form parent)
        {
            if (_webAccess != null)
                _webAccess.ShowWebConfig(parent);
        }

        /// <summary>
        /// Does nothing until CreateWebAccess has run, and nothing unless ForceRelease is true.
        /// </summary>
        public void ReleaseWebProxy()
        {
            if (_webAccess != null)
            {
                if (this.ForceRelease)
                {
                    _webAccess.ForceRelease();
                }

            }
        }

        public bool UseLxWebAccess
        {
            get
            {
                // True once CreateWebAccess has run; nothing in the class sets the field back to
                // null.
                return (_webAccess != null);
            }
        }

        #endregion

        public IInstallationManager InstallationManager
        {
            get
            {
                // Does not create the download manager, so this is null until the DownloadManager
                // property has been read once.
                if (_downloadManager != null)
                    return _downloadManager.InstallationManager;
                return null;
            }
        }

        public IDownloadManager DownloadManager
        {
            get
            {
                // Created on first access and reused after that.
                if (_downloadManager == null)
                    _downloadManager = CreateDownloadManager();

                return _downloadManager;
            }
        }

        private static IDownloadManager CreateDownloadManager()
        {
            IDownloadManager downloadManager = new DownloadManager();
            return downloadManager;
        }

        public bool DiagnosticsMode
        {
            get
            {
                // Stored as a number, and any non-zero value counts as on; a missing node is added
                // with 0.
                return GetIntValue("DiagnosticsMode", 0) != 0;
            }
            set
            {
                SetIntValue("DiagnosticsMode", value ? 1 : 0);
            }
        }

        public string LISA
        {
            get
            {
                try
                {
                    // Reads the application's config file settings; AppSettingsReader throws when
                    // the key is missing, and the fixed title below is then returned.
                    AppSettingsReader appSettings = new AppSettingsReader();
                    string titleTmp = (string)appSettings.GetValue("Program.Title", typeof(string));
                    return titleTmp;
                }
                catch (Exception)
                {
                    return "Info Service Assistent";
                }
            }
        }

        public bool StopInstalling
        {
            // Es folgt keine abfrage nach der ServiceLive.config, weil dieses Interface noch in Manager
            // und auch das UI Button diese Eigenschaft setzen
            get
            {
                // Gives the same answer as IsTallatixSetupRunning, so installing stops while the
                // setup mutex exists.
                return this.IsTallatixSetupRunning;
            }
        }

        public bool IsTallatixSetupRunning
        {
            get
            {
                bool retVal;
                // Opens the named mutex without taking ownership. retVal is true only when this
                // call created the mutex, meaning no other process holds one with that name. The
                // handle is released as soon as the block ends.
                using (new Mutex(false, SetupMutexName, out retVal))
                {
                    logger.Info("Got the mutex? {0}", retVal.ToString());
                    // Not having created the mutex means another process already owns one, which
                    // is read as setup running.
                    return !retVal;
                }
            }
        }


        public int MutexTimeout
        {
            get
            {
                // A missing node is added with 30000 in the in-memory document.
                return GetIntValue("MutexTimeout", 30000);
            }
        }

        public static IConfigManager Instance
        {
            get
            {
                // The instance already exists, but OpenConfigFile must still be called before
                // settings are used.
                return instance;
            }
        }

        public int ShortTimeout
        {
            get
            {
                // A missing node is added with 3000, like the other integer settings.
                return GetIntValue("ShortTimeout", 3000);
            }
        }


        /// <summary>
        /// With user overrides turned off, changes to the Windows regional settings cannot alter
        /// the date format. Writes and reads both use this culture, so stored dates round-trip.
        /// </summary>
        private readonly CultureInfo _exactGermanCulture = new CultureInfo("de-DE", false);

        private ConfigManager()
        {
            // The preferences file sits under the machine-wide application data folder, not a
            // per-user folder.
            string basis_path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string sub_path   = Properties.Resources.ConfigFileSubPath;
            _fullConfigFileName = Path.Combine(basis_path,sub_path);
            _preferencesXml = new XmlDocument();
            // With no resolver, loading the file never fetches external DTDs or entities.
            _preferencesXml.XmlResolver = null;
        }

        public bool IsAutoInstall
        {
            get
            {
                // True only for AutomaticUpdate, while IsAutoDownload also accepts
                // AutomaticDownload.
                return this.UpdateMode == UpdateMode.AutomaticUpdate;
            }
        }

        public bool IsAutoDownload
        {
            get
            {
                return (this.UpdateMode == UpdateMode.AutomaticUpdate ||
                    this.UpdateMode == UpdateMode.AutomaticDownload);
            }
        }

        public UpdateMode UpdateMode
        {
            get
            {
                try
                {
                    // A missing node is first added with AutomaticDownload and returns that name,
                    // so the parse below succeeds.
                    string updateMode = GetStringValue("UpdateMode", UpdateMode.AutomaticDownload.ToString());
                    // Enum.Parse is case-sensitive here. A stored "automaticdownload" throws
                    // ArgumentException and the value is reset below.
                    return (UpdateMode)Enum.Parse(typeof(UpdateMode), updateMode);
                }
                catch (ArgumentException ae)
                {
                    logger.Warn("Fehler beim Lesen von Konfigurationsdatei" + this.FullConfigFileName + ", Knoten: UpdateMode, " + ae.ParamName + ", " + ae.Message);
                    // The bad value is replaced only in memory; it reaches the file on the next
                    // WriteXML.
                    SetStringValue("UpdateMode", UpdateMode.AutomaticDownload.ToString());
                    return UpdateMode.AutomaticDownload;
                }
                catch (Exception)
                {
                    // Other errors, such as an unloaded document, also fall back to
                    // AutomaticDownload, but without a log entry.
                    SetStringValue("UpdateMode", UpdateMode.AutomaticDownload.ToString());
                    return UpdateMode.AutomaticDownload;
                }
            }
            set
            {
                string updateModeString = Enum.GetName(typeof(UpdateMode), value);
                SetStringValue("UpdateMode", updateModeString);
                
                // Gleich wieder Schreiben, in der Hoffnung dass das funktioniert, da ein Fehler hier fatal ist, da die letzen
                // Aenderungen nicht mehr gestpeichert sind.
                try 
                {
                    // Unlike the other setters, this one saves at once. SecureSave2 already logs
                    // its own failures, so nothing more is done here.
                    this.WriteXML();
                }
                catch (Exception)
                {
                    // alle Meldungen sind drin
                }
            }
        }

        public DateTime LastSuccessfulNewsUpdateDate
        {
            get
            {
                // The date getters never add a node. An absent or unparsable value gives
                // DateTime.MinValue.
                return this.GetDateTimeValueFromGerman(LastSuccessFullNewsUpdateNodeName, DateTime.MinValue);
            }
            set
            {
                this.SetDateTimeValue(LastSuccessFullNewsUpdateNodeName, value);
            }
        }

        public DateTime LastPopupDate
        {
            get
            {
                // A stored date in the future counts as not set. If the stored value is tomorrow,
                // this returns MinValue and the notification can show again.
                DateTime lastPopupDate = this.GetDateTimeValueFromGerman(NodeNameLastPopupDate, DateTime.MinValue);

                // Zusatzpruefung: Falls hier ein Datum in der Zukunft steht, dann ist irgendwas falsch gelaufen
                // Diese Zusatzpruefung resettet naemlich die Info-Anzeige nach spaetestens einem Tag, wenn beim
                // Schreiben nur mal kurz ein Fehler aufgetreten ist
                if (lastPopupDate < DateTime.Now)
                    return lastPopupDate;
                else
                    return DateTime.MinValue;
            }
            set
            {
                this.SetDateTimeValue(NodeNameLastPopupDate, value);
            }
        }

        public string GetUpdateComponents(){
          // Returns the text of a compiled-in resource; the preferences file is not consulted.
          return  Properties.Resources.UpdateComponents;
        }

        public int GetHttpRequestTimeout()
        {
            // Default 20000, added to the document if the node is missing.
            return this.GetIntValue("HttpRequestTimeout", 20000);
        }

        public int GetNotifyAfterDays()
        {
            // The default 30 matches the NotifyAfterDays value that LoadDefaultValues writes into
            // a new file.
            return this.GetIntValue("NotifyAfterDays", 30);
        }


        public DateTime GetLastSuccessfulCheckDate()
        {
            // MinValue if no successful check has ever been recorded.
            return this.GetDateTimeValueFromGerman("LastSuccessfulCheck", DateTime.MinValue);
        }

        public void SetLastSuccessfulCheckDate(DateTime lastSuccessfulCheckDate)
        {
            this.SetDateTimeValue("LastSuccessfulCheck", lastSuccessfulCheckDate);
        }

        public bool LoggingEnabled
        {
            get
            {
                // Only exactly 1 turns logging on; 2 counts as off, unlike DiagnosticsMode, where
                // any non-zero value is on.
                if (GetIntValue("LoggingEnabled", 0) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Removes FirstStart Node
        /// </summary>
        public void ResetFirstStart()
        {
            // Removes the marker and saves the file straight away, so the next start no longer
            // counts as the first.
            this.RemoveNode("FirstStart", true);
        }
        /// <summary>
        /// nodeName is an XPath relative to the root, and only the first match is removed. Every
        /// exception, including an unloaded document, is swallowed. The file is written only when a
        /// node was found and writeFile is true.
        /// </summary>
        public void RemoveNode(string nodeName, bool writeFile)
        {
            try
            {
                if (_preferencesXml != null)
                {
                    XmlNode firstStartNode = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);

                    if (firstStartNode != null)
                    {
                        firstStartNode.ParentNode.RemoveChild(firstStartNode);
                        if (writeFile)
                        {
                            this.WriteXML();
                        }
                    }
                }
            }
            catch
            {
            }
        }
        public bool IsFirstStart()
        {
            try
            {
                // The FirstStart marker is added by LoadDefaultValues when a new file is created.
                // False if the document is not loaded yet.
                return (this._preferencesXml.DocumentElement.SelectSingleNode("FirstStart") != null);
            }
            catch 
            {
                return false;
            }
        }

        public bool GetUseRandomValues()
        {
            string randomValue = "1";
            // A missing Connection/UseRandomValues node is created, with its parent element, and
            // set to "1".
            randomValue = GetStringValue("Connection/UseRandomValues", randomValue);
            // Whitespace is trimmed, so " 1 " still counts as on; any other text is off.
            if (randomValue.Trim().Equals("1"))
            {
                return true;
            }
            else
            {
                return false;
            }

          }

       public int GetCheckAfterTime()
        {
            // Default of three hours in milliseconds, that is 10800000.
            int maxRandomValue = (int)(System.TimeSpan.FromHours(3.0)).TotalMilliseconds;
            maxRandomValue = GetIntValue("Connection/CheckAfter", maxRandomValue);
            return maxRandomValue;
        }

       public int GetConnectIntervall()
       {
           // Default 300000, added under the Connection element when missing.
           int minRandomValue = 300000;
           minRandomValue = GetIntValue("Connection/ConnectIntervall", minRandomValue);
           return minRandomValue;
       }


       /// <summary>
       /// Can be called again safely: once the stream is null, later calls do nothing.
       /// </summary>
       public void CloseXml()
        {
            try
            {
                if (_xmlFileStream != null)
                {
                    _xmlFileStream.Close();
                    _xmlFileStream = null;
                }
            }
            catch (Exception)
            {
                //alle meldungen sind drin
            }
        }

        public void WriteXML()
        {
            logger.Info("Schreibe Xml-Datei: ");

            Process currentProcess = Process.GetCurrentProcess();
            logger.Info("(geschrieben mit Prozess:" + currentProcess.Id + ")");

            string versionnumber = "2"; //default wert, falls CurrentVersion nicht gelesen wird.
            try  // falls Fehler bei den Rechten: einfach mit defaultwert weiter
            {
                // Reading the assembly's file version can fail on restricted rights; the value "2"
                // is then kept.
                versionnumber = this.CurrentVersion;
            }
            catch(Exception)
            {

            }
            // Records the version of the program doing the write in the document just before it is
            // saved.
            this.LastVersion = versionnumber;
            // Failures are logged inside SecureSave2 and do not reach the caller.
            SecureSave2(_preferencesXml, FullConfigFileName);
        }        

        public string CurrentVersion 
        {
            get
            {
                Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
                // Reads the version resource of the executing assembly's file on disk and returns
                // its ProductVersion text.
                FileVersionInfo assver = FileVersionInfo.GetVersionInfo(assem.Location);
                return assver.ProductVersion; 
            }
        }


        #region statische Funktionen

        private static void PrepareSecureLoad(string confFileName)
        {
            try
            {
                // Falls noch eine Recovery-Datei existiert, dann benutzen wir diese

                string recoveryName = confFileName + ".new";
                // A .new file exists only if an earlier SecureSave2 finished writing the new
                // content but stopped before its last rename, so it holds the latest complete
                // settings.
                if (File.Exists(recoveryName))
                {
                    logger.Error("Beim letzten Speichen ist ein Fehler aufgetreten, daher wird die Recovery (.new) Datei verwendet.");

                    try
                    {
                        // Delete the file it exists. 
                        if (File.Exists(confFileName))
                        {
                            // The old file must go first, because File.Move fails when the target
                            // already exists.
                            File.Delete(confFileName);
                        }
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            string msg = string.Format("Fehler beim Löschen der Datei '{0}' Meldung: {1}", confFileName, e.Message);
                            logger.Error(msg);

                        }
                        catch (Exception)
                        {
                        }
                    }

                    try
                    {
                        // Move the temporary file to file.con.
                        File.Move(recoveryName, confFileName);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            string msg = string.Format("Fehler beim Verschieben '{0}' Meldung: {1}", recoveryName, e.Message);
                            logger.Error(msg);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Fehler bei PrepareSecureLoad", e.Message);
            }
        }

        // This function save data into a temporary file 
        // and it is guarranteed that configuration file will be 
        // good, even if an error occur during Saving.
        //
        // If a failure occurs while saving, the error is logged.
        //
        public static void SecureSave2(XmlDocument doc, string confFileName)
        {
            // Order of steps: save to .tmp, rename .tmp to .new, delete the old file, rename .new
            // to the real name. After the rename to .new, a complete copy always exists under one
            // of the two names.
            string tempFileName = confFileName + ".tmp";
            string newFileName = confFileName + ".new";

            // Records which step was running, so the log entry shows where a save stopped.
            string position = "";

            try
            {
                position = "Save Temp File:";
                // XmlDocument.Save overwrites a .tmp file left by an earlier attempt.
                doc.Save(tempFileName);

                position = "Move Temp File:";
                File.Move(tempFileName, newFileName);

                try
                {
                    position = "Delete Temp File:";
                    if (File.Exists(confFileName))
                    {
                        // If this delete fails, the rename below fails too. The .new file is then
                        // left behind, and PrepareSecureLoad picks it up on the next open.
                        File.Delete(confFileName);
                    }
                }
                catch (Exception e)
                {
                    logger.Error("SecureSave2:" + e.Message);
                }

                position = "Move new file:";
                File.Move(newFileName, confFileName);

                position = "Ende";
            }
            catch (Exception e)
            {
                string msg = string.Format("Fehler beim Speichern der Konfigurationsdatei. ConfFileName='{0}', Position {1}, Meldung: {2}", confFileName, position, e.Message);
                logger.Error(msg);
            }
        }

        #endregion
        private void LoadDefaultValues()
        {
            // Replaces the whole document with a Konfiguration root holding the FirstStart marker
            // and a few defaults. The marker makes IsFirstStart true until ResetFirstStart removes
            // it.
            _preferencesXml.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?>" + "<Konfiguration>" + "<FirstStart/>" + "<NotifyAfterDays>30</NotifyAfterDays>" + "<UpdateInterval>1800000</UpdateInterval>" + "<LoggingEnabled>0</LoggingEnabled>" + "</Konfiguration>");
        }

        public string FullConfigFileName
        {
            get { return _fullConfigFileName; }
        }


        /// <summary>
        /// Loads the preferences in four steps: create the folder, recover a pending .new file,
        /// then either write defaults or load the file, and finally close the stream. Failures to
        /// create the folder or the file are thrown as LisaException, and so are read errors other
        /// than XML errors.
        /// </summary>
        public void OpenConfigFile()
        {
            if (_xmlFileStream != null)
            {
                return;   
            }

            // Falls das Verzeichnis nicht existiert dann neu anlegen
            string confFileDir = Path.GetDirectoryName(this.FullConfigFileName);
            // The folder must exist before SecureSave2 can place its .tmp and .new files next to
            // the preferences file.
            if (!Directory.Exists(confFileDir))
            {
                try
                {
                    Directory.CreateDirectory(confFileDir);
                }
                catch (Exception ex)
                {
                    string errorMsg = string.Format("Das Verzeichnis '{0}' konnte nicht angelegt werden.", confFileDir);
                    throw new LisaException(errorMsg, ex);
                }
            }

                // Falls es noch eine Recovery-Datei gibt dann benutzen wir diese
            PrepareSecureLoad(this.FullConfigFileName);

            // Falls die Konfigurationsdatei noch nicht existiert, 
            // dann legen wir diese mit Inhalt an
            if (!File.Exists(this.FullConfigFileName))
            {
                // Datei als einzufuegenden XmlTree aufbereiten
                try
                {
                    LoadDefaultValues();
                    SecureSave2(_preferencesXml, this.FullConfigFileName);
                }
                catch (Exception ex)
                {
                    string errorMsg = string.Format("Die Konfigurationsdatei '{0}' konnte nicht erstellt werden."
                    , this.FullConfigFileName);
                    throw new LisaException(errorMsg, ex);
                }
            }
            else
            {
                try
                {
                    try
                    {
                        // Clears attributes such as read-only so later saves can replace the file;
                        // a failure here is ignored and loading goes on.
                        File.SetAttributes(this.FullConfigFileName, FileAttributes.Normal);
                    }
                    catch(Exception){};

                    // Der Kunde aendert ggf. in seinem Setup Kontext die Rechte, die er vergeben möchte.
                    _xmlFileStream = File.Open(this.FullConfigFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    // The file is opened read-only and other readers may share it.
                    _preferencesXml.Load(_xmlFileStream);

                    // Die Werte mit den Schlüsseln MaxRandomValue und MinRandomValue stehen nicht mehr zur Verfügung
                    // Wenn diese Schlüssel noch vorhanden sind, dann löschen sie einfach.
                    RemoveNode("Connection/MaxRandomValue", false);
                    // These removals change only the in-memory document; the file loses the nodes
                    // at the next WriteXML.
                    RemoveNode("Connection/MinRandomValue", false);

                }
                catch (XmlException xmlExc)
                {
                    string logThis = "";
                    try
                    {
                        // Rewinds to log the raw content that failed to parse, cut to at most 400
                        // characters.
                        _xmlFileStream.Seek(0, SeekOrigin.Begin);
                        using (StreamReader configReader = new StreamReader(_xmlFileStream))
                        {
                            logThis = configReader.ReadToEnd();
                            logThis = logThis.Substring(0, Math.Min(logThis.Length, 400));
                        }
                    }
                    catch (Exception)
                    {
                    };

                    string msg = string.Format("Die Konfigurationsdatei ist ungültig: Inhalt: [[{0}...]], Meldung: {1}", logThis, xmlExc.Message);
                    logger.Error(msg);

                    // Nicht lesbar, also Standard Werte ueberschreiben
                    this.CloseXml();
                    // An unreadable file is replaced by defaults and saved at once, so any earlier
                    // settings in it are lost.
                    LoadDefaultValues();
                    SecureSave2(_preferencesXml, this.FullConfigFileName);
                }
                catch (Exception ex)
                {
                    string errorMsg = string.Format("Die Konfigurationsdatei '{0}' konnte nicht zum Schreiben geöffnet werden."
                    , this.FullConfigFileName);
                    this.CloseXml();
                    throw new LisaException(errorMsg, ex);
                }
            }


            // The stream is closed on success too, so the file is not held open between saves.
            this.CloseXml();

            _initialized = true;
        }

        public void CreateWebAccess()
        {
            _webAccess = new WebAccess();
            // Creates one object and releases it straight away; an error during the release is
            // ignored.
            IDisposable obj = _webAccess.CreateWebAccess();
            try
            {
                _webAccess.ReleaseObject(obj);
            }
            catch (Exception)
            {
            };
            // UseLxWebAccess becomes true from this point on.
            _internetAccess = new TallatixInternetAccess();
            _initComplete = true;
        }

        #region private Methoden
        private string GetStringValue(string nodeName, string defaultValue)
        {
            // nodeName may be a path such as "Connection/UseRandomValues", which is resolved below
            // the root.
            XmlNode valueNode = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);

            if (valueNode == null)
            {
                // A name without a slash becomes a direct child of the root. A path goes through
                // CreateXPathExpression, which also creates the parent, so
                // "Connection/UseRandomValues" creates both elements.
                int slash = nodeName.IndexOf((char)'/', 0);
                if (slash < 0)
                {
                    valueNode = _preferencesXml.DocumentElement
                    .AppendChild(_preferencesXml.CreateElement(nodeName));
                }
                else
                {
                    valueNode = CreateXPathExpression(nodeName, nodeName,
                    _preferencesXml.DocumentElement);
                }
                // The default is stored in memory only; it reaches the file on the next WriteXML.
                valueNode.InnerText = defaultValue;
                return defaultValue;
            }

            try
            {
                return valueNode.InnerText;
            }
            catch
            {
            } 
            
            return defaultValue;
        }

        private void SetStringValue(string nodeName, string nodeValue)
        {
            // Only plain element names are handled here, because the name goes straight to
            // CreateElement; both callers pass a single name.
            XmlNode valueNode = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);
            if (valueNode == null)
            {
                valueNode = _preferencesXml.DocumentElement.AppendChild(_preferencesXml.CreateElement(nodeName));
            }
            valueNode.InnerText = nodeValue;
        }

        /// <summary>
        /// Builds a missing path one level per call. Tracing "Connection/CheckAfter": the slash is
        /// at index 10, so "Connection" is found or added under the root. The call repeats with
        /// "CheckAfter", which is added under Connection. The next call then finds the full path
        /// and returns the new element. Parent lookups at each level search from the root.
        /// </summary>
        private XmlNode CreateXPathExpression(
        string xpath, string notYetCreatedXPath, XmlNode currentNode)
        {
            XmlNode valueNode = _preferencesXml.DocumentElement.SelectSingleNode(xpath);
            string nextXPath = null;

            if (valueNode == null)
            {
                int slash = notYetCreatedXPath.IndexOf((char)'/', 0);

                if (slash >= 0)
                {
                    //Element level höher wählen, weil erst der übergeordnete Knoten
                    //angelegt werden muss
                    string elementName = notYetCreatedXPath.Remove(slash,
                                            (notYetCreatedXPath.Length - slash));
                    valueNode = _preferencesXml.DocumentElement.SelectSingleNode(elementName);
                    if (valueNode == null)
                    {
                        valueNode = currentNode.AppendChild(
                                                _preferencesXml.CreateElement(elementName));
                    }
                    //XPath für die nächste Rekursion beschneiden
                    nextXPath = notYetCreatedXPath.Remove(0, (slash + 1));
                }
                else
                {
                    valueNode = currentNode.AppendChild(
                                                _preferencesXml.CreateElement(notYetCreatedXPath));
                }

                // Recursion ends once the full xpath selects a node, which is checked at the top
                // of each call.
                valueNode = CreateXPathExpression(xpath, nextXPath, valueNode);
            }

            return valueNode;
        }


        private int GetIntValue(string nodeName, int defaultValue)
        {
            XmlNode valueNode = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);
            int slash = nodeName.IndexOf((char)'/', 0);

            if (valueNode == null)
            {
                if (slash < 0)
                {
                    valueNode = _preferencesXml.DocumentElement
                    .AppendChild(_preferencesXml.CreateElement(nodeName));
                }
                else
                {
                    valueNode = CreateXPathExpression(nodeName, nodeName
                    , _preferencesXml.DocumentElement);
                }
                // Defaults are written with the invariant culture, which matches how they are
                // parsed below.
                valueNode.InnerText = defaultValue.ToString(CultureInfo.InvariantCulture);
                return defaultValue;
            }

            try
            {
                // Unparsable text such as "abc" gives the default but stays in the node. A number
                // outside the int range raises OverflowException, which this catch does not
                // handle.
                return int.Parse(valueNode.InnerText, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
            }

            return defaultValue;
        }

        private void SetIntValue(string nodeName, int nodeValue)
        {
            // Like SetStringValue, this handles only plain element names; DiagnosticsMode is its
            // only caller.
            XmlNode valueNode = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);
            if (valueNode == null)
            {
                valueNode = _preferencesXml.DocumentElement.AppendChild(_preferencesXml.CreateElement(nodeName));
            }
            valueNode.InnerText = Convert.ToString(nodeValue);
        }


        /// <summary>
        /// return a DateTime value. Convert it from German String, DateTime.parse lets system overwrite culture and parse e.g. 10/11/2007 06:15:01 a okay,
        /// large unit
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private DateTime GetDateTimeValueFromGerman(string nodeName, DateTime defaultValue)
        {
            // A missing or empty node gives the default without creating the node. German format
            // reads "10.11.2007 06:15:01" as 10 November.
            XmlNode valueNode = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);

            if (valueNode == null)
            {
                return defaultValue;
            }

            if (string.IsNullOrEmpty(valueNode.InnerText))
            {
                return defaultValue;
            }

            try
            {
                return DateTime.Parse(valueNode.InnerText, _exactGermanCulture);
            }
            catch (FormatException)
            {
            }

            return defaultValue;
        }

        private void SetDateTimeValue(string nodeName, DateTime nodeValue)
        {
            XmlNode valueNode = _preferencesXml.DocumentElement.SelectSingleNode(nodeName);
            if (valueNode == null)
            {
                // Unlike the other setters, this one can create nested paths, using the same rule
                // as GetStringValue.
                int slash = nodeName.IndexOf('/', 0);
                if (slash < 0)
                {
                    valueNode = _preferencesXml.DocumentElement.AppendChild(_preferencesXml.CreateElement(nodeName));
                }
                else
                {
                    valueNode = CreateXPathExpression(nodeName, nodeName,
                    _preferencesXml.DocumentElement);
                }
            }
            // Written with the same fixed German culture the getter parses with, so the value
            // round-trips.
            valueNode.InnerText = nodeValue.ToString(_exactGermanCulture);
        }


        #endregion
    }
}
