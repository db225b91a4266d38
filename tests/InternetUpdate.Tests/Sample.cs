// Test data of the update logic, written at the start: a served folder (status, catalogues, packages, a news
// feed), the local catalogues and the registry values that point the code at the local server.
using System;
using System.IO;
using System.IO.Compression;
using Hmg.InstallationService.Client;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InternetUpdate.Tests
{
    /// <summary>
    /// xUnit creates this fixture once for the "Lisa" collection: the constructor writes all files
    /// and registry values and then starts the local server, and Dispose stops the server. Parallel
    /// tests are disabled for the assembly, since the fixture rewrites shared registry keys and
    /// redirects Console.
    /// </summary>
    public sealed class Sample : IDisposable
    {
        /// <summary>
        /// Every URL written to the catalogues and the registry is built from this port through
        /// Server.
        /// </summary>
        public const int Port = 8791;
        /// <summary>
        /// The store file writes these codes through Guid.Parse, which gives the lowercase form
        /// without braces, for example 7a1b2c3d-0000-4000-8000-0000000000b1.
        /// </summary>
        public const string BhCode = "{7A1B2C3D-0000-4000-8000-0000000000B1}";
        public const string RulesCode = "{7A1B2C3D-0000-4000-8000-0000000000C2}";
        public static readonly string Server = "http://127.0.0.1:" + Port + "/";
        public readonly string Root = Path.Combine(Path.GetTempPath(), "lisa-tests");
        /// <summary>
        /// Collects everything written to Console once the constructor has redirected it. Log and
        /// Count read from it.
        /// </summary>
        private readonly StringWriter _requests = new StringWriter();
        private readonly UpdateServer.Server _server;

        public string Www { get { return Path.Combine(Root, "www"); } }

        public Sample()
        {
            // Each run starts from an empty Root.
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
            Write("www/status/legacy", "1");
            Write("www/status/cloud", "1");
            Write("www/ldc/testbh.ldc", Ldc("BH2", "testbh_2.zip", "2.0.0.0", "20260101", "MSIProductCode=" + BhCode + "\nDownloadMethod=InstallationService"));
            Write("www/ldc/testlohn.ldc", Ldc("LOHN2", "testlohn_2.zip", "2.0.0.0", "20260101", "CheckFile=" + Path.Combine(Root, "testlohn/version.txt") + "\nrun=setup.sh\nShowDlg=1"));
            Write("www/ldc/testrules.ldc", Ldc("R_A", "r_a.zip", "2.0.0.0", "20260101", "MSIProductCode=" + RulesCode)
                + Section("R_B", "r_b.zip", "2.1.0.0", "20260601", "MSIProductCode=" + RulesCode)
                + Section("R_OLD", "r_old.zip", "0.9.0.0", "20270101", "MSIProductCode=" + RulesCode)
                + Section("R_GUARANTEE", "r_g.zip", "3.0.0.0", "20270101", "MSIProductCode=" + RulesCode + "\nTargetGroup=UpdateGuaranteeModel"));
            Package("www/pub/testbh_2.zip", "[Update]\nProductCode=" + BhCode + "\nVersion=2.0.0.0\nName=BH2\nSection=BH2\nProductId=TestBH\nSetup=setup.sh\n", "exit 0\n");
            // A null update.ini leaves setup.sh as the only entry in this package.
            Package("www/pub/testlohn_2.zip", null, "cd \"$(dirname \"$0\")/../..\" && echo 2.0.0.0 > version.txt\n");
            // The pubDate is written with German day and month abbreviations.
            Write("www/feeds/news.xml", "<rss version=\"2.0\"><channel><title>Test</title><item><guid>n1</guid><title>Neu</title>"
                + "<link>" + Server + "feeds/n1.html</link><description>d</description><pubDate>Di, 01 Dez 2026 09:00:00 GMT</pubDate></item></channel></rss>");
            Write("www/feeds/n1.html", "<html>n1</html>");
            foreach (var product in new[] { "testbh", "testlohn", "testrules" })
                Write(product + "/" + product + ".ldc", "[Header]\nSource=Legacy\n");
            Write("testlohn/version.txt", "1.0.0.0");
            Write("lohn/lohn.reg", "[Reg]\nStatus=0\n");
            Write("feeds/test.feed", "<LxFeeds><LxFeed id=\"77\"><Url>" + Server + "feeds/news.xml</Url><Destination dir=\"" + Path.Combine(Root, "news") + "\" /></LxFeed></LxFeeds>");

            var lm = Registry.LocalMachine;
            using (var k = lm.CreateSubKey(@"Software\Tallatix\Gemeinsame Dateien\Update Manager"))
            {
                k.SetValue("StatusURLLegacy", Server + "status/legacy");
                k.SetValue("StatusURLCloud", Server + "status/cloud");
                k.SetValue("DefaultSource", "Legacy");
                k.SetValue("SendFeedback", "true");
            }
            using (var k = lm.CreateSubKey(@"Software\Tallatix\Gemeinsame Dateien\Update Manager\Verzeichnisse"))
                k.SetValue("Daten", Path.Combine(Root, "feeds"));
            // The lowercased name builds the local catalogue path, so TestBH gives
            // Root/testbh/testbh.ldc, the file written a few lines above.
            foreach (var product in new[] { "TestBH", "TestLohn", "TestRules" })
                using (var k = lm.CreateSubKey(@"Software\Tallatix\Installiert\" + product))
                {
                    k.SetValue("LDC", Path.Combine(Root, product.ToLower() + "/" + product.ToLower() + ".ldc"));
                    k.SetValue("Name", product);
                    k.SetValue("RedirURL", Server + "ldc/");
                    k.SetValue("Push", "1");
                    // Only TestLohn gets a RegSubPath, and the key it names holds the path of
                    // lohn/lohn.reg.
                    if (product == "TestLohn")
                        k.SetValue("RegSubPath", @"Online\TestLohn");
                }
            using (var k = lm.CreateSubKey(@"Software\Tallatix\Installiert\Online\TestLohn"))
                k.SetValue("reg", Path.Combine(Root, "lohn/lohn.reg"));
            using (var k = lm.CreateSubKey(@"Software\Tallatix\LxUpload"))
                k.SetValue("UploadUrl", Server + "feedback");
            using (var k = Registry.CurrentUser.CreateSubKey(@"Software\Tallatix\LxMailCom"))
                k.SetValue("PickupDirectory", Path.Combine(Root, "mail"));

            // StoreDirectory is set before store.xml is written into it.
            InstallationServiceClient.StoreDirectory = Path.Combine(Root, "service");
            Directory.CreateDirectory(InstallationServiceClient.StoreDirectory);
            File.WriteAllText(Path.Combine(InstallationServiceClient.StoreDirectory, "store.xml"),
                "<store><product code=\"" + Guid.Parse(BhCode) + "\" version=\"1.0.0.0\" /><product code=\"" + Guid.Parse(RulesCode) + "\" version=\"1.0.0.0\" /></store>");

            Hmg.Core.Diagnostics.Logging.LogManager.LogFileName = Path.Combine(Root, "lisa.log");
            // TextWriter.Synchronized wraps the StringWriter for thread-safe writes.
            Console.SetOut(TextWriter.Synchronized(_requests));
            // The server starts last, after every served file exists.
            _server = new UpdateServer.Server(Www, Port);
            _server.Start();
        }

        public static string Ldc(string section, string file, string version, string buildDate, string extra)
        {
            // Every catalogue gets the same header with TryDelayMS=10;10, followed by one section.
            return "[Header]\nSource=Legacy\nTryDelayMS=10;10\n" + Section(section, file, version, buildDate, extra);
        }

        public static string Section(string section, string file, string version, string buildDate, string extra)
        {
            return "[" + section + "]\nName=" + section + "\nInfoText=Info " + section + "\nFile=" + file
                + "\nFileURL=" + Server + "pub/" + file + "\nSize=1\nDateVer=" + buildDate + "\nVersion=" + version + "\nBuildDate=" + buildDate + "\n" + extra + "\n";
        }

        public void Write(string relative, string text)
        {
            var path = Path.Combine(Root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        private void Package(string relative, string updateIni, string setup)
        {
            var path = Path.Combine(Root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                if (updateIni != null)
                    using (var w = new StreamWriter(zip.CreateEntry("update.ini").Open()))
                        w.Write(updateIni);
                var entry = zip.CreateEntry("setup.sh");
                // The upper 16 bits of a zip entry's external attributes hold the Unix mode, and
                // 0x81ED is a regular file with mode 0755. This lets the extracted setup.sh run.
                entry.ExternalAttributes = 0x81ED << 16;
                using (var w = new StreamWriter(entry.Open()))
                    w.Write("#!/bin/sh\n" + setup);
            }
        }

        public string Log { get { return _requests.ToString(); } }

        /// <summary>
        /// Counts lines that equal the given text after Trim, which also removes a trailing '\r'.
        /// Partial matches are not counted.
        /// </summary>
        public int Count(string requestLine)
        {
            int count = 0;
            foreach (var line in _requests.ToString().Split('\n'))
                if (line.Trim() == requestLine)
                    count++;
            return count;
        }

        public void Dispose()
        {
            // Only the server is stopped here; the files and registry values stay in place.
            _server.Dispose();
        }
    }

    [CollectionDefinition("Lisa")]
    public class LisaCollection : ICollectionFixture<Sample>
    {
    }
}
