/*
 * Bit values for Win32 window styles; uint backing is needed because WS_POPUP, 0x80000000, exceeds
 * the int range.
 */
using System;

namespace Tallatix.InternetUpdate.Communication
{
	[Flags()]
		public enum NativeWindowStyles : uint
	{
		None = 0,
		WS_POPUP = 0x80000000,
		WS_CHILD = 0x40000000,
		WS_MINIMIZE = 0x20000000,
		WS_VISIBLE = 0x10000000,
		WS_DISABLED = 0x08000000,
		WS_CLIPSIBLINGS = 0x04000000,
		WS_CLIPCHILDREN = 0x02000000,
		WS_MAXIMIZE = 0x01000000,
		WS_BORDER = 0x00800000,
		WS_DLGFRAME = 0x00400000,
		WS_VSCROLL = 0x00200000,
		WS_HSCROLL = 0x00100000,
		WS_SYSMENU = 0x00080000,
		WS_THICKFRAME = 0x00040000,
		WS_GROUP = 0x00020000,
		WS_TABSTOP = 0x00010000,
		/// <summary>
		/// MINIMIZEBOX and MAXIMIZEBOX share their values with GROUP and TABSTOP, so a set bit
		/// can't tell them apart.
		/// </summary>
		WS_MINIMIZEBOX = 0x00020000,
		WS_MAXIMIZEBOX = 0x00010000
	}
}
