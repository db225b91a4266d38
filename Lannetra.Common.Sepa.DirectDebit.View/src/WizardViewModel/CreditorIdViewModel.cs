/*
 * Backs the wizard page where the SEPA creditor identifier is shown or entered and validated.
 * LoadData copies the identifier from the shared WizardRepository and chooses between two layouts.
 * If the repository already holds a valid identifier, the page shows it and hides the entry
 * controls. Otherwise it shows instructions, a browser button and a text box. Validation runs
 * through IDataErrorInfo whenever the binding asks about CreditorIdentifier. The result is pushed
 * back into the repository, and WriteData later stores the entered value there.
 */
using System.Diagnostics;
using System.Globalization;

using Lannetra.Common.Sepa.DirectDebit.View.Properties;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel
{
    internal class CreditorIdViewModel : WizardViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        private string _headerDescriptionText;
        private string _pageDescriptionText1;
        private string _pageDescriptionText2;
        private string _pageDescriptionText3;
        private bool _pageDescriptionText2Visible;
        private bool _pageDescriptionText3Visible;
        private bool _openWebBrowserButtonVisible;
        private bool _labelCreditorIdentifierVisible;
        private bool _textBoxCreditorIdentifierVisible;
        private string _creditorIdentifier;
        private bool _isCreditorIdValid;
        private string _lastError = string.Empty;

        /// <summary>
        /// Only the repository and company data are captured here; texts and visibility flags stay
        /// unset until LoadData calls InitializePage.
        /// </summary>
        internal CreditorIdViewModel(WizardRepository repository)
        {
            WizardRepository = repository;
            OwnCompanyInfoData = repository.CompanyInfo;
        }

        #region IDataErrorInfo Members
        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <returns>
        /// The error message for the property. The default is an empty string ("").
        /// </returns>
        /// <param name="columnName">bound textbox property</param>
        public string this[string columnName]
        {
            // Only the "CreditorIdentifier" column triggers validation. Any other column name
            // returns whatever message the last validation left in _lastError, and Error returns
            // that same message.
            get
            {
                switch (columnName)
                {
                    case "CreditorIdentifier":
                        // Setting IsCreditorIdValid here also writes the result into the
                        // repository. SaveMandateData consults that value before saving the
                        // identifier.
                        IsCreditorIdValid = WizardRepository.BusinessLogic.CommonValidations.IsCreditorIdentifierValid(CreditorIdentifier, out _lastError);
                        break;
                }
                return _lastError;
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <returns>
        /// An error message indicating what is wrong with this object. The default is an empty string ("").
        /// </returns>
        public string Error
        {
            get { return _lastError; }
        }

        #endregion

        /// <summary>
        /// ExistsCreditorIdentifierInCompanyData is fixed when the repository is constructed, so
        /// the layout depends on the stored identifier, not on what the user has typed since. The
        /// first branch leaves PageDescriptionText2 and PageDescriptionText3 unassigned and only
        /// hides them.
        /// </summary>
        private void InitializePage()
        {
            if (WizardRepository.ExistsCreditorIdentifierInCompanyData)
            {
                CreditorIdentifier = WizardRepository.CreditorIdentifier;

                HeaderDescriptionText = Resources.PageCreditorIdHeaderDescription_1;
                // The stored identifier is inserted into the resource format string with invariant
                // culture.
                PageDescriptionText1 = string.Format(CultureInfo.InvariantCulture, Resources.PageCreditorIdPageDescription1_1, WizardRepository.CreditorIdentifier);
                PageDescriptionText2Visible = false;
                PageDescriptionText3Visible = false;
                OpenWebBrowserButtonVisible = false;
                LabelCreditorIdentifierVisible = false;
                TextBoxCreditorIdentifierVisible = false;
            }
            else
            {
                HeaderDescriptionText = Resources.PageCreditorIdHeaderDescription;
                PageDescriptionText1 = Resources.PageCreditorIdPageDescription1;
                PageDescriptionText2 = Resources.PageCreditorIdPageDescription2;
                PageDescriptionText3 = Resources.PageCreditorIdPageDescription3;
                PageDescriptionText2Visible = true;
                PageDescriptionText3Visible = true;
                OpenWebBrowserButtonVisible = true;
                LabelCreditorIdentifierVisible = true;
                TextBoxCreditorIdentifierVisible = true;
            }
        }
        #region public properties
        public string HeaderDescriptionText
        {
            get { return _headerDescriptionText; }
            private set { _headerDescriptionText = value; OnPropertyChanged("HeaderDescriptionText"); }
        }

        public string PageDescriptionText1
        {
            get { return _pageDescriptionText1; }
            private set { _pageDescriptionText1 = value; OnPropertyChanged("PageDescriptionText1"); }
        }

        public string PageDescriptionText2
        {
            get { return _pageDescriptionText2; }
            private set { _pageDescriptionText2 = value; OnPropertyChanged("PageDescriptionText2"); }
        }

        public string PageDescriptionText3
        {
            get { return _pageDescriptionText3; }
            private set { _pageDescriptionText3 = value; OnPropertyChanged("PageDescriptionText3"); }
        }

        public bool PageDescriptionText2Visible
        {
            get { return _pageDescriptionText2Visible; }
            private set { _pageDescriptionText2Visible = value; OnPropertyChanged("PageDescriptionText2Visible"); }
        }

        public bool PageDescriptionText3Visible
        {
            get { return _pageDescriptionText3Visible; }
            private set { _pageDescriptionText3Visible = value; OnPropertyChanged("PageDescriptionText3Visible"); }
        }

        public bool OpenWebBrowserButtonVisible
        {
            get { return _openWebBrowserButtonVisible; }
            private set { _openWebBrowserButtonVisible = value; OnPropertyChanged("OpenWebBrowserButtonVisible"); }
        }

        public bool LabelCreditorIdentifierVisible
        {
            get { return _labelCreditorIdentifierVisible; }
            private set { _labelCreditorIdentifierVisible = value; OnPropertyChanged("LabelCreditorIdentifierVisible"); }
        }

        public bool TextBoxCreditorIdentifierVisible
        {
            get { return _textBoxCreditorIdentifierVisible; }
            private set { _textBoxCreditorIdentifierVisible = value; OnPropertyChanged("TextBoxCreditorIdentifierVisible"); }
        }
        
        public string CreditorIdentifier
        {
            get { return _creditorIdentifier; }
            set
            {
                _creditorIdentifier = value;
                OnPropertyChanged("CreditorIdentifier");
            }
        }

        /// <summary>
        /// The setter raises its notification and updates the repository even when the value is
        /// unchanged, because each validation pass calls it.
        /// </summary>
        public bool IsCreditorIdValid
        {
            get { return _isCreditorIdValid; }
            private set
            {
                _isCreditorIdValid = value;
                WizardRepository.IsCreditorIdentifierValid = _isCreditorIdValid;
                OnPropertyChanged("IsCreditorIdValid");
            }
        }

        #endregion
        #region public commands

        /// <summary>
        /// A non-null result for the type "Mono.Runtime" means the process runs on Mono, and the
        /// link is then opened through DesktopOpener. Otherwise Process.Start is given the URL,
        /// which on the .NET Framework hands it to the shell.
        /// </summary>
        public void OpenWebBrowser()
        {
            if (System.Type.GetType("Mono.Runtime") != null)
                DesktopOpener.Open(Resources.URLBundesbank);
            else
                Process.Start(Resources.URLBundesbank);
        }
        #endregion
        #region public methods
        /// <summary>
        /// The identifier is copied before InitializePage so the bound text box already holds the
        /// repository value when the layout is chosen.
        /// </summary>
        public void LoadData()
        {
            CreditorIdentifier = WizardRepository.CreditorIdentifier;
            InitializePage();
        }

        /// <summary>
        /// No validation happens here; validity travels separately through IsCreditorIdValid into
        /// the repository.
        /// </summary>
        public void WriteData()
        {
           WizardRepository.CreditorIdentifier = CreditorIdentifier;
        }
        #endregion
    }
}
