using Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardUI
{
    /// <summary>
    /// Prints the B2B direct debit mandate form for the selected mandates.
    /// </summary>
    internal class PrintWizardPageB2B : PrintWizardMandatePage
    {
        internal PrintWizardPageB2B(PrintB2BViewModel viewModel)
            : base("Firmenlastschrift", viewModel, viewModel.LoadData, () => viewModel.MandateCollection,
                ("Mandatsformular drucken", viewModel.ExportToWordTemplate))
        {
        }
    }
}
