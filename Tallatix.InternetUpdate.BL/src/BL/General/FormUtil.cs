/*
 * Common load step for forms: appends a test-mode note to the title when configuration reports
 * test mode, swallowing any error from that check, then sets the configured window icon in every
 * case.
 */
using System.Windows.Forms;

using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.BL.General
{
	public  class FormUtil
	{
		public static void DefaultOnLoad(Form form) 
		{
            try
            {
                if (ConfigManager.Instance.IsTestMode)
                {
                    form.Text += " [Stage Server-Test Bit in der Registry ist gesetzt]";
                }
            }
            catch (System.Exception)
            { 
            }
            form.Icon = ResourcesEx.WindowIcon;
		}
	}
}
