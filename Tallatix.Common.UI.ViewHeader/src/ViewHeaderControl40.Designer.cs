namespace Tallatix.Common.UI.ViewHeader
{
    partial class ViewHeaderControl40
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewHeaderControl40));
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._mainText = new System.Windows.Forms.ToolStripLabel();
            this._detailText = new System.Windows.Forms.ToolStripLabel();
            this._dropDownTimeMode = new System.Windows.Forms.ToolStripDropDownButton();
            this._dropDownYear = new System.Windows.Forms.ToolStripDropDownButton();
            this._dropDownMonth = new System.Windows.Forms.ToolStripDropDownButton();
            this._dropDownCustom = new System.Windows.Forms.ToolStripDropDownButton();
            this._endText = new System.Windows.Forms.ToolStripLabel();
            this._panelDialog = new System.Windows.Forms.Panel();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(115)))), ((int)(((byte)(160)))));
            this._toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this._toolStrip.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._toolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._mainText,
            this._detailText,
            this._dropDownTimeMode,
            this._dropDownYear,
            this._dropDownMonth,
            this._dropDownCustom,
            this._endText});
            this._toolStrip.Location = new System.Drawing.Point(0, 0);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Padding = new System.Windows.Forms.Padding(0);
            this._toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this._toolStrip.Size = new System.Drawing.Size(451, 25);
            this._toolStrip.TabIndex = 0;
            this._toolStrip.Text = "MainText";
            // 
            // _mainText
            // 
            this._mainText.Font = new System.Drawing.Font("Tahoma", 11F);
            this._mainText.Margin = new System.Windows.Forms.Padding(0);
            this._mainText.Name = "_mainText";
            this._mainText.Size = new System.Drawing.Size(39, 25);
            this._mainText.Text = "main";
            // 
            // _detailText
            // 
            this._detailText.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._detailText.Name = "_detailText";
            this._detailText.Size = new System.Drawing.Size(41, 22);
            this._detailText.Text = "detail";
            this._detailText.Visible = false;
            // 
            // _dropDownTimeMode
            // 
            this._dropDownTimeMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._dropDownTimeMode.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._dropDownTimeMode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._dropDownTimeMode.Margin = new System.Windows.Forms.Padding(0);
            this._dropDownTimeMode.Name = "_dropDownTimeMode";
            this._dropDownTimeMode.Size = new System.Drawing.Size(90, 25);
            this._dropDownTimeMode.Text = "TimeMode";
            this._dropDownTimeMode.ToolTipText = "Auswahl des Zeitbereiches";
            this._dropDownTimeMode.Click += new System.EventHandler(this.timeModeClicked);
            // 
            // _dropDownYear
            // 
            this._dropDownYear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._dropDownYear.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._dropDownYear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._dropDownYear.Margin = new System.Windows.Forms.Padding(0);
            this._dropDownYear.Name = "_dropDownYear";
            this._dropDownYear.Size = new System.Drawing.Size(52, 25);
            this._dropDownYear.Text = "Year";
            this._dropDownYear.ToolTipText = "Jahresauswahl";
            this._dropDownYear.Click += new System.EventHandler(this.yearClicked);
            // 
            // _dropDownMonth
            // 
            this._dropDownMonth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._dropDownMonth.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._dropDownMonth.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._dropDownMonth.Margin = new System.Windows.Forms.Padding(0);
            this._dropDownMonth.Name = "_dropDownMonth";
            this._dropDownMonth.Size = new System.Drawing.Size(62, 25);
            this._dropDownMonth.Text = "Month";
            this._dropDownMonth.ToolTipText = "Monatsauswahl";
            this._dropDownMonth.Click += new System.EventHandler(this.monthClicked);
            // 
            // _dropDownCustom
            // 
            this._dropDownCustom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._dropDownCustom.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._dropDownCustom.Image = ((System.Drawing.Image)(resources.GetObject("_dropDownCustom.Image")));
            this._dropDownCustom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._dropDownCustom.Name = "_dropDownCustom";
            this._dropDownCustom.Size = new System.Drawing.Size(71, 22);
            this._dropDownCustom.Text = "Custom";
            this._dropDownCustom.Click += new System.EventHandler(this.customButtonClicked);
            // 
            // _endText
            // 
            this._endText.Name = "_endText";
            this._endText.Size = new System.Drawing.Size(63, 22);
            this._endText.Text = "endText";
            this._endText.Visible = false;
            // 
            // _panelDialog
            // 
            this._panelDialog.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this._panelDialog.Location = new System.Drawing.Point(0, 41);
            this._panelDialog.Name = "_panelDialog";
            this._panelDialog.Size = new System.Drawing.Size(552, 20);
            this._panelDialog.TabIndex = 1;
            // 
            // _pictureBox
            // 
            this._pictureBox.BackColor = System.Drawing.Color.Transparent;
            this._pictureBox.Image = global::Tallatix.Common.UI.ViewHeader.Properties.Resources.ViewCloseButton;
            this._pictureBox.Location = new System.Drawing.Point(528, 25);
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.Size = new System.Drawing.Size(23, 23);
            this._pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._pictureBox.TabIndex = 3;
            this._pictureBox.TabStop = false;
            this._pictureBox.MouseLeave += new System.EventHandler(this._pictureBox_MouseLeave);
            this._pictureBox.Click += new System.EventHandler(this._pictureBox_Click);
            this._pictureBox.MouseEnter += new System.EventHandler(this._pictureBox_MouseEnter);
            // 
            // ViewHeaderControl40
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(115)))), ((int)(((byte)(160)))));
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this._panelDialog);
            this.Controls.Add(this._toolStrip);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ViewHeaderControl40";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripLabel _mainText;
        private System.Windows.Forms.Panel _panelDialog;
        private System.Windows.Forms.ToolStripDropDownButton _dropDownYear;
        private System.Windows.Forms.ToolStripDropDownButton _dropDownTimeMode;
        private System.Windows.Forms.ToolStripDropDownButton _dropDownMonth;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.ToolStripDropDownButton _dropDownCustom;
        private System.Windows.Forms.ToolStripLabel _detailText;
        private System.Windows.Forms.ToolStripLabel _endText;
    }
}
