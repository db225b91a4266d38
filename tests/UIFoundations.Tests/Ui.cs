using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The windows of these tests share one display: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UIFoundations.Tests
{
    internal static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>Pumps this thread's messages until the condition holds (false after 10 s).</summary>
        public static bool WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(10))
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Runs the action on each tick of a timer of this thread (which a modal loop keeps ticking).</summary>
        public static System.Windows.Forms.Timer Every(int milliseconds, Action<System.Windows.Forms.Timer> action)
        {
            var timer = new System.Windows.Forms.Timer { Interval = milliseconds };
            timer.Tick += (s, e) => action(timer);
            timer.Start();
            return timer;
        }
    }
}
