namespace Tallatix.Common.Exceptions.Presentation {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The unmanaged exception dialog.
    /// </summary>
    internal class UnmanagedExceptionDialog {
        /// <summary>
        /// The show exception to customer.
        /// </summary>
        /// <param name="ex">
        /// The ex.
        /// </param>
        /// <param name="ownerHandle">
        /// The owner handle.
        /// </param>
        public void ShowExceptionToCustomer(Exception ex, IntPtr ownerHandle) {
            ShowExceptionToCustomer(ex, ownerHandle, string.Empty);
        }

        /// <summary>
        /// The show exception to customer.
        /// </summary>
        /// <param name="ex">
        /// The ex.
        /// </param>
        /// <param name="ownerHandle">
        /// The owner handle.
        /// </param>
        /// <param name="email">
        /// The email.
        /// </param>
        public void ShowExceptionToCustomer(Exception ex, IntPtr ownerHandle, string email) {
            // The outer catch makes sure something is shown even if gathering the exception
            // details fails. For example, a null ex throws a NullReferenceException when its
            // Message is read, and that message is what the user sees.
            try {
                string errorIdentifier, message, details;
                GetInfosFromException(ex, out errorIdentifier, out message, out details);

                // This flag is set only when the native call returns without throwing. Whatever
                // int it returns counts as shown, so only an exception leads to the fallback
                // below.
                bool shownNatively = false;
                try {
                    // A null or empty email selects the entry point without an email parameter.
                    if (string.IsNullOrEmpty(email)) {
                        NativeMethods.ShowErrorDialogAndOwner(errorIdentifier, message, details, ownerHandle);
                    } else {
                        NativeMethods.ShowErrorDialogWithEmailAndOwner(errorIdentifier, message, details, ownerHandle, email);
                    }
                    shownNatively = true;
                } catch (System.Exception) {
                    // when the ValsaRen100.dll is not available, this method
                    // will (hopefully?) throw an exception that the DLL cannot be found
                }
                // if we were not able to call the native dialog, we display it now without email forwarding
                if (!shownNatively) {
                    // The fallback is a plain message box with no owner, and it offers no email.
                    System.Windows.Forms.MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Fehler: {0}\n{1}\n{2}", errorIdentifier, message, details));
                }
            } catch (System.Exception exMainEx) {
                // Normally this should not happen, but it's better to display something then silently ignore the error!
                System.Windows.Forms.MessageBox.Show(exMainEx.Message);
            }
        }

        /// <summary>
        /// The get infos from exception.
        /// </summary>
        /// <param name="ex">
        /// The ex.
        /// </param>
        /// <param name="errorIdentifier">
        /// The error identifier.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="details">
        /// The details.
        /// </param>
        private void GetInfosFromException(Exception ex, out string errorIdentifier, out string message, out string details) {
            // For a BaseException, an empty ErrorIdentifier falls back to UserMessage. For
            // example, with no identifier and the user message "Save failed", both Id and UMsg in
            // the details read "Save failed".
            if (ex is BaseException) {
                BaseException bEx = (BaseException)ex;
                errorIdentifier = bEx.ErrorIdentifier;
                if (string.IsNullOrEmpty(errorIdentifier)) {
                    errorIdentifier = bEx.UserMessage;
                }
                message = bEx.UserMessage;
                details = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Id:{0}\nUMsg:{1}\nType:{2}\nMsg:{3}\nSrc:{4}\nStack:{5}", errorIdentifier, message, bEx.GetType().ToString(), bEx.Message, bEx.Source, bEx.StackTrace);
            } else {
                // For other exceptions, the ErrorIdentifier property is used, and it falls back to
                // ex.Message when null or empty.
                errorIdentifier = ErrorIdentifier;
                if (string.IsNullOrEmpty(errorIdentifier)) {
                    errorIdentifier = ex.Message;
                }
                message = ex.Message;
                details = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Id:{0}\nType:{1}\nMsg:{2}\nSrc:{3}\nStack:{4}", errorIdentifier, ex.GetType().ToString(), ex.Message, ex.Source, ex.StackTrace);
            }
            // Each inner exception is appended after a blank line, from the outermost to the
            // innermost, until InnerException is null.
            for (Exception iex = ex.InnerException; iex != null; iex = iex.InnerException) {
                details += string.Format(System.Globalization.CultureInfo.CurrentCulture, "\n\nInnerException:\nMsg:{0}\nType:{1}\nSrc:{2}\nStack:{3}", iex.Message, iex.GetType().ToString(), iex.Source, iex.StackTrace);
            }
        }

        /// <summary>
        /// Gets or sets the error identifier.
        /// </summary>
        public string ErrorIdentifier {
            get { return this._errorIdentifier; }
            set { this._errorIdentifier = value; }
        }
        private string _errorIdentifier;

        /// <summary>
        /// The native methods.
        /// </summary>
        internal static class NativeMethods {
            /// <summary>
            /// Both imports use Cdecl and ANSI strings. With BestFitMapping disabled, characters
            /// missing from the ANSI code page are not replaced by look-alike characters.
            /// </summary>
            private const string ValsaRenDllName = "ValsaRen100.dll";

            /// <summary>
            /// The show error dialog and owner.
            /// </summary>
            /// <param name="errorIdentifier">
            /// The error identifier.
            /// </param>
            /// <param name="message">
            /// The message.
            /// </param>
            /// <param name="details">
            /// The details.
            /// </param>
            /// <param name="ownerHandle">
            /// The owner handle.
            /// </param>
            /// <returns>
            /// The show error dialog and owner.
            /// </returns>
            [DllImport(ValsaRenDllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "ShowErrorDialogWithIdentifierAndOwner", BestFitMapping = false)]
            public static extern int ShowErrorDialogAndOwner([MarshalAs(UnmanagedType.LPStr)] string errorIdentifier, [MarshalAs(UnmanagedType.LPStr)] string message, [MarshalAs(UnmanagedType.LPStr)] string details, IntPtr ownerHandle);

            /// <summary>
            /// The show error dialog with email and owner.
            /// </summary>
            /// <param name="errorIdentifier">
            /// The error identifier.
            /// </param>
            /// <param name="message">
            /// The message.
            /// </param>
            /// <param name="details">
            /// The details.
            /// </param>
            /// <param name="ownerHandle">
            /// The owner handle.
            /// </param>
            /// <param name="email">
            /// The email.
            /// </param>
            /// <returns>
            /// The show error dialog with email and owner.
            /// </returns>
            [DllImport(ValsaRenDllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "ShowErrorDialogWithIdentifierAndOwnerAndEmail", BestFitMapping = false)]
            public static extern int ShowErrorDialogWithEmailAndOwner([MarshalAs(UnmanagedType.LPStr)] string errorIdentifier, [MarshalAs(UnmanagedType.LPStr)] string message, [MarshalAs(UnmanagedType.LPStr)] string details, IntPtr ownerHandle, [MarshalAs(UnmanagedType.LPStr)] string email);
        }
    }
}
