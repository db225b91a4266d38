/*
 * Builds the opening page of the wizard: a title, a subtitle and a fixed text that explains the
 * steps and that only marked records are taken into the master data. It loads no data and keeps no
 * state of its own.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// First page: what the wizard does.
    /// </summary>
    public class SepaGenerationWizardPageWelcome : SepaGenerationWizardPageBase
    {
        private Label _lb_text;

        /// <summary>
        /// Layout is set in code on the base page's title and subtitle labels plus one text label
        /// that stretches with the page width.
        /// </summary>
        public SepaGenerationWizardPageWelcome()
        {
            _lb_text = new Label();
            SuspendLayout();
            labelTitle.Text = "Willkommen";
            labelSubtitle.Size = new Size(729, 50);
            labelSubtitle.Text = "Dieser Assistent ergänzt die Bankverbindungen Ihrer Firma um IBAN und BIC.";
            _lb_text.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _lb_text.Location = new Point(15, 95);
            _lb_text.Name = "_lb_text";
            _lb_text.Size = new Size(715, 160);
            _lb_text.Text = "Der Assistent lädt die Bankverbindungen der Firma, Mitarbeiter, Kunden und Lieferanten und berechnet " +
                "aus Bankleitzahl und Kontonummer die IBAN und die BIC.\n\nSie sehen anschließend, welche Daten bereits " +
                "vollständig sind, welche eindeutig generiert wurden, welche von den generierten Daten abweichen und welche " +
                "nicht ermittelt werden konnten. Nur die Datensätze, die Sie markieren, werden in die Stammdaten übernommen.";
            AutoScaleDimensions = new SizeF(96F, 96F);
            Controls.Add(_lb_text);
            Name = "SepaGenerationWizardPageWelcome";
            Size = new Size(745, 593);
            ResumeLayout(false);
        }

        /// <summary>
        /// Nothing to prepare here, so the base initialization is all that runs.
        /// </summary>
        public override void InitializePage()
        {
            base.InitializePage();
        }
    }
}
