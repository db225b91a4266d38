namespace Lannetra.Controls.ProgressIndicator
{
    using System;

    /// <summary>
    /// The clock that ProgressLogic measures a show cycle with.
    /// </summary>
    public interface IStopwatch
    {
        TimeSpan Elapsed { get; }

        void Restart();

        void Reset();
    }
}
