/*
 * Shows and edits the update mode held by ConfigManager, and shows the web access connection
 * settings. OnLoad checks the radio button for the current mode and fills the connection label.
 * The connection button opens ConfigManager's web configuration dialog and then re-reads the
 * label. OK turns the checked button back into a mode and assigns it, which is the form's only
 * write; Cancel and Escape close without saving the mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.General;
using Tallatix.InternetUpdate.BL.Properties;
using Tallatix.Lisa.Interfaces;

namespace Tallatix.InternetUpdate.UI
{
    /// <summary>
    /// The settings: how found updates are handled (kept in the configuration file) and the
    /// connection settings of the web access.
    /// </summary>
    public class OptionsForm : Form
    {
        private GroupBox _groupUpdateMode;
        private RadioButton _radioAutomaticInstall;
        private RadioButton _radioDownloadOnly;
        private RadioButton _radioManual;
        private GroupBox _groupConnection;
        private Label _labelConnection;
        private Button _buttonConnection;
        private Button _buttonOk;
        private Button _buttonCancel;

        public OptionsForm()
        {
            InitializeComponent();
            Text = ResourcesEx.ProgramTitle + " - Einstellungen";
        }

        protected override void OnLoad(EventArgs e)
        {
            FormUtil.DefaultOnLoad(this);
            switch (ConfigManager.Instance.UpdateMode)
            {
                case UpdateMode.AutomaticInstall:
                    _radioAutomaticInstall.Checked = true;
                    break;
                case UpdateMode.DownloadOnly:
                    _radioDownloadOnly.Checked = true;
                    break;
                // Any mode value other than the two named ones shows as notify only, so one button
                // is always checked.
                default:
                    _radioManual.Checked = true;
                    break;
            }
            ShowConnection();
            base.OnLoad(e);
        }

        private void ShowConnection()
        {
            WebAccess webAccess = ConfigManager.Instance.WebAccess;
            // A null WebAccess leaves only the prefix, followed by an empty description.
            _labelConnection.Text = "Verbindung: " + (webAccess != null ? webAccess.GetConfigurationDescription() : "");
        }

        private void _buttonConnection_Click(object sender, EventArgs e)
        {
            ConfigManager.Instance.ShowWebConfig(this);
            // Re-read after the dialog returns, so the label shows whatever the dialog changed.
            ShowConnection();
        }

        private void _buttonOk_Click(object sender, EventArgs e)
        {
            // The buttons are tested in this order, and if neither of the first two is checked the
            // result is Manual, matching the default case in OnLoad.
            UpdateMode mode = _radioAutomaticInstall.Checked ? UpdateMode.AutomaticInstall
                : _radioDownloadOnly.Checked ? UpdateMode.DownloadOnly
                : UpdateMode.Manual;
            // The setter writes the configuration file.
            ConfigManager.Instance.UpdateMode = mode;
            Close();
        }

        private void InitializeComponent()
        {
            _groupUpdateMode = new GroupBox();
            _radioAutomaticInstall = new RadioButton();
            _radioDownloadOnly = new RadioButton();
            _radioManual = new RadioButton();
            _groupConnection = new GroupBox();
            _labelConnection = new Label();
            _buttonConnection = new Button();
            _buttonOk = new Button();
            _buttonCancel = new Button();
            _groupUpdateMode.SuspendLayout();
            _groupConnection.SuspendLayout();
            SuspendLayout();
            // 
            // _groupUpdateMode
            // 
            _groupUpdateMode.Controls.Add(_radioAutomaticInstall);
            _groupUpdateMode.Controls.Add(_radioDownloadOnly);
            _groupUpdateMode.Controls.Add(_radioManual);
            _groupUpdateMode.Location = new Point(12, 12);
            _groupUpdateMode.Name = "_groupUpdateMode";
            _groupUpdateMode.Size = new Size(436, 104);
            _groupUpdateMode.Text = "Aktualisierungen";
            _radioAutomaticInstall.Location = new Point(12, 20);
            _radioAutomaticInstall.Name = "_radioAutomaticInstall";
            _radioAutomaticInstall.Size = new Size(410, 24);
            _radioAutomaticInstall.Text = "Automatisch herunterladen und &installieren";
            _radioDownloadOnly.Location = new Point(12, 46);
            _radioDownloadOnly.Name = "_radioDownloadOnly";
            _radioDownloadOnly.Size = new Size(410, 24);
            _radioDownloadOnly.Text = "Automatisch &herunterladen, Installation selbst starten";
            _radioManual.Location = new Point(12, 72);
            _radioManual.Name = "_radioManual";
            _radioManual.Size = new Size(410, 24);
            _radioManual.Text = "Nur &benachrichtigen";
            // 
            // _groupConnection
            // 
            _groupConnection.Controls.Add(_labelConnection);
            _groupConnection.Controls.Add(_buttonConnection);
            _groupConnection.Location = new Point(12, 124);
            _groupConnection.Name = "_groupConnection";
            _groupConnection.Size = new Size(436, 84);
            _groupConnection.Text = "Internetverbindung";
            _labelConnection.Location = new Point(12, 22);
            _labelConnection.Name = "_labelConnection";
            _labelConnection.Size = new Size(410, 18);
            _buttonConnection.Location = new Point(12, 48);
            _buttonConnection.Name = "_buttonConnection";
            _buttonConnection.Size = new Size(200, 26);
            _buttonConnection.Text = "&Verbindungseinstellungen...";
            _buttonConnection.Click += _buttonConnection_Click;
            // 
            // _buttonOk, _buttonCancel
            // 
            _buttonOk.Location = new Point(242, 220);
            _buttonOk.Name = "_buttonOk";
            _buttonOk.Size = new Size(100, 26);
            _buttonOk.Text = "OK";
            _buttonOk.Click += _buttonOk_Click;
            _buttonCancel.DialogResult = DialogResult.Cancel;
            _buttonCancel.Location = new Point(348, 220);
            _buttonCancel.Name = "_buttonCancel";
            _buttonCancel.Size = new Size(100, 26);
            _buttonCancel.Text = "Abbrechen";
            _buttonCancel.Click += (sender, e) => Close();
            // 
            // OptionsForm
            // 
            AcceptButton = _buttonOk;
            CancelButton = _buttonCancel;
            ClientSize = new Size(460, 258);
            Controls.Add(_groupUpdateMode);
            Controls.Add(_groupConnection);
            Controls.Add(_buttonOk);
            Controls.Add(_buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OptionsForm";
            StartPosition = FormStartPosition.CenterScreen;
            _groupUpdateMode.ResumeLayout(false);
            _groupConnection.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
