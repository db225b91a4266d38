/*
 * Opens a topic of a compiled help file for a form. The file name comes from configuration and is
 * joined to the application startup directory. If the file exists, Help.ShowHelp opens the given
 * topic; otherwise an info message names the path. A SecurityException while reading the startup
 * path is logged and shown to the user, and no help opens.
 */
using System.IO;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;

using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate
{
    public class HelpManager
    {
        private static Logger logger = LogManager.GetLogger("HelpManager");

        public static void ShowHelp(Form parent, string HelpPage)
        {
            logger.Info("help clicked");
            logger.Info("Help page: " + HelpPage);
            string helpDirectory = "";
            try
            {
                helpDirectory = System.Windows.Forms.Application.StartupPath;
                logger.Info("Help Directory: " + helpDirectory);
            }
            catch (System.Security.SecurityException ex)
            {
                logger.Info("Help exception: " + ex.Message);
                Error.InfoMessage(parent, "Sie haben nicht die notwendigen Rechte, um auf den Programmpfad von '"
                    + ConfigManager.Instance.LISA + "' zuzugreifen. \n" + ex.Message);
                return;
            }

            // If the configured name is an absolute path, Path.Combine returns it unchanged and
            // the startup directory is ignored.
            string HelpFile = Path.Combine(helpDirectory, ResourcesEx.HelpFile);

            logger.Info("Help.ShowHelp: " + HelpFile + ":Help Page: " + HelpPage);
            if (File.Exists(HelpFile))
                Help.ShowHelp(parent, HelpFile, HelpNavigator.Topic, HelpPage);
            else
                Error.InfoMessage(parent, "Die Hilfedatei \"" + HelpFile + "\" konnte nicht gefunden werden.");
        }
    }
}
