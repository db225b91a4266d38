/*
 * Base for the mandate wizard pages: it exposes the hosting wizard as its form type and records
 * whether a page has been set up through InitializePage.
 */
using Tallatix.WizardFramework;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    public class SepaMandateWizardPageBase : HeaderWizardPage
    {
        private bool _initialized;

        public SepaMandateWizardForm WizardForm
        {
            // The cast throws if the parent wizard is some other form type.
            get { return (SepaMandateWizardForm) this.ParentWizard; }
        }

        /// <summary>
        /// Gets a value indicating whether the page is initialized.
        /// </summary>
        public bool Initialized
        {
            get { return this._initialized; }
        }

        /// <summary>
        /// Overrides should call this base so Initialized turns true; nothing here resets it.
        /// </summary>
        public virtual void InitializePage()
        {
            this._initialized = true;
        }
    }
}
