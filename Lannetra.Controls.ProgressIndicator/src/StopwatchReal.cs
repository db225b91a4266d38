/*
 * Wraps a Stopwatch behind IStopwatch so that ProgressLogic can read elapsed time through the
 * interface.
 */
namespace Lannetra.Controls.ProgressIndicator
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The system clock for ProgressLogic.
    /// </summary>
    [ComVisible(false)]
    public class StopwatchReal : IStopwatch
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public TimeSpan Elapsed
        {
            get { return _stopwatch.Elapsed; }
        }

        /// <summary>
        /// Restart sets the time to zero and keeps running, while Reset sets it to zero and stops.
        /// </summary>
        public void Restart()
        {
            _stopwatch.Restart();
        }

        public void Reset()
        {
            _stopwatch.Reset();
        }
    }
}
