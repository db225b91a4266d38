using System;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// Is window handle refers to VCL, it is recommended use NET handle.
	/// </summary>
	public class ContextMode:IContextMode
	{
		private bool _bManualMode;
		private IntPtr _windowHandle;

		#region IContextMode Members

		public bool ManualMode
		{
			get { return _bManualMode; }
		}

		public IntPtr IntHandle
		{
			get { return _windowHandle; }
		}

		public IWin32Window Window
		{
			get
			{
				// Mono's MessageBox takes as owner only a window of this process, or none.
				if (Type.GetType("Mono.Runtime") != null)
					return Control.FromHandle(_windowHandle);
				return new Win32WindowImpl(_windowHandle);
			}
		}

		#endregion

		public ContextMode(IntPtr windowHandle, bool manualMode)
		{
			_windowHandle = windowHandle;
			_bManualMode = manualMode;
		}

		/// <summary>
		/// A non-null control means a manual check. If reading its handle throws, for example on
		/// the wrong thread, the handle stays zero but the mode stays manual.
		/// </summary>
		public ContextMode(Control window)
		{
			_bManualMode = window != null;

			if (window != null)
			{
				try
				{

					_windowHandle = window.Handle;
				}
				catch (Exception)
				{
					
				}
			}
		}
	}

}
