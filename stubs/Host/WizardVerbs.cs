// Host verbs for 026 Tallatix.WizardFramework: the wizard form and the navigation bar, as a program of the
// product would use them. Each prints the events it gets to stdout.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Tallatix.WizardFramework;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>Host wizard: a wizard of four header pages. Page "Angaben" can only be left with its box ticked;
        /// typing a name marks the data changed, so Abort asks first. Exit code 1 after Save, else 0.</summary>
        public static int Wizard(string[] args)
        {
            using (HostWizardForm form = new HostWizardForm())
            {
                form.ShowDialog();
                Console.WriteLine("Saved=" + form.Saved);
                return form.Saved ? 1 : 0;
            }
        }

        /// <summary>Host navigationbar: a navigation bar of five items alone; "Gesperrt" refuses to be selected.</summary>
        public static int NavigationBar(string[] args)
        {
            using (Form form = new Form())
            {
                NavigationBar bar = new NavigationBar();
                bar.Dock = DockStyle.Fill;
                foreach (string text in new[] { "Start", "Konto", "Gesperrt", "Beleg", "Ende" })
                {
                    bar.Items.Add(new NavigationBarItem(text));
                }
                bar.BeforeSelect += (s, e) =>
                {
                    e.Cancel = bar.Items[e.NewIndex].Text == "Gesperrt";
                    Console.WriteLine("BeforeSelect " + e.NewIndex + (e.Cancel ? " abgelehnt" : ""));
                };
                bar.AfterSelect += (s, e) => Console.WriteLine("AfterSelect " + e.NewIndex);
                form.Text = "NavigationBar";
                form.ClientSize = new Size(220, 260);
                form.Controls.Add(bar);
                form.Shown += (s, e) => { bar.SelectItem(0); bar.Focus(); };
                form.KeyPreview = true;
                form.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) form.Close(); };
                form.ShowDialog();
                Console.WriteLine("ActiveItemIndex=" + bar.ActiveItemIndex);
                return 0;
            }
        }
    }

    internal class HostWizardForm : WizardForm
    {
        public bool Saved;

        public HostWizardForm()
        {
            Text = "Assistent";
            Add("Willkommen", new HostWizardPage("Willkommen", "Dieser Assistent führt Sie durch die Angaben.", false), "Welcome");
            HostWizardPage details = new HostWizardPage("Angaben", "Geben Sie einen Namen ein und bestätigen Sie die Angaben.", true);
            details.Changed += (s, e) => Modified = true;
            Add("Angaben", details, "Details");
            Add("Optionen", new HostWizardPage("Optionen", "Weitere Einstellungen.", false), "Options");
            Add("Abschluss", new HostWizardPage("Abschluss", "Speichern Sie die Angaben.", false), "Finish");
            Selected += (s, e) => Console.WriteLine("Selected " + e.Key);
            SelectedItemIndex = 0;
        }

        protected override void OnWizardSave()
        {
            Saved = true;
            Console.WriteLine("Save");
            base.OnWizardSave();
        }
    }

    internal class HostWizardPage : HeaderWizardPage
    {
        private readonly CheckBox _confirm;
        private readonly TextBox _name;

        public event EventHandler Changed;

        public HostWizardPage(string title, string subtitle, bool withInput)
        {
            labelTitle.Text = title;
            labelSubtitle.Text = subtitle;
            if (withInput)
            {
                _name = new TextBox { Name = "name", Location = new Point(15, 90), Width = 250 };
                _name.TextChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
                _confirm = new CheckBox { Name = "confirm", Text = "Angaben vollständig", Location = new Point(15, 125), AutoSize = true };
                Controls.Add(_name);
                Controls.Add(_confirm);
            }
        }

        protected override void OnValidatingPage(CancelEventArgs e)
        {
            ValidationEventArgs args = (ValidationEventArgs)e;
            e.Cancel = _confirm != null && !_confirm.Checked && args.Cause != ValidationEventArgs.ValidationCause.MoveBackward;
            if (e.Cancel)
            {
                Console.WriteLine("Seite " + Name + " abgelehnt: " + args.Cause);
            }
        }
    }
}
