// One test per job of the update logic, through LisaImplementation, DownloadManager and UpdateInstallationUiCom
// as their callers use them, and the rules they rest on (catalogue filters, retry, feed caching, INI files).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Hmg.InstallationService.Client;
using LxInfoService.General;
using Tallatix.InternetUpdate;
using Tallatix.InternetUpdate.BL;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.InternetUpdate.BL.Marketing;
using Tallatix.InternetUpdate.BL.UpdateInstallationUi;
using Tallatix.Lisa.Interfaces;
using Xunit;

namespace InternetUpdate.Tests
{
    [Collection("Lisa")]
    public class LisaTests
    {
        /// <summary>
        /// Registry value that holds the last-check date. Count overwrites it before every call, so
        /// a date left by an earlier test cannot carry over. The first test writes a date three
        /// days back into it to exercise the interval.
        /// </summary>
        private const string LastCheck = @"HKCU\Software\Tallatix\Tests\LastCheck";
        /// <summary>
        /// Shared fixture from the "Lisa" collection. The tests use it to write files under the
        /// sample server (Write), to read its request log (Count, Log) and to find its folders
        /// (Root, Www).
        /// </summary>
        private readonly Sample _sample;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with the config manager
        /// initialized and the update mode set to AutomaticInstall. The online test relies on that
        /// mode when it checks UpdateModeLisa.
        /// </summary>
        public LisaTests(Sample sample)
        {
            _sample = sample;
            new LisaImplementation().InitializeConfigManager();
            ConfigManager.Instance.UpdateMode = UpdateMode.AutomaticInstall;
        }

        /// <summary>
        /// Runs a full update search for the given product list on the ConfigManager's download
        /// manager, passing a zero window handle and the current server-capacity result. It hands
        /// the manager back so the caller can read GetDownloadItems and go on to Download or
        /// InstallationManager.
        /// </summary>
        private static IDownloadManager Search(string product)
        {
            var manager = ConfigManager.Instance.DownloadManager;
            manager.CheckForUpdates(product, new ContextMode(IntPtr.Zero, false), INetStateChecker.CheckServersCapacity());
            return manager;
        }

        /// <summary>
        /// Counts packages for an lxinstalliert string with interval argument 1, after resetting
        /// LastCheck. The age passed by ref is never read afterwards.
        /// </summary>
        private static int Count(string lxinstalliert)
        {
            ILisa lisa = new LisaImplementation();
            RegUtil.SetRegString(LastCheck, "");
            int age = 0;
            return lisa.GetUpdatePackageCount(lxinstalliert, IntPtr.Zero, LastCheck, 1, false, false, ref age);
        }

