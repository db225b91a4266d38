using Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardUI
{
    /// <summary>
    /// Prints the basic direct debit mandate form for the selected mandates.
    /// </summary>
    internal class PrintWizardPageAuthorityLetter : PrintWizardMandatePage
    {
        internal PrintWizardPageAuthorityLetter(PrintAuthorityViewModel viewModel)
            : base("Mandatsformulare", viewModel, viewModel.LoadData, () => viewModel.MandateCollection,
                ("Mandatsformular drucken", viewModel.ExportToWordTemplate1))
        {
        }
    }
}
