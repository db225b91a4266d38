/*
 * Tests the progress context, whose dialog is reached through its private _progBar field. One test
 * drives the context from the test thread as a worker would, then reads the controls and clicks
 * Cancel on the dialog's own thread. It checks that the Cancel event fired and that Close and
 * Dispose dispose the dialog. The other test checks that each Init text lands in its control and
 * that the shorter Init overload empties the bottom box.
 */
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Lannetra.Common.UI.ProgressBar;
using Xunit;

namespace UIFoundations.Tests
{
    public class ProgressBarTests
    {
        private static ProgressBarDialog Dialog(ProgressBarContext context)
        {
            // Reads the private _progBar field by reflection to reach the dialog behind the
            // context.
            return (ProgressBarDialog)typeof(ProgressBarContext).GetField("_progBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context);
        }

        [Fact]
        public void AWorkerDrivesTheDialogUntilCancelAndClose()
        {
            bool cancelled = false;
            string top = null, progress = null, bottom = null;
            int value = -1;
            var context = new ProgressBarContext();
            ProgressBarDialog dialog = Dialog(context);
            context.Cancel += (s, e) => cancelled = true;
            context.Init("Export", "Buchungen werden exportiert", "EXTF_001.csv", "Fortschritt:", 10);
            context.Show();
            // After two steps, SetValue(5) sets the bar, and the value read later is 5.
            context.IncreaseStep();
            context.IncreaseStep();
            context.SetValue(5);
            context.UpdateBottomText("EXTF_002.csv");
            // Invoke runs the reads and the click on the dialog's thread, as its controls require,
            // and returns only when they are done, before Close.
            dialog.Invoke((MethodInvoker)(() =>
            {
                top = Ui.Find<Label>(dialog, "lbTopText").Text;
                progress = Ui.Find<Label>(dialog, "lbProgressBar").Text;
                bottom = Ui.Find<TextBox>(dialog, "tbBottom").Text;
                value = Ui.Find<ProgressBar>(dialog, "Progress").Value;
                Ui.Find<Button>(dialog, "btnCancel").PerformClick();
            }));
            context.Close();
            context.Dispose();

            Assert.Equal("Buchungen werden exportiert", top);
            Assert.Equal("Fortschritt:", progress);
            Assert.Equal("EXTF_002.csv", bottom);
            Assert.Equal(5, value);
            Assert.True(cancelled);
            Assert.True(dialog.IsDisposed);
        }

        [Fact]
        public void EachInitTextLandsInItsOwnLabel()
        {
            using (var context = new ProgressBarContext())
            {
                ProgressBarDialog dialog = Dialog(context);
                context.Init("Export", "oben", "unten", "Fortschritt:", 10);
                Assert.Equal("oben", Ui.Find<Label>(dialog, "lbTopText").Text);
                Assert.Equal("Fortschritt:", Ui.Find<Label>(dialog, "lbProgressBar").Text);
                Assert.Equal("unten", Ui.Find<TextBox>(dialog, "tbBottom").Text);

                // The four-argument Init takes no bottom text and leaves the bottom box empty.
                context.Init("Import", "oben 2", "Fortschritt 2:", 10);
                Assert.Equal("oben 2", Ui.Find<Label>(dialog, "lbTopText").Text);
                Assert.Equal("Fortschritt 2:", Ui.Find<Label>(dialog, "lbProgressBar").Text);
                Assert.Equal(string.Empty, Ui.Find<TextBox>(dialog, "tbBottom").Text);
            }
        }
    }
}
