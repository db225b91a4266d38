/*
 * Holds the texts for the print wizard's welcome page, read once from the resources at
 * construction. It also stores the repository and its company info on the base class's
 * WizardRepository and OwnCompanyInfoData, and the private setters keep the texts fixed
 * afterwards.
 */
using Lannetra.Common.Sepa.DirectDebit.View.Properties;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel
{
    /// <summary>
    /// Texts of the print wizard's welcome page.
    /// </summary>
    internal class PrintWelcomeViewModel : PrintWizardViewModelBase
    {
        internal PrintWelcomeViewModel(PrintWizardRepository repository)
        {
            WizardRepository = repository;
            OwnCompanyInfoData = repository.CompanyInfo;
            HeaderDescriptionText = Resources.PrintWizardPageWelcomeHeaderText;
            PageDescriptionText = Resources.PrintWizardPageWelcomePageText;
        }

        public string HeaderDescriptionText { get; private set; }

        public string PageDescriptionText { get; private set; }
    }
}
