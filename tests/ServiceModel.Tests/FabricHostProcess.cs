/*
 * Runs the host executable as a child process with redirected streams and blocks until it prints
 * Ready. Earlier stdout lines are kept in Lines, and stderr lines go into a locked list used for
 * the failure message. Under Mono the exe is started through the mono command. FreePort picks a
 * loopback port for a host. Stop asks the process to end over stdin and kills it if it has not
 * ended after 20 seconds; Dispose stops the process and releases it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace ServiceModel.Tests
{
    /// <summary>
    /// Starts the fabric host stand-in (FabricHost.exe, built next to the tests) as its user would and reads its lines
    /// up to "Ready"; Stop sends "stop" and waits for the process to end.
    /// </summary>
    internal sealed class FabricHostProcess : IDisposable
    {
        /// <summary>
        /// The test output folder without a trailing separator, used both to find FabricHost.exe
        /// and as a host argument.
        /// </summary>
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        public readonly List<string> Lines = new List<string>();
        private readonly List<string> _errors = new List<string>();
        private readonly Process _process;

        public FabricHostProcess(params string[] args)
        {
            var exe = Path.Combine(Folder, "FabricHost.exe");
            // Each argument is wrapped in quotes, so paths containing spaces stay one argument.
            var arguments = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var mono = Type.GetType("Mono.Runtime") != null;
            _process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            });
            // Stderr lines arrive on another thread, hence the lock; null Data marks the end of
            // the stream.
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_errors) _errors.Add(e.Data); };
            _process.BeginErrorReadLine();
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (true)
            {
                // Each read waits only for what is left of the 60-second deadline. A timeout, the
                // end of output or an expired deadline disposes the process and throws with every
                // line seen so far.
                var read = _process.StandardOutput.ReadLineAsync();
                var left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero || !read.Wait(left) || read.Result == null)
                {
                    Dispose();
                    throw new InvalidOperationException("FabricHost did not get ready: " + string.Join(" | ", Lines.Concat(_errors)));
                }
                if (read.Result == "Ready")
                    break;
                Lines.Add(read.Result);
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the OS pick a free port, which is read and released at once.
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Stop()
        {
            // Returns at once if the process has already ended, so Dispose after Stop only
            // releases it.
            if (_process.HasExited)
                return;
            _process.StandardInput.WriteLine("stop");
            _process.StandardInput.Close();
            // Waits up to 20 seconds for a clean exit before killing the process.
            if (!_process.WaitForExit(20000))
                _process.Kill();
        }

        public void Dispose()
        {
            Stop();
            _process.Dispose();
        }
    }
}
