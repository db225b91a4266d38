/*
 * Event data pairing a feed name with a FEED_ITEM_STATE, both set only in the constructor and
 * exposed as read-only properties.
 */
using System;

namespace Tallatix.InternetUpdate.BL.Marketing
{
	public class FeedModifiedEventArgs : EventArgs
	{
		private string _feedName;

		public string FeedName
		{
			get { return _feedName; }
		}

		private FEED_ITEM_STATE _state;

		public FEED_ITEM_STATE State
		{
			get { return _state; }
		}

		public FeedModifiedEventArgs(string feedName, FEED_ITEM_STATE state)
		{
			_feedName = feedName;
			_state = state;
		}
	}
}
