/*
 * Declares what callers may use of the wizard: the navigation bar's items, each item's flags and
 * state, and the item and page collections read by index.
 */
using System.Collections.Generic;

namespace Tallatix.WizardFramework
{
	/// <summary>
	/// The public surface of a wizard form.
	/// </summary>
	public interface IWizardForm
	{
	}

	public interface INavigationBar
	{
		NavigationBarItemCollection Items { get; }
	}

	public interface INavigationBarItem
	{
		string Text { get; set; }

		bool Enabled { get; set; }

		bool Visible { get; set; }

		bool Visited { get; set; }

		/// <summary>
		/// Read-only here; as StatesOfItems is a flag set, one value can combine states,
		/// VisibleItem with EnabledItem giving 3.
		/// </summary>
		StatesOfItems State { get; }
	}

	public interface IWizardItemCollection : IEnumerable<WizardItem>
	{
		WizardItem this[int index] { get; }

		int Count { get; }
	}

	public interface IWizardPageCollection : IEnumerable<WizardPageBase>
	{
		WizardPageBase this[int index] { get; }

		int Count { get; }

		int IndexOf(WizardPageBase page);

		int GetIndexByKey(string key);
	}
}
