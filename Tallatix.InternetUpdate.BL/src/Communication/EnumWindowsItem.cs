/*
 * Holds a window handle and reads the window's current title on each access to Text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Tallatix.InternetUpdate.Communication
{
	/// <summary>
	/// One window found by EnumWindows, with its title.
	/// </summary>
	public class EnumWindowsItem
	{
		[DllImport("user32", CharSet = CharSet.Auto)]
		private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int cch);

		[DllImport("user32", CharSet = CharSet.Auto)]
		private static extern int GetWindowTextLength(IntPtr hWnd);

		public EnumWindowsItem(IntPtr hWnd)
		{
			Handle = hWnd;
		}

		public IntPtr Handle { get; private set; }

		public string Text
		{
			get
			{
				// The buffer is the title length plus one for the terminator, so the whole title
				// fits.
				var title = new StringBuilder(GetWindowTextLength(Handle) + 1);
				GetWindowText(Handle, title, title.Capacity);
				return title.ToString();
			}
		}
	}
}
