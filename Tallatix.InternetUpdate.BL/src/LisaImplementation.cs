using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.Management;

using Microsoft.Win32;

using Hmg.InstallationService.Common;
using Hmg.Core.Diagnostics.Logging;

using Tallatix.Lisa.Interfaces;
using Tallatix.InternetUpdate.BL;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.InternetUpdate.BL.Marketing;

namespace Tallatix.InternetUpdate
{
    /// <summary>
    /// Interface-Implementierung der LisaAccess-API
    /// </summary>
    [Guid("D8592E85-DE35-4894-BA91-ED1750E3033D"),
	ClassInterface(ClassInterfaceType.None),
	ProgId("Tallatix.InternetUpdate.Lisa"),
	ComVisible(true)]
	public class LisaImplementation : ILisa, ILisaUpdates, ILisa2
    {
		/// <summary>
		/// Created once by GetFeedManager and reused, so UpdateNews and GetNewsUpdateDate work on
		/// the same feed manager.
		/// </summary>
		private IFeedManager _manager;

		#region ILisa Member

        public int UpdateComponents(string lxinstalliert,
                IntPtr hwndParent)
        {
			// Passes 0 for weisseWare. The call always throws NotImplementedException, because
			// UpdateComponents2 throws unconditionally.
			return UpdateComponents2(lxinstalliert, hwndParent, 0);
        }

        public int UpdateComponents2(string lxinstalliert,
                IntPtr hwndParent, int weisseWare)
        {
			throw new NotImplementedException("Die Funktion UpdateComponents2 und UpdateComponents ist nicht mehr implementiert.");
		}

        [Obsolete("Diese Funktion ist obsolete")]
        public int CheckUpdates(string lxinstalliert,
                IntPtr hwndParent, string regKeyToLastCheckDate, int weisseWare)
        {
			throw new NotImplementedException("Die Funktion CheckUpdates ist nicht mehr implementiert.");
		}

        /// <summary>
        /// Prüft auf anstehende Updates und gibt die Anzahl der 
        /// netzwerkseitig verfügbaren Updates zurück.
        /// 
        /// </summary>
        /// <param name="lxinstalliert">Wert von g_lxinstalliert, also installationsverzeichnis und ein valider Guid für das Tallatix-Produkt</param>
        /// <param name="hwndParent">Parent-Handle des Aufrufers</param>
        /// <param name="regKeyToLastCheckDate">Im RegKey wird das Datum der letzten Abfrage gespeichert. z.B. letzter Update Check vom Lex² LexOffice</param>
        /// <param name="daysToCheck">Wann der letzte Check auf neue Updates spätestens durchgeführt wurde, z.B. in 1 Tag, 7 Tagen, 14 Tagen, 25 Tagen, 27 Tagen, 28 Tagen, 30 Tagen oder 50 Tagen</param>
        /// <param name="setLastUpdateOnlyWhenUpdatesAvailable">
        ///  <para>Wenn true, wird das lastCheck-Datum nur gespeichert, wenn netzwerkseitig Updates vorhanden sind.</para>
        ///  <para>Wenn false, wird das lastCheck-Datum immer gespeichert.</para>
        /// </param>
        /// <param name="setLastUpdateOnlyWhenUpdatesDone">
        ///  <para>Wenn true, wird das lastCheck-Datum nur gespeichert, wenn geprüft wurde und keine Updates vorhanden sind.</para>
        ///  <para>Ist setLastUpdateOnlyWhenUpdatesDone auf true, wird der Parameter setLastUpdateOnlyWhenUpdatesAvailable nicht verwendet.</para>
        /// </param>
        /// <param name="rlastCheckBeforeDays">Das Alter des lastCheck Datums im RegKey, wird als Referenz zurückgegeben.</param>
        /// <returns>
        /// <para>
        /// Gibt die Anzahl der zu installierenden Updates zurück.</para>
        /// <para>Ein Rückgabewert von 0 bedeutet: Keine Updates oder der Lauf wurde nicht gestartet, weil zu kurz vor dem nächsten Start.</para>
        /// </returns>
        public int GetUpdatePackageCount(string lxinstalliert, IntPtr hwndParent, string regKeyToLastCheckDate, int daysToCheck, bool setLastUpdateOnlyWhenUpdatesAvailable, bool setLastUpdateOnlyWhenUpdatesDone, ref int rlastCheckBeforeDays)
        {
			// The configuration has to be loaded before any registry or download work. The call
			// only does work on the first use in the process.
			InitializeConfigManager();
			if (String.IsNullOrEmpty(lxinstalliert) || String.IsNullOrEmpty(regKeyToLastCheckDate))
				throw new ArgumentException("Invalid parameters");

			DateTime today = DateTime.Today;

			// The registry value is expected as "yyyyMMdd", for example "20240131". A missing or
			// differently formatted value fails TryParseExact, and that counts as never checked.
			string lastCheck = LxInfoService.General.RegUtil.GetRegString(regKeyToLastCheckDate);
			bool shouldBeUpdated = false;
			DateTime lastCheckDate;
			if (DateTime.TryParseExact(lastCheck, "yyyyMMdd",
				CultureInfo.InvariantCulture, DateTimeStyles.None, out lastCheckDate))
			{
				// Age in whole days. A last check of 20240125 seen on 20240131 gives 6. The result
				// is negative when the stored date lies in the future.
				rlastCheckBeforeDays = (today - lastCheckDate).Days;
			}
			else
			{
				// 999 is the sentinel for an unreadable or missing date. When parsing fails,
				// lastCheckDate stays DateTime.MinValue, so the threshold test below always fires.
				rlastCheckBeforeDays = 999;
			}
			// Taken before AddDays changes lastCheckDate. A date in the future, for example after
			// a clock change, forces a new check instead of silencing checks until that date
			// passes.
			bool isLastUpdateInFuture = lastCheckDate > today;

			lastCheckDate = lastCheckDate.AddDays(daysToCheck);

			int count = 0;
			// A check runs only once the interval has been exceeded by at least one day. With
			// daysToCheck 7 and a last check of 20240124, the threshold is 20240131, which is not
			// less than today on 20240131, so the check runs on 20240201.
			if (lastCheckDate < today || isLastUpdateInFuture)
			{
				count = GetUpdatesCountIntern(lxinstalliert, hwndParent);
				shouldBeUpdated = true;
			}

			string todayForReg = today.Date.ToString("yyyyMMdd");

			// When setLastUpdateOnlyWhenUpdatesDone is true, the date is stored only if a check
			// actually ran and found nothing. Pending updates keep the date old, so the next call
			// checks again.
			if (setLastUpdateOnlyWhenUpdatesDone)
			{
				if (count == 0)
				{
					if (shouldBeUpdated)
					{
						LxInfoService.General.RegUtil.SetRegString(regKeyToLastCheckDate, todayForReg);
					}
				}
			}
			else
			{
				// Otherwise, once a check ran, the date is always stored, or, with
				// setLastUpdateOnlyWhenUpdatesAvailable, only when updates were found. Without
				// a check the date stays as it is.
				if (shouldBeUpdated && (!setLastUpdateOnlyWhenUpdatesAvailable || count > 0))
				{
					LxInfoService.General.RegUtil.SetRegString(regKeyToLastCheckDate, todayForReg);
				}
			}

			return count;
		}

