/*
 * Supplies the texts for the mandate wizard's welcome page, read once from the resources at
 * construction, and stores the repository and its company info on the base class. The texts cannot
 * change afterwards.
 */
using Lannetra.Common.Sepa.DirectDebit.View.Properties;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel
{
    /// <summary>
    /// Texts of the welcome page.
    /// </summary>
    internal class WelcomeViewModel : WizardViewModelBase
    {
        internal WelcomeViewModel(WizardRepository repository)
        {
            WizardRepository = repository;
            OwnCompanyInfoData = repository.CompanyInfo;
            HeaderDescriptionText = Resources.PageWelcomeHeaderDescription;
            PageDescriptionText = Resources.PageWelcomePageDescription;
        }

        public string HeaderDescriptionText { get; private set; }

        public string PageDescriptionText { get; private set; }
    }
}
