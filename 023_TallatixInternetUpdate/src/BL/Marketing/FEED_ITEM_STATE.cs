namespace Tallatix.InternetUpdate.BL.Marketing
{
	/// <summary>
	///		Specifies the states of a feed item
	/// </summary>
	/// <remarks>
	///		<para><b>STATE_DOWNLOAD_ERROR</b></para>
	///		<para><b>STATE_UPDATE_AVAILABLE</b></para>
	///		<para><b>STATE_FEED_UP_TO_DATE</b></para>
	/// </remarks>
	public enum FEED_ITEM_STATE
	{
		/// <summary>
		/// STATE_DOWNLOAD_ERROR is 0, so an unassigned value reads as a download error rather than
		/// up to date.
		/// </summary>
		STATE_DOWNLOAD_ERROR,
		STATE_UPDATE_AVAILABLE,
		STATE_FEED_UP_TO_DATE
	}
}