		public bool ShowLisa(bool async, string lxinstalliert, string processToClose, bool brandLess)
		{
			// Only the asynchronous start is supported. Passing false always throws
			// NotImplementedException.
			if (async)
			{
				using (var lisaVerzKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tallatix\\Gemeinsame Dateien\\Update Manager\\Verzeichnisse"))
				{
					if (lisaVerzKey == null)
						throw new InvalidOperationException(String.Format("Der RegistryKey 'HKEY_LOCAL_MACHINE\\{0}' existiert nicht", "SOFTWARE\\Tallatix\\Gemeinsame Dateien\\Update Manager\\Verzeichnisse"));
					var prog = (string)lisaVerzKey.GetValue("Prog");
					if (String.IsNullOrEmpty(prog))
						throw new InvalidOperationException(String.Format("Der Registry-Wert '{0}\\{1}' existiert nicht", "SOFTWARE\\Tallatix\\Gemeinsame Dateien\\Update Manager\\Verzeichnisse", "Prog"));

					var lisaRunnerPath = Path.Combine(prog, "Tallatix.Lisa.LisaRunner.exe");
					if (!File.Exists(lisaRunnerPath))
						throw new InvalidOperationException("Die Datei " + lisaRunnerPath + " existiert nicht.");

					var sbOptions = new StringBuilder();
					sbOptions.Append("/lxinstalliert=");
					// Quotes are removed from the arguments so that a value cannot close the
					// surrounding quotes and inject further switches into the command line. A null
					// lxinstalliert becomes an empty quoted argument.
					sbOptions.Append("\"" + (lxinstalliert ?? String.Empty).Replace("\"", String.Empty) + "\"");
					if (brandLess)
						sbOptions.Append(" /brandless");
					if (!String.IsNullOrEmpty(processToClose))
					{
						sbOptions.Append(" /processtoclose=");
						sbOptions.Append("\"" + processToClose.Replace("\"", String.Empty) + "\"");
					}

					// Fire and forget. The runner is not awaited, so returning true means only
					// that the process was started.
					Process.Start(lisaRunnerPath, sbOptions.ToString());
				}
			}
			else
				throw new NotImplementedException();

			return true;
        }

        #endregion

        #region Lokale Hilfemethoden

		private static void ShowUpdateDialog(IntPtr hwndParent)
		{
			var form = new UpdateForm();
			form.Init();
			form.ShowDialog(new Win32WindowImpl(hwndParent));
		}

		#endregion Lokale Hilfemethoden

		public int GetUpdatesCountIntern(string lxinstalliert, IntPtr hwndParent)
		{
			InitializeConfigManager();
			// Reading DownloadManager creates the manager on first access. The null check on
			// Instance that follows can never fail, because Instance is set in the static
			// constructor.
			if (ConfigManager.Instance.DownloadManager == null)
				throw new ArgumentException("downloadmanager is null");
			if (ConfigManager.Instance == null)
				throw new ArgumentException("configmanager is null");
			// The flag is set on the shared singleton and stays set for later callers in the same
			// process.
			ConfigManager.Instance.ProductUpdateMode = true;
			AppConfigValues.Instance.Lisa = BL.Properties.Resources.TallatixInfoService;
			IDownloadManager ok = ConfigManager.Instance.DownloadManager;
			// ManualOrAutomatic serializes update searches across callers. If it is not obtained
			// within 3 seconds, an exception is thrown instead of waiting.
			if (ok.ManualOrAutomatic.WaitOne(3000))
			{
				try
				{
					var availableConnections = INetStateChecker.CheckServersCapacity();
					ok.CheckForUpdates(lxinstalliert, new ContextMode(hwndParent, true), availableConnections);
				}
				finally
				{
					// Released in finally so that a failing check cannot keep other searches
					// locked out.
					ok.ManualOrAutomatic.ReleaseMutex();
				}
			}
			else
			{
				throw new ApplicationException("Ein anderer Prozess sucht gerade nach Updates. Bitte versuchen Sie es später erneut.");
			}
			// Read after the mutex has been released. The value is whatever the last
			// CheckForUpdates left on the shared manager.
			return ConfigManager.Instance.DownloadManager.UpdatesCount;
		}

		public void InitializeConfigManager()
		{
			// The config file is opened and web access is created only once. Initialized is set
			// only at the end of a successful OpenConfigFile, so a failed open is tried again on
			// the next call.
			if (!ConfigManager.Instance.Initialized)
			{
				ConfigManager.Instance.OpenConfigFile();
				ConfigManager.Instance.CreateWebAccess();	
			}
		}

		public UpdateMode UpdateModeLisa
		{
			get
			{
				InitializeConfigManager();
				return ConfigManager.Instance.UpdateMode;
			}
		}

    	public bool IsOnline(string urlToCheck, Int32 iparentHandle, bool dialIn)
		{
			InitializeConfigManager();
			try
			{
				// The context is created but not passed on, so iparentHandle and dialIn have no
				// effect on the probe below.
				var cm = new ContextMode((IntPtr)iparentHandle, dialIn);
				// Any exception from the server probe, whatever its cause, is reported as offline.
				PIADownload.GetServerStatus2(urlToCheck);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
    	}

		/// <summary>
		/// Ruft den Newsfeed ab.
		/// </summary>
		/// <param name="iparentHandle"></param>
		/// <param name="dialInAndShowErrors"></param>
		public void UpdateNews(Int32 iparentHandle, bool dialInAndShowErrors)
		{
			var fm = GetFeedManager();
			var feedDir = fm.GetDefaultFeedDirectory();
			UpdateNewsForFeedDirectory(iparentHandle, dialInAndShowErrors, feedDir);
		}

		private IFeedManager GetFeedManager()
		{
			if (_manager == null)
			{
				_manager = new FeedManager();
			}
			return _manager;
		}

		public void UpdateNewsForFeedDirectory(Int32 iparentHandle, bool dialInAndShowErrors, string feedDirectory)
		{
			try
			{
				// Returns without doing anything when there is no feed directory.
				if (String.IsNullOrEmpty(feedDirectory))
				{
					return;
				}

				InitializeConfigManager();
				var intPtr = (IntPtr)iparentHandle;
				var fm = GetFeedManager();

				fm.ShowErrors = dialInAndShowErrors;
				var cm = new ContextMode(intPtr, dialInAndShowErrors);
				fm.LoadFeedListFromDirectory(cm.Window, feedDirectory);
				fm.CheckForNews(cm);
				// Saves the configuration after the news check, so that values the feed manager
				// changed on ConfigManager are kept.
				ConfigManager.Instance.WriteXML();
			}
			catch (NullReferenceException)
			{
			}
		}

		/// <summary>
		/// Liefert das Antwortdatum des Feeds (siehe <see cref="UpdateNews"/>), falls der Feed gefunden wurde.
		/// </summary>
		/// <param name="parentHwnd"></param>
		/// <param name="productId">z.B. "2011/2012/Lohn-Gehalt/"</param>
		/// <param name="feedId">z.B. "1303"</param>
		/// <returns></returns>
		public string GetNewsUpdateDate(IntPtr parentHwnd, string productId, string feedId)
		{
			var fm = GetFeedManager();
			fm.LoadFeedInfoForProductId(new Win32WindowImpl(parentHwnd), productId);
			var res =  fm.GetResponseDate(feedId);
			return res;
		}
    }
}
