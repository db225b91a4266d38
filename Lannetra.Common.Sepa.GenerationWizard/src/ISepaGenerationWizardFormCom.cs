using System.Runtime.InteropServices;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// COM interface of the SepaGenerationWizzardForm.
    /// </summary>
    [Guid("91E257E0-ECED-45B0-A059-201F9666834C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface ISepaGenerationWizardFormCom
    {
        /// <summary>
        /// Shows the modal dialog.
        /// </summary>
        /// <param name="parentWindowHandle">The handle of the parent window of the generation wizard.</param>
        /// <param name="context">Context to be used for checking data. The context from the tallatix.ini is used if null or empty.</param>       
        /// <param name="applicationShortName">The short name of the application from which the wizard is started.</param>
        void ShowDialog(int parentWindowHandle, string context, string applicationShortName );
    }
}
