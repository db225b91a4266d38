namespace Tallatix.Common.UI.ABCControl
{
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    partial class SelectorControl40
    {
        #region Designer Variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The panel that holds the selector buttons.
        /// </summary>
        private SelectorControlPanel mainPanel;

        #endregion

        #region Designer Implementation
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True, if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.mainPanel = new SelectorControlPanel(this.components);
            this.SuspendLayout();
            //
            // mainPanel
            //
            this.mainPanel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new global::System.Drawing.Point(0, 0);
            this.mainPanel.Margin = new global::System.Windows.Forms.Padding(0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Padding = new global::System.Windows.Forms.Padding(1, 0, 1, 0);
            this.mainPanel.Size = new global::System.Drawing.Size(150, 18);
            this.mainPanel.TabIndex = 0;
            //
            // SelectorControl
            //
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(231)))), ((int)(((byte)(231)))));
            this.Controls.Add(this.mainPanel);
            this.Margin = new global::System.Windows.Forms.Padding(0);
            this.Name = "SelectorControl";
            this.Size = new global::System.Drawing.Size(150, 18);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
