using System;

namespace Tallatix.InternetUpdate.BL.Marketing
{
	public interface INewsItem
	{
		String Product { get; set; }
		String Link { get; set; }
		/// <summary>
		/// Nullable, since an entry may carry no date. Check HasValue before sorting or formatting.
		/// </summary>
		DateTime? Date { get; set; }
		String Description { get; set; }
		Boolean IsRead { get; set; }
		String Guid { get; set; }
		IFeedItem FeedItem { get; set; }
		String Title { get; set; }
	}
}
