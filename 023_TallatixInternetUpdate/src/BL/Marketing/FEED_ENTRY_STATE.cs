namespace Tallatix.InternetUpdate.BL.Marketing
{
	/// <summary>
	///		Specifies the state of a feed item.
	/// </summary>
	/// <remarks>
	///		<para><b>STATE_ENTRY_UNREAD</b></para>
	///		<para><b>STATE_ENTRY_READ</b></para>
	/// </remarks>
	public enum FEED_ENTRY_STATE
	{
		/// <summary>
		/// UNREAD is 0, so an unassigned value reads as unread.
		/// </summary>
		STATE_ENTRY_UNREAD,
		STATE_ENTRY_READ
	}
}
