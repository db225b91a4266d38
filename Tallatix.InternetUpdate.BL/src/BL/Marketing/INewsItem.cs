/*
 * Holds the fields and read flag of one news entry. Date is nullable, so an entry may have no
 * date.
 */
using System;

namespace Tallatix.InternetUpdate.BL.Marketing
{
  public interface INewsItem
  {
    string Product { get; set; }

    string Link { get; set; }

    DateTime? Date { get; set; }

    string Description { get; set; }

    bool IsRead { get; set; }

    string Guid { get; set; }

    IFeedItem FeedItem { get; set; }

    string Title { get; set; }
  }
}
