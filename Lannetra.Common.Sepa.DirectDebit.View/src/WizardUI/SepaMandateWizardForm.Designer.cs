namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    /// <summary>
    /// A Sepa Mandate wizard form.
    /// </summary>
    partial class SepaMandateWizardForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.BindingSource bindingSource;
        private bool _disposed;

        /// <summary>
        /// Initializes components for the SepaMandateWizardForm window.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // SepaMandateWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(1002, 703);
            this.Name = "SepaMandateWizardForm";
            this.NavigationPanelWidth = 230;
            this.Text = "SEPA einrichten";
            this.QueryCancel += new System.ComponentModel.CancelEventHandler(this.SepaMandateWizardFormQueryCancel);
            this.Shown += new System.EventHandler(this.SepaMandateWizardFormShown);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
