/*
 * Tests the progress indicator control in a host window and as a popup, and its ProgressLogic,
 * which works out the percent text, the bar style and the remaining time from the operation counts
 * and a stopwatch. The window tests set counts on the control, sometimes from a second thread, and
 * then wait for the labels to change. They also check that cancelling by button or by closing the
 * popup raises OperationCanceled. The logic tests use a fake stopwatch so that each elapsed time,
 * and the remaining time derived from it, is fixed.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lannetra.Controls.ProgressIndicator;
using Lannetra.Controls.ProgressIndicator.Enums;
using Xunit;

namespace UIFoundations.Tests
{
    public class ProgressIndicatorTests
    {
        /// <summary>
        /// A stopwatch whose Elapsed only changes when the test sets it, because Restart and Reset
        /// just set it back to zero.
        /// </summary>
        private class FakeStopwatch : IStopwatch
        {
            public TimeSpan Elapsed { get; set; }

            public void Restart()
            {
                Elapsed = TimeSpan.Zero;
            }

            public void Reset()
            {
                Elapsed = TimeSpan.Zero;
            }
        }

        [Fact]
        public void InAHostWindowTheCountsDriveTheIndicatorAndCancelRaisesOperationCanceled()
        {
            using (var host = new Form())
            using (var indicator = new ProgressIndicatorControl())
            {
                bool cancelled = false;
                host.Controls.Add(indicator);
                host.Show();
                indicator.OperationCanceled += (s, e) => cancelled = true;
                indicator.CancelButtonVisible = true;
                indicator.CancelButtonTextType = ButtonType.Stop;
                indicator.TotalNumberOfOperations = 4;
                // sited in the host window, and shown by the host's work thread
                IntPtr sited = indicator.Handle;
                IntPtr hostHandle = host.Handle;
                // Both handles are read on the test thread before Show(hostHandle) is called from
                // a new thread.
                new Thread(() => indicator.Show(hostHandle)).Start();
                indicator.ProcessedNumberOfOperations = 2;

                // Two of four operations gives 50 %; the test waits for the label to show it.
                Assert.True(Ui.WaitUntil(() => Ui.Find<Label>(indicator, "lblPercentProgress").Text == "50 %"));
                Assert.True(indicator.Visible);
                // Only the prefix is checked, because the remaining time depends on real elapsed
                // time and is only known to be under ten seconds.
                Assert.StartsWith("Verbleibende Zeit: 00:00:0", Ui.Find<Label>(indicator, "lblRemainingTime").Text);
                Button stop = Ui.Find<Button>(indicator, "btnCancel");
                Assert.Equal("Stopp", stop.Text);
                // Clicking the cancel button raises OperationCanceled, sets the state to Cancel
                // and hides the control, as the next three asserts require.
                stop.PerformClick();

                Assert.True(cancelled);
                Assert.Equal(ProgressState.Cancel, indicator.ProgressState);
                Assert.False(indicator.Visible);
            }
        }

        [Fact]
        public void AsAPopupTheIndicatorUpdatesUntilTheHostClosesIt()
        {
            using (var host = new Form())
            using (var indicator = new ProgressIndicatorControl())
            {
                bool cancelled = false;
                string percent = null;
                host.Show();
                indicator.OperationCanceled += (s, e) => cancelled = true;
                indicator.TotalNumberOfOperations = 10;
                // The test goes on after this call, so the counts below are set while the popup is
                // open.
                indicator.ShowDialog(host.Handle);
                indicator.ProcessedNumberOfOperations = 3;
                // the host's work runs on, and closes the indicator from its own thread
                new Thread(() =>
                {
                    Thread.Sleep(1500);
                    indicator.ProcessedNumberOfOperations = 7;
                    Thread.Sleep(1500);
                    // The label is read through Invoke on the indicator's own thread; seven of ten
                    // operations gives "70 %".
                    percent = (string)indicator.Invoke((Func<string>)(() => Ui.Find<Label>(indicator, "lblPercentProgress").Text));
                    indicator.Close();
                }).Start();

                // Success needs both the captured text and no open form containing the indicator,
                // meaning Close took the popup away.
                Assert.True(Ui.WaitUntil(() => percent != null && !Application.OpenForms.Cast<Form>().Any(f => f.Contains(indicator))));
                Assert.Equal("70 %", percent);
                Assert.False(cancelled);
            }

            // With a cancel button the popup has a close box; the user's close cancels like the button.
            using (var host = new Form())
            using (var indicator = new ProgressIndicatorControl())
            {
                bool cancelled = false;
                int ticks = 0;
                host.Show();
                indicator.OperationCanceled += (s, e) => cancelled = true;
                indicator.CancelButtonVisible = true;
                indicator.TotalNumberOfOperations = 10;
                indicator.ShowDialog(host.Handle);
                indicator.ProcessedNumberOfOperations = 3;
                // The timer fires every 250 ms and ticks counts only the ticks on which the popup
                // was found.
                using (Ui.Every(250, timer =>
                {
                    Form popup = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Contains(indicator));
                    // The first tick on which the popup is found closes it as a user would, which
                    // should raise the cancel event.
                    if (popup != null && ticks++ == 0)
                    {
                        popup.Close();
                    }
                    else if (popup != null && ticks > 12)
                    {
                        // still open: the test ends the modal loop itself
                        timer.Stop();
                        popup.Dispose();
                    }
                }))
                {
                    Assert.True(Ui.WaitUntil(() => cancelled && !Application.OpenForms.Cast<Form>().Any(f => f.Contains(indicator))));
                    Assert.Equal(ProgressState.Cancel, indicator.ProgressState);
                }
            }
        }

        [Fact]
        public void PercentIsRoundedDownAndCappedAndNeedsATotal()
        {
            var logic = new ProgressLogic(new FakeStopwatch());
            // Without a total the bar is a marquee and the percent text is empty.
            Assert.True(logic.IsIndeterminate);
            Assert.Equal(ProgressBarStyle.Marquee, logic.ProgressBarStyle);
            Assert.Equal(string.Empty, logic.PercentCompleteText);

            logic.TotalNumberOfOperations = 3;
            logic.ProcessedNumberOfOperations = 2;
            Assert.Equal(ProgressBarStyle.Continuous, logic.ProgressBarStyle);
            // 2 of 3 is 66.67 %, and it is shown as "66 %" because the value is rounded down.
            Assert.Equal("66 %", logic.PercentCompleteText);
            logic.ProcessedNumberOfOperations = 5;
            // 5 of 3 would be 166 %, but the value is capped at "100 %".
            Assert.Equal("100 %", logic.PercentCompleteText);
        }

        [Fact]
        public void RemainingTimeFollowsTheRateSoFarAndWaitsForProgress()
        {
            var clock = new FakeStopwatch();
            var logic = new ProgressLogic(clock) { TotalNumberOfOperations = 10 };
            logic.Initialize();
            clock.Elapsed = TimeSpan.FromSeconds(0.5);
            // At 0.5 s with no progress the indicator is not yet displayable and no remaining time
            // is given.
            Assert.False(logic.ProgressIndicatorCanBeDisplayed);
            Assert.Equal(string.Empty, logic.RemainingTimeText);

            clock.Elapsed = TimeSpan.FromSeconds(10);
            logic.ProcessedNumberOfOperations = 3;
            Assert.True(logic.ProgressIndicatorCanBeDisplayed);
            // 10 s for 3 operations: 7 left take 23.3 s, shown as 24 s
            Assert.Equal("Verbleibende Zeit: 00:00:24", logic.RemainingTimeText);
            // Once the previous-update count equals the current count, the remaining time stays at
            // 24 s even though the clock has moved to 60 s.
            logic.ProcessedNumberOfOperationsOnPreviousUpdate = 3;
            clock.Elapsed = TimeSpan.FromSeconds(60);
            Assert.Equal("Verbleibende Zeit: 00:00:24", logic.RemainingTimeText);
            logic.ProcessedNumberOfOperations = 6;
            // 60 s for 6 operations is 10 s each, so the 4 left take 40 s.
            Assert.Equal("Verbleibende Zeit: 00:00:40", logic.RemainingTimeText);
        }
    }
}
