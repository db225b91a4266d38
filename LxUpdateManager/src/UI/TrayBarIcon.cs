using System;
using System.Drawing;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.UI
{
    /// <summary>
    /// The update program's icon in the notification area: the default icon, the exclamation icon
    /// while updates wait, the action icon (both icons in turn) while a download or installation
    /// runs, and the icon for a lost connection to the installation service.
    /// </summary>
    public class TrayBarIcon : IDisposable
    {
        private static readonly Logger logger = LogManager.GetLogger("TrayBarIcon");

        private readonly NotifyIcon _notifyIcon = new NotifyIcon();
        private readonly Timer _actionTimer = new Timer();
        private readonly Icon _defaultIcon;
        private readonly Icon _updateIcon;
        private readonly Icon _noIscConnectionIcon;
        private Icon _modeIcon;
        private bool _iscConnectionIssue;

        public TrayBarIcon()
        {
            _defaultIcon = LoadIcon(ResourcesEx.TrayIcon);
            _updateIcon = LoadIcon(ResourcesEx.TrayIconUpdate);
            _noIscConnectionIcon = LoadIcon(ResourcesEx.TrayIconNoISCConnection);
            _actionTimer.Interval = 500;
            _actionTimer.Tick += _actionTimer_Tick;
            _notifyIcon.DoubleClick += (sender, e) => OnDoubleClick(e);
            _notifyIcon.BalloonTipClicked += _notifyIcon_BalloonTipClicked;
            _notifyIcon.Visible = true;
        }

        public event EventHandler DoubleClick;

        public IMainFormManager MainFormManager { get; set; }

        public ContextMenu ContextMenu
        {
            set { _notifyIcon.ContextMenu = value; }
        }

        public void SetDefaultIcon()
        {
            SetModeIcon(_defaultIcon);
        }

        public void SetExclamationMode()
        {
            SetModeIcon(_updateIcon);
        }

        public void SetActionMode()
        {
            _modeIcon = _defaultIcon;
            _actionTimer.Start();
        }

        /// <summary>
        /// The tooltip is the program's title, followed by the given state; null shows the title alone.
        /// </summary>
        public void SetToolTip(string text)
        {
            string toolTip = string.IsNullOrEmpty(text) ? ResourcesEx.ProgramTitle : ResourcesEx.ProgramTitle + " " + text;
            // The notification area shows at most 63 characters.
            _notifyIcon.Text = toolTip.Length > 63 ? toolTip.Substring(0, 63) : toolTip;
        }

        public void DisplayBalloonTipText(string text, int seconds)
        {
            logger.Info("Sprechblase: " + text);
            _notifyIcon.ShowBalloonTip(seconds * 1000, ResourcesEx.ProgramTitle, text, ToolTipIcon.Info);
        }

        public void InformISCConnectionIssue(bool connectionErrorSignaled)
        {
            _iscConnectionIssue = connectionErrorSignaled;
            ShowIcon();
        }

        private void SetModeIcon(Icon icon)
        {
            _actionTimer.Stop();
            _modeIcon = icon;
            ShowIcon();
        }

        private void ShowIcon()
        {
            _notifyIcon.Icon = _iscConnectionIssue ? _noIscConnectionIcon : _modeIcon;
        }

        private void _actionTimer_Tick(object sender, EventArgs e)
        {
            _modeIcon = _modeIcon == _defaultIcon ? _updateIcon : _defaultIcon;
            ShowIcon();
        }

        private void _notifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            if (MainFormManager != null)
            {
                MainFormManager.ShowPage(MainForm.Page.StartCenter);
            }
        }

        private void OnDoubleClick(EventArgs e)
        {
            var handler = DoubleClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// The icons are images of the program named by the configuration, e.g. "Images.tallatix_trayicon.bmp".
        /// </summary>
        private static Icon LoadIcon(string resourceName)
        {
            using (var bitmap = new Bitmap(typeof(TrayBarIcon).Assembly.GetManifestResourceStream(typeof(CoreForm), resourceName)))
            {
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }

        public void Dispose()
        {
            _actionTimer.Dispose();
            _notifyIcon.Visible = false;
            _notifyIcon.Dispose();
        }
    }
}
