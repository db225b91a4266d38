using System;
using System.Runtime.InteropServices;
using Tallatix.Components.LxWebAccess;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;

namespace Tallatix.InternetUpdate.BL.Configuration
{
    //Wrapper for LxWebAccess
    public class WebAccess
    {
        [DllImport("user32.dll")]
        private static extern bool InSendMessage();

        private readonly static Hmg.Core.Diagnostics.Logging.Logger logger = Hmg.Core.Diagnostics.Logging.LogManager.GetLogger("WebAccess");



        /// <summary>
        /// Instantiates the LxWebAccess COM Object and restarts it if an exception occurs.
        /// </summary>
        public ILxWebAccess CreateWebAccess()
        {

            ILxWebAccess wa = null;
            // COM-Server will start to slow down after a while and terminate.
            // We have seen that in analog cases new object creation will succeed after some retries.

            for (int i = 0; wa == null && i < 3; i++)
            {
                try
                {
                    wa = new LxWebAccess();
                }
                // every exception is caught in order to retry; the last one is rethrown
                catch (Exception ex)
                {
                    logger.Error("Create of LxWebAccess failed. Nr. {0} of {1}: {2}", i + 1, 3, ex.Message);
                    if (i == 2)
                    {
                        throw;
                    }
                    System.Threading.Thread.Sleep(5000);
                }
            }
            return wa;
        }

        public void ReleaseObject(IDisposable obj)
        {
            if (obj != null)
            {
                obj.Dispose();
            }
        }
        public class Constants
        {
            public const string ProxyMode = "proxy/mode";
            public const string SystemProxy = "proxy/useSystemProxy";
            public const int NonInteractive = 0;
            public const int Interactive = 1;
        }

        // CanUpdate is expected to be called synchronously
        // it is expected that no other calls to the webaccess will be made at the same time
        // we do not want to shut it down of the web download is still running
        public void ForceRelease()
        {
            try
            {
                // Creating a new instance is the only way to reach the COM server in order to call
                // CheckShutdown on it. Failures are only logged.
                using (ILxWebAccess wa = CreateWebAccess())
                {
                    if (wa != null)
                    {
                        wa.CheckShutdown();
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Could not shutdown LxWebAccess {0}", e.Message);
            }
        }
        public void ShowWebConfig(Form parent)
        {
            using (ILxWebAccess wa = CreateWebAccess())
            {
                if (wa != null)
                {
                    IntPtr intPtr = parent.Handle;
                    wa.ShowConfigurationDialog(intPtr);
                }
            }
        }

        public string WebAccessVersion
        {
            get
            {
                // The cast throws if the returned Version value is not a string.
                using (ILxWebAccess wa = CreateWebAccess())
                {
                    return (String)wa.GetInfo("Version");
                }
            }
        }

        /// <summary>
        /// The session and the access object are disposed before the returned request is used. The
        /// request is therefore expected to stay valid on its own.
        /// </summary>
        public ILxWebRequest GetRequest(IContextMode contextMode, string url)
        {
            using (ILxWebAccess wa = CreateWebAccess())
            {
                // Manual runs may show proxy or login prompts. Automatic runs must not.
                CreateSessionFlags flags = contextMode.ManualMode ? CreateSessionFlags.LxWebAccessInteractive : CreateSessionFlags.LxWebAccessNonInteractive;
                using (ILxWebSession ws = wa.CreateSession(contextMode.IntHandle, flags))
                {
                    ILxWebRequest request = ws.CreateWebRequest(url, "GET");
                    return request;
                }
            }
        }

        /// <summary>
        /// Describes the current proxy configuration.
        /// </summary>
        /// <returns></returns>
        public string GetConfigurationDescription()
        {
            string connectionText = string.Empty;
            ILxWebAccess objLxWebAccess = null;
            try
            {
                // When called while handling a message sent from another thread, creating a COM
                // object could deadlock. An empty description is returned instead.
                // user32 does not exist under Mono, where no sent message can be in progress.
                if (Type.GetType("Mono.Runtime") == null && InSendMessage()) // called while processing a sent message
                {
                    return connectionText;
                }

                objLxWebAccess = CreateWebAccess();
            }
            catch (Exception)
            {
            }

            try
            {
                if (objLxWebAccess != null)
                {
                    string useSystemProxy = objLxWebAccess.GetConfigurationValue("proxy/useSystemProxy");
                    if (useSystemProxy == "true")
                    {
                        connectionText = "Standardeinstellungen übernehmen";
                    }
                    else
                    {
                        string modeString = "";
                        try
                        {
                            modeString = objLxWebAccess.GetConfigurationValue("proxy/mode");
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Fehler beim ermitteln der Konfiguration: " + ex.Message);
                        }
                        // Unknown or unreadable modes leave the text empty.
                        switch (modeString)
                        {
                            case "0":
                                connectionText = "Kein Proxy";
                                break;
                            case "1":
                                connectionText = "Automatische Proxyauswahl";
                                break;
                            case "2":
                                connectionText = "Manuelle Proxyeinstellung";
                                break;
                            case "3":
                                connectionText = "Proxyermittlung durch Script";
                                break;
                        }
                    }
                }
                return connectionText;
            }
            finally
            {
                if (objLxWebAccess != null)
                    objLxWebAccess.Dispose();
            }
        }
    }
}
