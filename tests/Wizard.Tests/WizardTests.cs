/*
 * Tests the wizard form and its navigation bar on the test thread. The Page subclass records each
 * validation cause and, while Refuse is set, cancels every move except backward; the Wizard
 * subclass exposes Modified and records saves. Clicks and keys reach the bar through its
 * non-public handlers, called by reflection at computed item positions. Message boxes are answered
 * by a Forms timer whose ticks run inside the box's modal loop; they close when their DialogResult
 * is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tallatix.WizardFramework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wizard.Tests
{
    public class WizardTests
    {
        private class Page : HeaderWizardPage
        {
            public bool Refuse;
            public ValidationEventArgs.ValidationCause? LastCause;

            public Page(string title)
            {
                labelTitle.Text = title;
            }

            protected override void OnValidatingPage(CancelEventArgs e)
            {
                // The cast assumes the wizard passes ValidationEventArgs; any other args throw
                // here.
                LastCause = ((ValidationEventArgs)e).Cause;
                e.Cancel = Refuse && LastCause != ValidationEventArgs.ValidationCause.MoveBackward;
            }
        }

        private class Wizard : WizardForm
        {
            public bool Saved;

            /// <summary>
            /// A modified wizard asks before it aborts, as both abort checks rely on.
            /// </summary>
            public void Change()
            {
                Modified = true;
            }

            protected override void OnWizardSave()
            {
                Saved = true;
                base.OnWizardSave();
            }
        }

        /// <summary>
        /// Single throws when the name is missing or found twice.
        /// </summary>
        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void Raise(NavigationBar bar, string method, EventArgs args)
        {
            // Throws if no non-public instance method of that name exists.
            typeof(NavigationBar).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(bar, new object[] { args });
        }

        /// <summary>
        /// Index 3 gives x 60 and y 4 + 138 + 20 = 162.
        /// </summary>
        private static void Click(NavigationBar bar, int index)
        {
            // The middle of item <index>: items are 46 pixels apart below a 4 pixel padding.
            var args = new MouseEventArgs(MouseButtons.Left, 1, 60, 4 + 46 * index + 20, 0);
            // Raised in the order of a real click.
            foreach (var method in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                Raise(bar, method, args);
        }

        private static void ClickBar(Control wizard, int index)
        {
            Click(Find<NavigationBar>(wizard, "_navigationBar"), index);
        }

        /// <summary>Answers the next message box with the given result, from inside its modal loop.</summary>
        internal static void AnswerMessageBox(DialogResult answer)
        {
            // The ticks reach the box because its modal loop pumps messages. The timer stops at
            // the first box found, so later boxes stay unanswered.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.GetType().Name.Contains("MessageBox"));
                if (box != null)
                {
                    timer.Stop();
                    box.DialogResult = answer;
                }
            };
            timer.Start();
        }

        [Fact]
        public void WizardMovesThroughPagesValidatesSkipsToVisitedAndAsksBeforeAbort()
        {
            using (var wizard = new Wizard())
            {
                // Page 1 refuses, so moving forward from it is blocked until Refuse is cleared.
                var pages = new[] { new Page("Willkommen"), new Page("Angaben") { Refuse = true }, new Page("Optionen"), new Page("Abschluss") };
                for (int i = 0; i < pages.Length; i++)
                    wizard.Add(pages[i].Title, pages[i], "p" + i);
                wizard.SelectedItemIndex = 0;
                wizard.Show();
                var next = Find<Button>(wizard, "_buttonNext");
                var back = Find<Button>(wizard, "_buttonBack");
                var save = Find<Button>(wizard, "_buttonSave");

                Assert.False(back.Enabled);
                next.PerformClick();
                Assert.Same(pages[1], wizard.SelectedPage);
                // Refused: the wizard stays on page 1, and the cause was MoveForward.
                next.PerformClick();
                Assert.Equal(1, wizard.SelectedItemIndex);
                Assert.Equal(ValidationEventArgs.ValidationCause.MoveForward, pages[1].LastCause);
                // Backward passes despite Refuse, and the cause recorded is MoveBackward.
                back.PerformClick();
                Assert.Equal(0, wizard.SelectedItemIndex);
                Assert.Equal(ValidationEventArgs.ValidationCause.MoveBackward, pages[1].LastCause);

                // Page 1 is visited, so its bar item selects it.
                ClickBar(wizard, 1);
                Assert.Equal(1, wizard.SelectedItemIndex);
                pages[1].Refuse = false;
                // Page 3 is not visited yet, so the bar does not jump to it even now that page 1
                // accepts.
                ClickBar(wizard, 3);
                Assert.Equal(1, wizard.SelectedItemIndex);
                next.PerformClick();
                next.PerformClick();
                Assert.Equal(3, wizard.SelectedItemIndex);
                // On the last page Save is enabled and Next is not.
                Assert.True(save.Enabled);
                Assert.False(next.Enabled);
                Assert.True(wizard.Items[1].NavigationBarItem.Visited);
                Assert.Equal(StatesOfItems.VisibleItem | StatesOfItems.EnabledItem | StatesOfItems.ActiveItem, wizard.Items[3].NavigationBarItem.State);

                // Once visited, pages can be jumped to both ways through the bar.
                ClickBar(wizard, 0);
                Assert.Equal(0, wizard.SelectedItemIndex);
                ClickBar(wizard, 3);
                Assert.Equal(3, wizard.SelectedItemIndex);

                // The page's Finish flag drives the Save button.
                pages[3].SetButtonEnabledFlag(Buttons.Finish, false);
                Assert.False(save.Enabled);
                pages[3].SetButtonEnabledFlag(Buttons.Finish, true);

                // The wizard is modified, so abort asks, and Cancel keeps it open.
                wizard.Change();
                AnswerMessageBox(DialogResult.Cancel);
                Find<Button>(wizard, "_buttonAbort").PerformClick();
                Assert.True(wizard.Visible);

                // Save calls OnWizardSave and hides the wizard.
                save.PerformClick();
                Assert.True(wizard.Saved);
                Assert.False(wizard.Visible);
            }
        }

        [Fact]
        public void AbortInTheDialogAsksOnceAndCancelStaysInTheWizard()
        {
            using (var wizard = new Wizard())
            {
                var page = new Page("Angaben");
                wizard.Add(page.Title, page, "p0");
                wizard.SelectedItemIndex = 0;
                wizard.Change();
                int prompts = 0;
                bool stayed = false;
                var answer = DialogResult.Cancel;
                Form last = null;
                // last keeps a box that is still open on the next tick from being counted twice.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.GetType().Name.Contains("MessageBox"));
                    if (box != null && box != last)
                    {
                        last = box;
                        prompts++;
                        box.DialogResult = answer;
                    }
                };
                timer.Start();
                // Shown runs inside ShowDialog's loop, so the timer ticks during both message
                // boxes.
                wizard.Shown += (s, e) =>
                {
                    var abort = Find<Button>(wizard, "_buttonAbort");
                    abort.PerformClick();
                    // After the first answer, Cancel, the wizard must still be visible with
                    // exactly one prompt.
                    stayed = wizard.Visible && prompts == 1;
                    answer = DialogResult.No;
                    abort.PerformClick();
                };

                // The second answer, No, ends the dialog with Cancel.
                Assert.Equal(DialogResult.Cancel, wizard.ShowDialog());
                timer.Stop();
                Assert.True(stayed);
                Assert.Equal(2, prompts);
            }
        }

        [Fact]
        public void NavigationBarSelectsByMouseKeyboardAndCode()
        {
            using (var form = new Form { ClientSize = new Size(200, 300) })
            {
                var bar = new NavigationBar { Dock = DockStyle.Fill };
                foreach (var text in new[] { "Start", "Konto", "Gesperrt", "Beleg" })
                    bar.Items.Add(new NavigationBarItem(text));
                bar.Items[3].Enabled = false;
                var selected = new System.Collections.Generic.List<int>();
                // BeforeSelect vetoes the item named "Gesperrt", and item 3 is disabled, so only
                // items 0 and 1 can be selected.
                bar.BeforeSelect += (s, e) => e.Cancel = bar.Items[e.NewIndex].Text == "Gesperrt";
                bar.AfterSelect += (s, e) => selected.Add(e.NewIndex);
                form.Controls.Add(bar);
                form.Show();

                Assert.True(bar.SelectItem(0));
                Click(bar, 1);
                Assert.Equal(1, bar.ActiveItemIndex);
                Assert.True(bar.Items[0].Visited);
                // Down from item 1 selects nothing: item 2 is vetoed and item 3 is disabled.
                Raise(bar, "OnKeyDown", new KeyEventArgs(Keys.Down));
                Assert.Equal(1, bar.ActiveItemIndex);
                Click(bar, 3);
                Assert.Equal(1, bar.ActiveItemIndex);
                Raise(bar, "OnKeyDown", new KeyEventArgs(Keys.Up));
                Assert.Equal(0, bar.ActiveItemIndex);
                // AfterSelect fires only for accepted selections: 0, then 1, then 0.
                Assert.Equal(new[] { 0, 1, 0 }, selected);
                form.Close();
            }
        }
    }
}
