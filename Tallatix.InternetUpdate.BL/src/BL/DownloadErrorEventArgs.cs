/*
 * Carries the failed download item and an error text to event handlers; both are fixed at
 * construction and are only exposed read-only.
 */
#region

using System;

#endregion

namespace Tallatix.InternetUpdate.BL
{
    public class DownloadErrorEventArgs : EventArgs
    {
        public IDownloadItem DownloadItem
        {
            get { return _item; }
        }

        #region public constructor(s)

        /// <summary>
        /// Neither argument is checked, so a null item or text reaches handlers as given.
        /// </summary>
        public DownloadErrorEventArgs(IDownloadItem item, string errorText)
        {
            _item = item;
            _ErrorText = errorText;
        }

        #endregion

        #region private field(s)

        private readonly string _ErrorText;
        private IDownloadItem _item;

        #endregion

        #region public properties

        public string ErrorText
        {
            get { return _ErrorText; }
        }

        #endregion
    }
}
