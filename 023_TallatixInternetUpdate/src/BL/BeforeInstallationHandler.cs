namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// A delegate type for hooking up change notifications.
	/// </summary>
	public delegate void BeforeInstallationHandler(object sender, BeforeInstallationEventArgs e);
}
