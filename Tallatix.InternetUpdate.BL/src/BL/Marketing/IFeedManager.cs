using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate.BL.Marketing
{
  /// <summary>
  /// Manages the configured product news feeds and their news entries. Read state changes go
  /// through MarkItemAsRead and MarkItemAsUnread, and listeners learn of them through
  /// NewsStateChanged. UnreadMessagesCount and MessagesCount report the totals across the news
  /// list.
  /// </summary>
  public interface IFeedManager
  {
    /// <summary>
    /// Occurs when [feed modified].
    /// </summary>
    event FeedModifiedHandler FeedModified;

    /// <summary>
    /// Loads the feed list.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <returns></returns>
    bool LoadFeedList(IWin32Window parent);

    /// <summary>
    /// Loads the feed list from directory.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="feedDirectory">The feed directory.</param>
    /// <returns></returns>
    bool LoadFeedListFromDirectory(IWin32Window parent, string feedDirectory);

    /// <summary>
    /// Checks for news.
    /// </summary>
    void CheckForNews(IContextMode manualMode);

    /// <summary>
    /// Gets the config list.
    /// </summary>
    /// <value>The config list.</value>
    List<IFeedItem> FeedItems { get; }

    /// <summary>
    /// Maps a link of the given feed to a local file name.
    /// </summary>
    string GetMappedFileName(IFeedItem item, string link);

    /// <summary>
    /// Maps a news entry to its local file name.
    /// </summary>
    string GetMappedFileName(INewsItem newsItem);

    /// <summary>
    /// Gets the file mapping.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="link">The link.</param>
    /// <returns></returns>
    string GetFileMapping(IFeedItem item, string link);

    /// <summary>
    /// Updates the news list.
    /// </summary>
    void UpdateNewsList();

    /// <summary>
    /// Gets the news list.
    /// </summary>
    /// <returns></returns>
    List<INewsItem> GetNewsList();

    /// <summary>
    /// Sets the item value.
    /// </summary>
    /// <param name="newsItem">The news item.</param>
    /// <param name="element">The element.</param>
    /// <param name="value">The value.</param>
    void SetItemValue(INewsItem newsItem, string element, string value);

    /// <summary>
    /// Marks the item as unread.
    /// </summary>
    /// <param name="newsItem">The news item.</param>
    void MarkItemAsUnread(INewsItem newsItem);

    /// <summary>
    /// Marks the item as read.
    /// </summary>
    /// <param name="newsItem">The news item.</param>
    void MarkItemAsRead(INewsItem newsItem);

    /// <summary>
    /// Occurs when [news state changed].
    /// </summary>
    event System.EventHandler NewsStateChanged;

    /// <summary>
    /// Gets the unread messages count.
    /// </summary>
    /// <value>The unread messages count.</value>
    int UnreadMessagesCount { get; }

    /// <summary>
    /// Gets the messages count.
    /// </summary>
    /// <value>The messages count.</value>
    int MessagesCount { get; }

    /// <summary>
    /// Feed directory used when no explicit directory is passed to LoadFeedListFromDirectory.
    /// </summary>
    string GetDefaultFeedDirectory();

    /// <summary>
    /// Sets a value indicating whether [show errors].
    /// </summary>
    /// <value><c>true</c> if [show errors]; otherwise, <c>false</c>.</value>
    bool ShowErrors{set;}

    /// <summary>
    /// Loads the feed info for product id.
    /// </summary>
    /// <param name="prodId">The prod id.</param>
    void LoadFeedInfoForProductId(IWin32Window parent, string prodId);

    /// <summary>
    /// Returns the stored response date for the feed with this ID.
    /// </summary>
    string GetResponseDate(string feedId);
  }
}
