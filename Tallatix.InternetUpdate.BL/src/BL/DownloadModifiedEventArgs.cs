using System;

namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// Provides information about download progress.
	/// </summary>
	public class DownloadModifiedEventArgs : EventArgs
	{
		private readonly IDownloadItem _item;
		/// <summary>
		/// Passed through unchecked, so the value is not guaranteed to lie between 0 and 100.
		/// </summary>
		private readonly int _percentTransferred;
		
		/// <summary>
		/// The amount of data which been downloaded in percentage of the total.
		/// </summary>
		public int PercentTransferred
		{
			get {return _percentTransferred;}
		}
		
		/// <summary>
		/// The download item for which information is provided about the download progress.
		/// </summary>
		public IDownloadItem DownloadItem
		{
			get{ return _item;}
		}

		/// <summary>
		/// Initialize an instance of the DownLoadModifiedEventArgs class.
		/// </summary>
		/// <param name="item">The downloadItem for which this event should be raised</param>
		/// <param name="percentageTransferred">Int indicating progress in percent</param>
		public DownloadModifiedEventArgs(IDownloadItem item, int percentageTransferred)
		{
			_item = item;
			_percentTransferred = percentageTransferred;
		}
	}
}
