using System;

namespace Tallatix.InternetUpdate.BL.Marketing
{
	/// <summary>
	/// FeedModifiedEventArgs: Klasse zum Übergeben der Ereignis-Parameter an das Event-Handling
	/// </summary>
	public class FeedModifiedEventArgs : EventArgs
	{
		/// <summary>
		/// Name des veränderten Items
		/// </summary>
		private string _feedName;
		/// <summary>
		/// Status des veränderten Items
		/// </summary>
		private FEED_ITEM_STATE _state;

		/// <summary>
		/// Getter für Property FeedName
		/// </summary>
		public string FeedName
		{
			get { return _feedName; }
		}

		/// <summary>
		/// Getter für Property State
		/// </summary>
		public FEED_ITEM_STATE State
		{
			get { return _state; }
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="feedName">Name des veränderten Items</param>
		/// <param name="state">Status des FeedItems</param>
		public FeedModifiedEventArgs(string feedName, FEED_ITEM_STATE state)
		{
			// Both values are stored unchecked and exposed read-only; handlers may see a null
			// name.
			_feedName = feedName;
			_state = state;
		}
	}
}
