/*
 * Exposes the generation wizard to COM callers, which pass a native window handle, a context and
 * an application short name. The handle is wrapped so that the wizard opens modally and centred
 * over that window. Any exception is shown to the user and then returned to the caller as a COM
 * failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Tallatix.Common.Exceptions.Presentation;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// COM entry point of the host programs: shows the IBAN/BIC generation wizard modally over the caller's window.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3C7D52A1-6E0B-4F2D-9B8A-5D1E0F4A7C26"), ComVisible(true)]
    public class SepaGenerationWizardFormCom : ISepaGenerationWizardFormCom
    {
        private const string _defaultContext = "Standard";

        public void ShowDialog(int parentWindowHandle, string context, string applicationShortName)
        {
            // Created outside the try block so that the error dialog can use the same owner
            // window.
            IWin32Window owner = new Win32WindowHandle(new IntPtr(parentWindowHandle));
            try
            {
                // A null or empty context falls back to the default context name.
                using (var form = new SepaGenerationWizardForm(string.IsNullOrEmpty(context) ? _defaultContext : context, applicationShortName))
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                    // ShowDialog blocks until the wizard closes, and the using block then disposes
                    // the form.
                    form.ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                ExceptionDialogs.ShowExceptionToCustomer(ex, owner);
                // E_FAIL, after the user has seen the details.
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }
        }

        private class Win32WindowHandle : IWin32Window
        {
            private readonly IntPtr _handle;

            public Win32WindowHandle(IntPtr handle)
            {
                _handle = handle;
            }

            public IntPtr Handle
            {
                get { return _handle; }
            }
        }
    }
}
