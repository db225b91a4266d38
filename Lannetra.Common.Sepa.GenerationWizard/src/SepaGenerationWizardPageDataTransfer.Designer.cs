namespace Lannetra.Common.Sepa.GenerationWizard
{
    partial class SepaGenerationWizardPageDataTransfer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._lb_applicationName = new System.Windows.Forms.Label();
            this._progressBarDataTransfer = new System.Windows.Forms.ProgressBar();
            this.doneText = new DevExpress.XtraEditors.LabelControl();
            this.doneImage = new System.Windows.Forms.PictureBox();
            this._lb_DataTransfer = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.doneImage)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Size = new System.Drawing.Size(259, 24);
            this.labelTitle.Text = "Übernahme in Stammdaten";
            // 
            // labelSubtitle
            // 
            this.labelSubtitle.Size = new System.Drawing.Size(729, 54);
            this.labelSubtitle.Text = "";
            // 
            // _lb_applicationName
            // 
            this._lb_applicationName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lb_applicationName.AutoEllipsis = true;
            this._lb_applicationName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lb_applicationName.Location = new System.Drawing.Point(15, 395);
            this._lb_applicationName.Name = "_lb_applicationName";
            this._lb_applicationName.Size = new System.Drawing.Size(708, 16);
            this._lb_applicationName.TabIndex = 18;
            this._lb_applicationName.Text = "-";
            this._lb_applicationName.UseMnemonic = false;
            this._lb_applicationName.Visible = false;
            // 
            // _progressBarDataTransfer
            // 
            this._progressBarDataTransfer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._progressBarDataTransfer.Location = new System.Drawing.Point(15, 356);
            this._progressBarDataTransfer.MarqueeAnimationSpeed = 50;
            this._progressBarDataTransfer.Name = "_progressBarDataTransfer";
            this._progressBarDataTransfer.Size = new System.Drawing.Size(708, 23);
            this._progressBarDataTransfer.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this._progressBarDataTransfer.TabIndex = 20;
            this._progressBarDataTransfer.Value = 30;
            // 
            // doneText
            // 
            this.doneText.AllowHtmlString = true;
            this.doneText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.doneText.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.doneText.Appearance.BorderColor = System.Drawing.Color.Gray;
            this.doneText.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.doneText.Appearance.Options.UseBackColor = true;
            this.doneText.Appearance.Options.UseBorderColor = true;
            this.doneText.Appearance.Options.UseFont = true;
            this.doneText.Appearance.Options.UseTextOptions = true;
            this.doneText.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.doneText.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.doneText.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.doneText.Location = new System.Drawing.Point(15, 310);
            this.doneText.Name = "doneText";
            this.doneText.Size = new System.Drawing.Size(708, 40);
            this.doneText.TabIndex = 33;
            this.doneText.Text = "<b>Hinweis: </b>Änderungen dieser Daten können Sie jederzeit im entsprechenden Assistenten (je nach Produkt - im Firmen-, Mitarbeiter-, Kunden- und Lieferantenassistenten) nachträglich anpassen.";
            this.doneText.Visible = false;
            // 
            // doneImage
            // 
            this.doneImage.Image = global::Lannetra.Common.Sepa.GenerationWizard.Properties.Resources.haken;
            this.doneImage.Location = new System.Drawing.Point(277, 422);
            this.doneImage.Name = "doneImage";
            this.doneImage.Size = new System.Drawing.Size(170, 155);
            this.doneImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.doneImage.TabIndex = 34;
            this.doneImage.TabStop = false;
            this.doneImage.Visible = false;
            // 
            // _lb_DataTransfer
            // 
            this._lb_DataTransfer.AllowHtmlString = true;
            this._lb_DataTransfer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lb_DataTransfer.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lb_DataTransfer.Appearance.Options.UseFont = true;
            this._lb_DataTransfer.Appearance.Options.UseTextOptions = true;
            this._lb_DataTransfer.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this._lb_DataTransfer.AutoEllipsis = true;
            this._lb_DataTransfer.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this._lb_DataTransfer.Location = new System.Drawing.Point(15, 100);
            this._lb_DataTransfer.Name = "_lb_DataTransfer";
            this._lb_DataTransfer.Size = new System.Drawing.Size(708, 204);
            this._lb_DataTransfer.TabIndex = 7;
            this._lb_DataTransfer.Text = "-";
            this._lb_DataTransfer.UseMnemonic = false;
            // 
            // SepaGenerationWizardPageDataTransfer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Controls.Add(this._lb_DataTransfer);
            this.Controls.Add(this.doneImage);
            this.Controls.Add(this.doneText);
            this.Controls.Add(this._progressBarDataTransfer);
            this.Controls.Add(this._lb_applicationName);
            this.Name = "SepaGenerationWizardPageDataTransfer";
            this.Size = new System.Drawing.Size(745, 593);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.labelSubtitle, 0);
            this.Controls.SetChildIndex(this._lb_applicationName, 0);
            this.Controls.SetChildIndex(this._progressBarDataTransfer, 0);
            this.Controls.SetChildIndex(this.doneText, 0);
            this.Controls.SetChildIndex(this.doneImage, 0);
            this.Controls.SetChildIndex(this._lb_DataTransfer, 0);
            ((System.ComponentModel.ISupportInitialize)(this.doneImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _lb_applicationName;
        private System.Windows.Forms.ProgressBar _progressBarDataTransfer;
        private DevExpress.XtraEditors.LabelControl doneText;
        private System.Windows.Forms.PictureBox doneImage;
        private DevExpress.XtraEditors.LabelControl _lb_DataTransfer;
    }
}
