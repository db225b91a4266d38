// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate.BL {

	/// <summary>
	/// Wraps a raw window handle as an owner for Windows Forms dialogs.
	/// </summary>
	internal class Win32WindowImpl : IWin32Window {
		private IntPtr _handle;

		public IntPtr Handle {
			get {
			    // Returns zero once the window no longer exists, so a closed owner window is not
			    // passed on.
			    // user32 does not exist under Mono: there only a window of this process can be an owner.
			    if (Type.GetType("Mono.Runtime") != null)
			        return Control.FromHandle(_handle) != null ? _handle : IntPtr.Zero;
			    return IsWindow(_handle) ? _handle : IntPtr.Zero;
            }
		}
		[DllImport("user32.dll")]
		[SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass")]
		[SuppressMessage("Microsoft.Portability", "CA1903:UsePortableAssemblies")]
		private static extern bool IsWindow(IntPtr hWnd);

		public Win32WindowImpl(IntPtr handle) {
			_handle = handle;
		}
	}
}
