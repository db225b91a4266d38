/*
 * Shows one exception in a resizable Windows Forms dialog. On Load it copies the exception's
 * message, type, source, stack trace and inner-exception message into read-only boxes, and also
 * the error identifier and user message when the exception is a BaseException. The constructor
 * stores the exception before InitializeComponent wires up the Load handler, and Load reads that
 * stored value. An inner exception opens in a nested modal copy of this dialog. A toggle button
 * shows a property grid of the exception in the split container's second panel, which starts
 * collapsed.
 */
using System;
using System.Windows.Forms;

using Tallatix.Common.Exceptions;

namespace Tallatix.Common.Exceptions.Presentation {
    /// <summary>
    /// A dialog used to display information about an exception for
    /// developing and debugging purposes.
    /// </summary>
    public class DeveloperExceptionDialog : System.Windows.Forms.Form {
        private System.Exception _exception;
        /// <summary>
        /// Tracks whether the property grid panel is shown; false matches Panel2Collapsed = true
        /// set in InitializeComponent, so the first click expands it.
        /// </summary>
        private bool _displayDetails = false;

        public DeveloperExceptionDialog(System.Exception exceptionToShow) {
            this._exception = exceptionToShow;

            InitializeComponent();
        }

        private void DeveloperExceptionDialog_Load(object sender, System.EventArgs e) {
            try {
                // Any exception thrown in this block, including by this check, is caught below and
                // shown in a message box, and the fields not yet filled stay empty.
                Check.Require(this._exception != null, "A valid exception has to be set.", new System.InvalidOperationException());

                this._textBoxMessage.Text = this._exception.Message;
                this._textBoxType.Text = this._exception.GetType().ToString();
                this._textBoxSource.Text = this._exception.Source;
                this._textBoxStacktrace.Text = this._exception.StackTrace;
                // With no inner exception the open button is disabled, so its click handler only
                // runs when InnerException is non-null.
                if (this._exception.InnerException == null) {
                    this._textBoxInnerException.Text = "<none>";
                    this._buttonOpenInnerException.Enabled = false;
                } else {
                    this._textBoxInnerException.Text = this._exception.InnerException.Message;
                }

                // Only BaseException carries an error identifier and user message; for other
                // exceptions these two boxes stay blank.
                if (this._exception is Tallatix.Common.Exceptions.BaseException) {
                    Tallatix.Common.Exceptions.BaseException bex = (Tallatix.Common.Exceptions.BaseException)this._exception;
                    this._textBoxErrorIdentifier.Text = bex.ErrorIdentifier;
                    this._textBoxUsermessage.Text = bex.UserMessage;
                }
            } catch (System.Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void _buttonClose_Click(object sender, System.EventArgs e) {
            this.Close();
        }

        private void _buttonOpenInnerException_Click(object sender, System.EventArgs e) {
            // Each nested dialog shows the next level of the inner-exception chain, and the using
            // block disposes it once its modal loop ends.
            using (DeveloperExceptionDialog dlg = new DeveloperExceptionDialog(this._exception.InnerException)) {
                dlg.ShowDialog();
            }
        }

        private void _buttonMore_Click(object sender, System.EventArgs e) {
            this._displayDetails = !this._displayDetails;

            if (this._displayDetails) {
                // The grid is pointed at the exception each time the panel expands; collapsing
                // only hides the panel and leaves SelectedObject set.
                this._propertyGrid.SelectedObject = this._exception;
                this._splitContainer.Panel2Collapsed = false;
                this._buttonMore.Text = "<";
            } else {
                this._splitContainer.Panel2Collapsed = true;
                this._buttonMore.Text = ">";
            }
        }

        /// <summary>
        /// Disposes the designer's component container only on explicit disposal; the base form
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button _buttonClose;
        private System.Windows.Forms.Panel _panelContent;
        private System.Windows.Forms.Button _buttonMore;
        private System.Windows.Forms.PictureBox _pictureBoxDevil;
        private System.Windows.Forms.TextBox _textBoxErrorIdentifier;
        private System.Windows.Forms.Label _labelErrorIdentifier;
        private System.Windows.Forms.TextBox _textBoxUsermessage;
        private System.Windows.Forms.Label _labelUsermessage;
        private System.Windows.Forms.Button _buttonOpenInnerException;
        private System.Windows.Forms.TextBox _textBoxInnerException;
        private System.Windows.Forms.Label _labelInnerException;
        private System.Windows.Forms.TextBox _textBoxStacktrace;
        private System.Windows.Forms.Label _labelStacktrace;
        private System.Windows.Forms.TextBox _textBoxSource;
        private System.Windows.Forms.Label _labelSource;
        private System.Windows.Forms.TextBox _textBoxType;
        private System.Windows.Forms.Label _labelType;
        private System.Windows.Forms.TextBox _textBoxMessage;
        private System.Windows.Forms.Label _labelGreeting;
        private System.Windows.Forms.Label _labelMessage;
        private System.Windows.Forms.PropertyGrid _propertyGrid;
        private System.Windows.Forms.SplitContainer _splitContainer;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this._buttonClose = new System.Windows.Forms.Button();
            this._panelContent = new System.Windows.Forms.Panel();
            this._buttonMore = new System.Windows.Forms.Button();
            this._pictureBoxDevil = new System.Windows.Forms.PictureBox();
            this._textBoxErrorIdentifier = new System.Windows.Forms.TextBox();
            this._labelErrorIdentifier = new System.Windows.Forms.Label();
            this._textBoxUsermessage = new System.Windows.Forms.TextBox();
            this._labelUsermessage = new System.Windows.Forms.Label();
            this._buttonOpenInnerException = new System.Windows.Forms.Button();
            this._textBoxInnerException = new System.Windows.Forms.TextBox();
            this._labelInnerException = new System.Windows.Forms.Label();
            this._textBoxStacktrace = new System.Windows.Forms.TextBox();
            this._labelStacktrace = new System.Windows.Forms.Label();
            this._textBoxSource = new System.Windows.Forms.TextBox();
            this._labelSource = new System.Windows.Forms.Label();
            this._textBoxType = new System.Windows.Forms.TextBox();
            this._labelType = new System.Windows.Forms.Label();
            this._textBoxMessage = new System.Windows.Forms.TextBox();
            this._labelGreeting = new System.Windows.Forms.Label();
            this._labelMessage = new System.Windows.Forms.Label();
            this._propertyGrid = new System.Windows.Forms.PropertyGrid();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxDevil)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonClose
            // 
            this._buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonClose.Location = new System.Drawing.Point(658, 424);
            this._buttonClose.Name = "_buttonClose";
            this._buttonClose.Size = new System.Drawing.Size(75, 23);
            this._buttonClose.TabIndex = 15;
            this._buttonClose.Text = "Close";
            this._buttonClose.UseVisualStyleBackColor = true;
            this._buttonClose.Click += new System.EventHandler(this._buttonClose_Click);
            // 
            // _panelContent
            // 
            this._panelContent.Controls.Add(this._buttonMore);
            this._panelContent.Controls.Add(this._pictureBoxDevil);
            this._panelContent.Controls.Add(this._textBoxErrorIdentifier);
            this._panelContent.Controls.Add(this._labelErrorIdentifier);
            this._panelContent.Controls.Add(this._textBoxUsermessage);
            this._panelContent.Controls.Add(this._labelUsermessage);
            this._panelContent.Controls.Add(this._buttonOpenInnerException);
            this._panelContent.Controls.Add(this._textBoxInnerException);
            this._panelContent.Controls.Add(this._labelInnerException);
            this._panelContent.Controls.Add(this._textBoxStacktrace);
            this._panelContent.Controls.Add(this._labelStacktrace);
            this._panelContent.Controls.Add(this._textBoxSource);
            this._panelContent.Controls.Add(this._labelSource);
            this._panelContent.Controls.Add(this._textBoxType);
            this._panelContent.Controls.Add(this._labelType);
            this._panelContent.Controls.Add(this._textBoxMessage);
            this._panelContent.Controls.Add(this._labelGreeting);
            this._panelContent.Controls.Add(this._labelMessage);
            this._panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panelContent.Location = new System.Drawing.Point(0, 0);
            this._panelContent.Name = "_panelContent";
            this._panelContent.Size = new System.Drawing.Size(736, 418);
            this._panelContent.TabIndex = 17;
            // 
            // _buttonMore
            // 
            this._buttonMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonMore.Location = new System.Drawing.Point(706, 4);
            this._buttonMore.Name = "_buttonMore";
            this._buttonMore.Size = new System.Drawing.Size(28, 23);
            this._buttonMore.TabIndex = 34;
            this._buttonMore.Text = ">";
            this._buttonMore.UseVisualStyleBackColor = true;
            this._buttonMore.Click += new System.EventHandler(this._buttonMore_Click);
            // 
            // _pictureBoxDevil
            // 
            this._pictureBoxDevil.Image = global::Tallatix.Common.Exceptions.Presentation.Properties.Resources.fehlerteufel;
            this._pictureBoxDevil.Location = new System.Drawing.Point(9, 9);
            this._pictureBoxDevil.Name = "_pictureBoxDevil";
            this._pictureBoxDevil.Size = new System.Drawing.Size(160, 118);
            this._pictureBoxDevil.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._pictureBoxDevil.TabIndex = 33;
            this._pictureBoxDevil.TabStop = false;
            // 
            // _textBoxErrorIdentifier
            // 
            this._textBoxErrorIdentifier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxErrorIdentifier.Location = new System.Drawing.Point(111, 137);
            this._textBoxErrorIdentifier.Name = "_textBoxErrorIdentifier";
            this._textBoxErrorIdentifier.ReadOnly = true;
            this._textBoxErrorIdentifier.Size = new System.Drawing.Size(622, 20);
            this._textBoxErrorIdentifier.TabIndex = 25;
            // 
            // _labelErrorIdentifier
            // 
            this._labelErrorIdentifier.AutoSize = true;
            this._labelErrorIdentifier.Location = new System.Drawing.Point(5, 140);
            this._labelErrorIdentifier.Name = "_labelErrorIdentifier";
            this._labelErrorIdentifier.Size = new System.Drawing.Size(75, 13);
            this._labelErrorIdentifier.TabIndex = 24;
            this._labelErrorIdentifier.Text = "Error Identifier:";
            // 
            // _textBoxUsermessage
            // 
            this._textBoxUsermessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxUsermessage.Location = new System.Drawing.Point(255, 111);
            this._textBoxUsermessage.Name = "_textBoxUsermessage";
            this._textBoxUsermessage.ReadOnly = true;
            this._textBoxUsermessage.Size = new System.Drawing.Size(479, 20);
            this._textBoxUsermessage.TabIndex = 23;
            // 
            // _labelUsermessage
            // 
            this._labelUsermessage.AutoSize = true;
            this._labelUsermessage.Location = new System.Drawing.Point(175, 114);
            this._labelUsermessage.Name = "_labelUsermessage";
            this._labelUsermessage.Size = new System.Drawing.Size(77, 13);
            this._labelUsermessage.TabIndex = 22;
            this._labelUsermessage.Text = "User message:";
            // 
            // _buttonOpenInnerException
            // 
            this._buttonOpenInnerException.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonOpenInnerException.Location = new System.Drawing.Point(658, 392);
            this._buttonOpenInnerException.Name = "_buttonOpenInnerException";
            this._buttonOpenInnerException.Size = new System.Drawing.Size(75, 23);
            this._buttonOpenInnerException.TabIndex = 32;
            this._buttonOpenInnerException.Text = "Open...";
            this._buttonOpenInnerException.UseVisualStyleBackColor = true;
            this._buttonOpenInnerException.Click += new System.EventHandler(this._buttonOpenInnerException_Click);
            // 
            // _textBoxInnerException
            // 
            this._textBoxInnerException.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxInnerException.Location = new System.Drawing.Point(111, 394);
            this._textBoxInnerException.Name = "_textBoxInnerException";
            this._textBoxInnerException.ReadOnly = true;
            this._textBoxInnerException.Size = new System.Drawing.Size(541, 20);
            this._textBoxInnerException.TabIndex = 31;
            // 
            // _labelInnerException
            // 
            this._labelInnerException.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._labelInnerException.AutoSize = true;
            this._labelInnerException.Location = new System.Drawing.Point(5, 397);
            this._labelInnerException.Name = "_labelInnerException";
            this._labelInnerException.Size = new System.Drawing.Size(83, 13);
            this._labelInnerException.TabIndex = 30;
            this._labelInnerException.Text = "Inner exception:";
            // 
            // _textBoxStacktrace
            // 
            this._textBoxStacktrace.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxStacktrace.Location = new System.Drawing.Point(112, 189);
            this._textBoxStacktrace.Multiline = true;
            this._textBoxStacktrace.Name = "_textBoxStacktrace";
            this._textBoxStacktrace.ReadOnly = true;
            this._textBoxStacktrace.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._textBoxStacktrace.Size = new System.Drawing.Size(621, 197);
            this._textBoxStacktrace.TabIndex = 29;
            // 
            // _labelStacktrace
            // 
            this._labelStacktrace.AutoSize = true;
            this._labelStacktrace.Location = new System.Drawing.Point(6, 192);
            this._labelStacktrace.Name = "_labelStacktrace";
            this._labelStacktrace.Size = new System.Drawing.Size(62, 13);
            this._labelStacktrace.TabIndex = 28;
            this._labelStacktrace.Text = "Stacktrace:";
            // 
            // _textBoxSource
            // 
            this._textBoxSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxSource.Location = new System.Drawing.Point(111, 163);
            this._textBoxSource.Name = "_textBoxSource";
            this._textBoxSource.ReadOnly = true;
            this._textBoxSource.Size = new System.Drawing.Size(622, 20);
            this._textBoxSource.TabIndex = 27;
            // 
            // _labelSource
            // 
            this._labelSource.AutoSize = true;
            this._labelSource.Location = new System.Drawing.Point(5, 166);
            this._labelSource.Name = "_labelSource";
            this._labelSource.Size = new System.Drawing.Size(44, 13);
            this._labelSource.TabIndex = 26;
            this._labelSource.Text = "Source:";
            // 
            // _textBoxType
            // 
            this._textBoxType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxType.Location = new System.Drawing.Point(255, 83);
            this._textBoxType.Name = "_textBoxType";
            this._textBoxType.ReadOnly = true;
            this._textBoxType.Size = new System.Drawing.Size(479, 20);
            this._textBoxType.TabIndex = 21;
            // 
            // _labelType
            // 
            this._labelType.AutoSize = true;
            this._labelType.Location = new System.Drawing.Point(175, 86);
            this._labelType.Name = "_labelType";
            this._labelType.Size = new System.Drawing.Size(34, 13);
            this._labelType.TabIndex = 20;
            this._labelType.Text = "Type:";
            // 
            // _textBoxMessage
            // 
            this._textBoxMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxMessage.Location = new System.Drawing.Point(255, 33);
            this._textBoxMessage.Multiline = true;
            this._textBoxMessage.Name = "_textBoxMessage";
            this._textBoxMessage.ReadOnly = true;
            this._textBoxMessage.Size = new System.Drawing.Size(478, 44);
            this._textBoxMessage.TabIndex = 19;
            // 
            // _labelGreeting
            // 
            this._labelGreeting.AutoSize = true;
            this._labelGreeting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelGreeting.Location = new System.Drawing.Point(175, 9);
            this._labelGreeting.Name = "_labelGreeting";
            this._labelGreeting.Size = new System.Drawing.Size(355, 13);
            this._labelGreeting.TabIndex = 17;
            this._labelGreeting.Text = "UUUPPSS! Da hat sich wohl der Fehlerteufel eingeschlichen!";
            // 
            // _labelMessage
            // 
            this._labelMessage.AutoSize = true;
            this._labelMessage.Location = new System.Drawing.Point(175, 36);
            this._labelMessage.Name = "_labelMessage";
            this._labelMessage.Size = new System.Drawing.Size(53, 13);
            this._labelMessage.TabIndex = 18;
            this._labelMessage.Text = "Message:";
            // 
            // _propertyGrid
            // 
            this._propertyGrid.CommandsVisibleIfAvailable = false;
            this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._propertyGrid.Location = new System.Drawing.Point(0, 0);
            this._propertyGrid.Name = "_propertyGrid";
            this._propertyGrid.Size = new System.Drawing.Size(26, 100);
            this._propertyGrid.TabIndex = 18;
            // 
            // _splitContainer
            // 
            this._splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._splitContainer.Location = new System.Drawing.Point(0, 0);
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._panelContent);
            this._splitContainer.Panel1MinSize = 120;
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._propertyGrid);
            this._splitContainer.Panel2Collapsed = true;
            this._splitContainer.Panel2MinSize = 0;
            this._splitContainer.Size = new System.Drawing.Size(736, 418);
            this._splitContainer.SplitterDistance = 590;
            this._splitContainer.TabIndex = 19;
            // 
            // DeveloperExceptionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(738, 459);
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._buttonClose);
            this.Name = "DeveloperExceptionDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Developer Exception Dialog";
            this.Load += new System.EventHandler(this.DeveloperExceptionDialog_Load);
            this._panelContent.ResumeLayout(false);
            this._panelContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxDevil)).EndInit();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
