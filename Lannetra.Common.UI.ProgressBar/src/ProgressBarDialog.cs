/*
 * A borderless, centred dialog with a top label, a labelled progress bar, a read-only bottom text
 * box and a cancel button that starts hidden. The Init overloads set all texts and either the
 * bar's Maximum or its Style. Step and SetValue move the bar but drop any value above Maximum. A
 * click on cancel disables the button and raises Cancel. Every method touches controls, so it must
 * run on the thread that created the form's handle, which ProgressBarContext arranges by invoking.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lannetra.Common.UI.ProgressBar
{
    public class ProgressBarDialog : Form
    {
        #region WindowsDesigner erzeugter Code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label lbTopText;
        private System.Windows.Forms.Label lbProgressBar;
        private System.Windows.Forms.ProgressBar Progress;
        private System.Windows.Forms.TextBox tbBottom;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Button btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lbTopText = new System.Windows.Forms.Label();
            lbProgressBar = new System.Windows.Forms.Label();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            tbBottom = new System.Windows.Forms.TextBox();
            btnCancel = new System.Windows.Forms.Button();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            Progress = new System.Windows.Forms.ProgressBar();
            pnlMain = new System.Windows.Forms.Panel();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            pnlMain.SuspendLayout();
            SuspendLayout();
            // 
            // lbTopText
            // 
            lbTopText.AutoSize = true;
            lbTopText.Dock = System.Windows.Forms.DockStyle.Fill;
            lbTopText.Location = new System.Drawing.Point(3, 0);
            lbTopText.Name = "lbTopText";
            lbTopText.Size = new System.Drawing.Size(544, 20);
            lbTopText.TabIndex = 1;
            lbTopText.Text = "lbTopText";
            lbTopText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbProgressBar
            // 
            lbProgressBar.AutoSize = true;
            lbProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            lbProgressBar.Location = new System.Drawing.Point(0, 0);
            lbProgressBar.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            lbProgressBar.Name = "lbProgressBar";
            lbProgressBar.Size = new System.Drawing.Size(72, 24);
            lbProgressBar.TabIndex = 2;
            lbProgressBar.Text = "lbProgressBar";
            lbProgressBar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 0, 2);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 1);
            tableLayoutPanel1.Controls.Add(lbTopText, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(550, 94);
            tableLayoutPanel1.TabIndex = 3;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.ColumnCount = 2;
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 85.11029F));
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 14.88971F));
            tableLayoutPanel3.Controls.Add(tbBottom, 0, 0);
            tableLayoutPanel3.Controls.Add(btnCancel, 1, 0);
            tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel3.Location = new System.Drawing.Point(3, 53);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel3.Size = new System.Drawing.Size(544, 38);
            tableLayoutPanel3.TabIndex = 4;
            // 
            // tbBottom
            // 
            tbBottom.BackColor = System.Drawing.Color.FromArgb(226, 226, 226);
            tbBottom.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            tbBottom.Location = new System.Drawing.Point(3, 3);
            tbBottom.Multiline = true;
            tbBottom.Name = "tbBottom";
            tbBottom.ReadOnly = true;
            tbBottom.Size = new System.Drawing.Size(456, 32);
            tbBottom.TabIndex = 5;
            tbBottom.TabStop = false;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.Location = new System.Drawing.Point(466, 12);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "Abbrechen";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Visible = false;
            btnCancel.Click += OnCancelClick;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(lbProgressBar, 0, 0);
            tableLayoutPanel2.Controls.Add(Progress, 1, 0);
            tableLayoutPanel2.Location = new System.Drawing.Point(0, 23);
            tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new System.Drawing.Size(550, 24);
            tableLayoutPanel2.TabIndex = 4;
            // 
            // Progress
            // 
            Progress.Dock = System.Windows.Forms.DockStyle.Fill;
            Progress.Location = new System.Drawing.Point(78, 3);
            Progress.Name = "Progress";
            Progress.Size = new System.Drawing.Size(469, 18);
            Progress.TabIndex = 0;
            // 
            // pnlMain
            // 
            pnlMain.BackColor = System.Drawing.Color.FromArgb(226, 226, 226);
            pnlMain.BorderStyle = BorderStyle.FixedSingle;
            pnlMain.Controls.Add(tableLayoutPanel1);
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.Location = new Point(0, 0);
            pnlMain.Name = "pnlMain";
            pnlMain.Padding = new Padding(10);
            pnlMain.Size = new Size(572, 116);
            pnlMain.TabIndex = 4;
            // 
            // ProgressBarDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(226, 226, 226);
            ClientSize = new System.Drawing.Size(572, 116);
            ControlBox = false;
            Controls.Add(pnlMain);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "ProgressBarDialog";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = " ";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            pnlMain.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

            /// <summary>
            /// Raised only from the cancel button, with this dialog as sender.
            /// </summary>
            public event EventHandler<EventArgs> Cancel;

        public ProgressBarDialog()
        {
            InitializeComponent();
        }

        #region Public methods

        /// <summary>
        /// Clears the top text and leaves the cancel button's visibility as it was, so it stays
        /// hidden unless another Init showed it.
        /// </summary>
        public void Init(string caption, string progressText, string bottomText, int maxCount)
        {
            Text = caption;
            lbTopText.Text = string.Empty;
            lbProgressBar.Text = progressText;
            lbProgressBar.Visible = !string.IsNullOrEmpty(progressText);
            tbBottom.Text = bottomText;
            Progress.Maximum = maxCount;
        }

        /// <summary>
        /// The only overload that makes the cancel button visible, so only progress started through
        /// it can be cancelled by the user.
        /// </summary>
        public void Init(string caption, string topText, string progressText, string bottomText, int maxCount)
        {
            Text = caption;
            lbTopText.Text = topText;
            lbProgressBar.Text = progressText;
            lbProgressBar.Visible = !string.IsNullOrEmpty(progressText);
            tbBottom.Text = bottomText;
            Progress.Maximum = maxCount;
            btnCancel.Visible = true;
        }

        /// <summary>
        /// Sets the bar's Style (for example Marquee) instead of Maximum, so the previous Maximum
        /// stays in force.
        /// </summary>
        public void Init(string caption, string topText, string progressText, string bottomText, ProgressBarStyle style)
        {
            Text = caption;
            lbTopText.Text = topText;
            lbProgressBar.Text = progressText;
            lbProgressBar.Visible = !string.IsNullOrEmpty(progressText);
            tbBottom.Text = bottomText;
            Progress.Style = style;
        }


        public void Step()
        {
            // Stops at full: with Maximum 10 and Value 10, the check fails and Value stays 10.
            if (Progress.Value + 1 <= Progress.Maximum)
                Progress.Value += 1;
        }

        public void SetValue(int absoluteValue)
        {
            // A value above Maximum is dropped silently: with Maximum 10, SetValue(12) leaves the
            // bar where it was.
            if (absoluteValue <= Progress.Maximum)
                Progress.Value = absoluteValue;
        }

        public void UpdateBottomText(string bottomText)
        {
            tbBottom.Text = bottomText;
        }

        public void SetBottomTextAlign(HorizontalAlignment textAlign)
        {
            tbBottom.TextAlign = textAlign;
        }

        public void UpdateProgressText(string progressText)
        {
            lbProgressBar.Text = progressText;
            lbProgressBar.Visible = !string.IsNullOrEmpty(progressText);
        }

        public void UpdateTopText(string topText)
        {
            lbTopText.Text = topText;
        }

        public void SetTopTextAlign(ContentAlignment textAlign)
        {
            lbTopText.TextAlign = textAlign;
        }

        public void SetBarStyle(ProgressBarStyle style)
        {
            Progress.Style = style;
        }

        public void ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            MessageBox.Show(text, caption, buttons, icon);
        }
        #endregion

        #region OnCancelClick
        protected virtual void OnCancel()
        {
            // Copying to a local keeps the null check and the call on the same delegate, even if a
            // handler is removed in between.
            var handler = Cancel;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            // Disabling first stops a second click from raising Cancel again; nothing here
            // re-enables it.
            btnCancel.Enabled = false;
            OnCancel();
        }
        #endregion
    }
}
