/*
 * Shows the news of the feed manager as a list, with unread items in bold, and the chosen item's
 * page below. Selecting an item marks it as read. The manager's events refill the list on the UI
 * thread. The form subscribes in the constructor and unsubscribes in OnClosed, so the long-lived
 * manager does not keep calling a closed form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL.General;
using Tallatix.InternetUpdate.BL.Marketing;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.UI
{
    /// <summary>
    /// The news window: the items of the feeds, unread ones in bold. The chosen item is shown with
    /// its page below and counts as read.
    /// </summary>
    public class FeedForm : Form
    {
        private static readonly Logger logger = LogManager.GetLogger("FeedForm");

        private readonly IFeedManager _feedManager;
        private ListView _listNews;
        private ColumnHeader _columnTitle;
        private ColumnHeader _columnDate;
        private ColumnHeader _columnFeed;
        private Splitter _splitter;
        private MessageControl _messageControl;
        private Panel _panelButtons;
        private Button _buttonUnread;
        private Button _buttonOpen;
        private Button _buttonPrint;
        private Button _buttonClose;

        public FeedForm()
        {
            _feedManager = FeedManager.Instance;
            InitializeComponent();
            Text = ResourcesEx.ProgramTitle + " - Nachrichten";
            // Both events only need a refill, so they share one handler.
            _feedManager.NewsStateChanged += _feedManager_NewsStateChanged;
            _feedManager.FeedModified += _feedManager_NewsStateChanged;
        }

        private INewsItem SelectedItem
        {
            // The INewsItem is kept in each row's Tag by FillList.
            get { return _listNews.SelectedItems.Count > 0 ? (INewsItem)_listNews.SelectedItems[0].Tag : null; }
        }

        protected override void OnLoad(EventArgs e)
        {
            FormUtil.DefaultOnLoad(this);
            FillList();
            base.OnLoad(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            _feedManager.NewsStateChanged -= _feedManager_NewsStateChanged;
            _feedManager.FeedModified -= _feedManager_NewsStateChanged;
            base.OnClosed(e);
        }

        private void FillList()
        {
            // Taken before the list is cleared, so the same item can be selected again after the
            // refill.
            INewsItem selected = SelectedItem;
            _listNews.BeginUpdate();
            _listNews.Items.Clear();
            foreach (INewsItem newsItem in _feedManager.GetNewsList())
            {
                var item = new ListViewItem(newsItem.Title);
                item.SubItems.Add(newsItem.Date.HasValue ? newsItem.Date.Value.ToString("d") : "");
                item.SubItems.Add(newsItem.FeedItem != null ? newsItem.FeedItem.Name : newsItem.Product);
                item.Tag = newsItem;
                if (!newsItem.IsRead)
                {
                    // Bold marks an unread item.
                    item.Font = new Font(_listNews.Font, FontStyle.Bold);
                }
                _listNews.Items.Add(item);
                // Only a read item is selected again. Selecting an unread one would raise
                // SelectedIndexChanged and mark it read at once, which would undo "mark as
                // unread".
                if (selected != null && newsItem.Guid == selected.Guid && newsItem.IsRead)
                {
                    item.Selected = true;
                }
            }
            _listNews.EndUpdate();
        }

        private void _listNews_SelectedIndexChanged(object sender, EventArgs e)
        {
            INewsItem newsItem = SelectedItem;
            // The three buttons act on the selection, so they are enabled only while a row is
            // selected.
            _buttonUnread.Enabled = _buttonOpen.Enabled = _buttonPrint.Enabled = newsItem != null;
            if (newsItem == null)
            {
                return;
            }
            _messageControl.Title = newsItem.Title;
            if (newsItem.Date.HasValue)
            {
                // Without a date the control keeps whatever date it had.
                _messageControl.Date = newsItem.Date.Value;
            }
            _messageControl.NewsItem = newsItem;
            // The page comes from the local copy that the news update fetched, else from its address.
            string fileName = _feedManager.GetMappedFileName(newsItem);
            _messageControl.HtmlFile = File.Exists(fileName) ? fileName : newsItem.Link;
            if (!newsItem.IsRead)
            {
                _feedManager.MarkItemAsRead(newsItem);
            }
        }

        /// <summary>
        /// Also raised on the checking thread after the news were fetched.
        /// </summary>
        private void _feedManager_NewsStateChanged(object sender, EventArgs e)
        {
            // BeginInvoke needs a live window handle. Events arriving before the handle exists or
            // after disposal are dropped, since OnLoad fills the list anyway.
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            // Moves the refill onto the UI thread without waiting for it.
            BeginInvoke(new Action(FillList));
        }

        private void _buttonUnread_Click(object sender, EventArgs e)
        {
            // Refilling shows the item in bold again and, since it is unread, leaves it
            // unselected.
            _feedManager.MarkItemAsUnread(SelectedItem);
            FillList();
        }

        private void _buttonOpen_Click(object sender, EventArgs e)
        {
            INewsItem newsItem = SelectedItem;
            // Items without a link do nothing.
            if (newsItem != null && !string.IsNullOrEmpty(newsItem.Link))
            {
                try
                {
                    // The link goes to the shell, which opens it in the default browser. Any
                    // failure is only logged.
                    Process.Start(newsItem.Link);
                }
                catch (Exception ex)
                {
                    logger.Error("Die Seite " + newsItem.Link + " konnte nicht geöffnet werden: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Docking follows the reverse order of Controls.Add. The button panel and the list take
        /// their edges first, the splitter sits below the list, and the message control, added
        /// first, fills what is left.
        /// </summary>
        private void InitializeComponent()
        {
            _listNews = new ListView();
            _columnTitle = new ColumnHeader();
            _columnDate = new ColumnHeader();
            _columnFeed = new ColumnHeader();
            _splitter = new Splitter();
            _messageControl = new MessageControl();
            _panelButtons = new Panel();
            _buttonUnread = new Button();
            _buttonOpen = new Button();
            _buttonPrint = new Button();
            _buttonClose = new Button();
            _panelButtons.SuspendLayout();
            SuspendLayout();
            // 
            // _listNews
            // 
            _listNews.Columns.AddRange(new[] { _columnTitle, _columnDate, _columnFeed });
            _listNews.Dock = DockStyle.Top;
            _listNews.FullRowSelect = true;
            _listNews.HideSelection = false;
            _listNews.MultiSelect = false;
            _listNews.Name = "_listNews";
            _listNews.Size = new Size(600, 160);
            _listNews.View = View.Details;
            _listNews.SelectedIndexChanged += _listNews_SelectedIndexChanged;
            _columnTitle.Text = "Titel";
            _columnTitle.Width = 340;
            _columnDate.Text = "Datum";
            _columnDate.Width = 90;
            _columnFeed.Text = "Quelle";
            _columnFeed.Width = 150;
            // 
            // _splitter
            // 
            _splitter.Dock = DockStyle.Top;
            _splitter.Name = "_splitter";
            _splitter.Size = new Size(600, 4);
            // 
            // _messageControl
            // 
            _messageControl.Dock = DockStyle.Fill;
            _messageControl.Name = "_messageControl";
            // 
            // _panelButtons
            // 
            _panelButtons.Controls.Add(_buttonUnread);
            _panelButtons.Controls.Add(_buttonOpen);
            _panelButtons.Controls.Add(_buttonPrint);
            _panelButtons.Controls.Add(_buttonClose);
            _panelButtons.Dock = DockStyle.Bottom;
            _panelButtons.Name = "_panelButtons";
            _panelButtons.Size = new Size(600, 40);
            _buttonUnread.Enabled = false;
            _buttonUnread.Location = new Point(8, 8);
            _buttonUnread.Name = "_buttonUnread";
            _buttonUnread.Size = new Size(160, 24);
            _buttonUnread.Text = "Als &ungelesen markieren";
            _buttonUnread.Click += _buttonUnread_Click;
            _buttonOpen.Enabled = false;
            _buttonOpen.Location = new Point(176, 8);
            _buttonOpen.Name = "_buttonOpen";
            _buttonOpen.Size = new Size(130, 24);
            _buttonOpen.Text = "Im &Browser öffnen";
            _buttonOpen.Click += _buttonOpen_Click;
            _buttonPrint.Enabled = false;
            _buttonPrint.Location = new Point(314, 8);
            _buttonPrint.Name = "_buttonPrint";
            _buttonPrint.Size = new Size(90, 24);
            _buttonPrint.Text = "&Drucken...";
            _buttonPrint.Click += (sender, e) => _messageControl.PrintPage();
            _buttonClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _buttonClose.DialogResult = DialogResult.Cancel;
            _buttonClose.Location = new Point(502, 8);
            _buttonClose.Name = "_buttonClose";
            _buttonClose.Size = new Size(90, 24);
            _buttonClose.Text = "&Schließen";
            _buttonClose.Click += (sender, e) => Close();
            // 
            // FeedForm
            // 
            CancelButton = _buttonClose;
            ClientSize = new Size(600, 620);
            Controls.Add(_messageControl);
            Controls.Add(_splitter);
            Controls.Add(_listNews);
            Controls.Add(_panelButtons);
            Name = "FeedForm";
            StartPosition = FormStartPosition.CenterScreen;
            _panelButtons.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
