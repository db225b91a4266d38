using System.Collections.ObjectModel;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Bank items that already hold a complete IBAN and BIC (or a foreign IBAN).
    /// </summary>
    public class SepaGenerationWizardPageExistingData : SepaGenerationWizardPageResultsBase
    {
        public SepaGenerationWizardPageExistingData()
            : base(OwnerListContentType.Existing, false, "Bestehende Daten",
                "Für diese Bankverbindungen sind IBAN und BIC bereits vollständig hinterlegt.")
        {
        }

        protected override ReadOnlyCollection<IBankItem> BankList
        {
            get { return WizardForm.SepaBankDataManager.BankListIbanBicExistingData; }
        }
    }

    /// <summary>
    /// Bank items for which IBAN and BIC were generated; the marked ones are taken into the master data.
    /// </summary>
    public class SepaGenerationWizardPageClearResults : SepaGenerationWizardPageResultsBase
    {
        public SepaGenerationWizardPageClearResults()
            : base(OwnerListContentType.Clear, true, "Klare Ergebnisse",
                "Für diese Bankverbindungen wurden IBAN und BIC eindeutig generiert. Markieren Sie die Datensätze, die in die Stammdaten übernommen werden sollen.")
        {
        }

        protected override ReadOnlyCollection<IBankItem> BankList
        {
            get { return WizardForm.SepaBankDataManager.BankListIbanBicClearResults; }
        }
    }

    /// <summary>
    /// Bank items whose stored IBAN/BIC differ from the generated ones; the marked ones take the corrected values.
    /// </summary>
    public class SepaGenerationWizardPageCorrectedResults : SepaGenerationWizardPageResultsBase
    {
        public SepaGenerationWizardPageCorrectedResults()
            : base(OwnerListContentType.Corrected, true, "Abweichende Daten",
                "Die hinterlegte IBAN oder BIC weicht von den generierten Daten ab. Markieren Sie die Datensätze, deren korrigierte Werte übernommen werden sollen.")
        {
        }

        protected override ReadOnlyCollection<IBankItem> BankList
        {
            get { return WizardForm.SepaBankDataManager.BankListIbanBicCorrectedResult; }
        }
    }

    /// <summary>
    /// Bank items for which no IBAN and BIC could be generated.
    /// </summary>
    public class SepaGenerationWizardPageUnclearResults : SepaGenerationWizardPageResultsBase
    {
        public SepaGenerationWizardPageUnclearResults()
            : base(OwnerListContentType.Unclear, false, "Unklare Datensätze",
                "Für diese Bankverbindungen konnten IBAN und BIC nicht eindeutig ermittelt werden. Bitte ergänzen Sie die Angaben in den Stammdaten.")
        {
        }

        protected override ReadOnlyCollection<IBankItem> BankList
        {
            get { return WizardForm.SepaBankDataManager.BankListIbanBicUnclearResults; }
        }
    }
}
