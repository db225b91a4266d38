using Tallatix.WizardFramework;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardUI
{
    /// <summary>
    /// Common base class of the print wizard's pages.
    /// </summary>
    public class PrintWizardPageBase : HeaderWizardPage
    {
        public PrintWizardForm WizardForm
        {
            get { return (PrintWizardForm)this.ParentWizard; }
        }
    }
}
