// Stand-in for the maker's logging library (Hmg.Core.Diagnostics.Logging): hands out named loggers and writes their lines.
// Each line goes to System.Diagnostics.Trace and, when the caller has set LogManager.LogFileName, is appended to that file.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace Hmg.Core.Diagnostics.Logging
{
    public static class LogManager
    {
        private static readonly object SyncRoot = new object();

        /// <summary>File the lines are appended to; null or empty writes to Trace only.</summary>
        public static string LogFileName { get; set; }

        public static Logger GetLogger(string name)
        {
            return new Logger(name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Logger GetCurrentClassLogger()
        {
            var method = new StackFrame(1, false).GetMethod();
            return new Logger(method != null && method.DeclaringType != null ? method.DeclaringType.FullName : "Logger");
        }

        internal static void Write(string name, LogLevel level, string text)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}|{1}|{2}|{3}",
                DateTime.Now, level.ToString().ToUpperInvariant(), name, text);
            lock (SyncRoot)
            {
                Trace.WriteLine(line);
                string file = LogFileName;
                if (string.IsNullOrEmpty(file))
                    return;
                try
                {
                    string dir = Path.GetDirectoryName(file);
                    if (!string.IsNullOrEmpty(dir))
                        Directory.CreateDirectory(dir);
                    File.AppendAllText(file, line + Environment.NewLine);
                }
                catch (IOException ex)
                {
                    Trace.WriteLine("Log file " + file + ": " + ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    Trace.WriteLine("Log file " + file + ": " + ex.Message);
                }
            }
        }
    }
}
