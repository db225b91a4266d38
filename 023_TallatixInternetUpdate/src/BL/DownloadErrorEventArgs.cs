using System;

namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// DownloadErrorEventArgs: Klasse zum Übergeben der Ereignis-Parameter an das Event-Handling
	/// </summary>
	public class DownloadErrorEventArgs : EventArgs
	{
		// ErrorText
		private readonly string _ErrorText;

		// DownloadItem
		private IDownloadItem _item;

		// Getter für die Property DownloadItem
		public IDownloadItem DownloadItem {
			get { return _item; }
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="item">DownloadItem der Non-Pro Updates</param>
		/// <param name="errorText">Enthaelt den/die Fehlertext/e fuer die Non-Pro Updates</param>
		public DownloadErrorEventArgs(IDownloadItem item, string errorText)
		{
			// Neither argument is checked; handlers may get a null item or null text. Callers in
			// this code pass a translated HTTP status text or an exception message.
			_item = item;
			_ErrorText = errorText;
		}
		/// <summary>
		/// Getter für die Property ErrorText
		/// </summary>
		public string ErrorText
		{
			get { return _ErrorText; }
		}
	}
}
