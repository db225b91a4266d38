/*
 * Read-only record for one LDC file to download: its source URL, local file name, backup path,
 * display name, optional local URL and online registration file, all fixed in the constructor.
 */
using System.IO;
using Hmg.InstallationService.Client;
using Tallatix.InternetUpdate.BL.Configuration;

namespace Tallatix.InternetUpdate.BL
{
    public class LDCDownloadItem
    {
        private readonly string _ldcBackupPath;
        private readonly string _onlineRegFile;

        public string LDCBackupPath
        {
            get
            {
                return _ldcBackupPath;
            }
        }

        public string OnlineRegFile
        {
            get
            {
                return _onlineRegFile;
            }
        }

		public LDCDownloadItem(string url, string ldcFilename, string ldcBackupPath, string name, string localurl, string onlineRegFile)
		{
			FileInfo info = new FileInfo(ldcFilename);
			_url = url;
			_ldcFilename = ldcFilename;
			_name = name;
			_localurl = localurl;
			_ldcBackupPath = ldcBackupPath;
			_onlineRegFile = onlineRegFile;
		}



		private readonly string _url;
		private readonly string _ldcFilename;
		private readonly string _name;
		private readonly string _localurl;

		public string Url { get { return _url; } }
		public string LDCFilename { get { return _ldcFilename; } }
		public string Name { get { return _name; } }
		public string LocalUrl { get { return _localurl; } }
		/// <summary>
		/// A non-empty local URL marks a Pro item, so an item built with an empty local URL reports
		/// false.
		/// </summary>
		public bool IsProItem { get { return _localurl.Length > 0; } }
}
}
