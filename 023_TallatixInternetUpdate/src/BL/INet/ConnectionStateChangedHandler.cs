namespace Tallatix.InternetUpdate.BL.INet
{
	/// <summary>
	/// A delegate type for hooking up change notifications.
	/// </summary>
	public delegate void ConnectionStateChangedHandler(object sender, ConnectionStateChangedEventArgs e);
}
