namespace Lannetra.Controls.ProgressIndicator
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// The figures of a show cycle: when the indicator may appear, the percent done and the time
    /// left, from the counts the host sets and the time since Initialize.
    /// </summary>
    [ComVisible(false)]
    public class ProgressLogic
    {
        /// <summary>
        /// The indicator appears only once a run has lasted this long; shorter runs show only the
        /// wait cursor.
        /// </summary>
        private static readonly TimeSpan DisplayDelay = TimeSpan.FromSeconds(1);

        private readonly IStopwatch _stopwatch;

        private string _remainingTimeText;

        public ProgressLogic(IStopwatch stopwatch)
        {
            _stopwatch = stopwatch;
            Reset();
        }

        public int TotalNumberOfOperations { get; set; }

        public int ProcessedNumberOfOperations { get; set; }

        public int ProcessedNumberOfOperationsOnPreviousUpdate { get; set; }

        public bool ProgressIndicatorCanBeDisplayed
        {
            get { return _stopwatch.Elapsed >= DisplayDelay; }
        }

        /// <summary>
        /// Without a total the progress cannot be measured, and the bar runs as marquee.
        /// </summary>
        public bool IsIndeterminate
        {
            get { return TotalNumberOfOperations <= 0; }
        }

        public ProgressBarStyle ProgressBarStyle
        {
            get { return IsIndeterminate ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous; }
        }

        /// <summary>
        /// Whole percent done, rounded down and at most 100, so 100 % means all done; empty when
        /// there is no total.
        /// </summary>
        public string PercentCompleteText
        {
            get
            {
                if (IsIndeterminate)
                {
                    return string.Empty;
                }
                long percent = Math.Min(100L, (long)ProcessedNumberOfOperations * 100 / TotalNumberOfOperations);
                return string.Format(CultureInfo.CurrentCulture, Properties.Resources.PercentCompleteFormat, percent);
            }
        }

        /// <summary>
        /// The time left at the rate so far (time since Initialize per processed operation times the
        /// operations left), rounded up to whole seconds. It is computed anew only when the processed
        /// count has moved since the previous update; empty before the first processed operation.
        /// </summary>
        public string RemainingTimeText
        {
            get
            {
                if (IsIndeterminate || ProcessedNumberOfOperations <= 0)
                {
                    return string.Empty;
                }
                if (ProcessedNumberOfOperations != ProcessedNumberOfOperationsOnPreviousUpdate || _remainingTimeText.Length == 0)
                {
                    long left = Math.Max(0, TotalNumberOfOperations - ProcessedNumberOfOperations);
                    long ticks = _stopwatch.Elapsed.Ticks / ProcessedNumberOfOperations * left;
                    var remaining = TimeSpan.FromSeconds(Math.Ceiling((double)ticks / TimeSpan.TicksPerSecond));
                    _remainingTimeText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.RemainingTimeFormat, remaining);
                }
                return _remainingTimeText;
            }
        }

        /// <summary>
        /// Starts the clock of a show cycle.
        /// </summary>
        public void Initialize()
        {
            ProcessedNumberOfOperationsOnPreviousUpdate = 0;
            _remainingTimeText = string.Empty;
            _stopwatch.Restart();
        }

        /// <summary>
        /// Clears the counts and stops the clock.
        /// </summary>
        public void Reset()
        {
            TotalNumberOfOperations = 0;
            ProcessedNumberOfOperations = 0;
            ProcessedNumberOfOperationsOnPreviousUpdate = 0;
            _remainingTimeText = string.Empty;
            _stopwatch.Reset();
        }
    }
}
