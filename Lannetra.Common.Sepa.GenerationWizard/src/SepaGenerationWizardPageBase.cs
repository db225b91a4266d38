using System.Collections.Generic;
using System.Linq;
using DDBAC.Net.IbanKonverter;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Tallatix.WizardFramework;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Base page for the wizard. Derive from this page.
    /// </summary>
    public class SepaGenerationWizardPageBase : HeaderWizardPageDPI
    {
        private bool _initialized = false;

        /// <summary>
        /// Hard cast: throws InvalidCastException if the page is hosted by any wizard other than
        /// SepaGenerationWizardForm.
        /// </summary>
        public SepaGenerationWizardForm WizardForm 
        {            
            get { return (SepaGenerationWizardForm) ParentWizard; }        
        }

        /// <summary>
        /// property which returns whether the page has been already initialized or not
        /// </summary>
        public bool Initialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// Must be overriden to initialize each page
        /// Do not call base.InitializePage() from derived function. (Call this function afterwards - bug in Tallatix Wizard...)
        /// </summary>
        public virtual void InitializePage()
        {
            // Set only here; derived pages run their own setup first and then call this, so
            // Initialized turns true only after the whole page is set up.
            _initialized = true;
        }

        /// <summary>
        /// The owner list of the given bank items, with the converter's corrected IBAN/BIC where there are some.
        /// </summary>
        protected GridViewOwnerCollection CreateOwnerCollection(IList<IBankItem> bankList, OwnerListContentType contentType)
        {
            var ownerCollection = new GridViewOwnerCollection(bankList, contentType);
            foreach (GridViewOwnerItem owner in ownerCollection)
            {
                foreach (GridViewBankDataItem item in owner.BankDataList)
                {
                    IBACIbanKonverterResponse corrected = WizardForm.SepaBankDataManager.GetCorrectedIbanBic(item.BankItem);
                    if (corrected != null)
                    {
                        item.CorrectedIban = corrected.Iban;
                        item.CorrectedBic = corrected.Bic;
                    }
                }
            }

            return ownerCollection;
        }
    }
}
