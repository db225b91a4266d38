namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardUI
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;
    using Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel;
    using Lannetra.Common.Tools;
    using Tallatix.Common.Exceptions.Presentation;
    using Tallatix.WizardFramework;
    using LxHhlp10;
    using IWin32Window = System.Windows.Forms.IWin32Window;

    /// <summary>
    /// The wizard form creating the documents to print
    /// </summary>
    public class PrintWizardForm : WizardFormDPI
    {
        /// <summary>
        /// Indicates whether this instance is disposed.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Created in InitializeWizard and disposed in Dispose; every page view model built in
        /// InitializePages shares this one instance.
        /// </summary>
        private PrintWizardRepository _wizardRepository;
        private PrintMainFormViewModel _viewModel;
        /// <summary>
        /// Created lazily by the Browser property on the first Print call, so a form that never
        /// prints holds no browser control.
        /// </summary>
        private WebBrowser _webBrowser;

        #region View elements

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);

            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();

            this.bindingSource.DataSource = typeof(PrintMainFormViewModel);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(1002, 703);
            this.Name = "PrintWizardForm";
            this.NavigationPanelWidth = 230;
            this.Text = "SEPA-Serienbriefe";
            this.Shown += new System.EventHandler(this.PrintWizardFormShown);

            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private IContainer components;

        /// <summary>
        /// BindingSource for the main form.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingSource;

        #endregion View elements

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintWizardForm" /> class. Setup of wizard pages
        /// </summary>
        /// <param name="businessLogic">The company database</param>
        /// <exception cref="ArgumentOutOfRangeException">businessLogic is null</exception>
        public PrintWizardForm(IBusinessLogic businessLogic)
        {
            // A null argument raises ArgumentOutOfRangeException here rather than
            // ArgumentNullException, as the XML documentation states.
            if (businessLogic == null)
            {
                throw new ArgumentOutOfRangeException("businessLogic");
            }

            this._disposed = false;

            // InitializeComponent must run first because the ViewModel setter assigns to
            // bindingSource, which it creates.
            this.InitializeComponent();
            this.InitializeWizard(businessLogic);
        }

        #region ViewModel

        /// <summary>
        /// The view model for the PrintWizardForm.
        /// </summary>
        private PrintMainFormViewModel ViewModel
        {
            get
            {
                return this._viewModel;
            }

            set
            {
                // Set-once: later assignments are ignored silently, so the binding source keeps
                // pointing at the first view model.
                if (this._viewModel == null)
                {
                    this._viewModel = value;
                    // Replaces the type-only DataSource set in InitializeComponent with the live
                    // instance.
                    this.bindingSource.DataSource = this._viewModel;
                }
            }
        }

        #endregion ViewModel

        #region WizardRepository

        /// <summary>
        /// The wizard repository which stores the transfer objects and other values the user types in while using the wizard.
        /// </summary>
        private PrintWizardRepository WizardRepository
        {
            get { return this._wizardRepository; }
        }

        #endregion WizardRepository

        /// <summary>
        /// Initializes the wizard.
        /// </summary>
        /// <param name="businessLogic">The business logic, used for accessing the database.</param>
        private void InitializeWizard(IBusinessLogic businessLogic)
        {
            // Pages are built in the constructor, so the wait cursor covers creating the
            // repository and all four page view models.
            Cursor.Current = Cursors.WaitCursor;
            this.Mode = Mode.Wizard;

            // The repository must exist before the view model and the pages, which all receive it.
            this._wizardRepository = new PrintWizardRepository(businessLogic);
            this.ViewModel = new PrintMainFormViewModel(this._wizardRepository);

            this.InitializePages();
            Cursor.Current = Cursors.Default;
        }

        private void InitializePages()
        {
            // The order of these calls fixes the navigation order and the index each page gets;
            // index 0 is the welcome page.
            this.AddWizardPage(new PrintWizardPageWelcome(new PrintWelcomeViewModel(this.WizardRepository)));
            this.AddWizardPage(new PrintWizardPageInfoLetter(new PrintInfoLetterViewModel(this.WizardRepository)));
            this.AddWizardPage(new PrintWizardPageAuthorityLetter(new PrintAuthorityViewModel(this.WizardRepository)));
            this.AddWizardPage(new PrintWizardPageB2B(new PrintB2BViewModel(this.WizardRepository)));

            // Opens the wizard on the first page added, the welcome page.
            this.SelectedItemIndex = 0;
        }

        private void AddWizardPage(HeaderWizardPage wizardPage)
        {
            try
            {
                // A null page fails on reading Title before Add, so the catch below must tolerate
                // null.
                this.Add(wizardPage.Title, wizardPage);
            }
            catch
            {
                // If Add fails the form never takes ownership of the page, so it is disposed here
                // before the exception is passed on.
                if (wizardPage != null)
                {
                    wizardPage.Dispose();
                }

                throw;
            }
        }

        /// <summary>
        /// Updates the wizard buttons according to the currently chosen page.
        /// </summary>
        private void UpdateWizardButtons()
        {
            this.SetButtonText(Buttons.Finish, "&Beenden");
            // The back button is hidden on every page, since this runs both when the form is shown
            // and on each page selection.
            this.SetButtonVisibility(Buttons.Back, false);

        }

        /// <summary>
        /// Handles the Shown event of the form.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the event arguments</param>
        private void PrintWizardFormShown(object sender, EventArgs e)
        {
            // Buttons are set once the form is shown, because they are also reset by OnSelected
            // during navigation.
            this.UpdateWizardButtons();
        }

        /// <see cref="WizardFormDPI.OnSelected" />
        protected override void OnSelected(WizardEventArgs args)
        {
            // A null argument skips both the button update and the base handler.
            if (args == null)
            {
                return;
            }

            this.UpdateWizardButtons();

            base.OnSelected(args);
        }

        /// <see cref="Form.OnHelpRequested" />
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (hevent == null)
            {
                throw new ArgumentNullException("hevent");
            }

            base.OnHelpRequested(hevent);

            // Marked handled so the event does not bubble further; the help call below is the only
            // response.
            hevent.Handled = true;

            // Stays 0 when the selected page is none of the four known types; the help call is
            // still made with that value.
            var thema = 0;
            if (this.SelectedPage is PrintWizardPageWelcome)
            {
                thema = 131104;
            }
            else if (this.SelectedPage is PrintWizardPageInfoLetter)
            {
                thema = 131105;
            }
            else if (this.SelectedPage is PrintWizardPageAuthorityLetter)
            {
                thema = 131106;
            }
            else if (this.SelectedPage is PrintWizardPageB2B)
            {
                thema = 131107;
            }

            ILXHelp2 help = new LXHelpClass();
            help.CallHelp(0, System.IO.Path.Combine(Model.ApplicationInfo.HelpPath, Model.ApplicationInfo.HelpFileDirectDebit), 15, thema);
        }

        /// <summary>
        /// Handles the desktop thread exceptions.
        /// </summary>
        /// <param name="sender">The exception sender.</param>
        /// <param name="e">The event arguments.</param>
        /// <remarks>
        /// If a desktop thread exception occurs, a message box is shown which expresses that an error occured and an exception dialog is shown. Is the exception no business logical exception, throw it again.
        /// </remarks>
        private void HandleThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // The exception dialog comes first, then a generic error box, then the exception is
            // rethrown out of the handler.
            ExceptionDialogs.ShowExceptionToCustomer(e.Exception);
            MessageBox.Show(this, Properties.Resources.Error_Occured, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

            throw e.Exception;
        }

        /// <summary>
        /// Raises the <see cref="Form.ShowDialog(IWin32Window)" /> event with a <see cref="Application.ThreadException" /> event handler installed to perform exception handling and cleanup.
        /// </summary>
        /// <param name="owner">Top-level window that will own this form.</param>
        /// <returns>One of the <see cref="DialogResult" /> values.</returns>
        /// <seealso cref="HandleThreadException" />
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            // The handler is attached only while this modal dialog runs; the finally block
            // detaches it even when ShowDialog throws.
            Application.ThreadException += this.HandleThreadException;
            try
            {
                return base.ShowDialog(owner);
            }
            finally
            {
                Application.ThreadException -= this.HandleThreadException;
            }
        }
        
        /// <summary>
        /// Prints objects by injecting the resulting html into the WebBrowser and then triggering the print-process.
        /// </summary>
        /// <param name="itemsCollection">The items collection to print</param>
        public void Print(IEnumerable<IXmlSerializable> itemsCollection)
        {
            using (new WaitCursor()){
            // Setting DocumentText loads asynchronously; printing continues in
            // OnWebBrowserDocumentCompleted, so the wait cursor only covers HTML generation.
            this.Browser.DocumentText = ViewModel.ToHtmlForPrint(itemsCollection);
            }
        }

        /// <summary>
        /// A Web Browser contol for holding and displaying HTML-documents.
        /// </summary>
        private WebBrowser Browser
        {
            get
            {
                if (this._webBrowser == null)
                {
                    this._webBrowser = new WebBrowser();
                    // The browser has to be parented to the form to load and print, and it is then
                    // disposed together with the form's controls.
                    this._webBrowser.Parent = this;

                    // Subscribed once, at creation, so repeated Print calls do not add duplicate
                    // handlers.
                    this._webBrowser.DocumentCompleted += this.OnWebBrowserDocumentCompleted;
                }

                return this._webBrowser;
            }
        }

        /// <summary>
        /// Called when a the web browsers document is completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="WebBrowserDocumentCompletedEventArgs" /> instance containing the event data.</param>
        private void OnWebBrowserDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            var browser = (WebBrowser) sender;
            // Paths are injected only after loading completes, because the DOM does not exist
            // before that; the preview then shows the adjusted document.
            ViewModel.InjectPathsInHtml(browser.Document);
            browser.ShowPrintPreviewDialog();
        }

        #region Dispose

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // dispose each wizard page
                    foreach (var page in this.WizardPages)
                    {
                        // Only pages derived from PrintWizardPageBase are disposed here; other
                        // page types are left to the base class.
                        var pageBase = page as PrintWizardPageBase;
                        if (pageBase != null)
                        {
                            pageBase.Dispose();
                        }
                    }

                    // Disposed only on explicit disposal, never from a finalizer, because managed
                    // objects may already be finalized at that point.
                    this._wizardRepository.Dispose();
                    this.components.Dispose();
                }

                // The flag is set before calling the base, so a second Dispose call does nothing.
                this._disposed = true;
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Checks if this instance is disposed.
        /// </summary>
        /// <exception cref="ObjectDisposedException" />
        protected void CheckIfObjectIsDisposed()
        {
            if (this._disposed)
            {
                throw new ObjectDisposedException(this.GetType().ToString());
            }
        }

        #endregion Dispose
    }
}
