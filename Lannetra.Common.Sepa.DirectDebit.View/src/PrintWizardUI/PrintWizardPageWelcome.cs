/*
 * Builds the print wizard's welcome page: a fixed title, with a subtitle and body text bound by
 * name to the view model's HeaderDescriptionText and PageDescriptionText. The page owns both the
 * view model and the binding source, and it disposes them together.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardUI
{
    /// <summary>
    /// Welcome page of the print wizard.
    /// </summary>
    internal class PrintWizardPageWelcome : PrintWizardPageBase
    {
        private readonly PrintWelcomeViewModel _viewModel;
        private readonly IContainer components = new Container();

        internal PrintWizardPageWelcome(PrintWelcomeViewModel viewModel)
        {
            _viewModel = viewModel;
            // Registering the binding source with components lets Dispose release it along with
            // the container.
            var bindingSource = new BindingSource(components) { DataSource = viewModel };

            Name = "PrintWizardPageWelcome";
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Size = new Size(765, 650);
            labelTitle.Text = "Willkommen";
            labelSubtitle.DataBindings.Add(new Binding("Text", bindingSource, "HeaderDescriptionText", true));
            labelSubtitle.Size = new Size(749, 50);
            GridPageControls.AddText(this, bindingSource, "PageDescriptionText", new Rectangle(15, 105, 735, 299));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The page disposes the view model it was given, so one view model instance must
                // not be shared with another page.
                _viewModel.Dispose();
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
