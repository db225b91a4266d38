using System;
using System.Net;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// Reports the outcome of a package download (success, error, retry) per URL and server source:
    /// into the log, and to the tracking server when the app setting "trackingurl" names one.
    /// </summary>
    public class Tracker
    {
        private static readonly Logger Logger = LogManager.GetLogger("Tracker");
        private readonly string _url;
        private readonly ServerSource _source;

        public Tracker(string url, ServerSource source)
        {
            _url = url;
            _source = source;
        }

        public void ExecuteTrackingRequest(TrackingEvent trackingEvent)
        {
            Logger.Info("Tracking {0}: {1} ({2})", trackingEvent, _url, _source);
            var trackingUrl = ResourcesEx.GetValueFromAppConfig("trackingurl", "");
            if (string.IsNullOrEmpty(trackingUrl))
                return;
            try
            {
                var query = string.Format("{0}?url={1}&source={2}&event={3}", trackingUrl, Uri.EscapeDataString(_url), _source, trackingEvent);
                using (var response = WebRequest.Create(query).GetResponse())
                {
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Tracking request failed: {0}", ex.Message);
            }
        }
    }
}
