/*
 * Shows the given folder in a read-only box, so the path can be selected and copied but not
 * edited. OK closes the dialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lannetra.Common.Sepa.DirectDebit.View.MessageBoxes
{
    /// <summary>
    /// Tells where a document was saved when no program is associated with its file type.
    /// </summary>
    public class MessageBoxFileInfo : Form
    {
        private Label labelMessage;
        private TextBox textFolder;
        private Button buttonOk;

        public MessageBoxFileInfo(string folder)
        {
            InitializeComponent();
            textFolder.Text = folder;
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.textFolder = new TextBox();
            this.buttonOk = new Button();
            this.SuspendLayout();
            //
            // labelMessage
            //
            this.labelMessage.Location = new Point(12, 12);
            this.labelMessage.Size = new Size(420, 48);
            this.labelMessage.Text = "Das Dokument wurde gespeichert. Es ist kein Programm zum Öffnen dieses Dateityps eingerichtet; Sie finden die Datei in diesem Ordner:";
            //
            // textFolder
            //
            this.textFolder.Location = new Point(12, 64);
            this.textFolder.ReadOnly = true;
            this.textFolder.Size = new Size(420, 21);
            //
            // buttonOk
            //
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(357, 98);
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.Text = "OK";
            //
            // MessageBoxFileInfo
            //
            this.AcceptButton = this.buttonOk;
            this.ClientSize = new Size(444, 133);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.textFolder);
            this.Controls.Add(this.buttonOk);
            this.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Dokument gespeichert";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
