/*
 * Describes one news entry: product, link, optional date, text, read flag, identifier, title and
 * the feed item it belongs to.
 */
using System;

namespace Tallatix.InternetUpdate.BL.Marketing
{
	/// <summary>
	/// Interface für die News
	/// </summary>
	public interface INewsItem
	{
		string Product { get;set;}
		string Link { get;set;}
		/// <summary>
		/// Nullable, since an entry may carry no date. Check HasValue before sorting or formatting.
		/// </summary>
		DateTime? Date { get;set;}
		string Description { get;set;}
		bool IsRead { get;set;}
		string Guid { get;set;}
		IFeedItem FeedItem { get; set; }
		string Title { get; set; }
	}
}
