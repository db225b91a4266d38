using Hmg.Core.Diagnostics.Logging;

namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// Reports the outcome of a package download (success, error, retry) per URL and server source.
    /// The tracking server is not known, so the report goes into the log.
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
        }
    }
}
