/*
 * Holds one news entry as a plain settable record: product, title, description, link, an optional
 * date, a read flag, an identifier string and the feed item it belongs to. Each property is backed
 * by its own field with no validation or change notification, so values are kept exactly as
 * assigned, null included.
 */
using System;

namespace Tallatix.InternetUpdate.BL.Marketing
{
    public class NewsItem : INewsItem
    {
        public NewsItem()
        {
        }

        private string _product;
        public string Product
        {
            get { return _product; }
            set { _product = value; }
        }

        private string _link;
        public string Link
        {
            get { return _link; }
            set { _link = value; }
        }

        /// <summary>
        /// Nullable, so an entry without a date keeps null.
        /// </summary>
        private DateTime? _date;
        public DateTime? Date
        {
            get { return _date; }
            set { _date = value; }
        }

        private string _descr;
        public string Description
        {
            get { return _descr; }
            set { _descr = value; }
        }

        private bool _IsRead;
        public bool IsRead
        {
            get { return _IsRead; }
            set { _IsRead = value; }
        }

        private string _guid;
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        private IFeedItem _feedItem;
        public IFeedItem FeedItem
        {
            get { return _feedItem; }
            set { _feedItem = value; }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
    }
}
