namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// Asks the user to confirm the Installation of the selected updates; OK starts it.
	/// </summary>
	public class ConfirmInstallationForm : ConfirmForm
	{
		public ConfirmInstallationForm(string message)
			: base(message, "Installation bestätigen", "&Installieren")
		{
		}
	}
}
