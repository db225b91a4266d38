using System;
using System.Windows.Forms;

namespace Lannetra.Common.Sepa.DirectDebit
{
    /// <summary>
    /// Wraps a raw window handle as an owner window
    /// </summary>
    class Win32WindowHandle : IWin32Window
    {
        /// <summary>
        /// The handle is not owned by this wrapper and is never released.
        /// </summary>
        private readonly IntPtr _handle;

        /// <summary>
        /// Creator using the raw window handle
        /// </summary>
        /// <param name="handle">Window handle</param>
        public Win32WindowHandle(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// Handle
        /// </summary>
        public IntPtr Handle
        {
            get { return _handle; }
        }
    }
}
