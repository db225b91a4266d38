using System.ComponentModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    using System.Diagnostics.CodeAnalysis;

    using Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel;

    internal class SepaMandateWizardPageWelcome : SepaMandateWizardPageBase
    {
        #region Fields

        /// <summary>
        /// ViewModel of this page. 
        /// </summary>
        private WelcomeViewModel _viewModel;

        /// <summary>
        /// Needed to discover if Dispose was already called.
        /// </summary>
        private bool _disposed;


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Required for binding UI elements with ViewModel.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingSource;

        private System.Windows.Forms.Label labelPageDescription;

        #endregion Fields

        #region Initialization

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.bindingSource = new System.Windows.Forms.BindingSource(components);
            this.labelPageDescription = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Size = new System.Drawing.Size(126, 24);
            this.labelTitle.Text = "Willkommen";
            // 
            // labelSubtitle
            // 
            this.labelSubtitle.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "HeaderDescriptionText", true));
            this.labelSubtitle.Location = new System.Drawing.Point(12, 33);
            this.labelSubtitle.Size = new System.Drawing.Size(749, 50);
            this.labelSubtitle.Text = "";
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = typeof(WelcomeViewModel);

            //
            // labelPageDescription
            //
            this.labelPageDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelPageDescription.AutoEllipsis = true;
            this.labelPageDescription.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "PageDescriptionText", true));
            this.labelPageDescription.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPageDescription.Location = new System.Drawing.Point(15, 105);
            this.labelPageDescription.Name = "labelPageDescription";
            this.labelPageDescription.Size = new System.Drawing.Size(735, 299);
            this.labelPageDescription.TabIndex = 6;
            this.labelPageDescription.Text = "label1";
            // 
            // SepaMandateWizardPageWelcome
            // 
            this.Controls.Add(this.labelPageDescription);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SepaMandateWizardPageWelcome";
            this.Size = new System.Drawing.Size(765, 650);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.labelSubtitle, 0);
            this.Controls.SetChildIndex(this.labelPageDescription, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Initialization

        #region Constructor

        /// <summary>
        /// Creates a new <see cref="SepaMandateWizardPageWelcome"/> object.
        /// </summary>
        internal SepaMandateWizardPageWelcome(WelcomeViewModel viewModel)
        {
            this.InitializeComponent();

            this.ViewModel = viewModel;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the view model of this control. It is set only once.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private WelcomeViewModel ViewModel
        {
            get { return this._viewModel; }
            set
            {
                if (this._viewModel == null)
                {
                    this._viewModel = value;
                    this.bindingSource.DataSource = this._viewModel;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        /// <param name="disposing">True means that Dispose was called directly by the user, false otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    this._viewModel.Dispose();
                    if (components != null) components.Dispose();
                }
                this._disposed = true;
            }
			base.Dispose(disposing);
        }

        #endregion
    }
}
