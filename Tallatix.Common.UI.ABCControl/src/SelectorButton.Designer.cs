using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Tallatix.UI;

namespace Tallatix.Common.UI.ABCControl
{
    partial class SelectorButton
    {
        private IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectorButton));
            this.SuspendLayout();
            // 
            // $this.Image
            // 
            this.Image = ((System.Drawing.Image)(resources.GetObject("$this.Image")));
            this.ResumeLayout(false);

        }


        #endregion
    }
}
