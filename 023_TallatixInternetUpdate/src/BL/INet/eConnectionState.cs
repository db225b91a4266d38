namespace Tallatix.InternetUpdate.BL.INet
{
	/// <summary>
	///		Specifies the state of LXINTUPD's connection to the internet.
	/// </summary>
	/// <remarks>
	///		<para><b>NotConnected</b></para>
	///		<para>LXINTUPD couldn't connect to the internet. The LDC or file can not be loaded.</para>
	///		<para><b>Connected</b></para>
	///		<para>LXINTUPD could connect to the internet.</para>
	///		<para><b>ServerStatusOK</b></para>
	///		<para>LXINTUPD could connect to the internet and the server is not full.</para>
	///		<para><b>ServerStatusFull</b></para>
	///		<para>LXINTUPD could connect to the internet, but the server is full.</para>
	/// </remarks>
	public enum eConnectionState
	{
		/// <summary>
		/// Values are distinct bits, but the enum has no [Flags]. A combination such as Connected |
		/// ServerStatusOK (3) therefore prints as "3".
		/// </summary>
		NotConnected = 0,
		Connected = 1,
		ServerStatusOK = 2,
		ServerStatusFull = 4
	}
}
