namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// Asks the user to confirm the Download of the selected updates; OK starts it.
	/// </summary>
	public class ConfirmDownloadForm : ConfirmForm
	{
		public ConfirmDownloadForm(string message)
			: base(message, "Download bestätigen", "&Herunterladen")
		{
		}
	}
}
