/*
 * Event data that carries the download item whose download has finished, set once in the
 * constructor and read through DownloadItem.
 */
using System;
using Hmg.InstallationService.Client;
using Tallatix.InternetUpdate.BL.Configuration;

namespace Tallatix.InternetUpdate.BL
{
	public class DownloadCompleteEventArgs : EventArgs
	{
		private readonly IDownloadItem _downloadItem;
		public IDownloadItem DownloadItem
		{
			get
			{
				return _downloadItem;
			}
		}
		public DownloadCompleteEventArgs(IDownloadItem downloadItem)
		{
			_downloadItem = downloadItem;
		}
	}
}
