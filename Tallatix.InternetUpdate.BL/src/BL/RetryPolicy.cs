/*
 * Runs a web request with retries on server errors 500, 502 and 503. One list of delays also sets
 * the retry count: n delays allow n+1 attempts. The delays come from the TryDelayMS value in the
 * Header section of an LDC file, or from a built-in default when that value is empty.
 */
using System;
using System.Net;

namespace Tallatix.InternetUpdate.BL
{
    public class RetryPolicy
    {
        private const string DefaultDelayMS = "1000;1000";   // like LISA8, LISA9, LISA10, LISA11, LISA12, LISA13, LISA14

        public static Components.LxWebAccess.ILxWebResult Execute(Func<Components.LxWebAccess.ILxWebResult> retriableOperation, System.Collections.Generic.IList<int> delayMilliSeconds, Tracker tracker)
        {
            int retryCount = 0;

            int delayListCount = delayMilliSeconds.Count;

            // Example with delays 1000;1000: attempts 1 and 2 return 503, and each records a Retry
            // tracking event and sleeps 1 s. Attempt 3 returns its result if it is OK; otherwise
            // it throws, because retryCount now equals the count.
            while (retryCount <= delayListCount)
            {
                Components.LxWebAccess.ILxWebResult result = retriableOperation();

                HttpStatusCode httpStatusCode = result.ResultCode;
                if (httpStatusCode != HttpStatusCode.OK)
                {

                    // Any other non-OK code throws at once with the translated status text. An
                    // empty delay list means a single attempt.
                    if (IsRetriableError(httpStatusCode) && retryCount < delayListCount)
                    {

                        tracker.ExecuteTrackingRequest(TrackingEvent.Retry);

                        System.Threading.Thread.Sleep(delayMilliSeconds[retryCount]);

                        retryCount++;
                    }
                    else
                    {
                        // Download fehlgeschlagen
                        // String translation: Download nicht möglich 
                        throw new Exception(Tallatix.InternetUpdate.BL.LisaWebRequest.TranslateHttpStatusCode(httpStatusCode, null));
                    }
                }
                else
                {
                    return result;
                }
            }

            // Unreachable: retryCount grows only while below the count, so each pass returns,
            // throws or loops again. C# still requires the method to end in a return or throw.
            throw new Exception("This exception statement should never be thrown.");
        }

        internal static bool IsRetriableError(HttpStatusCode? httpStatusCode)
        {
            return httpStatusCode == HttpStatusCode.ServiceUnavailable
                   || httpStatusCode == HttpStatusCode.BadGateway
                   || httpStatusCode == HttpStatusCode.InternalServerError;
        }

        internal static System.Collections.Generic.IList<int> GetTryDelayMS(String ldcFilename)
        {
            string delayMSString = LxInfoService.General.IniFile.GetValue(ldcFilename, "Header", "TryDelayMS");
            if (String.IsNullOrEmpty(delayMSString))
            {
                delayMSString = DefaultDelayMS;
            }
            // Empty segments are skipped, so 500;;2000; yields 500 and 2000. A non-numeric segment
            // makes int.Parse throw.
            String[] delayMilliSecondsString = delayMSString.Split(';');
            System.Collections.Generic.IList<int> delayMilliSeconds = new System.Collections.Generic.List<int>();
            foreach (string delayInMilliSeconds in delayMilliSecondsString)
            {
                if (delayInMilliSeconds != String.Empty)
                {
                    delayMilliSeconds.Add(int.Parse(delayInMilliSeconds));
                }
            }
            return delayMilliSeconds;
        }
    }
}
