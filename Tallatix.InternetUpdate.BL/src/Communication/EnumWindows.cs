/*
 * Collects window handles through the user32 EnumWindows and EnumChildWindows callbacks into a
 * read-only collection. A subclass can filter handles or stop the enumeration by overriding
 * OnWindowEnum.
 */
using System;
using System.Collections;

namespace Tallatix.InternetUpdate.Communication
{

	public class EnumWindows
	{
		/// <summary>
		/// The callback returns nonzero to continue the enumeration and 0 to stop it.
		/// </summary>
		delegate int EnumWindowsProc(IntPtr hwnd, int lParam);

		class UnManagedMethods
		{
			[System.Runtime.InteropServices.DllImport("user32")]
			public static extern int EnumWindows(EnumWindowsProc lpEnumFunc, int lParam);

			[System.Runtime.InteropServices.DllImport("user32")]
			public static extern int EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, int lParam);
		}

		EnumWindowsCollection items;
		public EnumWindowsCollection Items
		{
			get
			{
				return items;
			}
		}

		public void GetWindows()
		{
			// Each call replaces items, so earlier results are dropped; Items is null until
			// GetWindows is first called.
			items = new EnumWindowsCollection();
			UnManagedMethods.EnumWindows(new EnumWindowsProc(this.WindowEnum), 0);
		}
		public void GetWindows(IntPtr hWndParent)
		{
			items = new EnumWindowsCollection();
			UnManagedMethods.EnumChildWindows(hWndParent, new EnumWindowsProc(this.WindowEnum), 0);
		}

		/// <summary>
		/// Turns the bool from OnWindowEnum into the 1 or 0 that user32 expects.
		/// </summary>
		private int WindowEnum(IntPtr hWnd, int lParam)
		{
			if (this.OnWindowEnum(hWnd))
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// By default every handle is added and the enumeration continues.
		/// </summary>
		protected virtual bool OnWindowEnum(IntPtr hWnd)
		{
			items.Add(hWnd);
			return true;
		}
	}

	public class EnumWindowsCollection: System.Collections.ReadOnlyCollectionBase
	{
		/// <summary>
		/// ReadOnlyCollectionBase has no public Add, so this one wraps each handle in an
		/// EnumWindowsItem.
		/// </summary>
		public void Add(System.IntPtr hWnd)
		{
			EnumWindowsItem item = new EnumWindowsItem(hWnd);
			InnerList.Add(item);
		}

		public EnumWindowsItem this[int index]
		{
			get
			{
				// An index outside the list throws from InnerList.
				return (EnumWindowsItem)InnerList[index];
			}
		}
	}
}
