/*
 * Shows modal message boxes captioned with AppConfigValues.InfoServiceName and writes errors to
 * the "General Error" logger. ErrorException builds one message from a caller's text plus the
 * exception message, logs it and optionally shows it. The Info and Diagnostics methods only
 * display text, and DiagnosticsMessage does so only when ConfigManager reports diagnostics mode.
 * IsCriticalException lets callers single out exception types they should not handle.
 */
using System;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.Configuration;
using Hmg.Core.Diagnostics.Logging;

namespace Tallatix.InternetUpdate.BL.ErrorHandling
{
    public class Error
    {
        /// <summary>
        /// Function is obsolete, use the other ShowErrorMessage that has a IWin32Window parameter
        /// </summary>
        public static void ShowErrorMessage(ErrorCode code, string strUserMessage, string strDetails)
        {
            // Passing null as the owner leaves MessageBox without an explicit owner window.
            ShowErrorMessage(null, code, strUserMessage, strDetails);
        }

        public static void ShowErrorMessage(IWin32Window parent, ErrorCode code, string strUserMessage, string strDetails)
        {
            ErrorMessage errMsg = new ErrorMessage();

            errMsg.UserError = strUserMessage;
            errMsg.SetErrorInfo(code, strDetails);
            errMsg.ShowError(parent);
        }

        /// <summary>
        /// Show error message with owner window
        /// </summary>
        /// <param name="window">Owner window</param>
        /// <param name="strUserMessage">Message text</param>
        public static void ShowError(IWin32Window window, string strUserMessage)
        {
            try
            {
				// Any exception from showing the box is swallowed, so a failed dialog never
				// reaches the caller.
				System.Windows.Forms.MessageBox.Show(window, strUserMessage, AppConfigValues.InfoServiceName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch
            {
            }
        }

        private static void TryLogError(string message, Exception ex)
        {

            // Logging is best effort: a failure to get the logger or write the entry is discarded.
            try
            {
                Logger logger = LogManager.GetLogger("General Error");
                // The entry starts with the exception's type name, then the message and the stack
                // trace.
                logger.Error("Fehlertyp:" + ex.GetType().Name + ":" + message + "\\r\\n" + ex.StackTrace);
            }
            catch (Exception)
            {
            }
        }

        public static void ErrorException(string text, Exception ex)
        {
            ErrorException(text, ex, true);
        }

        public static void ErrorException(string text, Exception ex, bool showDialog)
        {
            // Adds a space after a trailing period so the exception text does not run into it,
            // e.g. "Save failed." plus "Disk full" gives "Save failed. Disk full"; text without a
            // period is joined directly.
            if (text.EndsWith("."))
            {
                text += " ";
            }

            string message = text + ex.Message;

            try
            {
                // Logging always happens first, whether or not a dialog follows.
                TryLogError(message, ex);
            }
            catch (Exception)
            { }

            // With showDialog false the error is only logged; the one-argument-shorter overload
            // passes true.
            if (showDialog)
            {
				System.Windows.Forms.MessageBox.Show(message, AppConfigValues.InfoServiceName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        public static void InfoException(IWin32Window parent, string text, Exception ex)
        {
            string message = text + ex.Message;
            InfoMessage(parent, message);
        }

        public static void InfoMessage(IWin32Window parent, string strUserMessage)
        {
			System.Windows.Forms.MessageBox.Show(parent, strUserMessage, AppConfigValues.InfoServiceName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void InfoMessage(string strUserMessage)
        {
            InfoMessage(null, strUserMessage);
        }

        public static void DiagnosticsMessage(IWin32Window parent, string strUserMessage)
        {
            // Outside diagnostics mode the message is dropped silently.
            if (ConfigManager.Instance.DiagnosticsMode)
            {
                InfoMessage(parent, strUserMessage);
            }
        }

        /// <summary>
        /// Check of the exception is fatal and should not be handled by BiberNet.
        /// List see http://msdn.microsoft.com/en-us/library/system.environment.failfast(v=VS.90).aspx.
        /// </summary>
        public static bool IsCriticalException(Exception exception)
        {
            // Uses "is" checks, so subclasses of these four types also count as critical; every
            // other exception returns false.
            if (exception is System.AccessViolationException)
            {
                return true;
            }

            if (exception is System.StackOverflowException)
            {
                return true;
            }

            if (exception is System.OutOfMemoryException)
            {
                return true;
            }

            if (exception is System.Threading.ThreadAbortException)
            {
                return true;
            }

            return false;
        }
    }
}
