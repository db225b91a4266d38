/*
 * Declares the read states of feed entries, the download states of feed items, and the delegate
 * for feed-modified events.
 */
namespace Tallatix.InternetUpdate.BL.Marketing
{
  public enum FEED_ENTRY_STATE : int
  {
    STATE_ENTRY_UNREAD = 0,
    STATE_ENTRY_READ = 1
  }

  public enum FEED_ITEM_STATE : int
  {
    STATE_DOWNLOAD_ERROR = 0,
    STATE_UPDATE_AVAILABLE = 1,
    STATE_FEED_UP_TO_DATE = 2
  }

  public delegate void FeedModifiedHandler(object sender, FeedModifiedEventArgs e);
}
