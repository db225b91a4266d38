using System;

namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// DownloadCompleteEventArgs: Klasse zum Übergeben der Ereignis-Parameter an das Event-Handling
	/// </summary>
	public class DownloadCompleteEventArgs : EventArgs
	{
		/// <summary>
		/// Fertig geladene Downloads
		/// </summary>
		private readonly IDownloadItem _downloadItem;

		/// <summary>
		/// Getter für die Property DownloadItem
		/// </summary>
		public IDownloadItem DownloadItem
		{
			get { return _downloadItem; }
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="downloadItem">IDownloadItem mit den fertig geladenen Downloads</param>
		public DownloadCompleteEventArgs(IDownloadItem downloadItem)
		{
			// The reference is stored as given and is not checked, so handlers may receive a null
			// item.
			_downloadItem = downloadItem;
		}
	}
}
