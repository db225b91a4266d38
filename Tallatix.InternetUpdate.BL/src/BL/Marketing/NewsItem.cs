/*
 * Mutable data holder for one news entry that implements INewsItem: each property reads and writes
 * its own private field with no validation, conversion or change notification. A new instance has
 * null strings, a null Date, a null FeedItem and IsRead false until callers assign values.
 */
using System;
using Tallatix.Components.LxWebAccess;
using Hmg.Core.Diagnostics.Logging;
using System.Management;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.Feedback;


namespace Tallatix.InternetUpdate.BL.Marketing
{
    #region NewsItem

    public class NewsItem : INewsItem
    {
        private string _product;
        private string _link;
        /// <summary>
        /// Nullable so an entry without a date stays null instead of holding DateTime.MinValue.
        /// </summary>
        private Nullable<DateTime> _date;
        private string _descr;
        private bool _IsRead;
        private string _guid;
        private IFeedItem _feedItem;
        private string _title;

        #region INewsItem-Implementierung

        public NewsItem()
        {

        }

        public string Product
        {
            get { return _product; }
            set { _product = value; }
        }
        public string Link
        {
            get { return _link; }
            set { _link = value; }
        }
        public Nullable<DateTime> Date
        {
            get { return _date; }
            set { _date = value; }
        }
        public string Description
        {
            get { return _descr; }
            set { _descr = value; }
        }
        public bool IsRead
        {
            get { return _IsRead; }
            set { _IsRead = value; }
        }
        /// <summary>
        /// Kept as a string; nothing here parses or checks it as a Guid.
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        /// <summary>
        /// Stores the reference it is given; nothing here ties it to the other properties.
        /// </summary>
        public IFeedItem FeedItem
        {
            get { return _feedItem; }
            set { _feedItem = value; }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        #endregion
    }
    #endregion

}
