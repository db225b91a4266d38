/*
 * Runs a background thread that periodically asks the update server whether it accepts clients
 * and, when it does, runs the update and news checks through the download and feed managers. It
 * then raises ConnectionStateChanged with the outcome. The constructor picks the first wait from
 * configuration, or a random wait of up to three hours before 18:00. StartChecking starts the
 * thread, and CheckNow stores a context and wakes the thread early. A round is skipped while a
 * download runs or the ManualOrAutomatic lock can't be taken. Otherwise it checks at most once a
 * day unless the context is manual. _checkInterval and _forcedCheck are written by callers and
 * PerformCheck and read by the worker before each wait.
 */
using System;
using System.Threading;
using Hmg.Core.Diagnostics.Logging;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Marketing;
using Properties=Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.BL.INet
{
    public class INetStateChecker
    {
        /// <summary>
        /// Index 1 in the wait array: when signaled, WaitAny returns 1 and the worker loop ends.
        /// </summary>
        private readonly AutoResetEvent _terminateEvent = new AutoResetEvent(false);
        /// <summary>
        /// Index 0 in the wait array, set by CheckNow; being auto-reset, each Set releases exactly
        /// one wait.
        /// </summary>
        private readonly AutoResetEvent _threadResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Backing delegate for the event, replaced atomically by the add and remove accessors.
        /// </summary>
        private ConnectionStateChangedHandler _ConnectionStateChanged;

        private readonly IFeedManager _feedManager;
        private readonly IDownloadManager _downloadManager;
        private readonly Thread _connectThread;
        /// <summary>
        /// Wait timeout in milliseconds, read only when a wait begins, so a change applies to the
        /// next wait, not the current one.
        /// </summary>
        private int _checkInterval;
        private static Logger logger = LogManager.GetLogger("INetStateChecker");
        /// <summary>
        /// Volatile because CheckNow writes it on a caller thread while the worker reads it.
        /// </summary>
        private volatile IContextMode _forcedCheck;

        private bool TestOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Shows the server-full resource text as an info message.
        /// </summary>
        public static void ShowMessageServerFull()
        {
            Error.InfoMessage(Properties.Resources.MessageServerFull);
        }

        public event ConnectionStateChangedHandler ConnectionStateChanged
        {
            // Lock-free add: builds a new combined delegate from the value last seen and stores it
            // only if the field still holds that value, otherwise retries with the newer value.
            add
            {
                ConnectionStateChangedHandler handler = _ConnectionStateChanged;
                ConnectionStateChangedHandler tmp;
                do
                {
                    tmp = handler;
                    ConnectionStateChangedHandler newValue = tmp + value;
                    handler = Interlocked.CompareExchange(ref _ConnectionStateChanged, newValue, tmp);
                } while (tmp != handler);
            }
            // Same compare-exchange loop for removal; removing a handler that is not subscribed
            // leaves the list as it was.
            remove
            {
                ConnectionStateChangedHandler handler = _ConnectionStateChanged;
                ConnectionStateChangedHandler tmp;
                do
                {
                    tmp = handler;
                    ConnectionStateChangedHandler newValue = tmp - value;
                    handler = Interlocked.CompareExchange(ref _ConnectionStateChanged, newValue, tmp);
                } while (tmp != handler);
            }
        }

        private void SetCheckInterval(int checkInterval)
        {
            _checkInterval = checkInterval;
        }

        /// <summary>
        /// Copies the field first so a concurrent remove between the null test and the call can't
        /// leave a null to invoke; handlers run on the calling thread, which for PerformCheck is
        /// the worker thread.
        /// </summary>
        protected virtual void OnConnectionStateChanged(ConnectionStateChangedEventArgs e)
        {
            ConnectionStateChangedHandler handler = _ConnectionStateChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Sets the first interval and creates the thread, but does not start it; StartChecking
        /// does that.
        /// </summary>
        public INetStateChecker(IFeedManager feedManager, IDownloadManager downloadManager)
        {
            _feedManager = feedManager;
            _downloadManager = downloadManager;
            ResetForceCheck();
            if (ConfigManager.Instance.GetUseRandomValues())
            {
                // From 18:00 on the configured interval is used; before that, e.g. at 09:00, the
                // first wait is random in [0, 10,800,000) ms, spreading the first check over up to
                // three hours.
                if (DateTime.Now.Hour > 17)
                {
                    SetCheckInterval(ConfigManager.Instance.GetConnectIntervall());
                }
                else
                {
                    if (TestOnly)
                    {
                        SetCheckInterval(1000);
                    }
                    else
                    {
                        int timeSpan = (int)TimeSpan.FromHours(3.0).TotalMilliseconds;
                        Random rnd = new Random();
                        int rndValue = rnd.Next(timeSpan);
                        SetCheckInterval(rndValue);
                    }
                }
            }
            else
            {
                SetCheckInterval(ConfigManager.Instance.GetConnectIntervall());
            }

            // The thread delegate runs CheckForUpdatesAndNews until the terminate event or an
            // exception ends it.
            _connectThread = new Thread(CheckForUpdatesAndNews);
            _connectThread.Name = "ConnectionCheckerThread";
            // A background thread does not keep the process alive when the application exits.
            _connectThread.IsBackground = true;
        }

        /// <summary>
        /// Replaces any context stored by CheckNow with a fresh ContextMode built from null.
        /// </summary>
        private void ResetForceCheck()
        {
            _forcedCheck = new ContextMode(null);
        }

        public void StartChecking()
        {
            // Starts only an unstarted thread, so repeated calls don't hit the exception Start
            // raises on a started thread.
            if ((_connectThread.ThreadState & ThreadState.Unstarted) != 0)
                _connectThread.Start();
            // Replaces an Int32.MaxValue interval with the configured one; a wait already begun
            // keeps its old timeout.
            if (_checkInterval == Int32.MaxValue)
                SetCheckInterval(ConfigManager.Instance.GetConnectIntervall());
        }

        public void CheckNow(IContextMode contextMode)
        {
            // The context is stored before the event is set so the woken worker sees it.
            _forcedCheck = contextMode;
            _threadResetEvent.Set();
        }

        public void Terminate()
        {
            // The worker catches ThreadAbortException only to let it propagate, so the loop ends.
            _connectThread.Abort();
        }

        private void CheckForUpdatesAndNews()
        {
            try
            {
                int signaledHandle;
                do
                {
                    // Returns 0 for CheckNow, 1 for terminate, or WaitHandle.WaitTimeout when the
                    // interval elapses; a timeout runs the same check as 0 but keeps _forcedCheck.
                    signaledHandle = WaitHandle.WaitAny(new WaitHandle[] { _threadResetEvent, _terminateEvent }, _checkInterval, true);
                    if (signaledHandle == 1)
                    {
                        logger.Info("SignaledHandle = 1 empfangen, beende die Threadproc");
                        break;
                    }
                    // While a download runs the round is skipped and the interval stays unchanged.
                    if (_downloadManager.IsDownloading == false)
                    {
                        // If the shared ManualOrAutomatic object can't be locked within
                        // MutexTimeout, this round is skipped.
                        if (Monitor.TryEnter(_downloadManager.ManualOrAutomatic, ConfigManager.Instance.MutexTimeout))
                        {
                            try
                            {
                                DateTime lastSuccessfulCheckDate = ConfigManager.Instance.GetLastSuccessfulCheckDate();
                                // A stored success date later than now forces a check.
                                bool calledByTest = lastSuccessfulCheckDate > DateTime.Now;
                                // Example: last success yesterday 10:00, now today 11:00, so
                                // yesterday plus one day is earlier than now and a check runs; at
                                // today 09:00 only a manual context would run it.
                                if (calledByTest || TestOnly || ((lastSuccessfulCheckDate.AddDays(1) < DateTime.Now || _forcedCheck.ManualMode) && signaledHandle != 1))
                                {
                                    logger.Info("Starte Perform Check");
                                    PerformCheck();
                                    logger.Info("Ende Perform Check");
                                }
                                // Only a CheckNow wake-up clears the forced context, after the
                                // check that used it.
                                if (signaledHandle == 0)
                                {
                                    // nach ResetEvent
                                    ResetForceCheck();
                                }
                            }
                            finally
                            {
                                // Released in finally so a failing check can't leave the lock
                                // held.
                                Monitor.Exit(_downloadManager.ManualOrAutomatic);
                            }
                        }
                    }
                }
                while (signaledHandle != 1);
            }
            catch (ThreadAbortException)
            {
                // Exception will be rethrown automatically at the end of the catch clause:
                // see http://msdn2.microsoft.com/en-us/library/system.threading.threadabortexception.aspx
                throw;
            }
            catch (Exception e)
            {
                // Any other exception is logged and reported, and the method returns, so the
                // worker stops checking.
                logger.Warn("Error:");
                logger.Warn(e.Message);
                logger.Warn(e.StackTrace);
                Error.ShowErrorMessage(ErrorCode.ErrorInternetThread, "Beim Prüfen auf eine Internetverbindung ist eine Fehler aufgetreten:" + e.Message,
                    "Thread:" + Thread.CurrentThread.Name + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// The outer catch covers the server status call; the inner one covers saving the date, the
        /// update and news checks, and raising the events.
        /// </summary>
        private void PerformCheck()
        {
            bool bServerStatus;
            try
            {
                bServerStatus = CheckServerCapacity2(_forcedCheck);
                try
                {
                    if (bServerStatus)
                    {
                        // The success date is saved before the update and news checks, so a
                        // failure there still counts as today's check, while the inner catch
                        // overwrites the one-day interval with the retry time.
                        var lastSuccessfulCheckDate = DateTime.Now;
                        ConfigManager.Instance.SetLastSuccessfulCheckDate(lastSuccessfulCheckDate);
                        // Globalen Check ausführen.
                        int timeIntervall = (int)TimeSpan.FromDays(1).TotalMilliseconds;
                        SetCheckInterval(timeIntervall);
                        CheckForNewsAndUpdates(_downloadManager, _feedManager, _forcedCheck);
                        OnConnectionStateChanged(new ConnectionStateChangedEventArgs(eConnectionState.ServerStatusOK));
                    }
                    else
                    {
                        // Server full: the random mode retries after GetCheckAfterTime, otherwise
                        // after the connect interval.
                        if (ConfigManager.Instance.GetUseRandomValues())
                        {
                            int timeIntervall = ConfigManager.Instance.GetCheckAfterTime();
                            SetCheckInterval(timeIntervall);
                        }
                        else
                        {
                            SetCheckInterval(ConfigManager.Instance.GetConnectIntervall());
                        }
                        OnConnectionStateChanged(new ConnectionStateChangedEventArgs(eConnectionState.ServerStatusFull));
                    }
                }
                catch (Exception)
                {
                    // No event is raised when the follow-up work fails.
                    int timeIntervall = ConfigManager.Instance.GetCheckAfterTime();
                    SetCheckInterval(timeIntervall);
                }
            }
            catch (Exception)
            {
                // The server could not be queried; NotConnected is reported only for a manual
                // check.
                int timeIntervall = ConfigManager.Instance.GetCheckAfterTime();
                SetCheckInterval(timeIntervall);
                if (_forcedCheck.ManualMode)
                    OnConnectionStateChanged(new ConnectionStateChangedEventArgs(eConnectionState.NotConnected));
            }
        }

        /// <summary>
        /// Runs the update check first, so an exception from it leaves the news check undone.
        /// </summary>
        public static void CheckForNewsAndUpdates(IDownloadManager downloadManager, IFeedManager feedManager, IContextMode manualMode)
        {
            downloadManager.CheckForUpdates("", manualMode);
            feedManager.CheckForNews(manualMode);
        }

        /// <summary>
        /// Testet, ob der globale Webserver Status OK liefert.
        /// </summary>
        public static bool CheckServerCapacity2(IContextMode contextMode)
        {
            return PIADownload.GetServerStatus2(null, contextMode);
        }
    }
}
