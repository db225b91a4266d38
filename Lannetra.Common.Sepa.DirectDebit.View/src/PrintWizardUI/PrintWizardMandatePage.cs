/*
 * Base for print wizard pages that bind a header and descriptions to the view model and show the
 * mandates in a grid. The rows are fetched anew each time the page is activated. Each button runs
 * its export action and then refreshes the grid rows. The page owns the view model and disposes
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardUI
{
    /// <summary>
    /// A print wizard page that lists the mandates of its view model and prints letters for the selected ones.
    /// </summary>
    internal abstract class PrintWizardMandatePage : PrintWizardPageBase
    {
        private readonly PrintWizardViewModelBase _viewModel;
        private readonly Action _loadData;
        private readonly Func<object> _mandates;
        private readonly IContainer components = new Container();
        private readonly BindingSource bindingSource;
        private readonly BindingSource rowsSource;

        /// <summary>
        /// loadData fills the view model, mandates returns the row list afterwards, and every
        /// button pairs a caption with the export action it runs.
        /// </summary>
        protected PrintWizardMandatePage(string title, PrintWizardViewModelBase viewModel, Action loadData, Func<object> mandates, params (string Text, Action Export)[] buttons)
        {
            _viewModel = viewModel;
            _loadData = loadData;
            _mandates = mandates;
            bindingSource = new BindingSource(components) { DataSource = viewModel };
            // Stays empty until the page is activated.
            rowsSource = new BindingSource(components);

            Name = GetType().Name;
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Size = new Size(765, 650);
            labelTitle.Text = title;
            labelSubtitle.DataBindings.Add(new Binding("Text", bindingSource, "HeaderDescriptionText", true));
            labelSubtitle.Size = new Size(749, 50);
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText1", new Rectangle(15, 90, 735, 35));
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText2", new Rectangle(15, 125, 735, 20));
            GridPageControls.AddSelectAll(this, bindingSource, new Point(15, 150));
            GridPageControls.AddGrid(this, rowsSource, new Rectangle(15, 175, 735, 425),
                "Selected:", "MandateNumber:Mandatsreferenz", "Status:Status", "ContactNumber:Kd.-Nr.", "CompanyName:Firma",
                "FirstName:Vorname", "LastName:Name", "CreatedDate:Erstellt am", "PrintStatus:Druckstatus");
            for (int i = 0; i < buttons.Length; i++)
            {
                // The loop variable i is shared across iterations. Without this copy, every
                // handler would read buttons[i] with the final i, which is out of range. Buttons
                // sit 210 pixels apart: x is 15, then 225, then 435.
                Action export = buttons[i].Export;
                GridPageControls.AddButton(this, buttons[i].Text, new Point(15 + 210 * i, 610), bindingSource, "HasMandateListSelectedEntries", (sender, e) => Export(export));
            }
            BindingSupport.Attach(this, bindingSource, null);
        }

        protected override void OnSetActive(EventArgs e)
        {
            // Reloads on every activation, and _loadData runs before _mandates is read, so
            // returning to the page shows current rows.
            _loadData();
            rowsSource.DataSource = _mandates();
        }

        private void Export(Action export)
        {
            export();
            // With false, only the values are reread, so the grid can show changed rows without
            // rebuilding its columns.
            rowsSource.ResetBindings(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The page disposes the view model it was given, so the caller must not use it
                // after the page is disposed.
                _viewModel.Dispose();
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
