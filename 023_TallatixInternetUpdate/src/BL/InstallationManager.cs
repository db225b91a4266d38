/*
 * Installs downloaded update items one after another on a background thread and reports progress
 * through events. InstallDownloads or InstallAll copies the items into a list and starts the
 * thread, guarded by an interlocked busy flag. The thread sorts the list by DateVer, skips items
 * whose listed programs are still open and installs the rest. Each item is either run directly
 * (unpacked archive, MSI/MSP package or plain executable) or handed to LxIntUpd.exe through its
 * LDC file and a generated command XML file. The finished handler writes the resulting state back
 * to the download manager, and EndInstallation clears the list, thread and flag so a new run can
 * start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Hmg.Core.Diagnostics.Logging;
using LxInfoService.General;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Properties;
using Tallatix.InternetUpdate.Communication;

namespace Tallatix.InternetUpdate.BL
{
    public class InstallationManager : IInstallationManager
    {
        #region Private Fields

        private static readonly Logger logger = LogManager.GetLogger("InstallationManager");

        /// <summary>
        /// Worker thread of the current run; created under the lock in Start and set back to null
        /// by EndInstallation or AbortInstallation.
        /// </summary>
        private System.Threading.Thread _InstallationThread;
        /// <summary>
        /// Items of the current run, copied from the caller's sequence so that sorting on the
        /// worker thread does not touch it; null outside a run.
        /// </summary>
        private List<IDownloadItem> _InstallationList;

        /// <summary>
        /// Busy flag, 0 when idle and 1 while a run is being set up or executed; it is switched
        /// only with Interlocked.Exchange, so two callers cannot both start a run.
        /// </summary>
        private int _isInstalling;
        private readonly IDownloadManager _downloadManager;
        /// <summary>
        /// Copied from the caller in Start; false makes direct installs quiet, and the value is
        /// passed on to the AfterLastInstallation handlers.
        /// </summary>
        private bool _ManualMode;
        #endregion

        #region IInstallationManager Implementation
        /// <summary>
        /// Raised once for each item whose outcome was determined, after the download manager state
        /// has been updated.
        /// </summary>
        public event InstallationFinishedHandler InstallationFinished;

        /// <summary>
        /// Die Installation ist direkt nach einen Start einer externen Installation gestarte worden.
        /// Dieses kann auch die Installation sein, während die Inetnet-Komponente Tallatix-Programme installiert.
        /// </summary>
        public event InstallationStartedHandler InstallationStarted;
        /// <summary>
        /// Raised with the item and a percentage while an archive is being unpacked.
        /// </summary>
        public event InstallationProgressHandler InstallationProgress;
        /// <summary>
        /// Wird direkt vor der Installation vom Download-Thread angestoßen.
        /// </summary>
        public event BeforeInstallationHandler BeforeInstallation;
        /// <summary>
        /// Raised once on the worker thread after all items of a run were processed, with the
        /// titles of blocking programs and the count of updates not yet installed.
        /// </summary>
        public event AfterLastInstallationHandler AfterLastInstallation;

        #endregion

        /// <summary>
        /// The download manager supplies the items for InstallAll, receives state changes and
        /// provides the counts for AfterLastInstallation.
        /// </summary>
        public InstallationManager(IDownloadManager downloadManager)
        {
            _downloadManager = downloadManager;
        }

        /// <summary>
        /// Maps the outcome to the item's state: success marks it installed, and any other result
        /// puts it back to downloaded so a later run picks it up again. Non-critical errors while
        /// setting the state are dropped so the handlers are still notified.
        /// </summary>
        private void OnInstallationFinished(InstallationFinishedEventArgs e)
        {
            // Status setzen
            if (_downloadManager != null)
            {
                try
                {
                    logger.Info("Installation beendet: {0}", e.Succeeded);
                    if (e.Succeeded)
                        _downloadManager.SetState(e.Item, DOWNLOAD_ITEM_STATE.STATE_INSTALLED);
                    else
                        _downloadManager.SetState(e.Item, DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
                }
                catch (Exception ex)
                {
                    if (Error.IsCriticalException(ex))
                        throw;
                }
            }

            //Fire Event
            InstallationFinishedHandler InstallationFinished_Local = InstallationFinished;
            // The handler was read into a local first, so an unsubscribe on another thread between
            // the null check and the call cannot lead to a call on null.
            if (InstallationFinished_Local != null)
                InstallationFinished_Local(this, e);
        }

        /// <summary>
        /// Installiert die Files aus der übergebenen DownloadListe.
        /// </summary>
        public bool InstallDownloads(IEnumerable<IDownloadItem> installItems, bool maunalMode)
        {
            return _InstallDownloads(installItems, maunalMode);
        }


        private bool _InstallDownloads(IEnumerable<IDownloadItem> installItems, bool manualMode)
        {
            // Only the caller that changes the flag from 0 to 1 proceeds; a second call during a
            // run returns false and installs nothing. EndInstallation resets the flag, also when
            // the list turns out empty.
            if (0 == Interlocked.Exchange(ref _isInstalling, 1))
            {
                List<IDownloadItem> installList = new List<IDownloadItem>(installItems);
                Start(installList, manualMode);
                return true;
            }
            return false;
        }

        public bool InstallAll(bool maunalMode)
        {
            // Only items in the downloaded state are taken; installed or failed ones are left out.
            IEnumerable<IDownloadItem> installItems = _downloadManager.GetDownloadItemsWithState(DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
            return _InstallDownloads(installItems, maunalMode);
        }

        /// <summary>
        /// Checks whether the current Windows identity belongs to the built-in Administrators
        /// group.
        /// </summary>
        private static bool IsCurrentUserLocalAdministrator2()
        {

            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);

            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Startet die Installation
        /// </summary>
        private void Start(List<IDownloadItem> installItems, bool manualMode)
        {
            _InstallationList = installItems;
            _ManualMode = manualMode;

            // An empty list ends the run at once, yet the caller still gets true because the start
            // itself was accepted.
            if (_InstallationList.Count == 0)
            {
                EndInstallation();
                return;
            }

            // Rights are checked only on systems with a major version of 5 or lower; newer systems
            // go straight to the thread.
            if (Environment.OSVersion.Version.Major <= 5)
            {
                // bis Windows XP/ .NET 2.0
                bool bIsUserAdmin = true;
                // If the check throws, the user is assumed to be an administrator and the run
                // continues.
                try
                {
                    bIsUserAdmin = IsCurrentUserLocalAdministrator2();
                }
                catch (Exception exc)
                {
                    logger.Error("Fehler: IsCurrentUserLocalAdministrator2 failed " + exc.Message);
                }
                if (!bIsUserAdmin)
                {
                    logger.Error("Fehler: IsCurrentUserLocalAdministrator2 liefert " + bIsUserAdmin);
                    // The message box appears only in manual mode; in automatic mode the run ends
                    // with nothing but the log entry.
                    if (manualMode)
                    {
                        MessageBox.Show("Sie verfügen nicht über Administrationsrechte. Bitte Melden Sie sich als Administrator an, und führen Sie dann die Installation durch.",
                            AppConfigValues.InfoServiceName);
                    }
                    EndInstallation();
                    return;
                }
                logger.Info("IsCurrentUserLocalAdministrator2 liefert " + bIsUserAdmin);
            }

            lock (this)
            {
                // The thread runs _InstallList and is marked as a background thread below, so it
                // does not keep the process alive on exit.
                _InstallationThread = new System.Threading.Thread(_InstallList);
            }
            _InstallationThread.Name = "InstallationThread";
            _InstallationThread.IsBackground = true;
            _InstallationThread.Start();
        }

        /// <summary>
        /// Testet, ob ein oder mehrere Programme im Windows geöffnet sind.
        /// </summary>
        /// <param name="ldcCloseAppsString">Eine Liste von Programmen</param>
        /// <returns></returns>
        public bool IsProgramRunning(string ldcCloseAppsString, out string fullTitle)
        {
            try
            {
                // A null or empty list means nothing blocks; the title is set to empty.
                if (ldcCloseAppsString == null || ldcCloseAppsString == "")
                {
                    fullTitle = "";
                    return false;
                }

                //Anwendungen ermitteln
                string[] closeApps = ldcCloseAppsString.Split(';');
                foreach (string aApp in closeApps)
                {
                    // Each ';'-separated entry is either /F or /f, optional digits and a window
                    // title in single quotes, or a process name of word characters and dots. For
                    // "/F'Editor';notepad.exe" the first entry sets s to "Editor" and the second
                    // sets process to "notepad.exe". Entries matching neither form are ignored.
                    Match m = Regex.Match(aApp, @"^(/(F|f)(?<sec>\d*)'(?<s>[^']+)'|(?<process>[\w.]+))$");
                    if (m.Success)
                    {
                        string windowTitle = m.Groups["s"].Value;
                        string windowProcess = m.Groups["process"].Value;

                        // A title entry matches when any window text contains the title,
                        // case-insensitively; the full window text is returned.
                        if (windowTitle.Length > 0)
                        {
                            string sLower = windowTitle.ToLower();
                            EnumWindows windows = new EnumWindows();
                            windows.GetWindows();
                            foreach (EnumWindowsItem window in windows.Items)
                            {
                                string windowText = window.Text;
                                if (windowText.Length > 0 && windowText.ToLower().IndexOf(sLower) != -1)
                                {
                                    fullTitle = windowText;
                                    return true;
                                }
                            }
                        }
                        else if (windowProcess.Length > 0)
                        {
                            // GetProcessesByName expects the name without extension, so
                            // "notepad.exe" becomes "notepad".
                            if (windowProcess.ToLower().EndsWith(".exe"))
                                windowProcess = windowProcess.Substring(0, windowProcess.Length - ".exe".Length);

                            Process[] processes = Process.GetProcessesByName(windowProcess);
                            if (processes.Length > 0)
                            {
                                try
                                {
                                    // The main window title is preferred; if it cannot be read or
                                    // is empty, the process name is returned instead.
                                    fullTitle = processes[0].MainWindowTitle;
                                }
                                catch (Exception)
                                {
                                    fullTitle = null;
                                }
                                if (string.IsNullOrEmpty(fullTitle))
                                    fullTitle = processes[0].ProcessName;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Critical exceptions propagate; others are logged and the method reports that
                // nothing is running.
                if (Error.IsCriticalException(ex))
                    throw;

                logger.Error("Fehler beim Ermitteln der geöffneten Windows-Fenster: ");
                logger.Error(ex.Message);
            }

            fullTitle = "";
            return false;
        }

        protected void OnBeforeInstallation(BeforeInstallationEventArgs eventArgs)
        {
            BeforeInstallationHandler eh = BeforeInstallation;
            if (eh != null)
                eh(this, eventArgs);
        }

        #region Thread-Methode zur Installation der Downloads

        /// <summary>
        /// Orders items by ascending DateVer: for 10 and 20 the result is -10, so the item with 10
        /// is installed first.
        /// </summary>
        private static int CompareByDate(IDownloadItem item1, IDownloadItem item2)
        {
            int rc = item1.DateVer - item2.DateVer;
            return rc;
        }
        /// <summary>
        /// Body of the worker thread. The finally block always calls EndInstallation, so the busy
        /// flag is cleared whether the run ends normally, early or with an error.
        /// </summary>
        private void _InstallList()
        {
            try
            {
                // A configured stop ends the run before any event is raised.
                if (ConfigManager.Instance.StopInstalling)
                    return;

                OnBeforeInstallation(new BeforeInstallationEventArgs());

                ArrayList errorCloseApps = new ArrayList();
                // Sorting in place is why Start keeps its own copy of the list.
                _InstallationList.Sort(CompareByDate);
                foreach (IDownloadItem item in _InstallationList)
                {
                    // Items in any other state are skipped, so an item whose state changed since
                    // the list was built is not installed again.
                    if (item.State == DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED)
                    {
                        string fullTitle;
                        // An item whose CloseApp program is still open is not installed; its
                        // window title or process name is collected for the final event.
                        if (IsProgramRunning(item.CloseApp, out fullTitle))
                        {
                            errorCloseApps.Add(fullTitle);
                        }
                        else
                        {
                            InstallSingleDownload(item);
                        }
                    }
                }

                {
                    // Example: 5 updates known to the download manager and 3 installed give 2
                    // incomplete updates, counting items outside this run too.
                    int uncompleteUpdatesCount = _downloadManager.UpdatesCount -
                                                 _downloadManager.GetDownloadItemsWithState(DOWNLOAD_ITEM_STATE.STATE_INSTALLED).Count;
                    OnAfterLastInstallation(new AfterLastInstallationEventArgs(_ManualMode, errorCloseApps, uncompleteUpdatesCount));
                }
            }
            catch (ThreadAbortException)
            {
                // A thread abort from AbortInstallation is passed on unchanged instead of being
                // shown as an installation error.
                throw;
            }
            catch (Exception ex)
            {
                logger.Warn("Error:");
                logger.Warn(ex.Message);
                logger.Warn(ex.StackTrace);

                // Other errors are logged and shown to the user; only critical ones are rethrown
                // afterwards.
                Error.ShowErrorMessage(ErrorCode.InstallListError, "Beim Installieren ist ein Fehler aufgetreten:" + ex.Message,
                                 "Thread:" + Thread.CurrentThread.Name + "\n" + ex.StackTrace);
                if (Error.IsCriticalException(ex))
                    throw;
            }
            finally
            {
                EndInstallation();
            }

        }

        private void OnAfterLastInstallation(AfterLastInstallationEventArgs eventArgs)
        {
            AfterLastInstallationHandler eh = AfterLastInstallation;
            if (eh != null)
                eh(this, eventArgs);
        }


        /// <summary>
        /// Beendet die Insatllation
        /// </summary>
        /// 
        private void EndInstallation()
        {
            // The list, thread and flag are cleared under the same lock that
            // IsInstallationInProgress takes, so that check never sees a half-reset state.
            lock (this)
            {
                _InstallationList = null;
                _InstallationThread = null;

                Interlocked.Exchange(ref _isInstalling, 0);
            }
        }

        #endregion
        /// <summary>
        /// Fügt vorn und hinten einen Dobbelt-Quotes ',sofern nicht vorhanden.
        /// </summary>
        private static string Quote(string text)
        {
            // Text already starting with a single or double quote is returned unchanged; otherwise
            // C:\a b.msi becomes "C:\a b.msi".
            if (text.StartsWith("\'") || text.StartsWith("\""))
                return text;

            return string.Format("\"{0}\"", text);
        }
        /// <summary>
        /// Installiert eine einzelne Datei.
        /// 
        /// Unterscheidet folgende Fälle:
        /// 
        /// Die Datei ist ein Zip-, Msi- oder Msp-Installationspaket
        /// Die Datei ist eine lda- oder ehemalige cab-Datei:
        /// </summary>
        public void InstallSingleDownload(IDownloadItem item)
        {
            // Items whose hash or signature check failed are only logged; no installation and no
            // finished event follow, so their state stays as it is.
            if (item.SignatureCheckResult == eSignatureCheckResult.HashFail ||
                item.SignatureCheckResult == eSignatureCheckResult.SignatureFail)
            {
                logger.Error("Check failed: Item='{0}' File={1}, SignatureCheckResult={2}",
                    item.Name, item.DestinationPath, item.SignatureCheckResult.ToString());
                return;
            }
            // Direct items are run by this class itself; all others go through LxIntUpd.exe.
            if (item.Direct)
            {
                //Installation als eine einzelne Datei strarten
                InstallSingleDownloadDirect(item);
                return;
            }
            InstallSingleDownloadWithLxIntUpd(item);
        }

        private void OnInstallationStarted(InstallationStartedEventArgs eventArgs)
        {
            InstallationStartedHandler eh = InstallationStarted;
            if (eh != null)
                eh(this, eventArgs);
        }

        /// <summary>
        /// Installiert eine einzelne Datei.
        /// 
        /// Unterscheidet folgende Fälle:
        /// 
        /// Die Datei ist ein Zip-, Msi- oder Msp-Installationspaket
        /// Die Datei ist eine lda- oder ehemalige cab-Datei:
        /// </summary>
        private void InstallSingleDownloadDirect(IDownloadItem item)
        {
            bool Canceled = false;
            string ErrorMessage = "";
            string LastError = "";

            bool isAlreadyInstalled;
            try
            {
                // This result is only logged; the outcome is decided by the second check after the
                // installation.
                isAlreadyInstalled = IsItemInstallable(item);
                logger.Info("Installationsergebnis: bIsInstallable:{0}", isAlreadyInstalled);
            }
            catch (Exception exc)
            {
                logger.Error("Die Installierbarkeit konnte nicht ermittelt werden: {0}, {1}", item.Name, exc.Message);
            }

            try
            {
                string arguments = string.Empty;
                string runArguments = string.Empty;
                string processStart;
                string processName;
                // The name is lowercased once, so the extension tests below are case-insensitive
                // for files used directly.
                string fileName = item.FullName.ToLower();
                if (fileName.EndsWith(".zip") || fileName.EndsWith(".lda"))
                {
                    logger.Info("Entpacken von {0} wird vorbereitet", fileName);

                    string tempDir = Path.GetFileNameWithoutExtension(fileName);
                    // Archives are unpacked into a folder named after the archive without
                    // extension, inside the item's download path; for "setup.zip" that is
                    // DownloadPath\setup.
                    string destinationDirectory = Path.Combine(item.DownloadPath, tempDir);
                    FileUnzipper unziper = new FileUnzipper(item);
                    try 
                    {
                        unziper.Progress += UnzipProgress;
                        unziper.UnzipFile(fileName, destinationDirectory);
                        unziper.Progress -= UnzipProgress;
                    }
                    catch (Exception exc)
                    {
                        logger.Error("Fehler beim Entpacken: {0}, {1}", exc.Message, exc.StackTrace);
                        Error.ErrorException("Die Datei " + fileName +
                                             " konnte nicht entpackt werden. Bitte bitte beenden Sie alle Programme und versuchen es erneut.",
                                             exc);
                        // After an unpack error the item gets no finished event and its state is
                        // left unchanged.
                        return;
                    }

                    // The run value names the program inside the unpacked folder. A leading "/w"
                    // is dropped and anything after '#' becomes extra arguments, so
                    // "/wsetup.exe#/x" gives program "setup.exe" and arguments "/x".
                    string run = item.GetStringValue("run");
                    if (run.StartsWith("/w"))
                        run = run.Substring(2);

                    logger.Info("Run Command: {0}", run);
                    int splitIndex = run.IndexOf('#');
                    if (splitIndex >= 0)
                    {
                        runArguments = run.Substring(splitIndex + 1);
                        run = run.Substring(0, splitIndex);
                    }
                    processStart = Path.Combine(destinationDirectory, run);

                    logger.Info("Full path Run Command: {0}", processStart);
                }
                else
                {
                    logger.Info("Datei wird direkt verwendet: {0}", fileName);

                    processStart = fileName;
                }


                // Packages are recognised by the ending of the path to run, with a case-sensitive
                // test.
                bool isMSP = processStart.EndsWith(".msp");
                bool isMSI = processStart.EndsWith(".msi");
                // Automatic mode runs quietly; for plain executables this adds " /silent" to the
                // arguments.
                bool isQuiet = !_ManualMode;

                if (isMSP || isMSI)
                {
                    logger.Info("MSP oder MSI wird installiert: isMSI={0}, isSilent={1}", isMSI, isQuiet);

                    processName = "msiexec.exe";
                    // MSI packages are installed with /i and MSP patches with /p, each followed by
                    // the quoted path, e.g. /i "C:\dl\app.msi".
                    string param = isMSI ? "/i " : "/p ";
                    arguments = param + Quote(processStart);

                    logger.Info("Argumente: {0}", arguments);
                }
                else
                {
                    logger.Info("Normale Installation {0}", processStart);
                    processName = processStart;
                    if (isQuiet)
                        runArguments += " /silent";
                }

                // Installation starten
                try
                {
                    logger.Info("Bereite Aufrufe von Prozess vor: arguments:{0}, process:{1}", arguments, processName);
                    string fullArguments = arguments;
                    if (runArguments != null)
                        fullArguments += " " + runArguments;
                    // For plain executables arguments is empty, so the command line is a space
                    // followed by the run arguments.
                    Process process = Process.Start(processName, fullArguments);

                    // The started event is raised before waiting, so handlers see the installation
                    // while it is still running.
                    OnInstallationStarted(new InstallationStartedEventArgs(item));

                    if (process != null)
                    {
                        // Waiting blocks the worker thread until the installer exits, which keeps
                        // the items strictly one after another.
                        process.WaitForExit();
                        process.Close();
                    }
                    logger.Info("Aufruf beendet, fullArguments:{0}", fullArguments);

                }
                catch (UnauthorizedAccessException exc)
                {
                    logger.Error("Installation: Nicht autorisierter Zugriff: {0}, {1}", exc.Message, exc.StackTrace);
                    // Denied access counts as a cancel without an error message.
                    Canceled = true;

                }
                catch (Exception exc)
                {
                    logger.Error("Es ist ein Fehler beim Vorbereiten des Installationsprozesses aufgetreten: {0}, {1}",
                        exc.Message, exc.StackTrace);
                    ErrorMessage = "Der Prozess " + processName + " konnte nicht gestartet werden.";
                    LastError = exc.Message;
                    // A failed start sets the install error state on the item itself.
                    item.SetState(DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR);
                }

            }
            catch (Exception exc)
            {
                logger.Error("Es ist ein Fehler bei der Installation aufgetreten: {0}, {1}", exc.Message, exc.StackTrace);
                ErrorMessage = "Die Zip-Komponente konnte nicht gestartet werden:";
                LastError = exc.Message;
            }

            // Success is judged afterwards by asking whether the item is still installable: if it
            // no longer is, the update counts as applied.
            bool Success = IsItemInstallable(item);

            logger.Info("Installationsergebnis: bIsInstallable:{0}", Success);
            bool bIsUpdate = !Success;

            // If the item is still installable and no error was recorded, the run counts as
            // canceled. Example: the user closes the installer, so there is no error message and
            // the item is still installable; Succeeded is false, Canceled is true and the state
            // returns to downloaded.
            if (!bIsUpdate && string.IsNullOrEmpty(ErrorMessage))
            {
                Canceled = true;
            }

            logger.Info("Installations canceled?{0}, success:{1}", Canceled, bIsUpdate);
            OnInstallationFinished(new InstallationFinishedEventArgs(bIsUpdate, Canceled, ErrorMessage, LastError, item));
        }

        /// <summary>
        /// Forwards unpack progress as InstallationProgress with the item and percentage; the
        /// cancel value is left untouched.
        /// </summary>
        private void UnzipProgress(object dataObject, int percent, ref int cancel)
        {
            InstallationProgressHandler installationProgress_Local = InstallationProgress;
            if (installationProgress_Local != null) 
                installationProgress_Local(dataObject as IDownloadItem, percent);
        }

        public bool IsItemInstallable(IDownloadItem item)
        {
            // Delegates to InternetUpdateAssistent with the item's LDC file and section.
            bool rc = InternetUpdateAssistent.IsItemInstallable(item.LDCFilename, item.Section);
            return rc;
        }

        /// <summary>
        /// Installiert eine Update-Datei mit LxIntUpd.exe (Uraltmechanismus).
        /// </summary>
        private void InstallSingleDownloadWithLxIntUpd(IDownloadItem item)
        {
            // An empty path means the tool was not found; the error was already shown there, and
            // the item gets no finished event.
            string intUpdExeFile = GetInternetUpdateExe();
            if (intUpdExeFile == "")
                return;

            // The command file is written next to the item's LDC file; an empty name again skips
            // the item without a finished event.
            string intUpdXmlFile = CreateInternetUpdateXmlFile(item);

            if (intUpdXmlFile == "")
                return;

            // wenn Installationsprozess existiert, dann wird dieser gestartet
            string arguments = Quote(item.LDCFilename) + " /L" + Quote(item.LDCFilename) + " /J" + Quote(intUpdXmlFile) + " /mINSTALL";

            // Both header keys are preset to -1 in the item's LDC file before the start, so values
            // the tool does not write back are read as -1 afterwards.
            IniFile.WritePrivateProfileString("Header", "Beendet", "-1", item.LDCFilename);
            IniFile.WritePrivateProfileString("Header", "MessageLog", "-1", item.LDCFilename);

            logger.Info("starte Installation von Datei: " + item.Filename + arguments);

            Process process;
            try
            {
                // A failed start is reported as not succeeded and canceled, with the exception
                // message as error text.
                process = Process.Start(intUpdExeFile, arguments);
            }
            catch (Exception exc)
            {
                OnInstallationFinished(new InstallationFinishedEventArgs(false, true, exc.Message, "", item));
                return;
            }

            if (process != null)
            {
                logger.Info("Prozess gestartet" + item.Filename);
                // The item is marked as installing only once the process exists.
                _downloadManager.SetState(item, DOWNLOAD_ITEM_STATE.STATE_INSTALLING);
                OnInstallationStarted(new InstallationStartedEventArgs(item));
                try
                {
                    string ErrorMessage = "";
                    string LastError = "";

                    process.WaitForExit();
                    process.Close();

                    bool Success = false;
                    bool Canceled;
                    // LxIntUpd.exe hat seinen Parameter zurückgeschrieben
                    int returnVal = IniFile.GetPrivateProfileInt("Header", "Beendet", -1, item.LDCFilename);
                    int defFileVal = IniFile.GetPrivateProfileInt("Header", "MessageLog", -1, item.LDCFilename);
                    int updChanged = IniFile.GetPrivateProfileInt(item.Section, "Update", -1, item.LDCFilename);

                    // Only Beendet values 3 and 4 count as a normal end, and success further needs
                    // Update equal to 1. Example: Beendet 4 with Update 0 gives the
                    // no-visible-success message and Succeeded false.
                    if (returnVal != 3 && returnVal != 4)
                    {
                        // irgendetwas lief bei der Installation schief
                        ErrorMessage = "Die Installation wurde mit Fehlern beendet.";
                        LastError = string.Format("Beendet: {0}\r\nMessageLog: {1}\r\nUpdate: {2}", returnVal, defFileVal, updChanged);
                    }
                    else if (updChanged == 1)
                    {
                        // Änderung wurde gefunden
                        Success = true;
                    }
                    else
                    {
                        ErrorMessage = "Die Installation wurde ohne erkennbaren Erfolg beendet.";
                        LastError = string.Format("Beendet: {0}\r\nMessageLog: {1}\r\nUpdate: {2}", returnVal, defFileVal, updChanged);
                    }

                    //Verunglückter Liebesbeweis von LxIntUpd.EXE, das immer Messagelog=0 für User_Check-Wunschupdates liefert:
                    //per definition liefert LxIntUpd, wenn returnval 3 liefert und updchanged = 0 ein userCheckRequired.
                    // Dann gibts keinen Fehler per Messagelog-Auswertung.
                    Canceled = returnVal == 3 && updChanged == 0;

                    //Hier noch ein Ticken Endfehlerausgabe
                    if (defFileVal == 1)
                    {
                        // MessageLog 1 adds a pointer to LxDnProt.txt to the error details.
                        LastError += "\r\nWeitere Informationen befinden sich in der Datei 'LxDnProt.txt' ";
                    }
                    
                    // Succeeded true moves the item to installed through OnInstallationFinished;
                    // anything else returns it to downloaded.
                    OnInstallationFinished(new InstallationFinishedEventArgs(Success, Canceled, ErrorMessage, LastError, item));

                }
                catch (Exception)
                {
                }
                process.Dispose();
            }
        }

        /// <summary>
        /// Erzeugt eine Kommando-XML-Datei, um LxIntUpd.exe zu starten.
        /// </summary>
        /// <returns>Name der Datei, die erstellt wurde.</returns>
        public string CreateInternetUpdateXmlFile(IDownloadItem item)
        {
            // The name is the LDC file name with ".xml" appended, e.g. "x.ldc" becomes
            // "x.ldc.xml".
            string fileName = item.LDCFilename + ".xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                // Builds one Update element under Updates and fills it with the item's section,
                // name, size, URL, file name and destination, plus WantDownload set to 1.
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><Updates><Update></Update></Updates>");
                XmlNode node = doc.SelectSingleNode("Updates/Update");

                XmlNode section = doc.CreateElement("Section");
                section.InnerText = item.Section;
                node.AppendChild(section);

                section = doc.CreateElement("Name");
                section.InnerText = item.Name;
                node.AppendChild(section);

                section = doc.CreateElement("Size");
                section.InnerText = item.Size.ToString();
                node.AppendChild(section);

                section = doc.CreateElement("FileURL");
                section.InnerText = item.Url;
                node.AppendChild(section);

                section = doc.CreateElement("File");
                section.InnerText = item.Filename;
                node.AppendChild(section);

                section = doc.CreateElement("Destination");
                section.InnerText = item.DestinationPath;
                node.AppendChild(section);

                section = doc.CreateElement("WantDownload");
                section.InnerText = "1";
                node.AppendChild(section);

                doc.Save(fileName);
            }
            catch (Exception e)
            {
                Error.ShowErrorMessage(ErrorCode.InstallationGenerateXML,
                    "Es trat ein Fehler beim Erstellen der Kommando-XML Datei " + fileName + " auf.",
                    e.Message);
                logger.Warn(e.StackTrace);
                // An empty name tells the caller that no command file exists, so the install is
                // skipped.
                fileName = "";
            }
            return fileName;
        }

        /// <summary>
        /// Gibt das LxIntUpd.EXE zurück.
        /// </summary>
        public static string GetInternetUpdateExe()
        {
            // The resource holds a registry path whose value is the location of the executable.
            string regPathOfIntUpdExe = Resources.RegIntUpd;

            string TALLATIX_INTERNET_UPDATE_EXE = "";
            // Wert des Registry-Eintrages
            if (regPathOfIntUpdExe != null)
            {
                TALLATIX_INTERNET_UPDATE_EXE = RegUtil.GetRegString(regPathOfIntUpdExe);
                if (string.IsNullOrEmpty(TALLATIX_INTERNET_UPDATE_EXE))
                {
                    string errMessage = string.Format("Der Eintrag '{0}' wurde nicht in der Registry gefunden oder ist leer. ", regPathOfIntUpdExe);
                    Error.ShowErrorMessage(ErrorCode.LxIntUpdRegEntry,
                              errMessage,
                              "Dieser muss den Registry-Path enthalten, unter dem der LxIntUpd.exe zu finden ist. Bitte führen Sie eine Reperaturinstallation aus.");
                }
            }
            else
                Error.ShowErrorMessage(ErrorCode.ConfigFileInvalid,
                              "Der Eintrag RegIntUpd wurde nicht in der '.exe.config'-Datei gefunden. ",
                              "Dieser muss den Registry-Path enthalten, unter dem der LxIntUpd.exe zu finden ist. Bitte führen Sie eine Reperaturinstallation aus.");

            // An empty value skips the existence check and is returned as it is; a non-empty path
            // that does not exist is reported and also yields an empty string.
            if (TALLATIX_INTERNET_UPDATE_EXE != ""
                && !File.Exists(TALLATIX_INTERNET_UPDATE_EXE))
            {
                Error.ShowError(null, "Das Programm '" + TALLATIX_INTERNET_UPDATE_EXE + "' existiert nicht. Bitte überprüfen Sie, ob Ihre Software von Tallatix korrekt installiert ist.");
                return "";
            }

            return TALLATIX_INTERNET_UPDATE_EXE;
        }

        /// <summary>
        /// Gibt zurück, ob noch Dateien installiert werden.
        /// </summary>
        public bool IsInstallationInProgress()
        {
            // The flag covers the setup phase before the thread exists; after that, a live thread
            // counts as in progress.
            lock (this)
            {
                if (_isInstalling == 1)
                    return true;
                if (_InstallationThread == null)
                    return false;
                return _InstallationThread.IsAlive;
            }
        }

        /// <summary>
        /// Bricht den gestarteten Download ab.
        /// </summary>
        public void AbortInstallation()
        {
            lock (this)
            {
                // lock is re-entrant on the same thread, so calling IsInstallationInProgress while
                // holding it does not block.
                if (!IsInstallationInProgress())
                {
                    _InstallationThread = null;
                    return;
                }

                if (_InstallationThread != null)
                {
                    // Abort raises ThreadAbortException in the worker, which _InstallList
                    // rethrows; the flag is reset here right away.
                    _InstallationThread.Abort();
                    _InstallationThread = null;
                    Interlocked.Exchange(ref _isInstalling, 0);
                }
            }
        }
    }
}
