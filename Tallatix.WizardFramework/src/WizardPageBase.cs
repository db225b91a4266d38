using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Tallatix.WizardFramework
{
	/// <summary>
	/// Base class of every wizard page. The wizard form calls the Fire methods when the page is
	/// entered, left and validated; derived pages override the On methods.
	/// </summary>
	public class WizardPageBase : UserControl
	{
		private WizardForm _parentWizard;

		// Enabled flag per button, indexed by Buttons; all enabled by default.
		private readonly bool[] _buttonEnabledFlags = new bool[] { true, true, true, true, true };

		/// <summary>
		/// Gets the wizard form the page was added to, or null.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WizardForm ParentWizard
		{
			get { return _parentWizard; }
			internal set { _parentWizard = value; }
		}

		/// <summary>
		/// Gets whether the page allows the specified button to be enabled.
		/// </summary>
		public bool GetButtonEnabledFlag(Buttons buttonId)
		{
			return _buttonEnabledFlags[(int)buttonId];
		}

		/// <summary>
		/// Sets whether the page allows the specified button to be enabled; the wizard's buttons follow at once.
		/// </summary>
		public void SetButtonEnabledFlag(Buttons buttonId, bool enabled)
		{
			_buttonEnabledFlags[(int)buttonId] = enabled;

			if (_parentWizard != null)
			{
				_parentWizard.UpdateButtons();
			}
		}

		internal void FireEnter(EventArgs e)
		{
			OnSetActive(e);
		}

		internal void FireLeave(EventArgs e)
		{
			OnKillActive(e);
		}

		/// <summary>
		/// Validates the page; returns false when the page refuses the move or the save.
		/// </summary>
		internal bool FireValidatePage(ValidationEventArgs.ValidationCause cause)
		{
			ValidationEventArgs args = new ValidationEventArgs(cause);
			OnValidatingPage(args);
			return !args.Cancel;
		}

		/// <summary>
		/// Called when the page becomes the active page.
		/// </summary>
		protected virtual void OnSetActive(EventArgs e)
		{
		}

		/// <summary>
		/// Called when the page stops being the active page.
		/// </summary>
		protected virtual void OnKillActive(EventArgs e)
		{
		}

		/// <summary>
		/// Called before the page is left or saved; set Cancel to refuse. The argument is a ValidationEventArgs.
		/// </summary>
		protected virtual void OnValidatingPage(CancelEventArgs e)
		{
		}
	}
}
