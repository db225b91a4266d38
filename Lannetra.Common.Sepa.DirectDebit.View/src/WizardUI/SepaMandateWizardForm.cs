/*
 * Hosts the SEPA mandate wizard. The constructor builds one WizardRepository from the business
 * logic, binds a MainFormViewModel to it and adds seven pages in a fixed order, each with a view
 * model over that same repository. The repository's flags decide which pages are visible, which
 * button texts appear and whether cancelling asks for confirmation: whether the creditor
 * identifier is valid, whether B2B mandates exist and whether mandate data were saved. Printing
 * renders the view model's HTML into a lazily created WebBrowser and shows its print preview, or
 * under Mono writes it to a file that the desktop opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraGrid.Views.Grid;
using Lannetra.Common.Sepa.DirectDebit.Model;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;
using Lannetra.Common.Sepa.DirectDebit.View.Properties;
using Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel;
using Lannetra.Common.Tools;
using Tallatix.Common.Exceptions.Presentation;
using Tallatix.WizardFramework;
using LxHhlp10;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    public partial class SepaMandateWizardForm : WizardFormDPI
    {
        #region Members

        /// <summary>
        /// Single repository shared by the form and every page view model; it is created in
        /// InitializeWizard and disposed in Dispose.
        /// </summary>
        private WizardRepository _wizardRepository;
        private MainFormViewModel _viewModel;
        /// <summary>
        /// Created on first use by the Browser property and reused for every later print.
        /// </summary>
        private WebBrowser _webBrowser;

        #endregion

        #region Public Constructor

        public SepaMandateWizardForm(IBusinessLogic businessLogic)
        {
            if (businessLogic == null)
            {
                throw new ArgumentOutOfRangeException("businessLogic");
            }

            // The field is declared in the designer part and is checked by Dispose and
            // CheckIfObjectIsDisposed.
            _disposed = false;

            InitializeComponent();
            // InitializeComponent must run first, because InitializeWizard assigns the ViewModel
            // and that setter writes into bindingSource.
            InitializeWizard(businessLogic);
        }
        #endregion

        #region Properties

        private MainFormViewModel ViewModel
        {
            get { return _viewModel; }
            // Only the first assignment is kept; any later value is ignored, so the binding source
            // keeps pointing at the first view model.
            set 
            {
                if (_viewModel == null)
                {
                    _viewModel = value;
                    bindingSource.DataSource = _viewModel;
                }
            }
        }

        #endregion

        #region Private Methods

        private WizardRepository WizardRepository
        {
            get
            {
                return _wizardRepository;
            }
        }

        private void SepaMandateWizardFormShown(object sender, EventArgs e)
        {
            // Sets the button texts and visibility for the first page once the form is shown.
            UpdateWizardButtons();
        }

        protected override void OnSelecting(Tallatix.WizardFramework.WizardCancelEventArgs args)
        {
            // A null argument returns at once without calling the base implementation.
            if (args == null)
            {
                return;
            }
            
            base.OnSelecting(args);
        }

        protected override void OnSelected(WizardEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            
            // Buttons are updated before the base call, so any handlers the base raises already
            // see the texts for the new page.
            UpdateWizardButtons();
            base.OnSelected(args);
        }

        /// <summary>
        /// Event-Behandlung beim Beenden des Assistenten.
        /// </summary>
        /// <param name="sender">Objekt, von dem das Event ausgelöst wurde.</param>
        /// <param name="e">Informationen über das Event.</param>
        private void SepaMandateWizardFormQueryCancel(object sender, CancelEventArgs e)
        {
            string message = Resources.WizardCancelText;
            
            // Because of the short-circuit, the question is only asked while mandate data are
            // unsaved; once they are saved the wizard closes without asking. Answering No cancels
            // the close.
            if (!WizardRepository.WereMandateDataSaved
                && MessageBox.Show(this, message, Text, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Hilfe aktivieren.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (hevent == null)
            {
                throw new ArgumentNullException("hevent");
            }

            base.OnHelpRequested(hevent);
            hevent.Handled = true;

            // Stays 0 when the selected page matches none of the types below; each known page type
            // has its own help id.
            int helpId = 0;

            if (SelectedPage is SepaMandateWizardPageWelcome)
            {
                helpId = 131088;
            }
            else if (SelectedPage is SepaMandateWizardPageCreditorId)
            {
                helpId = 131089;
            }
            else if (SelectedPage is SepaMandateWizardPageOverview)
            {
                helpId = 131090;
            }
            else if (SelectedPage is SepaMandateWizardPageMandateNumber)
            {
                helpId = 131091;
            }
            else if (SelectedPage is SepaMandateWizardPageInfoLetter)
            {
                helpId = 131092;
            }
            else if (SelectedPage is SepaMandateWizardPageStatus)
            {
                helpId = 131093;
            }
            else if (SelectedPage is SepaMandateWizardPageB2B)
            {
                helpId = 131094;
            }

            // Opens the direct-debit help file under the application's help path with the id
            // chosen above.
            ILXHelp2 lxHelp = new LXHelpClass();
            lxHelp.CallHelp(0, Path.Combine(ApplicationInfo.HelpPath, ApplicationInfo.HelpFileDirectDebit), 15, helpId);
        }

        private void HandleThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Shows the exception dialog and a generic error box, then throws the same exception
            // again from the handler.
            ExceptionDialogs.ShowExceptionToCustomer(e.Exception);
            MessageBox.Show(this, Resources.Error_Occured, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            throw e.Exception;
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            // Application.ThreadException is a static event, so the handler is attached only for
            // the modal run and removed in finally, even when ShowDialog throws.
            Application.ThreadException += HandleThreadException;
            try
            {
                return base.ShowDialog(owner);
            }
            finally
            {
                Application.ThreadException -= HandleThreadException;
            }
        }

        /// <summary>
        /// Excelexport für GridView bereitstellen.
        /// </summary>
        /// <param name="gridView">Sicht auf ein GridControl.</param>
        public void ExportToExcel(GridView gridView)
        {
            if (gridView == null)
            {
                throw new ArgumentNullException("gridView");
            }
            
            using (var dialog = new SaveFileDialog())
            {
                try
                {
                    // The first filter entry restricts the dialog to .xlsx files, and the folder
                    // and file name come from the view model.
                    dialog.DefaultExt = "xlsx";
                    dialog.Filter = "MS Excel-Arbeitsblatt (*.xlsx)|*.xlsx|Alle Dateien (*.*)|*.*";
                    dialog.FilterIndex = 1;
                    dialog.InitialDirectory = ViewModel.DefaultOutputFolder;
                    dialog.FileName = ViewModel.ExcelFileDefaultName;
                    DialogResult result = dialog.ShowDialog(this);

                    if (result != DialogResult.OK)
                    {
                        // Cancelling the dialog exports nothing and shows no message.
                        return;
                    }

                    using (new WaitCursor())
                    {
                        ViewModel.ExportToExcel(gridView, dialog.FileName);
                    }

                    MessageBox.Show(this, Resources.ExportedSuccesfull, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (IOException)
                {
                    // Datei ist nicht schreibbar, z.B. weil Datei in Excel geöffnet ist
                    string message = string.Format(CultureInfo.CurrentCulture, Resources.ExportedFailed, dialog.FileName);
                    MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // After the warning the method calls itself, so the save dialog reopens and
                    // the user can choose another file or cancel.
                    ExportToExcel(gridView);
                }
            }
        }

        internal void UpdatePageVisibility()
        {
            // Every page after the creditor ID page stays hidden until the repository reports a
            // valid creditor identifier.
            SetVisible(typeof(SepaMandateWizardPageOverview).Name, WizardRepository.IsCreditorIdentifierValid);
            SetVisible(typeof(SepaMandateWizardPageMandateNumber).Name, WizardRepository.IsCreditorIdentifierValid);
            SetVisible(typeof(SepaMandateWizardPageInfoLetter).Name, WizardRepository.IsCreditorIdentifierValid);
            SetVisible(typeof(SepaMandateWizardPageStatus).Name, WizardRepository.IsCreditorIdentifierValid);
            // The B2B page additionally needs at least one mandate of B2B type, a flag that
            // OverviewViewModel.ToggleMandateType sets.
            SetVisible(typeof(SepaMandateWizardPageB2B).Name, WizardRepository.IsCreditorIdentifierValid && WizardRepository.ExistsMandatesWithB2BType);
        }

        internal void SetFocusToNextButton()
        {
            GetButton(Buttons.Next).Focus();
        }

        /// <summary>
        /// Assistent initialiseren.
        /// </summary>
        private void InitializeWizard(IBusinessLogic businessLogic)
        {
            Cursor.Current = Cursors.WaitCursor;

            // Navigation cannot jump back to already visited items, so pages are changed only
            // through the wizard buttons.
            AllowSkipToVisitedNavigationItem = false;
            Mode = Mode.Square;
            // The repository must exist before the view model and pages are built, because both
            // take it in their constructors.
            _wizardRepository = new WizardRepository(businessLogic);
            ViewModel = new MainFormViewModel(_wizardRepository);

            InitializePages();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Seiten hinzufügen.
        /// </summary>
        private void InitializePages()
        {
            // The order of these calls is the order in which the pages appear in the wizard.
            AddWizardPage(new SepaMandateWizardPageWelcome(new WelcomeViewModel(WizardRepository)));
            AddWizardPage(new SepaMandateWizardPageCreditorId(new CreditorIdViewModel(WizardRepository)));
            AddWizardPage(new SepaMandateWizardPageOverview(new OverviewViewModel(WizardRepository)));
            AddWizardPage(new SepaMandateWizardPageMandateNumber(new MandateNumberViewModel(WizardRepository)));
            AddWizardPage(new SepaMandateWizardPageInfoLetter(new InfoLetterViewModel(WizardRepository)));
            AddWizardPage(new SepaMandateWizardPageStatus(new StatusViewModel(WizardRepository)));
            AddWizardPage(new SepaMandateWizardPageB2B(new B2BViewModel(WizardRepository)));

            // Visibility is applied only after all pages are added, so that SetVisible can find
            // every page; then the first page is selected.
            UpdatePageVisibility();
            SelectedItemIndex = 0;
        }

        /// <summary>
        /// Seite hinzufügen.
        /// </summary>
        /// <param name="wizardPage">Seitenobjekt.</param>
        private void AddWizardPage(HeaderWizardPage wizardPage)
        {
            try
            {
                // If Add throws, the wizard does not own the page, so it is disposed here and the
                // exception is rethrown.
                Add(wizardPage.Title, wizardPage);
            }
            catch
            {
                if (wizardPage != null)
                {
                    wizardPage.Dispose();
                }
                throw;
            }
        }
        #endregion

        #region IdmWizard Members

        /// <summary>
        /// Wizard-Buttons aktualisieren.
        /// </summary>
        private void UpdateWizardButtons()
        {
            // On the info letter page, once data are saved, Cancel reads Beenden and Back is
            // disabled, so the saved step cannot be revisited.
            if (SelectedPage is SepaMandateWizardPageInfoLetter && WizardRepository.WereMandateDataSaved)
            {
                SetButtonText(Buttons.Cancel, "&Beenden");
                SetButtonState(Buttons.Back, false);
            }

            if (SelectedPage is SepaMandateWizardPageInfoLetter && !WizardRepository.WereMandateDataSaved)
            {
                // Before saving, Next on the info letter page reads Anlegen.
                SetButtonText(Buttons.Next, "&Anlegen");
            }

            if (
                SelectedPage is SepaMandateWizardPageWelcome
                || SelectedPage is SepaMandateWizardPageCreditorId
                || SelectedPage is SepaMandateWizardPageOverview
                || SelectedPage is SepaMandateWizardPageMandateNumber
                || SelectedPage is SepaMandateWizardPageStatus
                || SelectedPage is SepaMandateWizardPageB2B
                )
            {
                // Every other page resets Next to Weiter, undoing the Anlegen text after leaving
                // the info letter page; Cancel reads Beenden once data are saved, otherwise
                // Abbrechen.
                SetButtonText(Buttons.Cancel, WizardRepository.WereMandateDataSaved ? "&Beenden" : "A&bbrechen");
                SetButtonText(Buttons.Next, "&Weiter >");
                
                SetButtonVisibility(Buttons.Next, true);
                SetButtonVisibility(Buttons.Back, true);
                
                SetButtonVisibility(Buttons.Finish, false);
                SetButtonVisibility(Buttons.Cancel, true);
            }
        }

        #endregion

        #region Html printing

        /// <summary>
        /// Generates the report using a browser control and prints the generated report.
        /// </summary>
        ///
        /// <param name="itemsCollection">A collection of items to print.</param>
        public void Print(IEnumerable<IXmlSerializable> itemsCollection)
        {
            using (new WaitCursor())
            {
                // Mono's WebBrowser can neither load nor print: the list goes to a file that the
                // desktop's browser opens.
                if (Type.GetType("Mono.Runtime") != null)
                {
                    // A fixed file name in the default output folder, overwritten on each print.
                    string fileName = Path.Combine(ViewModel.DefaultOutputFolder, "SEPA-Mandate.html");
                    File.WriteAllText(fileName, ViewModel.ToHtmlForPrint(itemsCollection));
                    try
                    {
                        DesktopOpener.Open(fileName);
                    }
                    catch (Win32Exception)
                    {
                        // If the desktop cannot open the file, a message box tells the user the
                        // folder that holds it.
                        using (var messageBox = new MessageBoxes.MessageBoxFileInfo(ViewModel.DefaultOutputFolder))
                        {
                            messageBox.ShowDialog(this);
                        }
                    }

                    return;
                }

                // Setting DocumentText loads asynchronously; the print preview opens later, in
                // OnWebBrowserDocumentCompleted.
                Browser.DocumentText = ViewModel.ToHtmlForPrint(itemsCollection);
            }
        }

        private WebBrowser Browser
        {
            get
            {
                if (_webBrowser == null)
                {
                    // The browser is created once, parented to the form and subscribed to
                    // DocumentCompleted, so each later assignment of DocumentText leads to a
                    // preview.
                    this._webBrowser = new WebBrowser();
                    _webBrowser.Parent = this;
                    _webBrowser.DocumentCompleted += OnWebBrowserDocumentCompleted;
                }

                return _webBrowser;
            }
        }

        private void OnWebBrowserDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            var browserControl = (WebBrowser)sender;

            // The view model adjusts paths in the loaded document before the preview is shown.
            ViewModel.InjectPathsInHtml(browserControl.Document);

            browserControl.ShowPrintPreviewDialog();
        }

        #endregion
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Only pages derived from SepaMandateWizardPageBase are disposed here; the
                    // repository and the designer container follow.
                    foreach (object page in WizardPages)
                    {
                        SepaMandateWizardPageBase wizardPage = page as SepaMandateWizardPageBase;
                        if (wizardPage != null)
                        {
                            wizardPage.Dispose();
                        }
                    }
                    _wizardRepository.Dispose();
                    components.Dispose();
                }
                _disposed = true;
                base.Dispose(disposing);
            }
        }

        protected void CheckIfObjectIsDisposed()
        {
            if (_disposed)
            {
                // Lets callers fail fast with ObjectDisposedException once Dispose has run.
                throw new ObjectDisposedException(GetType().ToString());
            }
        }

        #endregion
    }
}
