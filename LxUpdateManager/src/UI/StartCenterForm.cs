/*
 * Start window that sums up the pending updates and news, runs a search on request, and opens the
 * other pages through IMainFormManager. The constructor subscribes to the connection checker and
 * the FeedManager singleton, and OnClosed removes exactly those handlers. Those events can arrive
 * off the UI thread, so both handlers post their work with BeginInvoke before touching controls.
 * RefreshState rebuilds every label from the download manager, the configuration and the feed
 * manager. SearchNow marks a search as running, and the next connection-state change ends it,
 * re-enables the button and reports the outcome.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.General;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.InternetUpdate.BL.Marketing;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.UI
{
    /// <summary>
    /// The program's start window: the state of the updates and news, a search now, and the way to
    /// the update, news and options windows.
    /// </summary>
    public class StartCenterForm : Form
    {
        private static readonly Logger logger = LogManager.GetLogger("StartCenterForm");

        private readonly IMainFormManager _mainFormManager;
        private readonly INetStateChecker _inetStateChecker;
        /// <summary>
        /// True from OnActivated until OnDeactivate or OnClosed, and exposed through IsActivated.
        /// </summary>
        private bool _isActivated;
        /// <summary>
        /// Set by SearchNow and cleared by the first connection-state change handled after it. Only
        /// that change produces a result message.
        /// </summary>
        private bool _searching;
        private Label _labelTitle;
        private GroupBox _groupUpdates;
        private Label _labelUpdates;
        private Label _labelLastCheck;
        private Button _buttonUpdates;
        private Button _buttonSearch;
        private GroupBox _groupNews;
        private Label _labelNews;
        private Button _buttonNews;
        private Button _buttonOptions;
        private Button _buttonClose;
        private Label _labelState;

        public StartCenterForm(IMainFormManager mainFormManager, INetStateChecker inetStateChecker)
        {
            _mainFormManager = mainFormManager;
            _inetStateChecker = inetStateChecker;
            InitializeComponent();
            Text = ResourcesEx.ProgramTitle;
            _labelTitle.Text = ResourcesEx.ProgramTitle;
            // A null checker is allowed here, and then no connection events arrive.
            if (_inetStateChecker != null)
            {
                _inetStateChecker.ConnectionStateChanged += _inetStateChecker_ConnectionStateChanged;
            }
            // Both feed events share one handler, because either one only needs a redraw of the
            // counts.
            FeedManager.Instance.NewsStateChanged += FeedManager_NewsStateChanged;
            FeedManager.Instance.FeedModified += FeedManager_NewsStateChanged;
        }

        public bool IsActivated
        {
            get { return _isActivated; }
        }

        /// <summary>
        /// Searches for updates and news now; the answer comes as a change of the connection state.
        /// </summary>
        public void SearchNow()
        {
            logger.Info("Manuelle Suche gestartet");
            _searching = true;
            _labelState.Text = "Suche nach Aktualisierungen ...";
            _buttonSearch.Enabled = false;
            // No result is returned here; it arrives later through ConnectionStateChanged and
            // OnConnectionStateChanged.
            _inetStateChecker.CheckNow(new ContextMode(this));
        }

        public void CloseForm()
        {
            Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            FormUtil.DefaultOnLoad(this);
            RefreshState();
            base.OnLoad(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            _isActivated = true;
            // Refreshing on each activation picks up changes made while another window had focus.
            RefreshState();
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            _isActivated = false;
            base.OnDeactivate(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            _isActivated = false;
            // Unsubscribing keeps the long-lived checker and FeedManager from calling into a
            // closed form.
            if (_inetStateChecker != null)
            {
                _inetStateChecker.ConnectionStateChanged -= _inetStateChecker_ConnectionStateChanged;
            }
            FeedManager.Instance.NewsStateChanged -= FeedManager_NewsStateChanged;
            FeedManager.Instance.FeedModified -= FeedManager_NewsStateChanged;
            base.OnClosed(e);
        }

        private void RefreshState()
        {
            IDownloadManager downloadManager = ConfigManager.Instance.DownloadManager;
            int available = downloadManager.GetDownloadItemCount(DOWNLOAD_ITEM_STATE.STATE_AVAILABLE | DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR);
            int downloaded = downloadManager.GetDownloadItemCount(DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED | DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR);
            if (available + downloaded == 0)
            {
                _labelUpdates.Text = "Ihre Programme sind auf dem neuesten Stand.";
            }
            else
            {
                // Error states count with their group, so 2 available plus 1 with a download error
                // plus 1 downloaded gives "Verfügbare Aktualisierungen: 4, davon heruntergeladen:
                // 1".
                _labelUpdates.Text = string.Format("Verfügbare Aktualisierungen: {0}, davon heruntergeladen: {1}", available + downloaded, downloaded);
            }

            DateTime lastCheck = ConfigManager.Instance.GetLastSuccessfulCheckDate();
            // DateTime.MinValue marks that no check has succeeded yet; otherwise "g" prints the
            // short date and time of the current culture.
            _labelLastCheck.Text = "Letzte erfolgreiche Suche: " + (lastCheck == DateTime.MinValue ? "noch nie" : lastCheck.ToString("g"));

            IFeedManager feedManager = FeedManager.Instance;
            _labelNews.Text = string.Format("Nachrichten: {0}, davon ungelesen: {1}", feedManager.MessagesCount, feedManager.UnreadMessagesCount);
        }

        private void _inetStateChecker_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // BeginInvoke needs a live window handle, so events before the handle exists or after
            // disposal are dropped.
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            try
            {
                BeginInvoke(new Action(() => OnConnectionStateChanged(e.ConnectionState)));
            }
            catch (InvalidOperationException ex)
            {
                logger.Error("BeginInvoke call failed in ConnectionStateChanged: " + ex.Message);
            }
        }

        private void OnConnectionStateChanged(eConnectionState state)
        {
            // The form may close between posting and running.
            if (IsDisposed)
            {
                return;
            }
            // Every connection change refreshes the counts, even when no search is running.
            RefreshState();
            if (!_searching)
            {
                return;
            }
            _searching = false;
            _buttonSearch.Enabled = true;
            switch (state)
            {
                case eConnectionState.ServerStatusOK:
                    _labelState.Text = "Suche beendet.";
                    break;
                case eConnectionState.ServerStatusOverloaded:
                    _labelState.Text = "Der Server ist zur Zeit überlastet.";
                    INetStateChecker.ShowMessageServerOverloaded();
                    break;
                // Any state other than OK and overloaded counts as no connection and opens a modal
                // message.
                default:
                    _labelState.Text = "Keine Verbindung zum Server.";
                    using (var form = new MessageFormNoInternet())
                    {
                        form.ShowDialog(this);
                    }
                    break;
            }
        }

        private void FeedManager_NewsStateChanged(object sender, EventArgs e)
        {
            // The news state may change on the checking thread.
            if (!IsDisposed && IsHandleCreated)
            {
                // Posted to the UI thread for the same reason as the connection handler.
                BeginInvoke(new Action(RefreshState));
            }
        }

        private void InitializeComponent()
        {
            _labelTitle = new Label();
            _groupUpdates = new GroupBox();
            _labelUpdates = new Label();
            _labelLastCheck = new Label();
            _buttonUpdates = new Button();
            _buttonSearch = new Button();
            _groupNews = new GroupBox();
            _labelNews = new Label();
            _buttonNews = new Button();
            _buttonOptions = new Button();
            _buttonClose = new Button();
            _labelState = new Label();
            _groupUpdates.SuspendLayout();
            _groupNews.SuspendLayout();
            SuspendLayout();
            // 
            // _labelTitle
            // 
            _labelTitle.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
            _labelTitle.Location = new Point(12, 9);
            _labelTitle.Name = "_labelTitle";
            _labelTitle.Size = new Size(456, 24);
            // 
            // _groupUpdates
            // 
            _groupUpdates.Controls.Add(_labelUpdates);
            _groupUpdates.Controls.Add(_labelLastCheck);
            _groupUpdates.Controls.Add(_buttonUpdates);
            _groupUpdates.Controls.Add(_buttonSearch);
            _groupUpdates.Location = new Point(12, 40);
            _groupUpdates.Name = "_groupUpdates";
            _groupUpdates.Size = new Size(456, 110);
            _groupUpdates.Text = "Aktualisierungen";
            _labelUpdates.Location = new Point(10, 22);
            _labelUpdates.Name = "_labelUpdates";
            _labelUpdates.Size = new Size(436, 18);
            _labelLastCheck.Location = new Point(10, 44);
            _labelLastCheck.Name = "_labelLastCheck";
            _labelLastCheck.Size = new Size(436, 18);
            _buttonUpdates.Location = new Point(10, 72);
            _buttonUpdates.Name = "_buttonUpdates";
            _buttonUpdates.Size = new Size(200, 26);
            _buttonUpdates.Text = "&Aktualisierungen anzeigen...";
            _buttonUpdates.Click += (sender, e) => _mainFormManager.ShowPage(MainForm.Page.PageUpdate);
            _buttonSearch.Location = new Point(246, 72);
            _buttonSearch.Name = "_buttonSearch";
            _buttonSearch.Size = new Size(200, 26);
            _buttonSearch.Text = "&Jetzt suchen";
            _buttonSearch.Click += (sender, e) => SearchNow();
            // 
            // _groupNews
            // 
            _groupNews.Controls.Add(_labelNews);
            _groupNews.Controls.Add(_buttonNews);
            _groupNews.Location = new Point(12, 158);
            _groupNews.Name = "_groupNews";
            _groupNews.Size = new Size(456, 84);
            _groupNews.Text = "Nachrichten";
            _labelNews.Location = new Point(10, 22);
            _labelNews.Name = "_labelNews";
            _labelNews.Size = new Size(436, 18);
            _buttonNews.Location = new Point(10, 48);
            _buttonNews.Name = "_buttonNews";
            _buttonNews.Size = new Size(200, 26);
            _buttonNews.Text = "&Nachrichten anzeigen...";
            _buttonNews.Click += (sender, e) => _mainFormManager.ShowPage(MainForm.Page.PageNews);
            // 
            // _labelState, _buttonOptions, _buttonClose
            // 
            _labelState.Location = new Point(12, 252);
            _labelState.Name = "_labelState";
            _labelState.Size = new Size(456, 18);
            _buttonOptions.Location = new Point(12, 278);
            _buttonOptions.Name = "_buttonOptions";
            _buttonOptions.Size = new Size(140, 26);
            _buttonOptions.Text = "&Einstellungen...";
            _buttonOptions.Click += (sender, e) => _mainFormManager.ShowPage(MainForm.Page.PageOptions);
            _buttonClose.DialogResult = DialogResult.Cancel;
            _buttonClose.Location = new Point(358, 278);
            _buttonClose.Name = "_buttonClose";
            _buttonClose.Size = new Size(110, 26);
            _buttonClose.Text = "&Schließen";
            _buttonClose.Click += (sender, e) => Close();
            // 
            // StartCenterForm
            // 
            CancelButton = _buttonClose;
            ClientSize = new Size(480, 316);
            Controls.Add(_labelTitle);
            Controls.Add(_groupUpdates);
            Controls.Add(_groupNews);
            Controls.Add(_labelState);
            Controls.Add(_buttonOptions);
            Controls.Add(_buttonClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "StartCenterForm";
            StartPosition = FormStartPosition.CenterScreen;
            _groupUpdates.ResumeLayout(false);
            _groupNews.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
