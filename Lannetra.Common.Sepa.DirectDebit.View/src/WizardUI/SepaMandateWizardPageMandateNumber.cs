/*
 * Lets the user edit the proposed mandate numbers in a grid and keeps invalid ones from leaving
 * the page. After every cell edit and on every validation, the view model checks each row's
 * number, and the message it returns becomes that cell's error text. Leaving the page first
 * commits any open edit. It then asks the view model to write the data and cancels the move if the
 * write reports failure.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    /// <summary>
    /// The proposed mandate numbers, editable in the grid; an invalid or duplicate number is marked
    /// in its cell and keeps the wizard on this page.
    /// </summary>
    internal class SepaMandateWizardPageMandateNumber : SepaMandateWizardPageBase
    {
        private readonly MandateNumberViewModel _viewModel;
        private readonly IContainer components = new Container();
        private readonly BindingSource bindingSource;
        private readonly BindingSource rowsSource;
        /// <summary>
        /// Kept as a field so that edits can be committed and row error texts set after
        /// construction.
        /// </summary>
        private readonly GridControl grid;

        internal SepaMandateWizardPageMandateNumber(MandateNumberViewModel viewModel)
        {
            _viewModel = viewModel;
            bindingSource = new BindingSource(components) { DataSource = viewModel };
            rowsSource = new BindingSource(components);

            Name = "SepaMandateWizardPageMandateNumber";
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Size = new Size(765, 650);
            labelTitle.Text = "Mandatsreferenzen";
            labelSubtitle.DataBindings.Add(new Binding("Text", bindingSource, "HeaderDescriptionText", true));
            labelSubtitle.Size = new Size(749, 50);
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText", new Rectangle(15, 90, 735, 50));
            grid = GridPageControls.AddGrid(this, rowsSource, new Rectangle(15, 145, 735, 490),
                "ContactNumber:Kd.-Nr.", "CompanyName:Firma", "FirstName:Vorname", "LastName:Name", "MandateType:Lastschriftart", "MandateNumber:Mandatsreferenz");
            // Only the mandate number column is made writable; the other columns keep whatever
            // AddGrid set.
            grid.Columns["MandateNumber"].ReadOnly = false;
            // After any edit, all rows are rechecked, not only the edited one.
            grid.CellEndEdit += (sender, e) => MarkInvalidNumbers();
        }

        protected override void OnSetActive(EventArgs e)
        {
            _viewModel.LoadData();
            rowsSource.DataSource = _viewModel.MandateCollection;
        }

        protected override void OnValidatingPage(CancelEventArgs e)
        {
            // Commits a cell that is still being edited so that WriteData sees the typed number.
            grid.EndEdit();
            // A false result from WriteData sets Cancel and keeps the wizard on this page.
            e.Cancel = !_viewModel.WriteData(true);
            // Runs after the write in either case, so the user sees which cells caused a refusal.
            MarkInvalidNumbers();
        }

        private void MarkInvalidNumbers()
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                var item = (WizardViewModelBase.GridDataItem)row.DataBoundItem;
                string errorMessage;
                // Only the message returned through the out parameter is used; the method's return
                // value is ignored.
                _viewModel.ValidateMandateNumber(item.MandateNumber, item.ContactId, out errorMessage);
                // Assigned for every row, so a message that is now empty replaces an older one.
                row.Cells["MandateNumber"].ErrorText = errorMessage;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _viewModel.Dispose();
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
