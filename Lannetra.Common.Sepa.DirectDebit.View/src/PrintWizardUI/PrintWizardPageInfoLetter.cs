using Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardUI
{
    /// <summary>
    /// Prints the info letters I and II for the selected basic direct debit mandates.
    /// </summary>
    internal class PrintWizardPageInfoLetter : PrintWizardMandatePage
    {
        internal PrintWizardPageInfoLetter(PrintInfoLetterViewModel viewModel)
            : base("Infobriefe", viewModel, viewModel.LoadData, () => viewModel.MandateCollection,
                ("Infobrief I drucken", viewModel.ExportToWordTemplate1),
                ("Infobrief II drucken", viewModel.ExportToWordTemplate2))
        {
        }
    }
}
