using System.Linq;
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
    }
}
