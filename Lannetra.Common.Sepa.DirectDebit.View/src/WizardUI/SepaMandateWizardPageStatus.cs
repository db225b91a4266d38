/*
 * Shows every mandate the wizard set up, with its creation date, validity and state, and offers
 * printing and an Excel export. Activation reloads the view model and rebinds the grid. Printing
 * hands the view model's collection to the wizard form, while the Excel export hands over a grid
 * view built on the page's grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    /// <summary>
    /// The mandates set up, with their dates and state; the list can be printed or exported to
    /// Excel.
    /// </summary>
    internal class SepaMandateWizardPageStatus : SepaMandateWizardPageBase
    {
        private readonly StatusViewModel _viewModel;
        private readonly IContainer components = new Container();
        private readonly BindingSource bindingSource;
        private readonly BindingSource rowsSource;
        /// <summary>
        /// A DevExpress grid view created on the page's grid and kept for the Excel export.
        /// </summary>
        private readonly GridView gridView;

        internal SepaMandateWizardPageStatus(StatusViewModel viewModel)
        {
            _viewModel = viewModel;
            bindingSource = new BindingSource(components) { DataSource = viewModel };
            rowsSource = new BindingSource(components);

            Name = "SepaMandateWizardPageStatus";
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Size = new Size(765, 650);
            labelTitle.Text = "Status";
            labelSubtitle.DataBindings.Add(new Binding("Text", bindingSource, "HeaderDescriptionText", true));
            labelSubtitle.Size = new Size(749, 50);
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText", new Rectangle(15, 90, 735, 35));
            GridControl grid = GridPageControls.AddGrid(this, rowsSource, new Rectangle(15, 130, 735, 470),
                "MandateNumber:Mandatsreferenz", "ContactNumber:Kd.-Nr.", "CompanyName:Firma", "FirstName:Vorname", "LastName:Name",
                "Created:Erstellt am", "ValidUntil:Gültig bis", "MandateStatus:Status");
            gridView = new GridView(grid);
            // Both buttons pass no property name, unlike the buttons on the other pages. Print
            // reads MandateCollection at click time, so it uses the list loaded by the latest
            // activation.
            GridPageControls.AddButton(this, "Drucken", new Point(15, 610), bindingSource, null, (sender, e) => WizardForm.Print(_viewModel.MandateCollection));
            GridPageControls.AddButton(this, "Excel-Export", new Point(225, 610), bindingSource, null, (sender, e) => WizardForm.ExportToExcel(gridView));
        }

        protected override void OnSetActive(EventArgs e)
        {
            _viewModel.LoadData();
            // LoadData replaces the collection, so the grid must be pointed at the new one each
            // time.
            rowsSource.DataSource = _viewModel.MandateCollection;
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
