using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Tallatix.WizardFramework
{
	/// <summary>
	/// One step of the wizard: its navigation bar item and its page.
	/// </summary>
	public class WizardItem
	{
		private readonly NavigationBarItem _navigationBarItem;
		private readonly WizardPageBase _page;

		public WizardItem(NavigationBarItem navigationBarItem, WizardPageBase page)
		{
			_navigationBarItem = navigationBarItem;
			_page = page;
		}

		public WizardPageBase Page
		{
			get { return _page; }
		}

		public INavigationBarItem NavigationBarItem
		{
			get { return _navigationBarItem; }
		}
	}

	/// <summary>
	/// The wizard items, parallel by index to the pages and the navigation bar items.
	/// </summary>
	public class WizardItemCollection : Collection<WizardItem>, IWizardItemCollection
	{
	}

	/// <summary>
	/// The wizard pages; a page's key is its Name.
	/// </summary>
	public class WizardPageCollection : Collection<WizardPageBase>, IWizardPageCollection
	{
		/// <summary>
		/// Returns the index of the page whose Name equals the key, or -1.
		/// </summary>
		public int GetIndexByKey(string key)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name == key)
				{
					return i;
				}
			}

			return -1;
		}
	}

	/// <summary>
	/// Arguments of the Selecting event; setting Cancel keeps the current page.
	/// </summary>
	public class WizardCancelEventArgs : WizardEventArgs
	{
		private bool _cancel;

		internal WizardCancelEventArgs(WizardItem item)
			: base(item)
		{
		}

		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}
	}

	/// <summary>
	/// Arguments of a page validation; the cause tells why the page is validated.
	/// </summary>
	public class ValidationEventArgs : CancelEventArgs
	{
		public enum ValidationCause
		{
			MoveForward,
			MoveBackward,
			Save,
		}

		private readonly ValidationCause _cause;

		public ValidationEventArgs(ValidationCause cause)
		{
			_cause = cause;
		}

		public ValidationCause Cause
		{
			get { return _cause; }
		}
	}
}
