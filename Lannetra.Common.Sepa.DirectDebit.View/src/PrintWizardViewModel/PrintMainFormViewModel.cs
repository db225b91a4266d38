/*
 * Start page model of the print wizard: it only hands the shared repository and its letterhead
 * data to the base class.
 */
namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel
{
    /// <summary>
    /// Startseite des Print-Wizards
    /// </summary>
    internal class PrintMainFormViewModel : PrintWizardViewModelBase
    {
        internal PrintMainFormViewModel(PrintWizardRepository repository)
        {
            WizardRepository = repository;
            OwnCompanyInfoData = repository.CompanyInfo;
        }
    }
}
