using System;

namespace Tallatix.Common.Exceptions.Presentation {
    #region usings

    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// Static class for providing exception dialogs.
    /// </summary>
    public sealed class ExceptionDialogs {
        #region constructor (is hidden, because this is a static class!)

        /// <summary>
        /// The private constructor keeps this type from being instantiated, since all members are
        /// static.
        /// </summary>
        private ExceptionDialogs() { }
        #endregion

        /// <summary>
        /// This method provides a standardized modal dialog that is always
        /// the same for all applications. It is shown to the customer in productive
        /// environments. It shows the user message, the basic exception type and
        /// the error identifier.
        /// </summary>
        /// <param name="ex">
        /// The ex.
        /// </param>
        public static void ShowExceptionToCustomer(Exception ex) {
            // Passes a null owner and an empty email, so the native dialog has no owner window and
            // offers no email.
            ExceptionDialogs.ShowExceptionToCustomer(ex, (IWin32Window)null);
        }

        /// <summary>
        /// This method provides a standardized modal dialog that is always
        /// the same for all applications. It is shown to the customer in productive
        /// environments. It shows the user message, the basic exception type and
        /// the error identifier.
        /// </summary>
        /// <param name="ex">
        /// The ex.
        /// </param>
        /// <param name="owner">
        /// The owner.
        /// </param>
        public static void ShowExceptionToCustomer(Exception ex, IWin32Window owner) {
            // An empty email selects the native dialog variant without an email address.
            ExceptionDialogs.ShowExceptionToCustomer(ex, owner, string.Empty);
        }

        /// <summary>
        /// This method provides a standardized modal dialog that is always
        /// the same for all applications. It is shown to the customer in productive
        /// environments. It shows the user message, the basic exception type and
        /// the error identifier.
        /// </summary>
        /// <param name="ex">
        /// The ex.
        /// </param>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="email">
        /// Email address to send the error message to.
        /// </param>
        public static void ShowExceptionToCustomer(Exception ex, IWin32Window owner, string email) {
            UnmanagedExceptionDialog eDialog = new UnmanagedExceptionDialog();
            // A null owner becomes IntPtr.Zero, so the native dialog opens without an owner
            // window. A new instance is used each time, and its ErrorIdentifier is not set here.
            eDialog.ShowExceptionToCustomer(ex, (owner == null ? IntPtr.Zero : owner.Handle), email);
        }

        /// <summary>
        /// The show exception to customer.
        /// </summary>
        /// <param name="ex">
        /// The ex.
        /// </param>
        /// <param name="email">
        /// The email.
        /// </param>
        public static void ShowExceptionToCustomer(Exception ex, string email) {
            // Same as the owner overload, but with no owner window.
            ExceptionDialogs.ShowExceptionToCustomer(ex, (IWin32Window)null, email);
        }

        /// <summary>
        /// This method provides a standardized modal dialog that is always
        /// the same for all applications. The modal dialog displays an
        /// inspector for the exception and any inner exception.
        /// </summary>
        /// <param name="ex">
        /// The ex.
        /// </param>
        public static void ShowExceptionToDeveloper(Exception ex) {
            // The dialog opens modally without an owner. The using block is needed because a form
            // shown with ShowDialog is not disposed when it closes.
            using (DeveloperExceptionDialog eDialog = new DeveloperExceptionDialog(ex)) {
                eDialog.ShowDialog();
            }
        }
    }
}
