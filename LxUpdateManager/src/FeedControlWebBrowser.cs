using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.Marketing;

namespace Tallatix.InternetUpdate
{
    /// <summary>
    /// Shows the description of a news item, its markup left out.
    /// </summary>
    public class FeedControlWebBrowser : UserControl
    {
        private readonly TextBox _content;

        public FeedControlWebBrowser()
        {
            _content = new TextBox();
            _content.Multiline = true;
            _content.ReadOnly = true;
            _content.ScrollBars = ScrollBars.Vertical;
            _content.BorderStyle = BorderStyle.None;
            _content.Dock = DockStyle.Fill;
            Controls.Add(_content);
        }

        /// <summary>
        /// Shows the html content of an item of the feed; links are not resolved against a base address.
        /// </summary>
        public void SetContent(IFeedItem feedItem, string baseUrl, string html)
        {
            string text = Regex.Replace(html ?? "", @"<(br|/p|/div)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            _content.Text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim();
        }
    }
}
