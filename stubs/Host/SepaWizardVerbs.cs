// Host verb of the IBAN/BIC generation wizard (019), called as the host programs call its COM class. The session's
// companies and data come from the settings file named by TALLATIX_SESSION (see the Tallatix.BusinessComponents
// stand-in), e.g. stubs/Host/samples/sepawizard/Session.xml (the provider writes into its SepaData.xml).
using System;
using System.Windows.Forms;
using Lannetra.Common.Sepa.GenerationWizard;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>SepaGenerationWizard app [context]: opens the wizard over a host window; an empty context is the default one.</summary>
        public static int SepaGenerationWizard(string[] args)
        {
            using (var hostWindow = new Form { Text = "Host " + args[0], StartPosition = FormStartPosition.CenterScreen })
            {
                hostWindow.Show();
                ISepaGenerationWizardFormCom wizard = new SepaGenerationWizardFormCom();
                try
                {
                    wizard.ShowDialog(hostWindow.Handle.ToInt32(), args.Length > 1 ? args[1] : string.Empty, args[0]);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0}: {1}", ex.GetType().Name, ex.Message);
                    return 1;
                }
            }

            return 0;
        }
    }
}
