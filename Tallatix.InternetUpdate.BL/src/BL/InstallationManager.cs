/*
 * Installs downloaded update items in one of two ways: it runs the item's installer process
 * directly and waits for it to exit, or, for items with an MSI product code, it hands the update
 * to the download manager's installation service and waits for that service's completion event. A
 * batch from InstallUpdates or InstallAll is sorted, copied into _installationList and worked
 * through on a background thread. Every install goes through InstallSingleDownload, whose
 * auto-reset gate lets only one install run at a time, even across the batch thread, queued
 * threads and confirmed threads. Both paths end in OnInstallationFinished, which records the item
 * state, removes the item from the list and raises events, including AfterLastInstallation once
 * the list is empty. Service progress and completion callbacks are serialized on ProgressLock, and
 * completion also wakes the thread waiting in InstallSingleDownloadNewMethod.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Feedback;
using Tallatix.InternetUpdate.Communication;
using Hmg.Core.Diagnostics.Logging;
using Hmg.InstallationService.Client;
using Hmg.InstallationService.Common;
using ActionResult = Hmg.InstallationService.Common.ActionResult;

namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// Holds one batch of pending items, one install-at-a-time gate, and a flag that rejects a
    /// second batch while the first is still being processed.
    /// </summary>
    public class InstallationManager : IInstallationManager
    {
        #region Events

        public event InstallationFinishedHandler InstallationFinished;
        public event InstallationStartedHandler InstallationStarted;
        public event InstallationProgressHandler InstallationProgress;
        /// <summary>
        /// Raised with the item and the service's message when an update needs confirmation first;
        /// while a handler is attached, such an update is not installed by the current call.
        /// </summary>
        public event InstallationConfirmationHandler InstallationConfirmation;
        public event InstallationRebootPossibleHandler InstallationRestartPossible;
        public event AfterLastInstallationHandler AfterLastInstallation;

        #endregion

        #region Private/protected fields

        /// <summary>
        /// Items of the current batch that have not finished or been dropped yet; every access
        /// locks on the list itself, and an empty list is what triggers AfterLastInstallation.
        /// </summary>
        private readonly List<IDownloadItem> _installationList = new List<IDownloadItem>();
        /// <summary>
        /// Display names of applications that blocked items in the current batch; filled by
        /// _InstallList, handed to AfterLastInstallation and then cleared.
        /// </summary>
        private readonly IList<string> _openApplications = new List<string>();
        /// <summary>
        /// Thread running _InstallList for the current batch; it is assigned and cleared under
        /// lock(this), and it is null when no batch thread exists.
        /// </summary>
        private Thread _InstallationThread;
        /// <summary>
        /// 1 while a batch is being processed, 0 otherwise; InstallUpdates sets it atomically, and
        /// EndOldMechanismInstallation or AbortInstallation clear it.
        /// </summary>
        private int _isInstalling;
        /// <summary>
        /// Starts signaled so the first InstallSingleDownload passes; each WaitOne consumes the
        /// signal and the finally in InstallSingleDownload sets it again, so only one caller is
        /// inside an install at a time.
        /// </summary>
        private AutoResetEvent _installationCanbeStarted = new AutoResetEvent(true);
        /// <summary>
        /// Starts unsignaled; IscInstallationFailedOrCompleted sets it and
        /// InstallSingleDownloadNewMethod waits on it for up to one hour after asking the service
        /// to install.
        /// </summary>
        private AutoResetEvent _WaitForEndOfNewInstallation = new AutoResetEvent(false);

        private readonly IDownloadManager _downloadManager;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Captured once when the type initializes, so later changes to the current culture do not
        /// affect the log text formatted with it.
        /// </summary>
        private static readonly CultureInfo _ci = CultureInfo.CurrentCulture;

        /// <summary>
        /// Shared by the progress and completion callbacks: progress uses TryEnter and drops events
        /// while the lock is busy, completion uses a blocking Enter.
        /// </summary>
        private object ProgressLock = new object();

        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes to the service events right away, so service callbacks can reach this
        /// instance as soon as the constructor returns.
        /// </summary>
        public InstallationManager(IDownloadManager downloadManager)
        {
            _downloadManager = downloadManager;
            logger.Info("Start Subscribing to Installation Service Client");
            SubscribeToInstallationEvents();
            logger.Info("End Subscribing to Installation Service Client");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Removes the item from the batch before checking for an empty list, so the finishing item
        /// itself counts as done. It then maps the result to a state. Success with restart gives
        /// RESTART_REQUIRED, plain success gives INSTALLED, a cancel returns the item to DOWNLOADED
        /// so it can be retried, and any other failure gives INSTALL_ERROR. Runs on whichever
        /// thread reports the finish.
        /// </summary>
        private void OnInstallationFinished(InstallationFinishedEventArgs e)
        {
            var downloadItem = e.Item;
            lock (_installationList)
            {
                _installationList.Remove(downloadItem);
            }

            if (_downloadManager != null)
            {
                try
                {
                    logger.Info("Installation beendet: {0}", e.Succeeded);

                    if (e.Succeeded)
                    {
                        if (e.RestartRequired)
                        {
                            // This is the only assignment of RestartRequired, so once one item
                            // needs a restart the flag stays true for the life of this instance.
                            RestartRequired = true;
                            _downloadManager.SetState(downloadItem, DOWNLOAD_ITEM_STATE.STATE_RESTART_REQUIRED);
                        }
                        else
                        {
                            _downloadManager.SetState(downloadItem, DOWNLOAD_ITEM_STATE.STATE_INSTALLED);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(e.ErrorMessage))
                        {
                            // ErrorText is only replaced when a message exists. For example,
                            // message "A" with detail "B" gives "A", a newline, then "B".
                            downloadItem.ErrorText = e.ErrorMessage + Environment.NewLine + e.ErrorMessageDetail;
                        }

                        if (e.Canceled)
                        {
                            _downloadManager.SetState(downloadItem, DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
                        }
                        else
                        {
                            _downloadManager.SetState(downloadItem, DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Non-critical errors from setting the state are only logged, so the finished
                    // and last-installation events below are still raised.
                    logger.Error("An error " + ex.Message + " occurred after completion of installation for " + downloadItem.Name);
                    if (ex.IsCriticalException())
                    {
                        // rethrow critical exceptions
                        throw;
                    }
                }
            }

            logger.Info(CultureInfo.InvariantCulture, "Installation finished received, item state = {0}", downloadItem.State);

            if (InstallationFinished != null)
            {
                InstallationFinished(this, e);
            }
            // When the list is now empty, this call raises AfterLastInstallation with the
            // collected open applications before the restart notice below.
            bool noMoreInstallationsRunning = CheckAndInformIfNoInstallationAreRunningOrPending();

            logger.Info("OnInstallationFinished: notMoreInstallationsRunning = {0}", noMoreInstallationsRunning);

            if (noMoreInstallationsRunning)
            {
                logger.Info("OnInstallationFinished: RestartRequired = {0}", RestartRequired);
                // The restart notice waits for the whole batch to finish, so a restart is not
                // offered while other items are still pending.
                if (RestartRequired)
                {
                    var received = InstallationRestartPossible;

                    if (received != null)
                    {
                        received(this);
                    }
                }
            }
        }


        /// <summary>
        /// An empty sequence returns without touching the flag. If a batch is already being
        /// processed, the Exchange returns 1 and the items are silently ignored rather than queued.
        /// </summary>
        public void InstallUpdates(IEnumerable<IDownloadItem> installItems, bool maunalMode)
        {
            if (!installItems.Any())
            {
                return;
            }

            if (Interlocked.Exchange(ref _isInstalling, 1) == 0) // nicht wenn bereits Installation läuft
            {
                // The copy lets Start sort and store the items without depending on the caller's
                // sequence.
                var downloadItems = new List<IDownloadItem>(installItems);
                Start(downloadItems, maunalMode);
            }
        }

        /// <summary>
        /// Takes every item currently in DOWNLOADED state and passes false for manual mode, so a
        /// missing-admin message box is never shown on this path.
        /// </summary>
        public void InstallAll()
        {
            var readyToInstall = _downloadManager.GetDownloadItemsWithState(DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
            InstallUpdates(readyToInstall, false);
        }

        /// <summary>
        /// Asks whether the current Windows identity is in the built-in Administrators role; under
        /// some security policies this can throw, which the caller catches.
        /// </summary>
        static bool IsCurrentUserLocalAdministrator2()
        {
            // simply check if current user has administrator role
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Runs on the caller's thread and hands off to a background thread running _InstallList.
        /// If it returns early it must release the flag itself, because _InstallList's finally will
        /// not run.
        /// </summary>
        private void Start(List<IDownloadItem> installItems, bool manualMode)
        {

            // The check applies only when every item lacks an MSI product code and the OS major
            // version is 5 or lower; otherwise no privilege check is made.
            if (installItems.All(x => x.MSIProductCode == Guid.Empty) && Environment.OSVersion.Version.Major <= 5)
            {
                // check administrator privilege on systems older than vista
                // when none of the items is an .msi based installation
                bool isAdmin = true;
                // Some weird computers may not allow theses checks due
                // to security policy, then it will throw exception
                try
                {
                    // If the check throws, isAdmin keeps its true default and installation
                    // proceeds.
                    isAdmin = IsCurrentUserLocalAdministrator2();
                }
                catch (Exception ex)
                {
                    logger.Error("Fehler: IsCurrentUserLocalAdministrator2 failed " + ex.Message);
                }

                if (!isAdmin) // not an administrator
                {
                    logger.Error("Fehler: IsCurrentUserLocalAdministrator2 liefert " + isAdmin.ToString());
                    // do not show error about admin right
                    // if user did not explicitelly click on this button
                    if (manualMode)
                    {
                        MessageBox.Show(
                            "Sie verfügen nicht über Administrationsrechte. Bitte Melden Sie sich als Administrator an, und führen Sie dann die Installation durch.",
                            AppConfigValues.InfoServiceName);
                    }
                    // Releases the installing flag set in InstallUpdates, because no thread was
                    // started that would release it.
                    EndOldMechanismInstallation();
                    return;
                }
                logger.Info("IsCurrentUserLocalAdministrator2 liefert " + isAdmin.ToString());
            }

            // Ascending by DateVer, so older updates install first.
            installItems.Sort(CompareByDate);

            // The new batch replaces whatever was left in the list.
            lock (_installationList)
            {
                _installationList.Clear();
                _installationList.AddRange(installItems);
            }

            lock (this)
            {
                _InstallationThread = new Thread(_InstallList);
            }

            _InstallationThread.Name = "InstallationThread";
            // As a background thread it does not keep the process alive on exit; an install in
            // progress is then cut off.
            _InstallationThread.IsBackground = true;
            _InstallationThread.Start();
        }

        /// <summary>
        /// Wraps the process's native handle, which becomes signaled when the process exits, so
        /// waiting on the returned handle waits for exit. Passing false for ownership means
        /// disposing the wrapper does not close the process handle; the initial true state does not
        /// matter once SafeWaitHandle is replaced.
        /// </summary>
        private static ManualResetEvent CreateWaitHandle(Process p)
        {
            var safeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(p.Handle, false);
            return new ManualResetEvent(true) { SafeWaitHandle = safeWaitHandle };
        }

        /// <summary>
        /// Returns true when any process listed in WaitForExit is running; a background thread then
        /// owns the install. A false result means the caller should continue installing now.
        /// </summary>
        public bool QueueInstallationIfProcessIsRunnning(IDownloadItem item)
        {
            var waitForProcess = item.WaitForExit;
            var processList = GetProcesses(waitForProcess);

            if (!processList.Any())
            {
                return false; //no process running for this item, normal installation will run
            }

            var startInstallationAfterProcessesTerminatedThread = new Thread(
                () =>
                {
                    StartInstallationAfterProcessesTerminatedThreadProc(item, processList);
                })
                                                                      {
                                                                          Name = "StartInstallationAfterProcessesTerminatedThread",
                                                                          IsBackground = true
                                                                      };
            startInstallationAfterProcessesTerminatedThread.Start();
            return true;
        }

        /// <summary>
        /// Runs on its own background thread and waits until all listed processes exit or
        /// WaitForExitSeconds passes. It then either installs or reports a canceled finish. If an
        /// exception is thrown, the error is shown but no finished event is raised for the item.
        /// </summary>
        private void StartInstallationAfterProcessesTerminatedThreadProc(IDownloadItem item, IList<Process> processList)
        {
            try
            {
                var waitForExit = ConfigManager.Instance.WaitForExitSeconds;
                var waitHandles = GetWaitHandlesForProcess(processList);
                // WaitAll returns false on timeout; every handle must be signaled for true.
                var processesExited = WaitHandle.WaitAll(waitHandles.ToArray(), TimeSpan.FromSeconds(waitForExit));
                if (processesExited)
                {
                    // Re-enters InstallSingleDownload, which checks the processes again and may
                    // queue the item once more if one has been started in the meantime.
                    InstallSingleDownload(item);
                }
                else
                {
                    var runningProcesses = GetRunningProcessesText(item);
                    // no receiver registered in Net.Setup therefore call method directly
                    var message =
                        string.Format(
                            CultureInfo.CurrentUICulture, 
                            "Ihr Programm läuft seit mehr als {0} Stunden. Bitte beenden Sie die folgende(n) Anwendung(en), damit die Installation ausgeführt werden kann.",
                            (int)(waitForExit / 3600.0));
                    // A failed, canceled result, so OnInstallationFinished puts the item back into
                    // DOWNLOADED with the running applications as detail.
                    var args = new InstallationFinishedEventArgs(false, true, message, runningProcesses, item);
                    OnInstallationFinished(args);
                }
            }
            catch (Exception e)
            {
                var message = "Es ist ein Fehler beim Warten auf laufende Prozesse aufgetreten: " + e.Message;
                var debugInfo =
                    string.Format(
                        CultureInfo.InvariantCulture,
                        @"Aktualisierung Name:'{0}' Prozesse: WaitForExit='{1}' ",
                        item.Name,
                        item.WaitForExit);
                Error.ShowErrorMessage(ErrorCode.StartInstallationAfterProcessesTerminated, message, debugInfo);
            }
        }

        /// <summary>
        /// Queries the processes again at call time and returns one display name per line, each
        /// followed by a newline; it returns an empty string when none is running.
        /// </summary>
        private static string GetRunningProcessesText(IDownloadItem item)
        {
            var processes = GetProcesses(item.WaitForExit);
            var runningProcesses = "";
            foreach (var process in processes)
            {
                runningProcesses += (GetProcessDisplayName(process) + Environment.NewLine);
            }
            return runningProcesses;
        }

        /// <summary>
        /// Stops at the first handle that cannot be created and, for non-critical errors, returns
        /// the handles gathered so far, so the result can be shorter than the input.
        /// </summary>
        public List<WaitHandle> GetWaitHandlesForProcess(IList<Process> processList)
        {
            var result = new List<WaitHandle>();
            try
            {
                foreach (var process in processList)
                {
                    var wh = CreateWaitHandle(process);
                    result.Add(wh);
                }
            }
            catch (Exception e)
            {
                if (e.IsCriticalException())
                {
                    // rethrow critical exceptions
                    throw;
                }
                logger.Error("Fehler beim GetWaitHandlesForProcess: ");
                logger.Error(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Splits a semicolon-separated list of executable names. A trailing ".exe" in any letter
        /// case is stripped, because GetProcessesByName expects the bare name; for example
        /// "App.EXE;tool" looks up "App" and "tool". A name whose lookup throws is logged and
        /// skipped.
        /// </summary>
        private static IList<Process> GetProcesses(string waitForProcess)
        {
            IList<Process> processList = new List<Process>();
            var processes = waitForProcess.Split(';');
            foreach (var process in processes)
            {
                var proc = process; // temporäre Kopie (modified closure)
                if (proc.ToLower().EndsWith(".exe"))
                {
                    proc = proc.Substring(0, proc.Length - ".exe".Length);
                }

                try
                {
                    var procs = Process.GetProcessesByName(proc);
                    foreach (var p in procs)
                    {
                        processList.Add(p);
                    }
                }
                catch (Exception e)
                {
                    logger.Error("Fehler beim Ermitteln der laufenden Prozesse für Prozess {0} : {1}", process, e.Message);
                }
            }
            return processList;
        }

        /// <summary>
        /// Checks semicolon-separated entries in order and stops at the first one found running,
        /// returning its window title or process display name in fullTitle. Non-critical errors are
        /// logged and treated as nothing running, with an empty title.
        /// </summary>
        public bool IsProgramRunning(string ldcCloseAppsString, out string fullTitle)
        {
            try
            {
                if (ldcCloseAppsString == null || ldcCloseAppsString == "")
                {
                    fullTitle = "";
                    return false;
                }
                var closeList = ldcCloseAppsString.Split(';');
                foreach (var closeItem in closeList)
                {
                    // An entry is either /F or /f, optional digits, and a single-quoted window
                    // title, or a bare name of word characters and dots. For example
                    // "/F30'Editor'" yields title "Editor" and "app.exe" yields process "app.exe".
                    // The whole entry must match, so an entry with surrounding spaces matches
                    // neither form and is skipped.
                    var m = System.Text.RegularExpressions.Regex.Match(closeItem, @"^(/(F|f)(?<sec>\d*)'(?<s>[^']+)'|(?<process>[\w.]+))$");
                    var title = m.Groups["s"].Value;
                    var process = m.Groups["process"].Value;

                    if (title.Length > 0)
                    {
                        title = title.ToLower();
                        var find = new EnumWindows();
                        find.GetWindows();
                        foreach (EnumWindowsItem item in find.Items)
                        {
                            var itemTitle = item.Text;
                            // Case-insensitive substring match against every enumerated window
                            // text; windows with empty text are skipped.
                            if (itemTitle.Length > 0 && itemTitle.ToLower().IndexOf(title) != -1)
                            {
                                fullTitle = itemTitle;
                                return true;
                            }
                        }
                    }
                    else if (process.Length > 0)
                    {
                        if (process.ToLower().EndsWith(".exe"))
                        {
                            process = process.Substring(0, process.Length - ".exe".Length);
                        }
                        var procs = Process.GetProcessesByName(process);
                        if (procs.Length > 0)
                        {
                            // Only the first matching process supplies the display name.
                            fullTitle = GetProcessDisplayName(procs[0]);
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (e.IsCriticalException())
                {
                    // rethrow critical exceptions
                    throw;
                }
                logger.Error("Fehler beim Ermitteln der geöffneten Windows-Fenster: ");
                logger.Error(e.Message);
            }
            fullTitle = "";
            return false;
        }

        /// <summary>
        /// Prefers the main window title; when reading it fails or the process has no titled
        /// window, the process name is used.
        /// </summary>
        private static string GetProcessDisplayName(Process process)
        {
            string result;
            try
            {
                result = process.MainWindowTitle;
            }
            catch (Exception)
            {
                result = string.Empty;
            }

            if (string.IsNullOrEmpty(result))
            {
                result = process.ProcessName;
            }

            return result;
        }

        #endregion

        #region Private/protected Methods

        /// <summary>
        /// Orders by DateVer ascending: a positive difference places item1 after item2. For
        /// example, 20 against 10 gives 10.
        /// </summary>
        private static int CompareByDate(IDownloadItem item1, IDownloadItem item2)
        {
            var result = item1.DateVer - item2.DateVer;
            return result;
        }

        /// <summary>
        /// Runs on the batch thread started by Start and tries each item of a snapshot of the
        /// batch. An item deferred behind running processes stays in the list until its own finish
        /// removes it, so AfterLastInstallation waits for it. The finally always clears the thread
        /// reference and the installing flag, including on abort.
        /// </summary>
        private void _InstallList()
        {
            try
            {
                // Nothing is installed while ConfigManager reports IsTallatixSetupRunning; the
                // finally still releases the installing flag.
                if (ConfigManager.Instance.IsTallatixSetupRunning) // die sollte nicht vorkommen
                {
                    return;
                }

                List<IDownloadItem> downloadItems;
                string fullTitle;
                bool isBlocked;

                // Starts each batch with no recorded blocking applications.
                _openApplications.Clear();

                lock (_installationList)
                {
                    // A snapshot, because finish handlers on other threads remove items from
                    // _installationList while this loop runs.
                    downloadItems = new List<IDownloadItem>(_installationList);
                }

                foreach (var item in downloadItems)
                {
                    // Only DOWNLOADED items and items whose earlier install failed are attempted;
                    // items in any other state are dropped from the batch without an event.
                    if (item.State == DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED || item.State == DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR)
                    {
                        fullTitle = string.Empty;
                        isBlocked = false;
                        // Items with a WaitForExit list are handled by waiting on those processes
                        // instead, so the CloseApp check only applies to items without one.
                        if (string.IsNullOrEmpty(item.WaitForExit))
                        {
                            // Prüfe von Aktualisierungen, die in diesem Fenster beendet werden müssen,
                            // ob eine betroffene Anwendung noch läuft
                            isBlocked = IsProgramRunning(item.CloseApp, out fullTitle);
                        }
                        if (isBlocked)
                        {
                            // Blocked items are not installed and are taken out of the list, so
                            // AfterLastInstallation reports the open applications once it empties.
                            _openApplications.Add(fullTitle);
                            lock (_installationList)
                            {
                                _installationList.Remove(item);
                            }
                            // The blocked item may have been the last one, in which case this
                            // raises AfterLastInstallation listing the blocking applications.
                            CheckAndInformIfNoInstallationAreRunningOrPending();
                        }
                        else
                        {
                            InstallSingleDownload(item);
                        }
                    }
                    else
                    {
                        lock (_installationList)
                        {
                            _installationList.Remove(item);
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Lets the abort from AbortInstallation propagate; the finally still releases the
                // flag.
                throw;
            }
            catch (Exception exc)
            {
                logger.Warn("Error:");
                logger.Warn(exc.Message);
                logger.Warn(exc.StackTrace);
                Error.ShowErrorMessage(ErrorCode.InstallListError, "Beim Installieren ist ein Fehler aufgetreten:" + exc.Message, "Thread:" + Thread.CurrentThread.Name + "\n" + exc.StackTrace);
            }
            finally
            {
                EndOldMechanismInstallation();
            }
        }

        /// <summary>
        /// Reads the count under the list lock but raises the event outside it, on the calling
        /// thread. It returns true exactly when no batch item remains. The open-application list is
        /// cleared after the handlers have seen it.
        /// </summary>
        private bool CheckAndInformIfNoInstallationAreRunningOrPending()
        {
            bool result;
            lock (_installationList)
            {
                result = (_installationList.Count == 0);
            }
            if (result)
            {
                var received = AfterLastInstallation;
                if (received != null)
                {
                    received(this, new AfterLastInstallationEventArgs(_openApplications));
                }
                _openApplications.Clear();
            }

            return result;
        }

        /// <summary>
        /// Clears the batch thread and releases the flag under the same lock that
        /// IsInstallationInProgress and AbortInstallation take, so they never see only half of the
        /// change.
        /// </summary>
        private void EndOldMechanismInstallation()
        {
            lock (this)
            {
                _InstallationThread = null;
                Interlocked.Exchange(ref _isInstalling, 0); // freigeben
            }
        }

        /// <summary>
        /// Blocks the calling thread, showing a modal message box again and again until no process
        /// from the item's WaitForExit list is running. It then installs the item on a new
        /// background thread, so the caller is not held for the install itself.
        /// </summary>
        public void InstallationConfirmed(IDownloadItem item)
        {
            while (true) // solange laufende Anwendungen vorhanden sind
            {
                string runningProcesses = GetRunningProcessesText(item);
                if (string.IsNullOrEmpty(runningProcesses))
                {
                    break;
                }
                MessageBox.Show("Bitte beenden Sie die folgenden Programme: \r\n" +
                        runningProcesses, ConfigManager.Instance.LISA, MessageBoxButtons.OK);
            }
            if (item != null)
            {
                var threadStart = new ThreadStart(() =>
                        {
                            try
                            {
                                // Exceptions here would otherwise end the background thread, so
                                // they are shown through Error.ShowErrorMessage instead.
                                InstallSingleDownload(item);
                            }
                            catch (Exception err)
                            {
                                var errorMessage =
                                    "Es ist ein Fehler beim Starten der Aktualisierung aufgetreten:";
                                Error.ShowErrorMessage(ErrorCode.InstallationConfirmed_InstallSingleDownload, errorMessage,
                                                 err.Message);
                            }
                        });

                var installationConfirmedThread = new Thread(threadStart)
                                                      {
                                                          Name = "InstallationConfirmedThread",
                                                          IsBackground = true
                                                      };
                installationConfirmedThread.Start();
            }
        }

        /// <summary>
        /// Read by OnInstallationFinished to decide whether to raise InstallationRestartPossible
        /// after the batch empties.
        /// </summary>
        public bool RestartRequired
        {
            get; private set;
        }

        /// <summary>
        /// Common entry for every install, whichever thread it comes from. It defers the item if
        /// its processes are running. Otherwise it waits for the gate and picks the direct or the
        /// service path. The gate is released in the finally even if the chosen path throws.
        /// </summary>
        public void InstallSingleDownload(IDownloadItem item)
        {
            // A true result means the item was handed to a waiting thread; returning here without
            // taking the gate lets other installs go ahead meanwhile.
            bool restartRequired = QueueInstallationIfProcessIsRunnning(item);
            if (restartRequired)
            {
                logger.Info("InstallSingleDownload: Item queued because processes are running.");
                return;
            }
            logger.Info("InstallSingleDownload: Waiting for permission for installation to start");
            // Blocks until the previous install's finally sets the gate. For the service path that
            // is only after the completion event or the one-hour wait.
            _installationCanbeStarted.WaitOne();
            try
            {
                logger.Info("InstallSingleDownload: Permission to start installation received");

                StartupMode startupMode;
                try
                {
                    startupMode = item.StartupMode;
                }
                catch (Exception ex)
                {
                    logger.Error("Failed to detect StartupMode, using default", ex.Message);
                    // An item whose StartupMode cannot be read is treated as Default.
                    startupMode = StartupMode.Default;
                }

                // For example, an empty product code always means direct install, while a product
                // code with Default mode goes through the service.
                bool useNonSilent = item.MSIProductCode == Guid.Empty || startupMode == StartupMode.NonSilent;
                logger.Info("MSIProductCode={0}, StartupMode = {1}, use nonSilent = {2} ", item.MSIProductCode, startupMode, useNonSilent);

                if (useNonSilent)
                {
                    InstallSingleDownloadDirect(item);
                }
                else
                {
                    InstallSingleDownloadNewMethod(item);
                }
            }
            finally
            {
                logger.Info("InstallSingleDownload: Permission to start further installations granted.");
                _installationCanbeStarted.Set();
            }
        }

        /// <summary>
        /// Clears any earlier error and marks the item INSTALLING through the item itself rather
        /// than the download manager, then raises InstallationStarted. Both install paths call it:
        /// the direct path after starting the process, the service path on the first progress
        /// report.
        /// </summary>
        private void OnInstallationStarted(InstallationStartedEventArgs eventArgs)
        {
            IDownloadItem item = eventArgs.Item;

            logger.Info("Installation started for " + item.Name);
            item.ErrorText = string.Empty;
            item.SetState(DOWNLOAD_ITEM_STATE.STATE_INSTALLING);

            var received = InstallationStarted;
            if (received != null)
            {
                received(this, eventArgs);
            }
        }

        /// <summary>
        /// Runs the item's installer process and waits for it to exit. Success is judged by whether
        /// the item is still installable afterwards, not by the exit code. Any failure along the
        /// way becomes error text for the finished event raised at the end.
        /// </summary>
        private void InstallSingleDownloadDirect(IDownloadItem item) // alte (direkte) Art der Installation
        {
            bool canceled = false;
            string error = "";
            string errorMsg = "";
            try
            {
                // This first result is only logged; the decision uses the second check after the
                // process has run.
                bool isInstallable = IsItemInstallable(item);
                logger.Info("Installationsergebnis: bIsInstallable:{0}", isInstallable);
            }
            catch (Exception ex)
            {
                logger.Error("Die Installierbarkeit konnte nicht ermittelt werden: {0}, {1}", item.Name, ex.Message);
            }
            try
            {
                var runCommand = item.GetStringValue("run");
                // A leading "/w" is stripped from the run value.
                if (runCommand.StartsWith("/w"))
                {
                    runCommand = runCommand.Substring(2);
                }
                logger.Info("Run Command: {0}", runCommand);
                string fullArguments = string.Empty;
                // Text after the first '#' becomes the arguments. For example "/wsetup.exe#/q"
                // gives command "setup.exe" and arguments "/q".
                int pos = runCommand.IndexOf('#');
                if (pos >= 0)
                {
                    fullArguments = runCommand.Substring(pos + 1);
                    runCommand = runCommand.Substring(0, pos);
                }

                bool isZip = item.IsZip;
                string process;
                if (isZip)
                {
                    process = Path.Combine(item.UnzipFolder, runCommand);
                }
                else
                {
                    // For a non-zip item the downloaded file itself is started, and the run value
                    // only contributes the arguments.
                    process = item.FullName;
                }

                logger.Info("Full path Run Command: {0}", process);

                try
                {
                    logger.Info("Bereite Aufrufe von Prozess vor: process:{0}", process);

                    // The started event is raised even when Process.Start returns no process
                    // object; in that case there is nothing to wait for.
                    using (var p = Process.Start(process, fullArguments))
                    {
                        OnInstallationStarted(new InstallationStartedEventArgs(item));
                        if (p != null)
                        {
                            // Blocks this thread, and with it the install gate, until the
                            // installer exits.
                            p.WaitForExit();
                            p.Close();
                        }
                    }
                    logger.Info("Aufruf beendet, fullArguments:{0}", fullArguments);
                }
                catch (UnauthorizedAccessException ex)
                {
                    logger.Error("Installation: Nicht autorisierter Zugriff: {0}, {1}", ex.Message, ex.StackTrace);

                    // A refused start is reported as canceled with no error text, so the item
                    // returns to DOWNLOADED.
                    canceled = true;
                }
                catch (Exception exc)
                {
                    logger.Error("Es ist ein Fehler beim Vorbereiten des Installationsprozesses aufgetreten: {0}, {1}", exc.Message, exc.StackTrace);
                    error = "Der Prozess '" + process + "' konnte nicht gestartet werden.";
                    errorMsg = exc.Message;
                }
            }
            catch (Exception err)
            {
                logger.Error("Es ist ein Fehler beim Starten der Installation aufgetreten: {0}, {1}", err.Message, err.StackTrace);
                error = "Es ist ein Fehler beim Starten der Installation aufgetreten:";
                errorMsg = err.Message;
            }

            bool bIsInstallable = IsItemInstallable(item);
            logger.Info("Installationsergebnis: bIsInstallable:{0}", bIsInstallable);
            // The installer counts as successful once the item is no longer installable. For
            // example, if the check still returns true after the process exits and no error was
            // recorded, the install is treated as canceled by the user.
            bool succeeded = !bIsInstallable;

            if (!succeeded && string.IsNullOrEmpty(error))
            {
                // installation destroyed by user input
                canceled = true;
            }

            logger.Info("Installations canceled?{0}, succeeded:{1}", canceled, succeeded);


            OnInstallationFinished(new InstallationFinishedEventArgs(succeeded, canceled, error, errorMsg, item));
        }

        #region Only Install Update reached if MsiProductCode is not null

        /// <summary>
        /// Hands an item with an MSI product code to the installation service, then blocks until
        /// the completion callback or one hour passes. The finished event for a service install is
        /// raised from the completion callback, not here. Errors before the update is started are
        /// reported here as a failed, not canceled, finish, so the item ends in INSTALL_ERROR.
        /// </summary>
        private void InstallSingleDownloadNewMethod(IDownloadItem item)
        {
            try
            {
                var installationRunning = _downloadManager.InstallationService.IsInstallationRunning();
                // When the service is already busy, this returns without starting anything and
                // without a finished event.
                if (installationRunning)
                {
                    logger.Error(CultureInfo.InvariantCulture, "InstallSingleDownloadNewMethod: InstallationIsRunning");
                    return;
                }

                string errorMessage = string.Empty;
                IUpdate installItem = null;
                try
                {
                    // Registers the item with the service before looking it up, so the lookup can
                    // find it.
                    _downloadManager.TryAddUpdate(item);

                    installItem = _downloadManager.FindUpdateForDownloadItem(item);
                    if (installItem == null)
                    {
                        errorMessage = "Der Tallatix Update Service hat keine Aktualisierung für die Section " + item.Section;
                    }
                }
                catch (InstallServiceClientException iex)
                {
                    errorMessage = "Der Tallatix Update Service meldete einen Fehler: " + iex.Message;
                }
                catch (Exception ex)
                {
                    errorMessage = "Es ist ein Fehler beim Ermitteln der Liste der Aktualisierungen aufgetreten: " + ex.Message;
                }

                // When confirmation is required, nothing is installed and the method returns,
                // releasing the gate; a later call after confirmation installs the item.
                if (installItem != null)
                {
                    // Starte die Installation falls eine MessageBeforeLongRunningUpdate vorhanden ist. 
                    // Die Installation wird dann durch externe Bestätigung oder im Timeout des Message Fensters gestartet.
                    if (!ConfirmationRequired(installItem, item))
                    {
                        logger.Info(CultureInfo.InvariantCulture, "InstallUpdate: {0}", item.Section);
                        _downloadManager.InstallationService.InstallUpdate(installItem.UpdateId);

                        logger.Info("start waiting for installation to be completed.");
                        // Returns false after one hour without a completion signal; the method
                        // then returns normally and the gate is released either way.
                        var noTimeoutOccured = _WaitForEndOfNewInstallation.WaitOne(TimeSpan.FromHours(1.0)); // one hour
                        if (!noTimeoutOccured)
                        {
                            logger.Error("InstallSingleDownloadNewMethod timeout (4h) waiting for completed event.");
                        }
                        logger.Info("end waiting for installation to be completed.");
                    }
                }
                else
                {
                    logger.Error(CultureInfo.InvariantCulture, "InstallSingleDownloadNewMethod: " + errorMessage);
                    OnInstallationFinished(new InstallationFinishedEventArgs(false, false,
                            "Die Installation der Aktualisierung kann nicht gestartet werden.",
                            errorMessage, item));
                }
            }
            catch (Exception ex)
            {
                logger.Error("Es ist ein Fehler bei der Installation aufgetreten: {0}, {1}", ex.Message, ex.StackTrace);
                var errorMessage = ex.Message;

                OnInstallationFinished(new InstallationFinishedEventArgs(false, false, "Die Installation kann nicht gestartet werden. ",
                        errorMessage,
                        item));
            }
        }

        /// <summary>
        /// Confirmation is needed only when the service update has a message and the item has not
        /// been confirmed yet. With no handler attached, it returns false and the update installs
        /// without asking. The handler receives the item as its first argument.
        /// </summary>
        private bool ConfirmationRequired(IUpdate update, IDownloadItem item)
        {
            if (string.IsNullOrEmpty(update.MessageBeforeLongRunningUpdate) || item.LongRunningInstallationConfirmed)
            {
                return false;
            }
            logger.Info(string.Format(_ci, "MessageBeforeLongRunningUpdate found for update with updateId={0}, name = {1}", update.UpdateId, update.Name));
            var receiver = InstallationConfirmation;
            if (receiver != null)
            {
                receiver(item, update.MessageBeforeLongRunningUpdate);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both conditions must hold. A failing CheckItemVersion counts as true, so
        /// InternetUpdateAssistent.IsItemInstallable alone decides in that case. The direct path
        /// calls this before and after running the installer.
        /// </summary>
        public bool IsItemInstallable(IDownloadItem downloadItem)
        {
            bool checkItemVersion; //check if LDC is installable according to LDC-Version => should be checked every Time
            try
            {
                checkItemVersion = _downloadManager.CheckItemVersion(downloadItem);
            }
            catch (Exception ex)
            {
                checkItemVersion = true;
                logger.Error("CheckItemVersion failed: ", ex.Message);
            }
            logger.Info("IsItemInstallable, checkItemVersion = " + checkItemVersion);

            bool installiertCondition = InternetUpdateAssistent.IsItemInstallable(downloadItem.LDCFilename, downloadItem.Section);
            logger.Info("IsItemInstallable, installiertCondition = " + installiertCondition);
            var result = checkItemVersion && installiertCondition;
            logger.Info("IsItemInstallable, result =" + result);
            return result;
        }


        #endregion

        /// <summary>
        /// Gibt an, ob aktuell ein Installationsvorgang aktiv ist
        /// </summary>
        /// <returns></returns>
        public bool IsInstallationInProgress()
        {
            // The service query below runs while this lock is held, so EndOldMechanismInstallation
            // and AbortInstallation wait for it.
            lock (this)
            {
                // A batch being processed counts first, without asking the service.
                if (_isInstalling == 1)
                {
                    return true;
                }

                try
                {
                    logger.Info(CultureInfo.InvariantCulture, "Before InstallationService.IsInstallationRunning");
                    // Only InstallServiceClientException is caught and treated as not running;
                    // other exceptions from the service reach the caller.
                    if (_downloadManager.InstallationService.IsInstallationRunning())
                    {
                        return true;
                    }
                }
                catch (InstallServiceClientException e)
                {
                    logger.Warn("IsInstallationRunning check failed due to following error : " + e.ErrorMessage);
                }
                finally
                {
                    logger.Info(CultureInfo.InvariantCulture, "After InstallationService.IsInstallationRunning");
                }

                if (_InstallationThread == null)
                {
                    return false;
                }
                // Covers a batch thread that still runs after the flag was released.
                return _InstallationThread.IsAlive;
            }
        }

        /// <summary>
        /// Re-entering lock(this) inside IsInstallationInProgress is allowed because monitors are
        /// reentrant. When the only activity is a service install, there is no thread to abort and
        /// only the reference is cleared.
        /// </summary>
        public void AbortInstallation()
        {
            lock (this)
            {
                if (!IsInstallationInProgress())
                {
                    _InstallationThread = null;
                    return;
                }

                if (_InstallationThread != null)
                {
                    // Raises ThreadAbortException in _InstallList, whose finally also releases the
                    // flag; the release below repeats it.
                    _InstallationThread.Abort();
                    _InstallationThread = null;
                    Interlocked.Exchange(ref _isInstalling, 0); // freigegeben
                }
            }
        }

        #endregion
        #region Event handling

        /// <summary>
        /// Completion and failure share one handler. Without a service nothing is subscribed, and
        /// only direct installs can report back.
        /// </summary>
        protected void SubscribeToInstallationEvents()
        {
            if (_downloadManager != null && _downloadManager.InstallationService != null)
            {
                _downloadManager.InstallationService.InstallationProgress += IscInstallationProgress;
                _downloadManager.InstallationService.InstallationComplete += IscInstallationFailedOrCompleted;
                _downloadManager.InstallationService.InstallationFailed += IscInstallationFailedOrCompleted;
            }
        }

        /// <summary>
        /// Runs on the service's callback thread; exceptions are logged and never returned to the
        /// service.
        /// </summary>
        internal void IscInstallationProgress(object sender, InstallationProgressEventArgs e)
        {
            // if monitor.tryenter false someone is currently sending progress events,
            // this can take sometimes longer and events can have different ordering => ignore events received while
            // in progress in this case
            if (Monitor.TryEnter(ProgressLock))
            {
                try
                {
                    IscInstallationProgressInternal(e);
                }
                catch (Exception ex)
                {
                    logger.Error(CultureInfo.InvariantCulture, "IscInstallationProgress: {0}", ex.Message);
                }
                finally
                {
                    Monitor.Exit(ProgressLock);
                }
            }
            else
            {
                logger.Error(CultureInfo.InvariantCulture, "Method IscInstallationProgress called twice before leaving with thread ManagedThreadId{0}, Progress ignored", Thread.CurrentThread.ManagedThreadId);
            }
        }

        /// <summary>
        /// Turns ticks into a percentage clamped to 0..100. For example, 30 of 120 gives 25 and 150
        /// of 120 gives 100. Zero or negative TotalTicks gives 0, which avoids a division by zero.
        /// The first progress report for an item not yet installing also raises
        /// InstallationStarted.
        /// </summary>
        private void IscInstallationProgressInternal(InstallationProgressEventArgs e)
        {
            int progressInPercent;
            int percentTemp;

            if (e.TotalTicks > 0)
            {
                percentTemp = Math.Max((int)(100.0 * e.CurrentTicks / e.TotalTicks), 0);
                progressInPercent = Math.Min(percentTemp, 100);
            }
            else
            {
                progressInPercent = 0;
            }

            var progressText = e.Action;

            logger.Info(CultureInfo.InvariantCulture, "InstallationProgressInternal: Progress received : Percent={0}, CurrentTicks = {1}, TotalTicks = {2}, Action={3}", progressInPercent, e.CurrentTicks, e.TotalTicks, progressText);

            var item = GetDownloadItemWithRetry(e.Update);

            if (item != null)
            {
                // Service installs have no other started notice, so the first report for an item
                // that is still AVAILABLE, DOWNLOADED or INSTALL_ERROR marks it installing.
                if(item.State == DOWNLOAD_ITEM_STATE.STATE_AVAILABLE || item.State == DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED || item.State == DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR)
                {
                    var eventArgs = new InstallationStartedEventArgs(item);
                    OnInstallationStarted(eventArgs);
                }

                var receiver = InstallationProgress;
                if (receiver != null)
                {
                    // The progress handler receives the item as its first argument.
                    receiver(item, progressInPercent, progressText);
                }
            }
            else
            {
                logger.Warn(CultureInfo.InvariantCulture, "No IDownloadItem found for updates Guid {0}", e.Update.UpdateId);
            }
        }

        /// <summary>
        /// Finds the item by the update's section name. If it is missing, the client files are
        /// synchronized and the item list reloaded under the download manager's mutex, then it
        /// looks again. It can still return null.
        /// </summary>
        private IDownloadItem GetDownloadItemWithRetry(IUpdate update)
        {
            var downloadItem = _downloadManager.FindDownloadItemBySectionName(update.LdcSectionName);
            if (downloadItem == null)
            {
                // If the mutex is not acquired within MutexTimeout, the reload is skipped and only
                // the second lookup runs.
                logger.Warn("item not found, try to load files again.");
                // DownloadItem could not be created because .ldc file was missing
                // try to create it again.
                if (_downloadManager.ManualOrAutomatic.WaitOne(ConfigManager.Instance.MutexTimeout))
                {
                    try
                    {
                        _downloadManager.SynchronizeNetSetupLDCsToClient();
                        _downloadManager.LoadUpdateItemList(string.Empty, false, new ContextMode(null));
                    }
                    finally
                    {
                        _downloadManager.ManualOrAutomatic.ReleaseMutex();
                    }
                }
                downloadItem = _downloadManager.FindDownloadItemBySectionName(update.LdcSectionName);
                var itemFound = downloadItem != null;
                logger.Info("itemFound = {0}", itemFound);
            }
            return downloadItem;
        }

        /// <summary>
        /// The blocking Enter waits for any running progress handler, so completion never
        /// interleaves with progress. The finally wakes the install thread waiting in
        /// InstallSingleDownloadNewMethod even when handling throws, and the exception then still
        /// reaches the service.
        /// </summary>
        internal void IscInstallationFailedOrCompleted(object sender, InstallationCompleteEventArgs e)
        {
            logger.Info(CultureInfo.InvariantCulture, "Failed or Completed called: {0}", e.Update);
            Monitor.Enter(ProgressLock);
            try
            {
                IscInstallationFailedOrCompletedInternal(sender, e);
            }
            finally
            {
                Monitor.Exit(ProgressLock);
                _WaitForEndOfNewInstallation.Set();
            }
        }
        
        /// <summary>
        /// Maps the service result to a finished event and, for completed or failed results, sends
        /// feedback. Complete and SuccessRestartRequired succeed. Failed carries the error message.
        /// ApplicationRunning and Canceled count as canceled, so the item returns to DOWNLOADED.
        /// </summary>
        internal void IscInstallationFailedOrCompletedInternal(object sender, InstallationCompleteEventArgs e)
        {
            IDownloadItem item = null;


            logger.Info(CultureInfo.InvariantCulture, "Failed or CompletedInternal called: {0}", e.Update);

            if (_downloadManager != null)
            {
                item = GetDownloadItemWithRetry(e.Update);
            }

            if (item != null)
            {
                var errorText = "";
                var errorTextDetail = "";
                bool succeeded = false;
                bool canceled = false;
                // Do not collect any feedback in case of HotUpdates
                // as HotUpdates may have no feedback configured at all
                bool notHotUpdateFeedback = true;

                // Read once so the 100% report below uses the handlers attached at this moment.
                var progressReceiver = InstallationProgress;

                switch (e.Result)
                {
                    case ActionResult.Complete:
                    case ActionResult.SuccessRestartRequired:

                        // invoke progress event with 100 percent to ensure progress bar is filled !
                        if (progressReceiver != null)
                        {
                            // Ensures the progress bar is full even if earlier progress events
                            // were dropped under ProgressLock.
                            progressReceiver(item, 100, String.Empty);
                        }

                        logger.Info(CultureInfo.InvariantCulture, "Installation completed for " + item.Name + " using mechanism provided by IInstallationServiceClient interface.");
                        succeeded = true;
                        break;

                    case ActionResult.Failed:
                        {
                            errorText = "Die Installation konnte nicht erfolgreich abgeschlossen werden.";
                            if (e.Error != null)
                            {
                                errorTextDetail = e.Error.Message;
                            }
                            logger.Error(CultureInfo.InvariantCulture, "Installation failed for " + item.Name + " using mechanism provided by IInstallationServiceClient interface");
                        };
                        break;

                    case ActionResult.ApplicationRunning:
                        {
                            errorText = "Ihr Programm läuft. Bitte beenden Sie die folgende(n) Anwendung(en), damit die Installation ausgeführt werden kann.";
                            // The detail lists the applications that are running now, read again
                            // from the item's WaitForExit list.
                            errorTextDetail = GetRunningProcessesText(item);
                            canceled = true;
                            notHotUpdateFeedback = false;
                        }
                        break;

                    // A cancel reported by the service is reported as canceled for the finished
                    // event, and no feedback is sent.
                    case ActionResult.Canceled:
                        {
                            notHotUpdateFeedback = false;
                            canceled = true;
                        }
                        break;
                    case ActionResult.CompleteNoUpdate:
                    // CompleteNoUpdate and unknown results return here: no finished event, no
                    // feedback, and the item stays in the batch list.
                    default:
                        return;
                    }

                var args = new InstallationFinishedEventArgs(succeeded, canceled, errorText, errorTextDetail, item);
                // Restart is taken only from the result, so Complete gives false and
                // SuccessRestartRequired gives true.
                args.RestartRequired = (e.Result == ActionResult.SuccessRestartRequired);
                OnInstallationFinished(args);

                // Only Complete, SuccessRestartRequired and Failed reach feedback; a new
                // FeedbackManager is made for each result and sends only when it allows sending.
                if (notHotUpdateFeedback)
                {
                    // don't collect hot update feedback
                    try
                    {
                        var feedBackManager = new FeedbackManager();

                        if (feedBackManager.IsFeedBackAllowedToSend)
                        {
                            feedBackManager.CreateFeedback(e);
                            if (_downloadManager != null)
                            {
                                feedBackManager.AddFilesToUpload(_downloadManager.InstallationService.GetFeedbackFileList());
                            }
                            feedBackManager.SendFeedback();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A feedback error is only logged, because the finished event has already
                        // been raised.
                        logger.Warn(CultureInfo.InvariantCulture, "Exception sending feedback in InstallationCompleted: {0}", ex.Message);
                    }
                }
            }
            else
            {
                // A null item means the reload in GetDownloadItemWithRetry did not help either; no
                // finished event is raised for this update.
                logger.Warn("Installation Complete event received an unexpected/invalid Guid " + e.Update.UpdateId + "value !");
            }
        }
        #endregion
    }
}
