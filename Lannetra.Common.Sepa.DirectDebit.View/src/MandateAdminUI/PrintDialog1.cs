/*
 * Binds three input fields and a message label to one PrintDialogViewModel. Print is enabled
 * through PrintButtonEnabled and closes the dialog with OK, leaving the entered values on the view
 * model. PrintDialog2 is the same form with a different name and title.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lannetra.Common.Sepa.DirectDebit.View.MandateAdminViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.MandateAdminUI
{
    /// <summary>
    /// Asks the values an info letter prints: the amount, the interval and the conversion date.
    /// Print is enabled while the view model reports no error.
    /// </summary>
    public class PrintDialog1 : Form
    {
        private readonly PrintDialogViewModel _viewModel;
        private IContainer components;
        private BindingSource bindingSource;
        private ErrorProvider errorProvider;
        private Label labelMessage;
        private TextBox textAmount;
        private TextBox textInterval;
        private TextBox textConversionDate;
        private Button buttonPrint;
        private Button buttonCancel;

        public PrintDialog1(PrintDialogViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            _viewModel = viewModel;
            InitializeComponent();
            // Initialize runs before the instance is attached, so the first bound values come from
            // the initialised view model.
            _viewModel.Initialize();
            bindingSource.DataSource = _viewModel;
            BindingSupport.Attach(this, bindingSource, errorProvider);
        }

        /// <summary>
        /// All three fields write OnPropertyChanged, so every keystroke reaches the view model. A
        /// date that is only partly typed parses to null until it is complete.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.bindingSource = new BindingSource(this.components);
            this.errorProvider = new ErrorProvider(this.components);
            this.labelMessage = new Label();
            this.textAmount = new TextBox();
            this.textInterval = new TextBox();
            this.textConversionDate = new TextBox();
            this.buttonPrint = new Button();
            this.buttonCancel = new Button();
            ((ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            this.bindingSource.DataSource = typeof(PrintDialogViewModel);
            // Added before they are bound: Mono binds a control only when it has a binding context.
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonPrint);
            this.Controls.Add(this.buttonCancel);
            //
            // labelMessage
            //
            this.labelMessage.DataBindings.Add(new Binding("Text", this.bindingSource, "Message", true));
            this.labelMessage.Location = new Point(12, 12);
            this.labelMessage.Size = new Size(380, 36);
            //
            // textAmount, textInterval, textConversionDate
            //
            this.textAmount.Name = "textAmount";
            AddField(this.textAmount, "Einzugsbetrag:", 56);
            this.textAmount.DataBindings.Add(new Binding("Text", this.bindingSource, "Amount", true, DataSourceUpdateMode.OnPropertyChanged));
            this.textInterval.Name = "textInterval";
            AddField(this.textInterval, "Einzugsintervall:", 88);
            this.textInterval.DataBindings.Add(new Binding("Text", this.bindingSource, "Interval", true, DataSourceUpdateMode.OnPropertyChanged));
            this.textConversionDate.Name = "textConversionDate";
            AddField(this.textConversionDate, "Umstellungsdatum:", 120);
            var dateBinding = new Binding("Text", this.bindingSource, "ConversionDate", true, DataSourceUpdateMode.OnPropertyChanged);
            dateBinding.Format += (sender, e) => e.Value = e.Value is DateTime ? ((DateTime)e.Value).ToShortDateString() : string.Empty;
            dateBinding.Parse += (sender, e) =>
            {
                DateTime date;
                e.Value = DateTime.TryParse(e.Value as string, out date) ? (object)date.Date : null;
            };
            this.textConversionDate.DataBindings.Add(dateBinding);
            //
            // buttonPrint
            //
            this.buttonPrint.DataBindings.Add(new Binding("Enabled", this.bindingSource, "PrintButtonEnabled", true, DataSourceUpdateMode.Never));
            this.buttonPrint.DialogResult = DialogResult.OK;
            this.buttonPrint.Location = new Point(206, 160);
            this.buttonPrint.Size = new Size(90, 25);
            this.buttonPrint.Text = "Drucken";
            //
            // buttonCancel
            //
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(302, 160);
            this.buttonCancel.Size = new Size(90, 25);
            this.buttonCancel.Text = "Abbrechen";
            //
            // PrintDialog1
            //
            this.AcceptButton = this.buttonPrint;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(404, 197);
            this.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintDialog1";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Infobrief drucken";
            ((ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private void AddField(TextBox textBox, string caption, int top)
        {
            // The label sits 3 pixels below the box so their text lines up. For top 56, the label
            // is at y 59 and the box at y 56.
            this.Controls.Add(new Label { AutoSize = true, Location = new Point(12, top + 3), Text = caption });
            textBox.Location = new Point(140, top);
            textBox.Size = new Size(230, 21);
            this.Controls.Add(textBox);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The same questions for the letter on the B2B collection procedure.
    /// </summary>
    public class PrintDialog2 : PrintDialog1
    {
        public PrintDialog2(PrintDialogViewModel viewModel)
            : base(viewModel)
        {
            // Only Name and Text change after the base constructor has built and bound the form.
            Name = "PrintDialog2";
            Text = "Schreiben zum Abbuchungsverfahren drucken";
        }
    }
}
