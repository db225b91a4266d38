using System;
using System.Diagnostics;
using Hmg.Core.Diagnostics.Logging;

namespace Tallatix.InternetUpdate.BL.NativeMethods
{
    public static class NativeMethodsClass
    {
        private static readonly Logger logger = LogManager.GetLogger("NativeMethodsClass");

        /// <summary>
        /// Restarts the computer to finish an installation. Under Mono only the request is logged.
        /// </summary>
        public static void Reboot()
        {
            logger.Info("Rechnerneustart angefordert");
            if (Type.GetType("Mono.Runtime") == null)
            {
                Process.Start("shutdown.exe", "/r /t 0");
            }
        }
    }
}
