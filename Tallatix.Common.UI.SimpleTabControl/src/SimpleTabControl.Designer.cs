#region Using Directives

using System;
using DevExpress.XtraTab;
using DevExpress.XtraTab.Registrator;
using Tallatix.UI;
using DevExpress.Utils;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraTab.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.LookAndFeel;
using System.ComponentModel;

#endregion Using Directives


namespace Tallatix.Common.UI.SimpleTabControl
{
    /// <summary>
    /// Simple tab control, that behaves similar to the Tallatix.Common.UI.TabControl.
    /// </summary>
    public partial class SimpleTabControl : XtraTabControl
    {
        #region Constructor...

        /// <summary>
        /// Initializes a new instance of the SimpleTabControl class.
        /// </summary>
        public SimpleTabControl()
        {
            this.InitializeComponent();
            this.ConfigureTabControlProperties();
        }

        /// <summary>
        /// Sets the LXDevLook as current PaintStyle
        /// </summary>
        public void SetLook2009()
        {
            this.PaintStyleName = "TabControlStyle2009";
        }

        #endregion Constructor...

        #region Private methods...

        /// <summary>
        /// Setzen aller Properties. 
        /// </summary>
        private void ConfigureTabControlProperties()
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                this.LookAndFeel.UseWindowsXPTheme = false;
                this.LookAndFeel.UseDefaultLookAndFeel = false;
                this.LookAndFeel.Style = LookAndFeelStyle.Flat;

                this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;


                SimpleTabControlViewInfoRegistrator info = new SimpleTabControlViewInfoRegistrator();
                PaintStyleCollection.DefaultPaintStyles.Add(info);
            }
        }

        #endregion Private methods...

        #region Component Designer generated code

        #region IDisposable Members

        /// <summary>
        /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion /IDisposable Members

        #region Methods

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }


        #endregion /Methods

        #endregion Component Designer generated code
    }
}
