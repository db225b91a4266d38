/*
 * Shows the selected B2B mandates in a grid with a tick column and prints a letter for the ticked
 * rows. Each time the page becomes active, the view model reloads and the grid is rebound to the
 * current MandateCollection. A print click runs the Word template export and then refreshes the
 * grid so that changed values such as the print state show. The header texts, the select-all box
 * and the button bind to the view model through one binding source, and the rows bind through a
 * second.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    /// <summary>
    /// Prints the letter on the B2B collection procedure for the selected B2B mandates.
    /// </summary>
    internal class SepaMandateWizardPageB2B : SepaMandateWizardPageBase
    {
        private readonly B2BViewModel _viewModel;
        private readonly IContainer components = new Container();
        private readonly BindingSource bindingSource;
        /// <summary>
        /// Starts without a data source; OnSetActive supplies the rows.
        /// </summary>
        private readonly BindingSource rowsSource;

        internal SepaMandateWizardPageB2B(B2BViewModel viewModel)
        {
            _viewModel = viewModel;
            bindingSource = new BindingSource(components) { DataSource = viewModel };
            rowsSource = new BindingSource(components);

            Name = "SepaMandateWizardPageB2B";
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Size = new Size(765, 650);
            labelTitle.Text = "Firmenlastschrift";
            labelSubtitle.DataBindings.Add(new Binding("Text", bindingSource, "HeaderDescriptionText", true));
            labelSubtitle.Size = new Size(749, 50);
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText1", new Rectangle(15, 90, 735, 35));
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText2", new Rectangle(15, 125, 735, 20));
            GridPageControls.AddSelectAll(this, bindingSource, new Point(15, 150));
            GridPageControls.AddGrid(this, rowsSource, new Rectangle(15, 175, 735, 425),
                "Selected:", "ContactNumber:Kd.-Nr.", "CompanyName:Firma", "FirstName:Vorname", "LastName:Name", "MandateNumber:Mandatsreferenz", "PrintStatus:Druckstatus");
            // The button is handed the view model's HasMandateListSelectedEntries property
            // together with its click handler.
            GridPageControls.AddButton(this, "Schreiben drucken", new Point(15, 610), bindingSource, "HasMandateListSelectedEntries", ButtonPrintClick);
            BindingSupport.Attach(this, bindingSource, null);
        }

        protected override void OnSetActive(EventArgs e)
        {
            // LoadData runs on every activation, and the grid is then pointed at whatever
            // MandateCollection holds after it.
            _viewModel.LoadData();
            rowsSource.DataSource = _viewModel.MandateCollection;
        }

        private void ButtonPrintClick(object sender, EventArgs e)
        {
            _viewModel.ExportToWordTemplate();
            // ResetBindings(false) redraws the values only, not the column layout, so anything the
            // export changed on the rows becomes visible.
            rowsSource.ResetBindings(false);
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
