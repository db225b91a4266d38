// Stand-in for the maker's logging library (Hmg.Core.Diagnostics.Logging): hands out named loggers and writes their lines.
// Each line goes to System.Diagnostics.Trace and, when a log file is set, is appended to that file.
// The file comes from LogManager.LogFileName or else the appSetting "logfile" (a relative path is taken below the
// common application data folder, as the update program's PathProvider does).
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace Hmg.Core.Diagnostics.Logging
{
    public static class LogManager
    {
        private static readonly object SyncRoot = new object();
        private static string _logFileName = ReadLogFileSetting();

        /// <summary>File the lines are appended to; null or empty writes to Trace only.</summary>
        public static string LogFileName
        {
            get { return _logFileName; }
            set { _logFileName = value; }
        }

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

        private static string ReadLogFileSetting()
        {
            string file = null;
            try
            {
                file = ConfigurationManager.AppSettings["logfile"];
            }
            catch (ConfigurationErrorsException)
            {
            }
            if (string.IsNullOrEmpty(file) || Path.IsPathRooted(file))
                return file;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), file);
        }

        internal static void Write(string name, LogLevel level, string text)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}|{1}|{2}|{3}",
                DateTime.Now, level.ToString().ToUpperInvariant(), name, text);
            lock (SyncRoot)
            {
                Trace.WriteLine(line);
                string file = _logFileName;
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
