/*
 * Runs a background thread that probes the Cloud and Legacy status URLs and, when at least one is
 * available, asks the download manager for updates and the feed manager for news, then reports the
 * outcome through ConnectionStateChanged. The constructor picks the first wait interval,
 * StartChecking starts the thread, and CheckNow stores a context and wakes the thread early. After
 * each check, PerformCheck changes _checkInterval, which sets how long the next wait lasts. The
 * download manager's ManualOrAutomatic mutex keeps a check from running while another holder has
 * it. Terminate stops the thread by aborting it.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;

using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Marketing;
using Tallatix.InternetUpdate.BL.Properties;


namespace Tallatix.InternetUpdate.BL.INet
{
	public class INetStateChecker
	{
		private static Hmg.Core.Diagnostics.Logging.Logger logger = Hmg.Core.Diagnostics.Logging.LogManager.GetLogger("INetStateChecker");
		/// <summary>
		/// Backing delegate for ConnectionStateChanged; the accessors replace it with lock-free
		/// compare-and-swap instead of locking.
		/// </summary>
		private ConnectionStateChangedHandler _connectionStateChanged;
		/// <summary>
		/// Set by CheckNow; it is index 0 in the worker's WaitAny, so it ends the current wait
		/// early.
		/// </summary>
		private readonly AutoResetEvent _threadResetEvent = new AutoResetEvent(false);
		/// <summary>
		/// Index 1 in the worker's WaitAny; when it is signaled, the loop exits without running a
		/// check.
		/// </summary>
		private readonly AutoResetEvent _terminateEvent = new AutoResetEvent(false);
		private readonly IFeedManager _feedManager;
		private readonly IDownloadManager _downloadManager;
		private readonly Thread _connectThread;
		/// <summary>
		/// Timeout in milliseconds for WaitAny. It is read again at the start of each wait, so a
		/// new value takes effect only on the next wait.
		/// </summary>
		private int _checkInterval;

		/// <summary>
		/// The forced check.
		/// </summary>
		private volatile IContextMode _forcedCheck;

		//#######

		public static void ShowMessageServerOverloaded()
		{
			Error.InfoMessage(Resources.MessageOneServerIsOverloaded);
		}

		/// <summary>
		/// Always returns false, so the constructor never takes its 1000 ms branch.
		/// </summary>
		bool TestOnly
		{
			get
			{
				return false;
			}
		}

		//#######

		/// <summary>
		/// Connection state changed.
		/// </summary>
		public event ConnectionStateChangedHandler ConnectionStateChanged
		{
			// Combines the handler with a snapshot and publishes the result only if the field
			// still holds that snapshot; otherwise it retries, so concurrent subscriptions are not
			// lost.
			add
			{
				ConnectionStateChangedHandler handler1 = this._connectionStateChanged;
				ConnectionStateChangedHandler handler2;
				do
				{
					handler2 = handler1;
					ConnectionStateChangedHandler handler3 = (ConnectionStateChangedHandler)System.Delegate.Combine(handler2, value);
					handler1 = System.Threading.Interlocked.CompareExchange<ConnectionStateChangedHandler>(ref this._connectionStateChanged, handler3, handler2);
				}
				while (handler1 != handler2);
			}

			// Same retry loop as add, but with Delegate.Remove.
			remove
			{
				ConnectionStateChangedHandler handler1 = this._connectionStateChanged;
				ConnectionStateChangedHandler handler2;
				do
				{
					handler2 = handler1;
					ConnectionStateChangedHandler handler3 = (ConnectionStateChangedHandler)System.Delegate.Remove(handler2, value);
					handler1 = System.Threading.Interlocked.CompareExchange<ConnectionStateChangedHandler>(ref this._connectionStateChanged, handler3, handler2);
				}
				while (handler1 != handler2);
			}
		}

		/// <summary>
		/// Sets the check time.
		/// </summary>
		/// <param name="checkInterval">The new value.</param>
		private void SetCheckInterval(int checkInterval)
		{
			this._checkInterval = checkInterval;
		}


		/// <summary>
		/// Raises the <see cref="ConnectionStateChanged"/> event.
		/// </summary>
		/// <param name="e">The <see cref="Tallatix.InternetUpdate.BL.INet.ConnectionStateChangedEventArgs"/> instance containing the event data.</param>
		protected virtual void OnConnectionStateChanged(ConnectionStateChangedEventArgs e)
		{
			// The local copy keeps a concurrent unsubscribe between the null check and the call
			// from causing a null invocation.
			ConnectionStateChangedHandler handler = this._connectionStateChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void ResetForceCheck()
		{
			// ContextMode(null) has ManualMode false and a zero handle, so the next check runs as
			// an automatic one.
			_forcedCheck = new ContextMode(null);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Tallatix.InternetUpdate.BL.INet.INetStateChecker"/> class.
		/// </summary>
		public INetStateChecker(IFeedManager feedManager, IDownloadManager downloadManager)
		{
			_feedManager = feedManager;
			_downloadManager = downloadManager;
			// Called before the thread exists, so _forcedCheck is never null when PerformCheck
			// reads ManualMode.
			ResetForceCheck();

			if (ConfigManager.Instance.GetUseRandomValues())
			{
				DateTime now = System.DateTime.Now;
				// With random values turned on, the interval from 18:00 to 07:59 is the configured
				// one. From 08:00 to 17:59 it is a random delay: 3 hours is 10,800,000 ms, and
				// Next returns a value from 0 to 10,799,999.
				if (now.Hour >= 18
					|| System.DateTime.Now.Hour < 8)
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
						int period = (int)TimeSpan.FromHours(3).TotalMilliseconds;
						int checkInterval = new Random().Next(period);
						SetCheckInterval(checkInterval);
					}
				}
			}
			else
			{
				SetCheckInterval(ConfigManager.Instance.GetConnectIntervall());
			}

			// The thread is created here but not started; as a background thread it does not keep
			// the process alive.
			_connectThread = new Thread(CheckForUpdatesAndNews);
			_connectThread.Name = "ConnectionCheckerThread";
			_connectThread.IsBackground = true;
		}

		/// <summary>
		/// Starts the checking for connection.
		/// </summary>
		public void StartChecking()
		{
			// Checking for Unstarted lets StartChecking be called more than once, because
			// Thread.Start on a started thread throws.
			if ((_connectThread.ThreadState & System.Threading.ThreadState.Unstarted) != 0)
			{
				_connectThread.Start();
			}
			// Int32.MaxValue is replaced with the configured interval. A wait already in progress
			// keeps the timeout it was given.
			if (this._checkInterval == Int32.MaxValue)
			{
				SetCheckInterval(ConfigManager.Instance.GetConnectIntervall());
			}
		}

		/// <summary>
		/// Checks the now.
		/// </summary>
		public void CheckNow(IContextMode contextMode)
		{
			// The context is stored before the event is set, so the woken thread sees it.
			_forcedCheck = contextMode;   
			_threadResetEvent.Set();
		}

		/// <summary>
		/// Terminates this instance.
		/// </summary>
		public void Terminate()
		{
			_connectThread.Abort();
		}

		//#######

		/// <summary>
		/// Checks the for updates and news.
		/// </summary>
		private void CheckForUpdatesAndNews()
		{
			try
			{
				int signaledHandle;
				do
				{
					// Returns 0 for CheckNow, 1 for termination and WaitHandle.WaitTimeout when
					// the interval runs out. A timeout also leads to a check.
					signaledHandle = WaitHandle.WaitAny(new WaitHandle[] { _threadResetEvent, _terminateEvent }, _checkInterval, true);
					if (signaledHandle == 1)
					{
						logger.Info("SignaledHandle = 1 empfangen, beende die Threadproc");
						break;
					}

					// If a download is running or the mutex cannot be taken within MutexTimeout,
					// the check is skipped. A pending CheckNow context then stays in _forcedCheck.
					if (!_downloadManager.IsDownloading
						&& _downloadManager.ManualOrAutomatic.WaitOne(ConfigManager.Instance.MutexTimeout))
					{
						try
						{
							logger.Info("Starte Perform Check");
							PerformCheck();
							logger.Info("Ende Perform Check");

							// Only a wake-up from CheckNow resets the context after its check; a
							// timeout check leaves _forcedCheck as it is.
							if (signaledHandle == 0)
							{
								ResetForceCheck();
							}
						}
						finally
						{
							// Released in finally so that an exception thrown from a handler of
							// the state event does not leave the mutex held.
							_downloadManager.ManualOrAutomatic.ReleaseMutex();
						}
					}
				} while (signaledHandle != 1);
			}
			catch (ThreadAbortException)
			{
				// An abort from Terminate passes through without being reported as an error.
				throw;
			}
			catch (Exception ex)
			{
				logger.Warn("Error:");
				logger.Warn(ex.Message);
				logger.Warn(ex.StackTrace);
				// Any other exception ends the loop after this report, so no further checks run on
				// this thread.
				Error.ShowErrorMessage(ErrorCode.ErrorInternetThread, "Beim Prüfen auf eine Internetverbindung ist eine Fehler aufgetreten:" + ex.Message, "Thread:" + Thread.CurrentThread.Name + "\n" + ex.StackTrace);
			}
		}

		/// <summary>
		/// Performs the check.
		/// </summary>
		private void PerformCheck()
		{
			IDictionary<ServerSource, bool> serversCapacity;

			try
			{
				// Throws when both status probes throw; the outer catch then handles it as not
				// connected.
				serversCapacity = CheckServersCapacity();
				try
				{
					// Both keys are always present, because CheckServersCapacity adds them before
					// probing.
					if (serversCapacity[ServerSource.Cloud] || serversCapacity[ServerSource.Legacy])
					{
						DateTime lastSuccessfulCheck = System.DateTime.Now;
						ConfigManager.Instance.SetLastSuccessfulCheckDate(lastSuccessfulCheck);
						// After a success the next automatic check waits one day, 86,400,000 ms.
						SetCheckInterval((int)System.TimeSpan.FromDays(1).TotalMilliseconds);

						ConnectionStateChangedEventArgs args = new ConnectionStateChangedEventArgs(eConnectionState.ServerStatusOK);

						try
						{
							CheckForNewsAndUpdates(_downloadManager, _feedManager, _forcedCheck, serversCapacity);
						}
						catch (ServerOverloadedException)
						{
							// An overloaded server found during the update or news check turns the
							// reported state into overloaded instead of OK.
							args = new ConnectionStateChangedEventArgs(eConnectionState.ServerStatusOverloaded);
						}
						OnConnectionStateChanged(args);
					}										
					else
					{						
						// Neither server reported capacity; retry after a shorter delay and report
						// overloaded.
						if (ConfigManager.Instance.GetUseRandomValues())
						{
							int newTime = ConfigManager.Instance.GetCheckAfterTime();
							SetCheckInterval(newTime);
						}
						else
						{
							int newTime = ConfigManager.Instance.GetConnectIntervall();
							SetCheckInterval(newTime);
						}
						OnConnectionStateChanged(new ConnectionStateChangedEventArgs(eConnectionState.ServerStatusOverloaded));
					}
				}
				catch (Exception)
				{					
					// Any other exception from the checks or the event handlers only shortens the
					// next interval and raises no event, even though the last-success date is
					// already saved.
					int newTime = ConfigManager.Instance.GetCheckAfterTime();
					SetCheckInterval(newTime);
				}
			}
			catch (Exception)
			{
				int newTime = ConfigManager.Instance.GetCheckAfterTime();
				SetCheckInterval(newTime);
				// Only manual checks report NotConnected; automatic failures stay silent apart
				// from the new interval.
				if (_forcedCheck.ManualMode)
				{
					OnConnectionStateChanged(new ConnectionStateChangedEventArgs(eConnectionState.NotConnected));
				}
			}
		}


		/// <summary>
		/// Prüft auf neue News und Updates
		/// </summary>
		/// <param name="downloadManager">Prüflogik für Updates</param>
		/// <param name="feedManager">Prüflogik für News</param>
		/// <param name="manualMode">Manuelle Prüfung -> mit Message</param>
		/// <param name="serversCapacity">Überprüfung der Server-Überladung</param>
		public static void CheckForNewsAndUpdates(IDownloadManager downloadManager, IFeedManager feedManager, IContextMode manualMode, IDictionary<ServerSource, bool> serversCapacity)
		{
			// Updates are checked before news, so an exception from CheckForUpdates means news is
			// not checked.
			downloadManager.CheckForUpdates("", manualMode, serversCapacity);
			feedManager.CheckForNews(manualMode);
		}

		public static bool CheckServerCapacity2(IContextMode contextMode)
		{
			// contextMode is not used; null makes GetServerStatus2 use its default status URL.
			return PIADownload.GetServerStatus2(null);
		}

		/// <summary>
		/// Übergibt eine Collection an die DownloadManager- wie auch die FeedManager-Klasse,
		/// die sagt, auf welchen Servern der pia-download läuft.
		/// </summary>
		/// <returns></returns>
		public static IDictionary<ServerSource, bool> CheckServersCapacity()
		{
			#region Request der Serverbelast. für 1.)Cloud, 2.)Legacy über _statusUrl

			// Werten für beide Server
			SortedList<ServerSource, bool> serversStatus = new SortedList<ServerSource, bool>();
			// Every server starts as available, so a server whose registry entry is missing, and
			// Other, which has no URL, still count as available.
			serversStatus.Add(ServerSource.Legacy, true);
			serversStatus.Add(ServerSource.Cloud, true);
			serversStatus.Add(ServerSource.Other, true);

			// Request-Url für beide Server
			SortedList<ServerSource, string> statusUrls = new SortedList<ServerSource, string>();
			statusUrls.Add(ServerSource.Legacy, LxInfoService.General.RegUtil.GetRegString("HKLM\\Software\\Tallatix\\Gemeinsame Dateien\\Update Manager\\StatusURLLegacy"));
			statusUrls.Add(ServerSource.Cloud, LxInfoService.General.RegUtil.GetRegString("HKLM\\Software\\Tallatix\\Gemeinsame Dateien\\Update Manager\\StatusURLCloud"));

			// Counts failed probes. For example, if Cloud throws, it is marked false and counter
			// becomes 1; if Legacy then throws too, counter becomes 2 and the exception is
			// rethrown.
			int counter = 0;
			foreach (KeyValuePair<ServerSource, string> pair in statusUrls)
			{
				if (!string.IsNullOrEmpty(pair.Value))
				{
					try
					{
						// A false result without an exception is stored but not counted as a
						// failure.
						serversStatus[pair.Key] = PIADownload.GetServerStatus2(pair.Value);
					}
					catch (Exception ex)
					{
						logger.Error("Status check for " + pair.Key.ToString() + " failed: " + ex.Message);
						serversStatus[pair.Key] = false;
						counter++;
						if (counter > 1)
							throw;
						continue;
					}
				}
				else
					logger.Error("Registry entry for " + pair.Key.ToString() + " is missing!");
			}

			#endregion

			return serversStatus;
		}
	}
}
