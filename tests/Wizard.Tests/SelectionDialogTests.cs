/*
 * Drives the selection dialog end to end in xUnit tests. Show starts a WinForms timer before the
 * modal call, so a callback can act on the visible SelectionForm from inside its message loop. The
 * callback finds controls by name, changes filters, ticks grid rows with Tick and presses OK or
 * Cancel. Each test then checks the returned status and the XML the dialog exposes afterwards,
 * read back into a DataSet with its schema. The sample bookings are read once from a file beside
 * the test assembly and shared by every test.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Tallatix.Garmevo.Qw2TaxmanUI;
using Xunit;
using static Wizard.Tests.WizardTests;

namespace Wizard.Tests
{
    public class SelectionDialogTests
    {
        /// <summary>
        /// Loaded in the static initializer, so a missing file fails every test in the class as
        /// soon as the type is first used.
        /// </summary>
        private static readonly string SampleXml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "buchungen.xml"));

        private static void Click(Control control)
        {
            // Calling the protected OnClick through reflection raises the control's Click handlers
            // as a user click would. The call dispatches virtually, so the control's own override
            // runs.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Runs the user's actions on the dialog once it is shown; the timer ticks inside its modal loop.</summary>
        private static int Show(SelectionDialog dialog, string xml, Action<Form> user)
        {
            Exception failure = null;
            // A Forms timer ticks on the UI thread's message loop, which the modal dialog keeps
            // pumping, so the callback runs while dialog.Show blocks.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Polls every 200 ms; ticks before a visible SelectionForm exists do nothing.
                var form = Application.OpenForms.OfType<SelectionForm>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    // Stopped first so a later tick cannot run the actions a second time.
                    timer.Stop();
                    try
                    {
                        user(form);
                    }
                    catch (Exception ex)
                    {
                        // An exception here would escape inside the message loop, so it is kept
                        // and the form is closed. The modal call then returns, and the failure is
                        // rethrown on the test's side.
                        failure = ex;
                        form.Close();
                    }
                }
            };
            timer.Start();
            int status = dialog.Show(xml);
            if (failure != null)
                throw new Exception("in the dialog", failure);
            return status;
        }

        private static void Tick(GridEX grid, long id)
        {
            // Single fails if the ID is absent from the filtered rows or appears twice. The cast
            // to long expects the ID cell to hold an Int64.
            int row = Enumerable.Range(0, grid.RecordCount).Single(i => (long)grid.GetRow(i).Cells["ID"].Value == id);
            grid.CurrentCell = grid.Rows[row].Cells["Checkbox"];
            grid.Rows[row].Cells["Checkbox"].Value = true;
        }

        [Fact]
        public void FiltersTicksAndReturnsOnlyTheTickedRowsWithTheirSum()
        {
            var dialog = new SelectionDialog();
            int status = Show(dialog, SampleXml, form =>
            {
                var grid = Find<GridEX>(form, "gridEX1");
                // Index 1 picks a single account, and the result later holds only Girokonto.
                Find<ComboBox>(form, "cmbAccounts").SelectedIndex = 1;
                // Ticking the year box leaves three bookings summing to -255.20. Choosing two
                // categories then narrows the grid to two rows summing to -170.00.
                Click(Find<CheckBox>(form, "chkYearSelection"));
                Assert.Equal("3 Datensätze gefunden.", Find<Label>(form, "lblResult").Text);
                Assert.Equal("Summe: -255,20 €", Find<Label>(form, "lblSum").Text);
                var categories = Find<CheckedListBox>(form, "cmbCategories");
                foreach (var category in new[] { "Miete", "Mieteinnahmen" })
                {
                    categories.SelectedIndex = categories.Items.IndexOf(category);
                    categories.SetItemChecked(categories.SelectedIndex, true);
                }
                Assert.Equal(2, grid.RecordCount);
                Assert.Equal("Summe: -170,00 €", Find<Label>(form, "lblSum").Text);
                Tick(grid, 103);
                Tick(grid, 104);
                Find<Button>(form, "btnOK").PerformClick();
            });

            // 1 means the dialog was confirmed with OK; cancelling gives 0.
            Assert.Equal(1, status);
            var result = new DataSet();
            result.ReadXml(new StringReader(dialog.Xml), XmlReadMode.ReadSchema);
            // Only the ticked IDs 103 and 104 come back. They are sorted because row order is not
            // part of the check.
            Assert.Equal(new long[] { 103, 104 }, result.Tables["BUCHUNG"].Rows.Cast<DataRow>().Select(r => (long)r["ID"]).OrderBy(i => i));
            Assert.Equal(-170m, (decimal)result.Tables["INFO"].Rows[0]["SUMME"]);
            Assert.Equal("Girokonto", result.Tables["KONTO"].Rows.Cast<DataRow>().Single()["NAME"]);
            Assert.Equal("True", result.Tables["SETTINGS"].Rows[0]["JAHRESBESCHRAENKUNG"]);
            Assert.Equal("Markierte", result.Tables["SETTINGS"].Rows[0]["BUCHUNGSAUSWAHL"]);
        }

        [Fact]
        public void AllAccountsChosenAgainKeepsEveryAccount()
        {
            var dialog = new SelectionDialog();
            Show(dialog, SampleXml, form =>
            {
                var accounts = Find<ComboBox>(form, "cmbAccounts");
                accounts.SelectedIndex = 1;
                // Choosing a single account and then index 0 again must put both accounts back
                // into the output.
                accounts.SelectedIndex = 0;
                Tick(Find<GridEX>(form, "gridEX1"), 105);
                Find<Button>(form, "btnOK").PerformClick();
            });

            var result = new DataSet();
            result.ReadXml(new StringReader(dialog.Xml), XmlReadMode.ReadSchema);
            Assert.Equal(new[] { "Girokonto", "Sparkonto" }, result.Tables["KONTO"].Rows.Cast<DataRow>().Select(r => (string)r["NAME"]));
        }

        [Fact]
        public void OkWithNothingTickedIsRefusedAndCancelGivesZero()
        {
            bool stayedOpen = false;
            int status = Show(new SelectionDialog(), SampleXml, form =>
            {
                // Answers with OK the message box that pressing OK raises when no row is ticked,
                // so that box does not block the callback.
                AnswerMessageBox(DialogResult.OK);
                Find<Button>(form, "btnOK").PerformClick();
                // Read right after the click: a refusal leaves the form visible with no
                // DialogResult set.
                stayedOpen = form.Visible && form.DialogResult == DialogResult.None;
                Find<Button>(form, "btnCancel").PerformClick();
            });

            Assert.True(stayedOpen);
            Assert.Equal(0, status);
        }

        [Fact]
        public void ErrorsAreWrittenToTallatixLog()
        {
            string log = Path.Combine(Path.GetTempPath(), "Tallatix.log");
            // Records the log's current length so only text appended during this test is read.
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            // Removing one ID makes a row fail while the grid loads. The dialog logs this instead
            // of throwing, and Cancel still returns 0.
            string bookingWithoutId = SampleXml.Replace("<ID>105</ID>", "");

            int status = Show(new SelectionDialog(), bookingWithoutId, form => Find<Button>(form, "btnCancel").PerformClick());

            Assert.Equal(0, status);
            string added;
            // FileShare.ReadWrite lets the file open even if another handle still has it open for
            // writing.
            using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                stream.Seek(before, SeekOrigin.Begin);
                added = reader.ReadToEnd();
            }
            // The appended entry must start with the expected prefix and name the grid's
            // LoadingRow handler.
            Assert.StartsWith("Garmevo ", added);
            Assert.Contains("gridEX1_LoadingRow", added);
        }
    }
}
