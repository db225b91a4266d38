using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate.UI
{
    /// <summary>
    /// A popup at the lower right of the screen with a title, a text, a button to act now and one
    /// to act later. It closes by itself after its time, or when one of the two is clicked.
    /// </summary>
    public class TaskbarNotifierForm : Form
    {
        private readonly Label _labelTitle = new Label();
        private readonly Label _labelText = new Label();
        private readonly Button _buttonActNow = new Button();
        private readonly Button _buttonLater = new Button();
        private readonly Timer _closeTimer = new Timer();
        private IMainFormManager _mainFormManager;
        private MainForm.Page _page;

        public TaskbarNotifierForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised when the user clicks the button to act now.
        /// </summary>
        public event EventHandler ActNowClicked;

        /// <summary>
        /// An information about updates: acting now opens the popup's page in the owner. Otherwise
        /// the ActNowClicked handlers act.
        /// </summary>
        public bool UpdateInformation { get; set; }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// Shows the popup for showMs + stayMs + hideMs milliseconds.
        /// </summary>
        public void Show(Form owner, string title, string text, string actText, int showMs, int stayMs, int hideMs, MainForm.Page page, string laterText)
        {
            _mainFormManager = owner as IMainFormManager;
            _page = page;
            _labelTitle.Text = title;
            _labelText.Text = text;
            _buttonActNow.Text = actText;
            _buttonLater.Text = laterText;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Right - Width - 8, area.Bottom - Height - 8);
            _closeTimer.Interval = Math.Max(1, showMs + stayMs + hideMs);
            _closeTimer.Start();
            Show();
        }

        private void _buttonActNow_Click(object sender, EventArgs e)
        {
            var handler = ActNowClicked;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            if (UpdateInformation && _mainFormManager != null)
            {
                _mainFormManager.ShowPage(_page);
            }
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _closeTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            _labelTitle.Font = new Font(Font, FontStyle.Bold);
            _labelTitle.Location = new Point(10, 8);
            _labelTitle.Size = new Size(300, 18);
            _labelText.Location = new Point(10, 30);
            _labelText.Size = new Size(300, 64);
            _buttonActNow.Location = new Point(10, 100);
            _buttonActNow.Size = new Size(140, 24);
            _buttonActNow.Click += _buttonActNow_Click;
            _buttonLater.Location = new Point(170, 100);
            _buttonLater.Size = new Size(140, 24);
            _buttonLater.Click += (sender, e) => Close();
            _closeTimer.Tick += (sender, e) => Close();
            BackColor = SystemColors.Info;
            ClientSize = new Size(320, 134);
            Controls.Add(_labelTitle);
            Controls.Add(_labelText);
            Controls.Add(_buttonActNow);
            Controls.Add(_buttonLater);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "TaskbarNotifierForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
