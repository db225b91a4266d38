using System.Windows.Forms;

namespace Tallatix.InternetUpdate
{
    /// <summary>
    /// The splitter between the news text and the page of a news item.
    /// </summary>
    public class FeedControlSplitter : Splitter
    {
        public FeedControlSplitter()
        {
            MinExtra = 50;
            MinSize = 50;
        }
    }
}
