using System;
using System.IO;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using System.Management;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.BL.Configuration
{
    public class PathProvider
    {
        static PathProvider()
        {
            
        }

        public static string GetLogFileName()
        {
            //Der CommonAppData-Ordner ist für alle Nutzer eines Systems über den NT4 erreichbar
            //bei älteren Betriebssystemen wird der ApplicationData Ordner zurückgeliefert.
            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            var filename = Path.Combine(path, ResourcesEx.LogFile);
            return filename;
        }

    }
}
