using System;
using System.Runtime.InteropServices;

namespace Tallatix.InternetUpdate.Communication
{
	/// <summary>
	///		Contains a list windows of the desktop returned by EnumWindows().
	/// </summary>
	public class EnumWindows
	{
		/// <summary>
		/// Stays null until one of the GetWindows overloads has run; each run replaces the
		/// collection instead of clearing it, so a collection a caller got earlier stays as it was.
		/// </summary>
		private EnumWindowsCollection items=null;
		public EnumWindowsCollection Items 
		{
			get
			{ 
				return items;
			}
		}			


		/// <summary>
		///		Returns all top-level windows on the screen.
		/// </summary>
		public void GetWindows()
		{
			items = new EnumWindowsCollection();
			// EnumWindows invokes the callback synchronously, so the delegate only has to stay
			// alive for the duration of this call.
			UnManagedMethods.EnumWindows(new EnumWindowsProc(this.WindowEnum), 0);
		}


		/// <summary>
		///		Returns all child windows of the window referenced by hWndParent.
		///		hWndParent can for example be a Form.
		/// </summary>
		/// <param name="hWndParent">Reference to the parent window wich child windows to return.</param>
		public void GetWindows(IntPtr hWndParent)
		{
			items = new EnumWindowsCollection();
			UnManagedMethods.EnumChildWindows(hWndParent, new EnumWindowsProc(this.WindowEnum), 0);
		}


		/// <summary>
		/// Win32 treats a nonzero return as "continue" and zero as "stop", so the bool from
		/// OnWindowEnum maps onto that.
		/// </summary>
		private int WindowEnum(IntPtr hWnd, int lParam)
		{
			if (OnWindowEnum(hWnd))
				return 1;
			else
				return 0;
		}


		/// <summary>
		///		When overridden in a inherited class, allows to specify custom behavior when a window was found.
		/// </summary>
		protected virtual bool OnWindowEnum (IntPtr hWnd)
		{
			// An override that returns false ends the enumeration early, after the current window.
			items.Add(hWnd);
			return true;
		}


		private class UnManagedMethods
		{
			[DllImport("user32")]public static extern int EnumWindows(EnumWindowsProc lpEnumFunc, int lParam);
			[DllImport("user32")]public static extern int EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, int lParam);
		}

		private delegate int EnumWindowsProc (IntPtr hwnd, int lParam);

	}


	/// <summary>
	///		Represents a Collection of EnumWindowsItems.
	/// </summary>
	public class EnumWindowsCollection : System.Collections.ReadOnlyCollectionBase
	{
		public void Add(IntPtr hWnd)
		{
			EnumWindowsItem item = new EnumWindowsItem(hWnd);
			InnerList.Add(item);
		}

		public EnumWindowsItem this[int index]
		{
			get
			{
				return (EnumWindowsItem)InnerList[index];
			}
		}
	}

}
