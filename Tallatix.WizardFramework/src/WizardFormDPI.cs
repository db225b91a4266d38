using System.Windows.Forms;

namespace Tallatix.WizardFramework
{
	/// <summary>
	/// Wizard form for high DPI screens; WizardForm.OnLayout already rescales from 96 DPI.
	/// </summary>
	public class WizardFormDPI : WizardForm
	{
	}

	/// <summary>
	/// Split container of the wizard form; the form's OnLayout scales it together with its panels.
	/// </summary>
	public class SplitContainerDPI : SplitContainer
	{
	}
}
