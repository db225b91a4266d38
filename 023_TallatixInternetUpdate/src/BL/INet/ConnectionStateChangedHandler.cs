namespace Tallatix.InternetUpdate.BL.INet
{
	/// <summary>
	/// Delegate
	/// </summary>
	public delegate void ConnectionStateChangedHandler(object sender, ConnectionStateChangedEventArgs e);
}
