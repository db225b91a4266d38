namespace Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel
{
    /// <summary>
    /// View model of the wizard form itself: the print and export members of the base class on the
    /// repository's company data.
    /// </summary>
    internal class MainFormViewModel : WizardViewModelBase
    {
        internal MainFormViewModel(WizardRepository repository)
        {
            WizardRepository = repository;
            OwnCompanyInfoData = repository.CompanyInfo;
        }
    }
}
