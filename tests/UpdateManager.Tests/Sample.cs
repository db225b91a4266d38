using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace UpdateManager.Tests
{
    /// <summary>
    /// The README's sample for the update program: the update server stand-in on 127.0.0.1:8765 and
    /// the 024 seed (registry, catalogues, feed, installation service store), once for the windows
    /// driven in this process and anew for each started program. Both have a registry and user
    /// settings of their own; the started programs also see a common data folder of their own.
    /// </summary>
    public sealed class Sample : IDisposable
    {
        public static readonly string Root = FindRoot();
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "UpdateManager.Tests");
        public static readonly string Programs = Path.Combine(Dir, "programs");
        public static readonly string Home = Path.Combine(Programs, "home");
        /// <summary>The started programs' /usr/share/Tallatix.</summary>
        public static readonly string Share = Path.Combine(Programs, "share");
        public static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LxUpdateManager.exe");
        private readonly UpdateServer.Server _server;

        public Sample()
        {
            if (Directory.Exists(Dir))
                Directory.Delete(Dir, true);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dir, "registry"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Dir, "config"));
            Seed(Dir);
            try
            {
                _server = new UpdateServer.Server(Path.Combine(Root, "stubs/UpdateServer/sample/www"), 8765);
                _server.Start();
            }
            catch (Exception)
            {
                // a server that serves the sample on the port already (a README start) is used
                _server = null;
            }
        }

        /// <summary>Seeds the started programs' sample anew: nothing found, downloaded, installed or read yet.</summary>
        public static void Reset()
        {
            foreach (var dir in new[] { "config", "share" })
                if (Directory.Exists(Path.Combine(Programs, dir)))
                    Directory.Delete(Path.Combine(Programs, dir), true);
            Seed(Programs);
        }

        private static void Seed(string world)
        {
            Directory.CreateDirectory(Path.Combine(world, "share"));
            using (var seed = Run(world, Path.Combine(Root, "stubs/UpdateServer/sample"), "csharp", "seed.cs"))
                Assert.True(seed.WaitForExit(60000) && seed.ExitCode == 0, "seed.cs");
        }

        /// <summary>Writes the program's settings: the sample's, with the given update mode and first check delay.</summary>
        public static void WriteConfig(string file, string updateMode, int connectIntervall)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            foreach (var left in new[] { file, file + ".new", file + ".tmp" })
                File.Delete(left);
            string xml = File.ReadAllText(Path.Combine(Root, "LxUpdateManager/sample/updatemanager-config.xml"));
            xml = xml.Replace("<UpdateMode>AutomaticInstall</UpdateMode>", "<UpdateMode>" + updateMode + "</UpdateMode>")
                     .Replace("<ConnectIntervall>5000</ConnectIntervall>", "<ConnectIntervall>" + connectIntervall + "</ConnectIntervall>");
            File.WriteAllText(file, xml);
        }

        public static string ProgramConfig
        {
            get { return Path.Combine(Share, "Update Manager/Daten/updatemanager-config.xml"); }
        }

        public static string ProgramLog
        {
            get { return Path.Combine(Share, "Update Manager/Update Manager.txt"); }
        }

        /// <summary>Starts the update program as the README does, with its private common data folder.</summary>
        public static Process StartProgram(params string[] args)
        {
            return Run(Programs, Root, "mono", Exe + " " + string.Join(" ", args));
        }

        private static Process Run(string world, string workingDirectory, string program, string arguments)
        {
            // Mono's common application data is /usr/share: a mount namespace of its own gives the
            // started program a private one.
            var start = new ProcessStartInfo("unshare",
                "-m sh -c 'mkdir -p /usr/share/Tallatix && mount --bind \"$0\" /usr/share/Tallatix && exec \"$@\" >>\"$0.log\" 2>&1' " + Path.Combine(world, "share") + " " + program + " " + arguments);
            start.UseShellExecute = false;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(world, "registry");
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(world, "config");
            start.EnvironmentVariables["SAMPLE"] = Path.Combine(Root, "stubs/UpdateServer/sample");
            start.EnvironmentVariables["LISA_HOME"] = Path.Combine(world, "home");
            start.WorkingDirectory = workingDirectory;
            return Process.Start(start);
        }

        public static bool WaitFor(Func<bool> condition, int seconds)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
                if (condition())
                    return true;
            return condition();
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "All.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }

        public void Dispose()
        {
            if (_server != null)
                _server.Dispose();
        }
    }

    [CollectionDefinition("Sample")]
    public class SampleCollection : ICollectionFixture<Sample>
    {
    }
}
