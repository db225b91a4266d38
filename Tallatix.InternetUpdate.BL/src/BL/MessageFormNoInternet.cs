/*
 * Dialog shown when no internet connection is available. It has a read-only message, a link label
 * for the update server, a link label for the support site and a close button that returns OK. The
 * constructor fills the texts, OnLoad then marks the clickable ranges within those texts, and one
 * shared click handler opens the chosen target through the shell. If the target cannot be started,
 * the handler logs a warning instead of failing.
 */
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL.General;
using Tallatix.InternetUpdate.BL.Properties;
using System;
using Tallatix.InternetUpdate.BL.Configuration;
using System.Diagnostics;
namespace Tallatix.InternetUpdate.BL
{
	public class MessageFormNoInternet : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxMessage;
		private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.LinkLabel linkLabelFirewall;
        private System.Windows.Forms.LinkLabel linkLabelSupport;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private string SupportLink = ResourcesEx.SupportLink;
        private string FireWallLink = ResourcesEx.FirewallLink;

        private string messageText = Resources.MessageFormNoInternet;
        private string linkFirewallText = "Verbindung zum " + ResourcesEx.CompanyName + " Aktualisierungs-Server herstellen";
        /// <summary>
        /// The support URL sits inside this sentence, and OnLoad finds it by searching for
        /// SupportLink, so both must use the same value.
        /// </summary>
        private string linkSupportText = "Alle Aktualisierungen finden Sie auch unter " + ResourcesEx.SupportLink;

        public MessageFormNoInternet()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			textBoxMessage.Text = messageText;
            linkLabelFirewall.Text = linkFirewallText;
            linkLabelSupport.Text = linkSupportText;
            		
        }
        protected override void OnLoad(EventArgs e) 
        {
            base.OnLoad(e);
            this.Text = AppConfigValues .InfoServiceName;
            FormUtil.DefaultOnLoad(this);
            // The whole firewall label becomes one link whose data is FireWallLink, and the click
            // handler reads it back from Links[0].
            this.linkLabelFirewall.Links.Add(0, this.linkLabelFirewall.Text.Length, FireWallLink);
            
            string text = this.linkLabelSupport.Text;
            // Only the URL part of the support sentence is clickable: the range starts where
            // SupportLink occurs in the label text and spans the URL's length.
            this.linkLabelSupport.Links.Add(text.IndexOf(SupportLink), SupportLink.Length, SupportLink);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.linkLabelFirewall = new System.Windows.Forms.LinkLabel();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.linkLabelSupport = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // linkLabelFirewall
            // 
            this.linkLabelFirewall.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelFirewall.Location = new System.Drawing.Point(8, 67);
            this.linkLabelFirewall.Name = "linkLabelFirewall";
            this.linkLabelFirewall.Size = new System.Drawing.Size(512, 19);
            this.linkLabelFirewall.TabIndex = 0;
            this.linkLabelFirewall.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMessage.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMessage.Location = new System.Drawing.Point(8, 8);
            this.textBoxMessage.Multiline = true;
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.ReadOnly = true;
            this.textBoxMessage.Size = new System.Drawing.Size(512, 56);
            this.textBoxMessage.TabIndex = 1;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Location = new System.Drawing.Point(424, 106);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(96, 24);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "&Schließen";
            // 
            // linkLabelSupport
            // 
            this.linkLabelSupport.AutoSize = true;
            this.linkLabelSupport.Location = new System.Drawing.Point(12, 106);
            this.linkLabelSupport.Name = "linkLabelSupport";
            this.linkLabelSupport.Size = new System.Drawing.Size(0, 13);
            this.linkLabelSupport.TabIndex = 4;
            this.linkLabelSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // MessageFormNoInternet
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(530, 138);
            this.ControlBox = false;
            this.Controls.Add(this.linkLabelSupport);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.linkLabelFirewall);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MessageFormNoInternet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion


        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The support label opens SupportLink directly, and any other sender is treated as the
            // firewall label, which opens the data stored on its first link.
            string target = ((LinkLabel)sender ==   linkLabelSupport ) ? SupportLink : linkLabelFirewall .Links[0].LinkData.ToString();
            try
            {
                System.Diagnostics.Process.Start(target);
            }
            catch (Exception ex)
            {
                Logger logger = LogManager.GetLogger("MessageFormNoInternet");
                logger.Warn("Prozess " + target + " konnte nicht gestartet werden:" + ex.Message);
            }
        }
	}
}
