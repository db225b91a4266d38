using System;
using System.Collections.Generic;
using WF = System.Windows.Forms;

namespace Tallatix.InternetUpdate.BL.Marketing
{
	/// <summary>
	/// Has two separate events. FeedModified is for feed state, and NewsStateChanged, per its
	/// comment, fires on every create, change and delete of news entries.
	/// </summary>
	public interface IFeedManager
	{
		/// <summary>
		///			If NewsState changed event.
		/// </summary>
		event FeedModifiedHandler FeedModified;
		
		
		
		
		//---------------------------------------------------------------------
		//                  Laden der FeedListe
		//---------------------------------------------------------------------

		/// <summary>
		///		Loads lxfeedcfg.xml from the default feed directory.
		/// </summary>
		bool LoadFeedList( WF.IWin32Window parent );
		
		/// <summary>
		///		Loads lxfeedcfg.xml from the specified feed directory.
		/// </summary>
		bool LoadFeedListFromDirectory( WF.IWin32Window parent, string feedDirectory);
		
		/// <summary>
		///			Checks all news which are defined in the FeedList.
		/// </summary>
		void CheckForNews( IContextMode manualMode );

		/// <summary>
		///		FeedList in LISA.
		/// </summary>
		List<IFeedItem> FeedItems { get; }
		
		/// <summary>
		/// The INewsItem overload needs no separate link, since a news item carries its own
		/// FeedItem and Link.
		/// </summary>
		string GetMappedFileName( IFeedItem item, String link );
		string GetMappedFileName( INewsItem newsItem );
		string GetFileMapping( IFeedItem item, String link );

		void UpdateNewsList();
		List<INewsItem> GetNewsList();
		
		void SetItemValue(INewsItem newsItem, String element, String value);
		
		/// <summary>
		/// The read state these methods change is the one exposed as INewsItem.IsRead.
		/// </summary>
		void MarkItemAsUnread(INewsItem newsItem);
		void MarkItemAsRead(INewsItem newsItem);


		//---------------------------------------------------------------------
		//               wegen Etwas - Bringst - Mit - Flag !
		// wird bei jedem Anlegen, Ändern und Löschen von Newseinträgen (setItemState) gefeuert.
		event EventHandler NewsStateChanged;

		/// <summary>
		/// Sets whether to show error messages or not. True if error messages should be displayed.
		/// </summary>
		bool ShowErrors { set; }


		/// <summary>
		/// Loads an alternate feed info file for a given product.
		/// </summary>
		void LoadFeedInfoForProductId( WF.IWin32Window parent, String prodId );
		
		int UnreadMessagesCount { get; }
		int MessagesCount { get; }

		/// <summary>
		/// Returns feed directory (main, not sub feed folder).
		/// </summary>
		string GetDefaultFeedDirectory();
		
		/// <summary>
		/// Returns response date for a given feed id.
		/// </summary>
		string GetResponseDate(string feedId);
	}
}
