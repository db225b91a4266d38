using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tallatix.WizardFramework;
using Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    /// <summary>
    /// Prints the info letters I and II for the selected basic direct debit mandates; going on
    /// ("Anlegen") saves the mandates and the creditor identifier.
    /// </summary>
    internal class SepaMandateWizardPageInfoLetter : SepaMandateWizardPageBase
    {
        private readonly InfoLetterViewModel _viewModel;
        private readonly IContainer components = new Container();
        private readonly BindingSource bindingSource;
        private readonly BindingSource rowsSource;

        internal SepaMandateWizardPageInfoLetter(InfoLetterViewModel viewModel)
        {
            _viewModel = viewModel;
            bindingSource = new BindingSource(components) { DataSource = viewModel };
            rowsSource = new BindingSource(components);

            Name = "SepaMandateWizardPageInfoLetter";
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Size = new Size(765, 650);
            labelTitle.Text = "Infobriefe";
            labelSubtitle.DataBindings.Add(new Binding("Text", bindingSource, "HeaderDescriptionText", true));
            labelSubtitle.Size = new Size(749, 50);
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText1", new Rectangle(15, 90, 735, 35));
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText2", new Rectangle(15, 125, 735, 20));
            GridPageControls.AddSelectAll(this, bindingSource, new Point(15, 150));
            GridPageControls.AddGrid(this, rowsSource, new Rectangle(15, 175, 735, 425),
                "Selected:", "ContactNumber:Kd.-Nr.", "CompanyName:Firma", "FirstName:Vorname", "LastName:Name", "MandateNumber:Mandatsreferenz", "PrintStatus:Druckstatus");
            // Both buttons share the HasMandateListSelectedEntries property and differ only in the
            // export method handed to Export.
            GridPageControls.AddButton(this, "Infobrief I drucken", new Point(15, 610), bindingSource, "HasMandateListSelectedEntries", (sender, e) => Export(_viewModel.ExportToWordTemplate1));
            GridPageControls.AddButton(this, "Infobrief II drucken", new Point(225, 610), bindingSource, "HasMandateListSelectedEntries", (sender, e) => Export(_viewModel.ExportToWordTemplate2));
            BindingSupport.Attach(this, bindingSource, null);
        }

        protected override void OnSetActive(EventArgs e)
        {
            _viewModel.LoadData();
            rowsSource.DataSource = _viewModel.MandateCollection;
        }

        protected override void OnValidatingPage(CancelEventArgs e)
        {
            // With plain CancelEventArgs the as-cast yields null, so nothing is written.
            var validation = e as ValidationEventArgs;
            // Only MoveForward saves; every other cause, such as moving back, skips the write.
            if (validation != null && validation.Cause == ValidationEventArgs.ValidationCause.MoveForward)
            {
                // e.Cancel is never set here, so this write does not hold the wizard on the page.
                _viewModel.WriteData();
            }
        }

        /// <summary>
        /// Runs the given export first and then refreshes the row values, not the layout, so the
        /// grid shows what the export changed.
        /// </summary>
        private void Export(Action export)
        {
            export();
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
