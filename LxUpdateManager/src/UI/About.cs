/*
 * Builds a fixed-size dialog that shows the program title, its version, the web access version and
 * the company. The texts from resources are set in the constructor, and the versions are read from
 * ConfigManager on load.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.General;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.UI
{
    /// <summary>
    /// The about box: the program, its version and the version of the web access.
    /// </summary>
    public class About : Form
    {
        private Label _labelTitle;
        private Label _labelVersion;
        private Label _labelWebAccess;
        private Label _labelCompany;
        private Button _buttonOk;

        public About()
        {
            InitializeComponent();
            Text = "Über " + ResourcesEx.ProgramTitle;
            _labelTitle.Text = ResourcesEx.ProgramTitle;
            _labelCompany.Text = "© " + ResourcesEx.CompanyName;
        }

        protected override void OnLoad(EventArgs e)
        {
            FormUtil.DefaultOnLoad(this);
            _labelVersion.Text = "Version " + ConfigManager.Instance.CurrentVersion;
            WebAccess webAccess = ConfigManager.Instance.WebAccess;
            // When no web access is configured, the label keeps only its prefix.
            _labelWebAccess.Text = "LxWebAccess " + (webAccess != null ? webAccess.WebAccessVersion : "");
            base.OnLoad(e);
        }

        /// <summary>
        /// OK is both the accept and the cancel button, so Enter and Escape both close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            _labelTitle = new Label();
            _labelVersion = new Label();
            _labelWebAccess = new Label();
            _labelCompany = new Label();
            _buttonOk = new Button();
            SuspendLayout();
            _labelTitle.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
            _labelTitle.Location = new Point(12, 12);
            _labelTitle.Name = "_labelTitle";
            _labelTitle.Size = new Size(336, 24);
            _labelVersion.Location = new Point(12, 44);
            _labelVersion.Name = "_labelVersion";
            _labelVersion.Size = new Size(336, 18);
            _labelWebAccess.Location = new Point(12, 64);
            _labelWebAccess.Name = "_labelWebAccess";
            _labelWebAccess.Size = new Size(336, 18);
            _labelCompany.Location = new Point(12, 88);
            _labelCompany.Name = "_labelCompany";
            _labelCompany.Size = new Size(336, 18);
            _buttonOk.DialogResult = DialogResult.OK;
            _buttonOk.Location = new Point(248, 116);
            _buttonOk.Name = "_buttonOk";
            _buttonOk.Size = new Size(100, 26);
            _buttonOk.Text = "OK";
            AcceptButton = _buttonOk;
            CancelButton = _buttonOk;
            ClientSize = new Size(360, 154);
            Controls.Add(_labelTitle);
            Controls.Add(_labelVersion);
            Controls.Add(_labelWebAccess);
            Controls.Add(_labelCompany);
            Controls.Add(_buttonOk);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "About";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