        /// <summary>
        /// Polls every 100 ms for up to 30 seconds, then asserts the condition once more. The final
        /// check reports the caller's state text on failure and still passes a condition that
        /// becomes true right at the timeout.
        /// </summary>
        private static void WaitFor(Func<bool> condition, string state = "")
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(30))
                Thread.Sleep(100);
            Assert.True(condition(), state);
        }

        [Fact]
        public void UpdateCount_CountsNewerPackages_AfterRetryOn503()
        {
            // Gives the sample server a failure rule for the BH catalogue. The test then expects
            // exactly one 503 in the log together with the full count, which means the request
            // after the 503 succeeded.
            _sample.Write("www/ldc/testbh.ldc.fail", "503 1");
            // Path and two products are separated by semicolons, and both products are expected to
            // have a newer package.
            Assert.Equal(2, Count("/opt/tallatix;TestBH;TestLohn"));
            Assert.Equal(1, _sample.Count("GET /ldc/testbh.ldc 503"));

            // Within the interval no check runs and the last check date stays.
            string threeDaysAgo = DateTime.Today.AddDays(-3).ToString("yyyyMMdd");
            // Unlike Count, this call leaves LastCheck as written. A date three days back with an
            // interval argument of 7 therefore gives 0 and leaves the stored date untouched.
            RegUtil.SetRegString(LastCheck, threeDaysAgo);
            int age = 0;
            Assert.Equal(0, new LisaImplementation().GetUpdatePackageCount("/opt/tallatix;TestBH", IntPtr.Zero, LastCheck, 7, false, false, ref age));
            Assert.Equal(threeDaysAgo, RegUtil.GetRegString(LastCheck));
        }

        [Fact]
        public void UpdateCount_OverloadedServer_GivesItsMessage()
        {
            // Marks both status endpoints as unavailable so the capacity check fails. The finally
            // block restores them, because later tests in the same collection need the servers
            // reported as available.
            _sample.Write("www/status/legacy", "0");
            _sample.Write("www/status/cloud", "0");
            try
            {
                var ex = Assert.ThrowsAny<Exception>(() => Count("TestBH"));
                Assert.Contains("überlastet", ex.Message);
            }
            finally
            {
                _sample.Write("www/status/legacy", "1");
                _sample.Write("www/status/cloud", "1");
            }
        }

        [Fact]
        public void DownloadAndInstall_RunsSetup_ChangesVersion_SendsFeedback_UnregisteredProductRefused()
        {
            // Here the product list is space-separated, while Count's lxinstalliert uses
            // semicolons.
            var manager = Search("TestBH TestLohn");
            var items = manager.GetDownloadItems().ToList();
            var lohn = items.Single(i => i.Section == "LOHN2");
            Assert.Equal(Path.Combine(_sample.Root, "lohn/lohn.reg"), lohn.OnlineRegFile);
            // not registered: "register now?" No, "abort the update?" Yes, then the note; the check refuses
            var answers = new System.Collections.Generic.Queue<DialogResult>(new[] { DialogResult.No, DialogResult.Yes, DialogResult.OK });
            using (var timer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                // CanProceed opens modal dialogs, and their message loop lets this Windows Forms
                // timer tick. Every 300 ms the tick sets the DialogResult of the topmost open form
                // on that form's thread.
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().LastOrDefault()?.Invoke(new Action(() =>
                    { if (answers.Count > 0) Application.OpenForms[Application.OpenForms.Count - 1].DialogResult = answers.Dequeue(); }));
                timer.Start();
                Assert.False(new OnlineRegistrationChecker().CanProceed(lohn));
            }
            Assert.Empty(answers);
            Assert.Equal(DownloadItemMethod.MethodInstallationService, items.Single(i => i.Section == "BH2").DownloadMethod);

            items.Remove(lohn);
            manager.Download(items, new ContextMode(IntPtr.Zero, false));
            // The failure text is built when WaitFor is called, so it lists the item states from
            // before the wait.
            WaitFor(() => items.All(i => i.State == DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED), string.Join(", ", items.Select(i => i.Section + " " + i.State + " " + i.ErrorText)));
            manager.InstallationManager.InstallUpdates(items, false);
            WaitFor(() => items.All(i => i.State == DOWNLOAD_ITEM_STATE.STATE_INSTALLED), string.Join(", ", items.Select(i => i.Section + " " + i.State + " " + i.ErrorText)));

            Assert.Equal(new Version(2, 0, 0, 0), new InstallationServiceClient().GetInstalledVersion(Guid.Parse(Sample.BhCode)));
            Assert.Equal("1.0.0.0", File.ReadAllText(Path.Combine(_sample.Root, "testlohn/version.txt")).Trim());
            var uploads = Path.Combine(_sample.Www, "uploads");
            // Feedback reaches the server asynchronously, so the test polls for an uploaded file
            // containing the installation result for section BH2.
            WaitFor(() => Directory.Exists(uploads) && Directory.GetFiles(uploads, "*Feedback_Lisa*").Select(File.ReadAllText)
                .Any(f => f.Contains("<Operation>Installation</Operation>") && f.Contains("<Result>Successful</Result>") && f.Contains("<LdcSectionName>BH2</LdcSectionName>")));
        }

        [Fact]
        public void News_StoredOnce_UnchangedFeedAnswered304_ReadMarkKept()
        {
            // Two forced runs and one unforced run over the same feed directory. The test expects
            // only one full 200 download of news.xml and one 304 answer among them.
            string feeds = Path.Combine(_sample.Root, "feeds");
            ((ILisa2)new LisaImplementation()).UpdateNewsForFeedDirectory(0, true, feeds);
            ((ILisa2)new LisaImplementation()).UpdateNewsForFeedDirectory(0, true, feeds);
            ((ILisa2)new LisaImplementation()).UpdateNewsForFeedDirectory(0, false, feeds);
            ILisa2 lisa = new LisaImplementation();

            // Passing the request log as the message prints it whenever the count is wrong.
            Assert.True(1 == _sample.Count("GET /feeds/news.xml 200"), _sample.Log);
            Assert.Equal(1, _sample.Count("GET /feeds/news.xml 304"));
            Assert.True(File.Exists(Path.Combine(_sample.Root, "news/HtmlCache/n1.html")));
            var manager = new FeedManager();
            manager.LoadFeedListFromDirectory(null, feeds);
            manager.UpdateNewsList();
            manager.MarkItemAsRead(manager.GetNewsList().Single());
            // A second FeedManager loading the same directory must see the item as read, so the
            // read mark has to be stored outside the first instance.
            var reloaded = new FeedManager();
            reloaded.LoadFeedListFromDirectory(null, feeds);
            reloaded.UpdateNewsList();
            Assert.True(reloaded.GetNewsList().Single().IsRead);
            Assert.NotEmpty(lisa.GetNewsUpdateDate(IntPtr.Zero, "test", "77"));
        }

        [Fact]
        public void ShowLisa_StartsTheRunnerFromTheProgFolderWithItsArguments()
        {
            ILisa lisa = new LisaImplementation();
            // Removes the Prog value under HKLM; the false argument keeps this from throwing if
            // the value is already missing. Writing to HKLM needs matching rights.
            using (var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Tallatix\Gemeinsame Dateien\Update Manager\Verzeichnisse"))
                k.DeleteValue("Prog", false);
            Assert.Contains("Prog' existiert nicht", Assert.Throws<InvalidOperationException>(() => lisa.ShowLisa(true, "x", null, false)).Message);

            // Points Prog at the test output folder, so the runner is started from there.
            using (var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Tallatix\Gemeinsame Dateien\Update Manager\Verzeichnisse"))
                k.SetValue("Prog", AppDomain.CurrentDomain.BaseDirectory);
            // The unique product name makes the expected log line belong to this run, even if the
            // runner log in the temp folder still holds earlier runs.
            string lxinstalliert = "/opt/tallatix;Test" + Guid.NewGuid().ToString("N");
            Assert.True(lisa.ShowLisa(true, lxinstalliert, "Host", true));
            var log = Path.Combine(Path.GetTempPath(), "Tallatix.Lisa.LisaRunner.log");
            // Each argument is expected on its own line, in this order: lxinstalliert, brandless,
            // processtoclose.
            WaitFor(() => File.Exists(log) && File.ReadAllText(log).Contains("/lxinstalliert=" + lxinstalliert + Environment.NewLine + "  /brandless" + Environment.NewLine + "  /processtoclose=Host" + Environment.NewLine));
        }

        [Fact]
        public void Online_StatusAndProxyConfiguration()
        {
            ILisaUpdates lisa = new LisaImplementation();
            Assert.True(lisa.IsOnline(Sample.Server + "status/legacy", 0, false));
            // Nothing is expected to answer on this local port, so IsOnline must return false.
            Assert.False(lisa.IsOnline("http://127.0.0.1:8792/status", 0, false));
            Assert.Equal(UpdateMode.AutomaticInstall, lisa.UpdateModeLisa);

            var webAccess = ConfigManager.Instance.WebAccess;
            Assert.Equal("Standardeinstellungen übernehmen", webAccess.GetConfigurationDescription());
            // The settings are written inside the using block, before the access object is
            // disposed. The finally block restores only useSystemProxy, which is enough to bring
            // back the default description.
            using (var access = webAccess.CreateWebAccess())
            {
                access.SetConfigurationValue("proxy/useSystemProxy", "false");
                access.SetConfigurationValue("proxy/mode", "2");
            }
            try
            {
                Assert.Equal("Manuelle Proxyeinstellung", webAccess.GetConfigurationDescription());
            }
            finally
            {
                using (var access = webAccess.CreateWebAccess())
                    access.SetConfigurationValue("proxy/useSystemProxy", "true");
            }
        }

        [Fact]
        public void ErrorDialog_SendReport_WritesMailWithLog()
        {
            // The log file gets a line and its folder is created first, since AppendAllText does
            // not create directories. The report then has a log to attach as "Update Manager.txt".
            var log = PathProvider.GetLogFileName();
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.AppendAllText(log, "Testlauf\n");
            // Show opens the dialog without blocking, so the button can be clicked right away.
            using (var dialog = new ErrorMessage())
            {
                dialog.UserError = "Die ldc-Datei konnte nicht geladen werden.";
                dialog.Show();
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Fehlerreport senden").PerformClick();
            }

            // Single fails if the mail folder holds no .eml file or more than one.
            var mail = File.ReadAllText(Directory.GetFiles(Path.Combine(_sample.Root, "mail"), "*.eml").Single());
            Assert.Contains("To: systemreport@vendor.example", mail);
            Assert.Contains("Die ldc-Datei konnte nicht geladen werden.", mail);
            Assert.Contains("filename=\"Update Manager.txt\"", mail);
        }

        [Fact]
        public void Startup_StartsPendingInstallation_AndReportsItRunning()
        {
            var folder = Path.Combine(_sample.Root, "pending");
            // The INI describes the pending update. The setup script sleeps one second, so the
            // installation is still running when IsInstallationRunning is first checked.
            _sample.Write("pending/update.ini", "[Update]\nProductCode={7A1B2C3D-0000-4000-8000-0000000000D3}\nVersion=5.0.0.0\nName=Pending\nSection=P\nProductId=TestStart\nSetup=setup.sh\n");
            _sample.Write("pending/setup.sh", "sleep 1\n");
            // Registers the folder with the installation service as a pending update for product
            // TestStart.
            new InstallationServiceClient().AddUpdate(folder, false);
            IUpdateInstallationUiCom ui = new UpdateInstallationUiCom();

            ui.StartPendingInstallations("TestStart", "Test", 0);

            Assert.True(ui.IsInstallationRunning());
            WaitFor(() => !ui.IsInstallationRunning());
            Assert.Equal(new Version(5, 0, 0, 0), new InstallationServiceClient().GetInstalledVersion(Guid.Parse("{7A1B2C3D-0000-4000-8000-0000000000D3}")));
        }

        [Fact]
        public void Filters_NewestBuildOfInstalledProduct_GuaranteeBlocksLaterBuilds()
        {
            var code = Guid.Parse(Sample.RulesCode);
            var offered = Search("TestRules").GetDownloadItems().ToList();
            // Without an update guarantee, only R_B is offered for the installed rules product.
            Assert.Equal(new[] { "R_B" }, offered.Select(i => i.Section));

            // With the guarantee, R_A and R_GUARANTEE are offered too, and R_B and R_GUARANTEE
            // come back flagged as blocked. The finally block clears the guarantee, because the
            // installation service keeps it for later tests.
            InstallationServiceClient.SetUpdateGuarantee(code, true, new DateTime(2026, 3, 1));
            try
            {
                var items = Search("TestRules").GetDownloadItems().ToList();
                Assert.Equal(new[] { "R_A", "R_B", "R_GUARANTEE" }, items.Select(i => i.Section).OrderBy(s => s));
                Assert.Equal(new[] { "R_B", "R_GUARANTEE" }, items.Where(i => i.BlockedUpdate).Select(i => i.Section).OrderBy(s => s));
            }
            finally
            {
                InstallationServiceClient.SetUpdateGuarantee(code, false, null);
            }
        }

        [Fact]
        public void Retry_OnlyServerErrorsAreRetried_WithTheCatalogueDelays()
        {
            // A 404 rule must give exactly one request, meaning no retry. A 502 rule must give
            // three requests. Each rule file is deleted afterwards so it cannot affect later
            // searches of this catalogue.
            _sample.Write("www/ldc/testrules.ldc.fail", "404 5");
            Assert.ThrowsAny<Exception>(() => Count("TestRules"));
            Assert.Equal(1, _sample.Count("GET /ldc/testrules.ldc 404"));
            File.Delete(Path.Combine(_sample.Www, "ldc/testrules.ldc.fail"));

            _sample.Write("www/ldc/testrules.ldc.fail", "502 5");
            Assert.ThrowsAny<Exception>(() => Count("TestRules"));
            Assert.Equal(3, _sample.Count("GET /ldc/testrules.ldc 502"));
            File.Delete(Path.Combine(_sample.Www, "ldc/testrules.ldc.fail"));
        }

        [Fact]
        public void IniFile_FirstMatchCaseInsensitiveTrimmed_WriteReplacesAndDeletes()
        {
            var file = Path.Combine(_sample.Root, "ini/test.ldc");
            // Keys in this data differ in case, the Source value has spaces around it, the Run
            // value is quoted, and the key run appears twice in [Sec].
            _sample.Write("ini/test.ldc", "[Header]\nSource = Cloud \n[Sec]\nRun=\"a b\"\nrun=second\n");

            // Section and key names match case-insensitively. The value is trimmed, and the quotes
            // are removed from "a b". For the duplicate key, the first entry wins over "second".
            Assert.Equal("Cloud", IniFile.GetValue(file, "HEADER", "source"));
            Assert.Equal("a b", IniFile.GetValue(file, "sec", "RUN"));
            // Both a missing key and a missing file give an empty string rather than an exception.
            Assert.Equal("", IniFile.GetValue(file, "Sec", "Missing"));
            Assert.Equal("", IniFile.GetValue(file + ".none", "Sec", "Run"));

            // Writing a new key adds it, and writing an existing key replaces its value.
            IniFile.WritePrivateProfileString("Header", "Downloadstatus", "202612010000;PC1", file);
            IniFile.WritePrivateProfileString("Header", "Source", "Legacy", file);
            Assert.Equal("202612010000;PC1", IniFile.GetValue(file, "Header", "Downloadstatus"));
            Assert.Equal("Legacy", IniFile.GetValue(file, "Header", "Source"));
            // A null value deletes the key, and [Sec] stays unchanged.
            IniFile.WritePrivateProfileString("Header", "Downloadstatus", null, file);
            Assert.Equal("", IniFile.GetValue(file, "Header", "Downloadstatus"));
            Assert.Equal("a b", IniFile.GetValue(file, "Sec", "Run"));
        }
    }
}
