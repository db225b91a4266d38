// Stand-in for the maker's tracking library (Hmg.Core.Diagnostics.Tracking): a tracker only logs the start and stop
// of an operation, with the time between them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Hmg.Core.Diagnostics.Logging;

namespace Hmg.Core.Diagnostics.Tracking
{
    public static class Track
    {
        public static readonly TrackerCollection Trackers = new TrackerCollection();
    }

    public class TrackerCollection
    {
        private readonly Dictionary<string, Tracker> _trackers = new Dictionary<string, Tracker>();

        public Tracker this[string name]
        {
            get
            {
                lock (_trackers)
                {
                    Tracker tracker;
                    if (!_trackers.TryGetValue(name, out tracker))
                        _trackers[name] = tracker = new Tracker(name);
                    return tracker;
                }
            }
        }
    }

    public class Tracker
    {
        private readonly Logger _logger;
        private readonly Dictionary<string, Stopwatch> _running = new Dictionary<string, Stopwatch>();

        public Tracker(string name)
        {
            _logger = LogManager.GetLogger("Track." + name);
        }

        public void Start(string operation, string message)
        {
            lock (_running)
                _running[operation] = Stopwatch.StartNew();
            _logger.Trace("Start {0}: {1}", operation, message);
        }

        public void Stop(string operation, string message)
        {
            Stopwatch watch;
            lock (_running)
            {
                if (_running.TryGetValue(operation, out watch))
                    _running.Remove(operation);
            }
            _logger.Trace("Stop {0}: {1} ({2} ms)", operation, message, watch == null ? 0 : watch.ElapsedMilliseconds);
        }
    }
}
