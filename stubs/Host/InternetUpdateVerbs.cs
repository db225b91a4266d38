// Verbs of the update logic (024): the business program's calls of the COM classes Tallatix.InternetUpdate.Lisa
// (LisaImplementation, through ILisa/ILisaUpdates/ILisa2) and UpdateInstallationUiCom, and the update dialog as the
// update program's runner shows it. Start the update server stand-in and seed the sample first (README).
using System;
using System.IO;
using System.Linq;
using Hmg.InstallationService.Client;
using Tallatix.InternetUpdate;
using Tallatix.InternetUpdate.BL;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.InternetUpdate.BL.Marketing;
using Tallatix.InternetUpdate.BL.UpdateInstallationUi;
using Tallatix.Lisa.Interfaces;

namespace Host
{
    public static partial class Verbs
    {
        private const string LastUpdateCheckKey = @"HKCU\Software\Tallatix\Host\LastUpdateCheck";

        /// <summary>
        /// The loading program configures the log: the update logic's log file.
        /// </summary>
        private static LisaImplementation CreateLisa()
        {
            if (string.IsNullOrEmpty(Hmg.Core.Diagnostics.Logging.LogManager.LogFileName))
                Hmg.Core.Diagnostics.Logging.LogManager.LogFileName = PathProvider.GetLogFileName();
            return new LisaImplementation();
        }

        /// <summary>LisaUpdateCount &lt;lxinstalliert&gt; [daysToCheck]: ILisa.GetUpdatePackageCount.</summary>
        public static int LisaUpdateCount(string[] args)
        {
            ILisa lisa = CreateLisa();
            int age = 0;
            try
            {
                int days = args.Length > 1 ? int.Parse(args[1]) : 1;
                int count = lisa.GetUpdatePackageCount(args.Length > 0 ? args[0] : "", IntPtr.Zero, LastUpdateCheckKey, days, false, false, ref age);
                Console.WriteLine("Updates: {0} (letzte Prüfung vor {1} Tagen)", count, age);
                PrintItems();
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler: " + ex.Message);
                return 1;
            }
        }

        /// <summary>LisaUpdateDialog &lt;lxinstalliert&gt;: searches the updates and shows the update dialog (window).</summary>
        public static int LisaUpdateDialog(string[] args)
        {
            CreateLisa().InitializeConfigManager();
            ConfigManager.Instance.ProductUpdateMode = true;
            ConfigManager.Instance.DownloadManager.CheckForUpdates(args.Length > 0 ? args[0] : "", new ContextMode(IntPtr.Zero, true), INetStateChecker.CheckServersCapacity());
            using (var form = new UpdateForm())
            {
                form.Init();
                form.ShowDialog();
            }
            PrintItems();
            return 0;
        }

        /// <summary>LisaNews [productId feedId]: ILisa2.UpdateNews, the news list (the first item marked read), GetNewsUpdateDate.</summary>
        public static int LisaNews(string[] args)
        {
            ILisa2 lisa = CreateLisa();
            lisa.UpdateNews(0, true);
            var feeds = new FeedManager();
            feeds.LoadFeedList(null);
            feeds.UpdateNewsList();
            var news = feeds.GetNewsList();
            if (news.Count > 0)
                feeds.MarkItemAsRead(news[0]);
            foreach (var item in news)
                Console.WriteLine("{0} {1:d} {2} ({3})", item.IsRead ? "gelesen  " : "ungelesen", item.Date, item.Title, item.Link);
            Console.WriteLine("Nachrichten: {0}, ungelesen: {1}", feeds.MessagesCount, feeds.UnreadMessagesCount);
            if (args.Length > 1)
                Console.WriteLine("Antwortdatum: " + lisa.GetNewsUpdateDate(IntPtr.Zero, args[0], args[1]));
            return 0;
        }

        /// <summary>LisaShow &lt;lxinstalliert&gt; [processToClose] [brandless]: ILisa.ShowLisa(true, …) starts the update runner.</summary>
        public static int LisaShow(string[] args)
        {
            ILisa lisa = CreateLisa();
            try
            {
                bool started = lisa.ShowLisa(true, args.Length > 0 ? args[0] : "", args.Length > 1 ? args[1] : null, args.Length > 2 && args[2] == "brandless");
                Console.WriteLine("ShowLisa: " + started);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler: " + ex.Message);
                return 1;
            }
        }

        /// <summary>LisaOnline [statusUrl]: ILisaUpdates.IsOnline and UpdateModeLisa, the proxy configuration.</summary>
        public static int LisaOnline(string[] args)
        {
            ILisaUpdates updates = CreateLisa();
            string url = args.Length > 0 ? args[0] : LxInfoService.General.RegUtil.GetRegString(@"HKLM\Software\Tallatix\Gemeinsame Dateien\Update Manager\StatusURLLegacy");
            Console.WriteLine("IsOnline({0}): {1}", url, updates.IsOnline(url, 0, false));
            Console.WriteLine("UpdateModeLisa: " + updates.UpdateModeLisa);
            Console.WriteLine("Verbindung: " + ConfigManager.Instance.WebAccess.GetConfigurationDescription());
            Console.WriteLine("LxWebAccess: " + ConfigManager.Instance.WebAccess.WebAccessVersion);
            return 0;
        }

        /// <summary>LisaErrorReport [message]: the error dialog (window); its "Fehlerreport senden" writes the mail.</summary>
        public static int LisaErrorReport(string[] args)
        {
            CreateLisa().InitializeConfigManager();
            Error.ShowErrorMessage(ErrorCode.GeneralError, args.Length > 0 ? args[0] : "Die ldc-Datei konnte nicht geladen werden.", Environment.StackTrace);
            return 0;
        }

        /// <summary>LisaStartup &lt;productId&gt;...: UpdateInstallationUi at the business program's start.</summary>
        public static int LisaStartup(string[] args)
        {
            IUpdateInstallationUiCom ui = new UpdateInstallationUiCom();
            if (ui.BlockStartupDueToRunningInstallation("Host", 0))
            {
                Console.WriteLine("Start blockiert: eine Installation läuft");
                return 3;
            }
            ui.StartMultiplePendingInstallations(args, "Host", 0);
            Console.WriteLine("Installation läuft: " + ui.IsInstallationRunning());
            if (ui.BlockStartupDueToRunningInstallation("Host", 0))
                Console.WriteLine("Start blockiert: eine Installation läuft");
            while (ui.IsInstallationRunning())
                System.Threading.Thread.Sleep(200);
            Console.WriteLine("Ausstehende Updates: " + new InstallationServiceClient().GetAvailableUpdatesToInstall().Count());
            return 0;
        }

        private static void PrintItems()
        {
            foreach (var item in ConfigManager.Instance.DownloadManager.GetDownloadItems())
                Console.WriteLine("  {0}: {1} [{2}] {3}", item.Section, item.Name, item.State, item.ErrorText);
        }
    }
}
