/*
 * Builds the overview page of the IBAN/BIC generation wizard in code. It holds a read-only grid of
 * companies with their last check date and record counts, a fixed notes text, and a checkbox
 * confirming that the notes were read. InitializePage binds the grid to the wizard form's company
 * list and shows the stored confirmation. Ticking or unticking the box writes straight back to
 * that shared flag. A cell formatter replaces an unset check date with a dash.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// The companies with the date of their last check and their counts, the notes on the generation and the
    /// confirmation that they were read.
    /// </summary>
    public class SepaGenerationWizardPageOverview : SepaGenerationWizardPageBase
    {
        private GridControl _gridCompanies;
        private Label _lb_conditions;
        private CheckBox _cb_conditionsRead;

        public SepaGenerationWizardPageOverview()
        {
            _gridCompanies = new GridControl();
            _lb_conditions = new Label();
            _cb_conditionsRead = new CheckBox();
            // Layout is suspended while the controls are set up and resumed once they are added,
            // so the page lays out only once.
            SuspendLayout();
            labelTitle.Text = "Übersicht";
            labelSubtitle.Size = new Size(729, 50);
            labelSubtitle.Text = "Stand der IBAN + BIC Prüfung Ihrer Firmen. Die aktuelle Firma steht an erster Stelle.";

            var view = new GridView(_gridCompanies);
            // Every column is read-only, so the grid only displays the list.
            view.Columns.AddVisible("Name", "Firma").OptionsColumn.AllowEdit = false;
            view.Columns.AddVisible("LastChecked", "Letzte Prüfung").OptionsColumn.AllowEdit = false;
            view.Columns.AddVisible("SepaRecords", "Datensätze mit IBAN + BIC").OptionsColumn.AllowEdit = false;
            view.Columns.AddVisible("TotalRecords", "Datensätze gesamt").OptionsColumn.AllowEdit = false;
            // Anchored left and right, the grid and the notes label widen with the page while
            // their height stays fixed.
            _gridCompanies.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _gridCompanies.Location = new Point(15, 90);
            _gridCompanies.Name = "_gridCompanies";
            _gridCompanies.Size = new Size(715, 200);
            _gridCompanies.AllowUserToAddRows = false;
            _gridCompanies.AllowUserToDeleteRows = false;
            _gridCompanies.RowHeadersVisible = false;
            _gridCompanies.MainView = view;
            _gridCompanies.CellFormatting += OnCompaniesCellFormatting;

            _lb_conditions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _lb_conditions.Location = new Point(15, 305);
            _lb_conditions.Name = "_lb_conditions";
            _lb_conditions.Size = new Size(715, 110);
            _lb_conditions.Text = "Hinweise: IBAN und BIC werden aus Bankleitzahl und Kontonummer berechnet. Einzelne Banken bilden " +
                "die IBAN nach eigenen Regeln; prüfen Sie die Ergebnisse deshalb, bevor Sie sie übernehmen, und gleichen " +
                "Sie sie im Zweifel mit den Angaben Ihrer Geschäftspartner ab. Bestehende Daten werden nur geändert, " +
                "wenn Sie die Datensätze ausdrücklich zur Übernahme markieren.";

            _cb_conditionsRead.AutoSize = true;
            _cb_conditionsRead.Location = new Point(15, 425);
            _cb_conditionsRead.Name = "_cb_conditionsRead";
            _cb_conditionsRead.Text = "Ich habe die Hinweise gelesen";
            // The handler is attached before the page is shown, so setting Checked in
            // InitializePage can run it as well and write the same value back.
            _cb_conditionsRead.CheckedChanged += OnConditionsReadChanged;

            AutoScaleDimensions = new SizeF(96F, 96F);
            Controls.Add(_gridCompanies);
            Controls.Add(_lb_conditions);
            Controls.Add(_cb_conditionsRead);
            Name = "SepaGenerationWizardPageOverview";
            Size = new Size(745, 593);
            ResumeLayout(false);
            PerformLayout();
        }

        public override void InitializePage()
        {
            // Bound on each initialisation, so the grid shows the list as the form holds it at
            // that moment.
            _gridCompanies.DataSource = WizardForm.SepaCompanyInfoList;
            // ConditionsRead is read through the form type, so the confirmation is static and
            // shared by every wizard instance in the process.
            _cb_conditionsRead.Checked = SepaGenerationWizardForm.ConditionsRead;
            base.InitializePage();
        }

        private void OnConditionsReadChanged(object sender, EventArgs e)
        {
            SepaGenerationWizardForm.ConditionsRead = _cb_conditionsRead.Checked;
        }

        private void OnCompaniesCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // A company never checked has no date.
            if (e.Value is DateTime && (DateTime)e.Value == DateTime.MinValue)
            {
                e.Value = "-";
                // FormattingApplied tells the grid that the dash is the final display value and
                // needs no further formatting.
                e.FormattingApplied = true;
            }
        }
    }
}
