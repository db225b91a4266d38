/*
 * Lists the contacts that are to get a mandate, with a tick column and a button that switches the
 * mandate type of the ticked rows. Activation reloads the contacts and binds them to the grid. A
 * toggle makes the wizard form recompute which pages show, then refreshes the rows. Validation
 * detaches the grid before WriteData runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    /// <summary>
    /// Lists the contacts that get a new mandate; the selected ones switch between the basic and
    /// the B2B direct debit, which shows or hides the B2B page.
    /// </summary>
    internal class SepaMandateWizardPageOverview : SepaMandateWizardPageBase
    {
        private readonly OverviewViewModel _viewModel;
        private readonly IContainer components = new Container();
        private readonly BindingSource bindingSource;
        private readonly BindingSource rowsSource;

        internal SepaMandateWizardPageOverview(OverviewViewModel viewModel)
        {
            _viewModel = viewModel;
            bindingSource = new BindingSource(components) { DataSource = viewModel };
            rowsSource = new BindingSource(components);

            Name = "SepaMandateWizardPageOverview";
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Size = new Size(765, 650);
            labelTitle.Text = "Übersicht";
            labelSubtitle.DataBindings.Add(new Binding("Text", bindingSource, "HeaderDescriptionText", true));
            labelSubtitle.Size = new Size(749, 50);
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText", new Rectangle(15, 90, 735, 50));
            GridPageControls.AddSelectAll(this, bindingSource, new Point(15, 145));
            GridPageControls.AddGrid(this, rowsSource, new Rectangle(15, 170, 735, 430),
                "Selected:", "ContactNumber:Kd.-Nr.", "CompanyName:Firma", "FirstName:Vorname", "LastName:Name", "City:Ort", "MandateType:Lastschriftart");
            // The property name HasContacListSelectedEntries is passed as it stands and must match
            // the bound view model's property.
            GridPageControls.AddButton(this, "Lastschriftart wechseln", new Point(15, 610), bindingSource, "HasContacListSelectedEntries", ButtonToggleClick);
            BindingSupport.Attach(this, bindingSource, null);
        }

        protected override void OnSetActive(EventArgs e)
        {
            _viewModel.LoadData();
            // Rebinding after LoadData is also what restores the rows detached in OnValidatingPage
            // when the user returns to the page.
            rowsSource.DataSource = _viewModel.Contacts;
        }

        protected override void OnValidatingPage(CancelEventArgs e)
        {
            // WriteData empties the rows, so the grid lets go of them first.
            rowsSource.DataSource = null;
            // This write is not filtered by the validation cause and never sets e.Cancel.
            _viewModel.WriteData();
        }

        private void ButtonToggleClick(object sender, EventArgs e)
        {
            // The visibility update must follow the toggle so that the B2B page appears or
            // disappears for the new types; the grid refresh comes last to show them.
            _viewModel.ToggleMandateType();
            WizardForm.UpdatePageVisibility();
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
