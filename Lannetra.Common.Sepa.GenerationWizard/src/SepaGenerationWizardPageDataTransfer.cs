using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Lannetra.Common.Sepa.GenerationWizard;
using Lannetra.Common.Sepa.GenerationWizard.Properties;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Page to show DataTransfer progress
    /// </summary>
    public partial class SepaGenerationWizardPageDataTransfer : SepaGenerationWizardPageBase
    {
        public SepaGenerationWizardPageDataTransfer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes some control parameters such visibility and text when drawing the page in gui
        /// </summary>
        public override void InitializePage()
        {
            // If something was marked for saving, the saving process is shown
            if (WizardForm.MarkedForSavingCount > 0)
            {
                DisplayProgressControls();
            }
            // otherwise, just display the results
            else 
            {
                string output = string.Empty;

                // Generated data result text
                if (WizardForm.SepaBankDataManager.BankListIbanBicClearResults.Count > 0)
                {
                    output = string.Format(CultureInfo.InvariantCulture,"{0}{1}{1}", Resources.DataTransferResultTitleGenerated, Environment.NewLine);

                    output += Resources.DateTransferNothingSelectedForGenerationText; 
                    
                    // The instruction text is appended only when no data were transferred;
                    // otherwise just the two line breaks are added.
                    output += string.Format(CultureInfo.InvariantCulture,"{0}{0}{1}", Environment.NewLine,(WizardForm.SepaBankDataManager.WereDataTransferred ? 
                        string.Empty : Resources.DateTransferNothingSelectedInstructionGenerationText)); 
                }

                // Correct data result text
                output += string.Format(CultureInfo.InvariantCulture, "{0}{0}", string.IsNullOrWhiteSpace(output) ? string.Empty : Environment.NewLine);

                output += string.Format(CultureInfo.InvariantCulture,"{0}{1}{1}",Resources.DataTransferResultTitleCorrected, Environment.NewLine);

                // Check if problems exist
                if (WizardForm.SepaBankDataManager.BankListIbanBicCorrectedResult.Count > 0)
                {
                    output += Resources.DateTransferNothingSelectedForCorrectionText; 
                    
                    output += string.Format(CultureInfo.InvariantCulture,"{0}{0}{1}",Environment.NewLine,(WizardForm.SepaBankDataManager.WereDataTransferred ? 
                        string.Empty : Resources.DateTransferNothingSelectedInstructionCorrectionText)); 
                }
                // Check if the above check failed but yet we have no existing (error) messages 
                else
                {
                    output += Resources.DataTranferResultAllExistingDataOkText; 
                }

                DisplayResultControls(output);
            }
        }

        /// <summary>
        /// Hook events in the process
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetActive(EventArgs e)
        {
            // Subscribed on activation and removed in OnValidatingPage; the pair must stay
            // balanced or a second visit would attach the handler twice and build the result
            // twice.
            WizardForm.SepaBankDataManager.SavingDataProviderChanged += OnDataProviderChanged;
            base.OnSetActive(e);
        }

        /// <summary>
        /// Unhook events in the process
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValidatingPage(CancelEventArgs e)
        {
            WizardForm.SepaBankDataManager.SavingDataProviderChanged -= OnDataProviderChanged;
            base.OnValidatingPage(e);
        }

        /// <summary>
        /// Fired on a busy "is completed" state (shows the process of marking the data records to be saved)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnDataProviderChanged(object sender, DataProviderChangedEventArgs args)
        {
            if (args == null)
                return;

            // Intermediate notifications only show the current name; the result text is built
            // once, on the notification with Finished set.
            if (!args.Finished)
            {
                _lb_applicationName.Text = args.Name;
                // Repaints at once so the name shows while the caller keeps working.
                this.Refresh();
                return;
            }

            // Add a slight delay to let the DataExchangeContainer finish transfering the markings
            // Otherwise the numbers will be off because of race conditions
            Thread.Sleep(3000);

            // Data was saved (containing results)

            // Generated data results
            string output = string.Empty;
            if (WizardForm.SepaBankDataManager.BankListIbanBicClearResults.Count > 0)
            {
                output = string.Format(CultureInfo.InvariantCulture, "{0}{1}{1}", Resources.DataTransferResultTitleGenerated,Environment.NewLine);
                
                // Check if something was marked for saving [generated data]
                if (WizardForm.SepaBankDataManager.BankListGeneratedAndSavedData.Count == 0)
                {
                    output += Resources.DateTransferNothingSelectedForGenerationText;   
                }
                else
                {
                    // Example: 3 saved out of 5 clear results gives "3" and "5" for the resource
                    // text's placeholders 0 and 1.
                    string dataSucceeded = WizardForm.SepaBankDataManager.BankListGeneratedAndSavedData.Count.ToString(CultureInfo.InvariantCulture);
                    string dataFailed = WizardForm.SepaBankDataManager.BankListIbanBicClearResults.Count.ToString(CultureInfo.InvariantCulture);

                    // CurrentCulture here because the resource is a user-facing format; the
                    // numbers were already formatted invariantly above.
                    output += String.Format(CultureInfo.CurrentCulture, Resources.DataTransferResultText, dataSucceeded, dataFailed);
                }
            }

            // Line separator
            output += string.Format(CultureInfo.InvariantCulture, "{0}{0}", string.IsNullOrWhiteSpace(output) ? string.Empty : Environment.NewLine);

            // Corrected data results
            output += string.Format(CultureInfo.InvariantCulture, "{0}{1}{1}",Resources.DataTransferResultTitleCorrected, Environment.NewLine);

            // Data was saved (able to fix data):
            // Check if problems exist
            if (WizardForm.SepaBankDataManager.BankListIbanBicCorrectedResult.Count > 0)
            {
                // Check if something was marked for saving [corrected data]
                if (WizardForm.SepaBankDataManager.BankListCorrectedAndSavedData.Count == 0)
                {
                    output += Resources.DateTransferNothingSelectedForCorrectionText;
                }
                else
                {
                    // Same pattern as the generated section: saved count first, total correction
                    // results second.
                    string dataSucceeded = WizardForm.SepaBankDataManager.BankListCorrectedAndSavedData.Count.ToString(CultureInfo.InvariantCulture);
                    string dataFailed = WizardForm.SepaBankDataManager.BankListIbanBicCorrectedResult.Count.ToString(CultureInfo.InvariantCulture);

                    output += String.Format(CultureInfo.CurrentCulture, Resources.DataTranferResultCorrectedExistingDataText, dataSucceeded, dataFailed);
                };
            }
            // Check if the above check failed but yet we have no existing (error) messages 
            else
            {
                output += Resources.DataTranferResultAllExistingDataOkText;             
            }
            DisplayResultControls(output);
        }

        /// <summary>
        /// Sets visibility and text to show the progress
        /// </summary>
        private void DisplayProgressControls()
        {
            // Progress controls stay visible until DisplayResultControls hides them again.
            _lb_applicationName.Visible = true;
            _progressBarDataTransfer.Visible = true;
            _lb_DataTransfer.Text = Resources.DataTransferProgressText;
        }

        /// <summary>
        /// Set visibility and text to show the result
        /// </summary>
        /// <param name="resultText"></param>
        private void DisplayResultControls(string resultText)
        {
            // Hides the progress controls and shows the done image and hint, which start hidden in
            // the designer.
            _lb_applicationName.Visible = false;
            _progressBarDataTransfer.Visible = false;
            _lb_DataTransfer.Text = resultText;
            doneImage.Visible = true;
            doneText.Visible = true;
        }
    }
}
