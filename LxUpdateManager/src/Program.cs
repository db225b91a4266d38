/*
 * Main routes the log to the file that error reports attach and registers handlers for thread and
 * domain exceptions before anything else can fail. It then creates the named mutex and checks
 * whether it is the first instance. If not, it sends the arguments through a CommunicationForm,
 * raises the other process outside Mono and returns 0. Otherwise it opens the configuration,
 * creates web access and runs CoreForm's message loop. Under Mono, IsSingleInstance replaces the
 * mutex check with a file lock.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.SpecialServices;
using Tallatix.InternetUpdate.Communication;

namespace Tallatix.InternetUpdate
{
    /// <summary>
    /// Start of the update program: one instance per machine. A second start hands its command
    /// line to the running one and ends.
    /// </summary>
    public static class Program
    {
        private static readonly Logger logger = LogManager.GetLogger("Program");
        /// <summary>
        /// Kept in a static field so the stream, and with it the lock, stays alive for the whole
        /// run.
        /// </summary>
        private static FileStream _instanceLock;

        [STAThread]
        public static int Main(string[] args)
        {
            // The log is the file that the error report mail attaches.
            LogManager.LogFileName = PathProvider.GetLogFileName();
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            using (var instance = new SingleProgramInstance())
            {
                instance.CreateMutex();
                if (!IsSingleInstance(instance))
                {
                    logger.Info("Update Manager läuft bereits, Kommandozeile wird übergeben: '" + string.Join(" ", args) + "'");
                    using (var communicationForm = new CommunicationForm())
                    {
                        communicationForm.Send(args);
                    }
                    // user32 does not exist under Mono.
                    if (Type.GetType("Mono.Runtime") == null)
                    {
                        instance.RaiseOtherProcess();
                    }
                    return 0;
                }

                ConfigManager.Instance.OpenConfigFile();
                ConfigManager.Instance.CreateWebAccess();
                // The match is exact and case-sensitive, so "/AutoStart" would not set the flag.
                bool autoStart = Array.IndexOf(args, "/autostart") >= 0;
                using (var coreForm = new CoreForm(autoStart))
                {
                    coreForm.ParseArgs(args);
                    Application.Run(coreForm);
                }
            }
            return 0;
        }

        /// <summary>
        /// Named mutexes are process-local under Mono, so there a lock on a file in the temporary
        /// folder tells whether another instance runs.
        /// </summary>
        private static bool IsSingleInstance(SingleProgramInstance instance)
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                return instance.IsSingleInstance;
            }
            // Backslashes would be read as folders in the path, so a name such as "Global\App"
            // becomes "Global_App.lock".
            string lockFile = Path.Combine(Path.GetTempPath(), instance.MutexName.Replace('\\', '_') + ".lock");
            // FileShare.ReadWrite lets a second instance open the file, so the test rests on Lock
            // rather than on the open failing.
            _instanceLock = new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                // Locking the first byte throws IOException while another process holds it, which
                // makes this start the second one.
                _instanceLock.Lock(0, 1);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Error.ShowErrorMessage(ErrorCode.WinFormsException, e.Exception.Message, e.Exception.ToString());
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Error.ShowErrorMessage(ErrorCode.UnhandledException, ((Exception)e.ExceptionObject).Message, e.ExceptionObject.ToString());
        }
    }
}
