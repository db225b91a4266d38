using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using Lannetra.Common.Sepa.DirectDebit.View.Properties;
using Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel;
using Tallatix.Common.Exceptions.Presentation;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    /// <summary>
    /// If a valid creditor ID is already existing, this wizard page is not shown.
    /// If a valid creditor ID does not exist, a new one can be firstly requested before
    /// the process is continued and the creditor ID has been entered.
    /// </summary>
    internal partial class SepaMandateWizardPageCreditorId : SepaMandateWizardPageBase
    {
        /// <summary>
        /// Private variable storing the view model of the page.
        /// </summary>
        private CreditorIdViewModel _viewModel;

        /// <summary>
        /// Indicating the wizard page has been disposed.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the CreditorID Wizard Page.
        /// </summary>
        /// <param name="viewModel">Corresponding view model.</param>
        internal SepaMandateWizardPageCreditorId(CreditorIdViewModel viewModel)
        {
            InitializeComponent();

            this.ViewModel = viewModel;
            BindingSupport.Attach(this, this.bindingSource, new ErrorProvider(this.components));
        }

        /// <summary>
        /// The view model of the wizard page.
        /// </summary>
        private CreditorIdViewModel ViewModel
        {
            get
            {
                return this._viewModel;
            }

            set
            {
                // The view model can be set only once, so the binding source and the
                // PropertyChanged handler are wired up a single time for the page's lifetime.
                if (this._viewModel != null)
                {
                    return;
                }

                // Set data model
                this._viewModel = value;

                // Pass the view model to the binding source
                this.bindingSource.DataSource = this._viewModel;

                // Register binding events in the Wizard Page
                if (this.bindingSource.DataSource is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)this.bindingSource.DataSource).PropertyChanged -= this.NoBindablePropertyChanged;
                    ((INotifyPropertyChanged)this.bindingSource.DataSource).PropertyChanged += this.NoBindablePropertyChanged;
                }
            }
        }

        #region Protected methods

        /// <summary>
        /// Actions that are performed when the wizard page has been activated (i.e., becomes visible).
        /// </summary>
        /// <param name="e">Event parameters of the SetActive event handler.</param>
        protected override void OnSetActive(EventArgs e)
        {
            // A null argument skips loading the data and leaves focus where it is.
            if (e == null)
            {
                return;
            }

            // Loading may raise IsCreditorIdValid changes; focus is then put on the text box for
            // input.
            this.ViewModel.LoadData();
            this.textCreditorId.Focus();
        }

        /// <summary>
        /// Actions that are performed when the wizard page is validating the input data.
        /// </summary>
        /// <param name="e">Event parameters of the ValidatingPage event handler.</param>
        protected override void OnValidatingPage(System.ComponentModel.CancelEventArgs e)
        {
            // With a null argument, nothing is written back to the model.
            if (e == null)
            {
                return;
            }

            // The event is never cancelled here, so writing the data does not block leaving the
            // page.
            this.ViewModel.WriteData();
        }

        #endregion

        #region Private event handlers

        // Handles the OpenWebBrowser button click event
        private void BtnRequestCreditorIdClick(object sender, EventArgs e)
        {
            try
            {
                ViewModel.OpenWebBrowser();
            }
            catch (System.ComponentModel.Win32Exception win32)
            {
                // Only this error code shows the no-default-browser message; any other
                // Win32Exception is caught and ends without a message.
                if (win32.ErrorCode == -2147467259)
                {
                    MessageBox.Show(Resources.Error_NoDefaultBrowserFound);
                }
            }
            catch (Exception ex)
            {
                // All other exceptions from opening the browser are reported through the customer
                // exception dialog.
                ExceptionDialogs.ShowExceptionToCustomer(ex);
            }
        }

        // Method that is called when a non-bindable property has been changed. Here: IsCreditorIdValid, which triggers
        // the update of page visibility by the wizard form.
        private void NoBindablePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every other property change is left to the data bindings; only the validity flag
            // needs extra handling here.
            if (e.PropertyName != "IsCreditorIdValid")
            {
                return;
            }

            // Page visibility is updated first, because a valid ID lets the wizard hide this page.
            WizardForm.UpdatePageVisibility();

            // Show or hide errors for the textbox for invalid creditor ID
            this.textCreditorId.Properties.LookAndFeel.Style = this.ViewModel.IsCreditorIdValid
                                                                   ? LookAndFeelStyle.Skin
                                                                   : LookAndFeelStyle.Flat;
            // While the ID is invalid, the non-default flat style is used together with the
            // orange-red border to mark the error.
            this.textCreditorId.Properties.LookAndFeel.UseDefaultLookAndFeel = this.ViewModel.IsCreditorIdValid;
            this.textCreditorId.Properties.Appearance.BorderColor = this.ViewModel.IsCreditorIdValid ? Color.Black : Color.OrangeRed;

            // In case the entered creditor ID is not valid, focus remains on the textbox for manual input.
            // Otherwise the focus is shifted to the Next button.
            if (!ViewModel.IsCreditorIdValid)
            {
                // Return early so focus is not also moved to the Next button.
                this.textCreditorId.Focus();
                return;
            }

            this.WizardForm.SetFocusToNextButton();
        }

        #endregion

        /// <summary>
        /// Dispose this wizard page.
        /// </summary>
        /// <param name="disposing">Indicates whether resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // The page owns its view model and disposes it together with the designer
                    // components.
                    this._viewModel.Dispose();
                    this.components.Dispose();
                }

                // The flag makes repeated Dispose calls release the resources only once, while the
                // base class is still called each time.
                this._disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
