namespace Lannetra.Common.Sepa.DirectDebit.View.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the views, from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Lannetra.Common.Sepa.DirectDebit.View.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Error_MandateValue_ExistsInDatabase
        {
            get { return ResourceManager.GetString("Error_MandateValue_ExistsInDatabase", resourceCulture); }
        }

        internal static string Error_MandateValue_ExistsInGrid
        {
            get { return ResourceManager.GetString("Error_MandateValue_ExistsInGrid", resourceCulture); }
        }

        internal static string Error_MandateValue_InvalidChars
        {
            get { return ResourceManager.GetString("Error_MandateValue_InvalidChars", resourceCulture); }
        }

        internal static string Error_NoDefaultBrowserFound
        {
            get { return ResourceManager.GetString("Error_NoDefaultBrowserFound", resourceCulture); }
        }

        internal static string Error_Occured
        {
            get { return ResourceManager.GetString("Error_Occured", resourceCulture); }
        }

        internal static string ExportedFailed
        {
            get { return ResourceManager.GetString("ExportedFailed", resourceCulture); }
        }

        internal static string ExportedSuccesfull
        {
            get { return ResourceManager.GetString("ExportedSuccesfull", resourceCulture); }
        }

        internal static string PageB2BHeaderDescription
        {
            get { return ResourceManager.GetString("PageB2BHeaderDescription", resourceCulture); }
        }

        internal static string PageB2BPageDescription1
        {
            get { return ResourceManager.GetString("PageB2BPageDescription1", resourceCulture); }
        }

        internal static string PageB2BPageDescription2
        {
            get { return ResourceManager.GetString("PageB2BPageDescription2", resourceCulture); }
        }

        internal static string PageCreditorIdHeaderDescription
        {
            get { return ResourceManager.GetString("PageCreditorIdHeaderDescription", resourceCulture); }
        }

        internal static string PageCreditorIdHeaderDescription_1
        {
            get { return ResourceManager.GetString("PageCreditorIdHeaderDescription_1", resourceCulture); }
        }

        internal static string PageCreditorIdPageDescription1
        {
            get { return ResourceManager.GetString("PageCreditorIdPageDescription1", resourceCulture); }
        }

        internal static string PageCreditorIdPageDescription1_1
        {
            get { return ResourceManager.GetString("PageCreditorIdPageDescription1_1", resourceCulture); }
        }

        internal static string PageCreditorIdPageDescription2
        {
            get { return ResourceManager.GetString("PageCreditorIdPageDescription2", resourceCulture); }
        }

        internal static string PageCreditorIdPageDescription3
        {
            get { return ResourceManager.GetString("PageCreditorIdPageDescription3", resourceCulture); }
        }

        internal static string PageInfoLetterHeaderDescription
        {
            get { return ResourceManager.GetString("PageInfoLetterHeaderDescription", resourceCulture); }
        }

        internal static string PageInfoLetterPageDescription1
        {
            get { return ResourceManager.GetString("PageInfoLetterPageDescription1", resourceCulture); }
        }

        internal static string PageInfoLetterPageDescription2
        {
            get { return ResourceManager.GetString("PageInfoLetterPageDescription2", resourceCulture); }
        }

        internal static string PageMandateNumberHeaderDescription
        {
            get { return ResourceManager.GetString("PageMandateNumberHeaderDescription", resourceCulture); }
        }

        internal static string PageMandateNumberPageDescription
        {
            get { return ResourceManager.GetString("PageMandateNumberPageDescription", resourceCulture); }
        }

        internal static string PageOverviewHeaderDescription
        {
            get { return ResourceManager.GetString("PageOverviewHeaderDescription", resourceCulture); }
        }

        internal static string PageOverviewPageDescription
        {
            get { return ResourceManager.GetString("PageOverviewPageDescription", resourceCulture); }
        }

        internal static string PageStatusHeaderDescription
        {
            get { return ResourceManager.GetString("PageStatusHeaderDescription", resourceCulture); }
        }

        internal static string PageStatusPageDescription
        {
            get { return ResourceManager.GetString("PageStatusPageDescription", resourceCulture); }
        }

        internal static string PageWelcomeHeaderDescription
        {
            get { return ResourceManager.GetString("PageWelcomeHeaderDescription", resourceCulture); }
        }

        internal static string PageWelcomePageDescription
        {
            get { return ResourceManager.GetString("PageWelcomePageDescription", resourceCulture); }
        }

        internal static string PrintDialogViewModel_Message_B2BInternal
        {
            get { return ResourceManager.GetString("PrintDialogViewModel_Message_B2BInternal", resourceCulture); }
        }

        internal static string PrintDialogViewModel_Message_Basic1Internal
        {
            get { return ResourceManager.GetString("PrintDialogViewModel_Message_Basic1Internal", resourceCulture); }
        }

        internal static string PrintDialogViewModel_Message_Basic2Internal
        {
            get { return ResourceManager.GetString("PrintDialogViewModel_Message_Basic2Internal", resourceCulture); }
        }

        internal static string PrintWizardPageAuthorityHeaderText
        {
            get { return ResourceManager.GetString("PrintWizardPageAuthorityHeaderText", resourceCulture); }
        }

        internal static string PrintWizardPageAuthorityPageText
        {
            get { return ResourceManager.GetString("PrintWizardPageAuthorityPageText", resourceCulture); }
        }

        internal static string PrintWizardPageAuthorityPageText2
        {
            get { return ResourceManager.GetString("PrintWizardPageAuthorityPageText2", resourceCulture); }
        }

        internal static string PrintWizardPageWelcomeHeaderText
        {
            get { return ResourceManager.GetString("PrintWizardPageWelcomeHeaderText", resourceCulture); }
        }

        internal static string PrintWizardPageWelcomePageText
        {
            get { return ResourceManager.GetString("PrintWizardPageWelcomePageText", resourceCulture); }
        }

        internal static string URLBundesbank
        {
            get { return ResourceManager.GetString("URLBundesbank", resourceCulture); }
        }

        internal static string WizardCancelText
        {
            get { return ResourceManager.GetString("WizardCancelText", resourceCulture); }
        }
    }
}
