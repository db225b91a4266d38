namespace Tallatix.InternetUpdate.BL.Marketing
{
	/// <summary>
	/// A delegate type for hooking up DownloadItem state notifications.
	/// </summary>
	public delegate void FeedModifiedHandler(object sender, FeedModifiedEventArgs e);
}
