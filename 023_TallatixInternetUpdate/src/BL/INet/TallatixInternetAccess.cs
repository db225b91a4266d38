/*
 * Downloads a URL into a local file through LisaWebRequest, creating the target folder first and
 * sending any optional headers. The instance overload forwards to the static method without
 * headers. Failures are logged with the URL, then passed on to the caller.
 */
using System;
using System.Collections;
using Hmg.Core.Diagnostics.Logging;
using System.IO;
using Tallatix.InternetUpdate.BL.ErrorHandling;



namespace Tallatix.InternetUpdate.BL.INet
{
    public class TallatixInternetAccess : IInternetAccess
    {
        public TallatixInternetAccess()
        {
        }

        /// <summary>
        /// Passes null headers, so the request is sent without adding any header.
        /// </summary>
        public void DownloadFile(string url, string fileName, IContextMode manualMode)
        {
            DownloadFile(url, fileName, null, manualMode);
        }

        public static void DownloadFile(string url, string fileName, Hashtable headers, IContextMode manualMode)

        {
            try
            {
                //Neues Verzeichnis ggf. anlegen
                string directory = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                using (LisaWebRequest lisaWebRequest = LisaWebRequest.Create(url, manualMode))
                {
                    if(headers != null)
                    {
                        // Entries with a null value are skipped; keys and values are sent as their
                        // ToString text.
                        foreach(object key in headers.Keys)
                        {
                            object value = headers[key];
                            if(value != null)
                            {
                               lisaWebRequest.AddHeader(key.ToString(), value.ToString());
                            }
                        }
                    }

                    // Headers must be added before this call, and the file is written only after
                    // it.
                    lisaWebRequest.ExecuteRequest();

                    lisaWebRequest.WriteToFile(fileName);
                }

            }
            catch(Exception ex)
            {
                string message = string.Format("DownloadFile: Url: '{0}' Fehler: '{1}'",
                                               url, ex.Message);
                logger.Error(message);
                // A bare rethrow keeps the original stack trace, so callers still see the failure
                // after logging.
                throw;
            }
        }



        /// <summary>
        /// Static, so the static method can log without an instance.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("TallatixInternetAccess");
    }
}
