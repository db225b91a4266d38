/*
 * Runs the built program as separate processes against the sample server. Each test reseeds the
 * started programs' data, writes a config with the given mode and a 2000 ms first check delay,
 * starts the program with /autostart, and runs its body; a second start with /exit must then end
 * both processes. The results are checked through files: the installation store, a product's
 * version.txt, the downloaded package and the program log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace UpdateManager.Tests
{
    /// <summary>
    /// The update program started as its user starts it (README), against the sample server.
    /// </summary>
    [Collection("Sample")]
    public class ProgramTests
    {
        /// <summary>
        /// Read anew on every access, so WaitFor polls see the file as it changes.
        /// </summary>
        private static string Store
        {
            get { return File.ReadAllText(Path.Combine(Sample.Share, "Update Service/store.xml")); }
        }

        private static string LohnVersion
        {
            get { return File.ReadAllText(Path.Combine(Sample.Home, "Lohn/version.txt")).Trim(); }
        }

        /// <summary>Starts the program, hands it to the test, and ends it with a second start's /exit.</summary>
        private static void Run(string updateMode, Action<Process> test)
        {
            // Reset comes first because it deletes and reseeds share, where ProgramConfig lives.
            Sample.Reset();
            Sample.WriteConfig(Sample.ProgramConfig, updateMode, 2000);
            using (var program = Sample.StartProgram("/autostart"))
            {
                try
                {
                    test(program);
                    // Both exits get 20 s. If a check fails, finally kills the program so it does
                    // not outlive the test.
                    using (var exit = Sample.StartProgram("/exit"))
                        Assert.True(exit.WaitForExit(20000), "second start with /exit ends");
                    Assert.True(program.WaitForExit(20000), "/exit ends the running program");
                }
                finally
                {
                    if (!program.HasExited)
                        program.Kill();
                }
            }
        }

        [Fact]
        public void TrayProgramFindsDownloadsAndInstallsTheUpdatesInAutomaticMode()
        {
            // the service installs Buchhalter 27.2; Lohn is not registered, so its update is left to the update window
            Run("AutomaticInstall", program =>
                Assert.True(Sample.WaitFor(() => Store.Contains("code=\"6f1c2a3b-4d5e-4f60-8a71-92b3c4d5e6f7\" version=\"27.2.0.0\""), 90), "Buchhalter update installed"));
            // The unregistered product gets neither a download folder nor a new version.
            Assert.False(Directory.Exists(Path.Combine(Sample.Home, "Lohn/download")));
            Assert.Equal("27.0.0.0", LohnVersion);
        }

        [Fact]
        public void DownloadOnlyModeDownloadsTheUpdatesAndInstallsNothing()
        {
            string package = Path.Combine(Sample.Home, "Buchhalter/download/buchhalter_2027_2.zip");
            Run("DownloadOnly", program =>
            {
                Assert.True(Sample.WaitFor(() => File.Exists(package), 90), "Buchhalter update downloaded");
                // The extra 3 s give an install that should not happen time to show in the store
                // before /exit.
                Thread.Sleep(3000);
            });
            // The store still holds the old version.
            Assert.Contains("version=\"27.1.0.0\"", Store);
            Assert.Equal("27.0.0.0", LohnVersion);
        }

        [Fact]
        public void SecondStartHandsItsArgumentsToTheRunningProgramAndEnds()
        {
            Run("Manual", program =>
            {
                // The program has not started until its log shows this entry.
                Assert.True(Sample.WaitFor(() => File.Exists(Sample.ProgramLog) && File.ReadAllText(Sample.ProgramLog).Contains("UpdateExclamationMode"), 30), "first start up");
                using (var second = Sample.StartProgram("/page:News"))
                {
                    Assert.True(second.WaitForExit(20000), "second start ends");
                    Assert.Equal(0, second.ExitCode);
                }
                // The log line carries the first process's Id, so it shows that process got the
                // arguments.
                string received = "Verarbeite Kommandozeilenparameter:(Prozess:" + program.Id + ")'/page:News'";
                Assert.True(Sample.WaitFor(() => File.ReadAllText(Sample.ProgramLog).Contains(received), 10), "running program got the arguments");
                Assert.False(program.HasExited);
            });
        }
    }
}
