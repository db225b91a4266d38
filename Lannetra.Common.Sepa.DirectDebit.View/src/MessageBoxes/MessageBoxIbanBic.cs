/*
 * Shows a fixed question. OK returns DialogResult.OK, while Cancel, Esc or the title bar return
 * Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lannetra.Common.Sepa.DirectDebit.View.MessageBoxes
{
    /// <summary>
    /// Asks whether to go on although the company's bank data are not yet converted to IBAN and
    /// BIC: OK goes on, Cancel stops.
    /// </summary>
    public class MessageBoxIbanBic : Form
    {
        private Label labelMessage;
        private Button buttonOk;
        private Button buttonCancel;

        public MessageBoxIbanBic()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            //
            // labelMessage
            //
            this.labelMessage.Location = new Point(12, 12);
            this.labelMessage.Size = new Size(420, 70);
            this.labelMessage.Text = "Die Bankverbindungen dieser Firma sind noch nicht auf IBAN und BIC umgestellt. Für SEPA-Lastschriften wird die Umstellung mit dem IBAN/BIC-Assistenten benötigt.\r\n\r\nMöchten Sie trotzdem fortfahren?";
            //
            // buttonOk
            //
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(276, 86);
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.Text = "OK";
            //
            // buttonCancel
            //
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(357, 86);
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "Abbrechen";
            //
            // MessageBoxIbanBic
            //
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(444, 121);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "IBAN und BIC";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
