/*
 * Builds a fixed two-column form and binds every field to one EditDialogViewModel through a
 * BindingSource. Text fields and combos write to the view model as they change. Date fields write
 * only on validation, which is why OK validates the children first and then checks
 * SaveButtonEnabled again before calling Save. Closing without OK asks for confirmation when the
 * view model reports changed data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lannetra.Common.Sepa.DirectDebit.View.MandateAdminViewModel;

namespace Lannetra.Common.Sepa.DirectDebit.View.MandateAdminUI
{
    /// <summary>
    /// Edits one mandate: number, type, state, periodicity and its dates. OK is enabled while the
    /// view model reports no error and saves into the mandate; Cancel asks before it drops changes.
    /// </summary>
    public class EditDialog : Form
    {
        private readonly EditDialogViewModel _viewModel;
        private IContainer components;
        private BindingSource bindingSource;
        private ErrorProvider errorProvider;
        private TextBox textMandateNumber;
        private ComboBox comboMandateSepaType;
        private ComboBox comboMandateState;
        private ComboBox comboMandatePeriodicity;
        private TextBox textCreated;
        private TextBox textReception;
        private TextBox textValidUntil;
        private TextBox textFirstUse;
        private TextBox textExpiration;
        private TextBox textRevoked;
        private Button buttonOk;
        private Button buttonCancel;

        public EditDialog(EditDialogViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            _viewModel = viewModel;
            // The controls and their bindings must exist before the view model is attached to the
            // binding source.
            InitializeComponent();

            // Initialize runs before the combos get their item lists and before the binding source
            // reads the instance, so the first bound values come from the initialised view model.
            _viewModel.Initialize();
            SetEnumSource(comboMandateSepaType, _viewModel.MandateSepaTypes);
            SetEnumSource(comboMandateState, _viewModel.MandateStates);
            SetEnumSource(comboMandatePeriodicity, _viewModel.MandatePeriodicities);
            bindingSource.DataSource = _viewModel;
            BindingSupport.Attach(this, bindingSource, errorProvider);
        }

        /// <summary>
        /// The binding source is typed to EditDialogViewModel at design time so that member names
        /// resolve before the real instance is set in the constructor. Fields are laid out by
        /// column and row through the helpers below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.bindingSource = new BindingSource(this.components);
            this.errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            this.bindingSource.DataSource = typeof(EditDialogViewModel);

            this.textMandateNumber = AddField(new TextBox(), "textMandateNumber", "Mandatsreferenz:", 0, 0, "MandateNumberEnabled");
            this.textMandateNumber.MaxLength = 35;
            this.textMandateNumber.DataBindings.Add(new Binding("Text", this.bindingSource, "MandateNumber", true, DataSourceUpdateMode.OnPropertyChanged));
            this.comboMandateSepaType = AddCombo("comboMandateSepaType", "Lastschriftart:", 0, 1, "MandateSepaTypeSelectedValue", "MandateSepaTypeEnabled");
            this.comboMandateState = AddCombo("comboMandateState", "Status:", 0, 2, "MandateStateSelectedValue", null);
            this.comboMandatePeriodicity = AddCombo("comboMandatePeriodicity", "Verwendung:", 0, 3, "MandatePeriodicitySelectedValue", "MandatePeriodicityEnabled");
            this.textCreated = AddDate("textCreated", "Erstellt am:", 1, 0, "Created", null);
            this.textReception = AddDate("textReception", "Unterschrieben am:", 1, 1, "Reception", "ReceptionEnabled");
            this.textValidUntil = AddDate("textValidUntil", "Gültig bis:", 1, 2, "ValidUntil", null);
            this.textFirstUse = AddDate("textFirstUse", "Erste Verwendung:", 1, 3, "FirstUse", null);
            this.textExpiration = AddDate("textExpiration", "Verwendbar bis:", 1, 4, "Expiration", null);
            this.textRevoked = AddDate("textRevoked", "Widerrufen am:", 1, 5, "Revoked", "RevokedEnabled");
            //
            // buttonOk
            //
            this.buttonOk = new Button();
            this.Controls.Add(this.buttonOk);
            this.buttonOk.DataBindings.Add(new Binding("Enabled", this.bindingSource, "SaveButtonEnabled", true, DataSourceUpdateMode.Never));
            this.buttonOk.Location = new Point(466, 214);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(90, 25);
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new EventHandler(this.ButtonOkClick);
            //
            // buttonCancel
            //
            this.buttonCancel = new Button();
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(562, 214);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(90, 25);
            this.buttonCancel.Text = "Abbrechen";
            //
            // EditDialog
            //
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(664, 251);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditDialog";
            this.ShowInTaskbar = false;
            this.Text = "SEPA-Lastschriftmandat";
            ((ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Column and row become pixel positions. For column 1, row 2, the label goes to (12+330,
        /// 17+64) = (342, 81) and the control to (140+330, 14+64) = (470, 78).
        /// </summary>
        private T AddField<T>(T control, string name, string caption, int column, int row, string enabledProperty) where T : Control
        {
            control.Name = name;
            var label = new Label { AutoSize = true, Location = new Point(12 + column * 330, 17 + row * 32), Text = caption };
            control.Location = new Point(140 + column * 330, 14 + row * 32);
            control.Size = new Size(170, 21);
            // Added before it is bound: Mono binds a control only when it has a binding context.
            this.Controls.Add(label);
            this.Controls.Add(control);
            // Enabled is bound with DataSourceUpdateMode.Never, so it only follows the view model
            // and never writes back. When enabledProperty is null, the field stays enabled.
            if (enabledProperty != null)
            {
                control.DataBindings.Add(new Binding("Enabled", this.bindingSource, enabledProperty, true, DataSourceUpdateMode.Never));
            }

            return control;
        }

        private ComboBox AddCombo(string name, string caption, int column, int row, string valueProperty, string enabledProperty)
        {
            // DropDownList allows no free text, so SelectedValue can only be the Id of a listed
            // item.
            var combo = AddField(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, name, caption, column, row, enabledProperty);
            combo.DataBindings.Add(new Binding("SelectedValue", this.bindingSource, valueProperty, true, DataSourceUpdateMode.OnPropertyChanged));
            return combo;
        }

        /// <summary>
        /// A date field on an object property: empty text is null, a date is a boxed DateTime.
        /// </summary>
        private TextBox AddDate(string name, string caption, int column, int row, string dateProperty, string enabledProperty)
        {
            var textBox = AddField(new TextBox(), name, caption, column, row, enabledProperty);
            // OnValidation means the value reaches the view model only when the field is
            // validated, for example on leaving it or through ValidateChildren.
            var binding = new Binding("Text", this.bindingSource, dateProperty, true, DataSourceUpdateMode.OnValidation);
            // Any value that is not a DateTime, including null, is shown as empty text.
            binding.Format += (sender, e) => e.Value = e.Value is DateTime ? ((DateTime)e.Value).ToShortDateString() : string.Empty;
            binding.Parse += (sender, e) =>
            {
                DateTime date;
                // Text is parsed with the current culture. A time part is dropped through Date,
                // and text that does not parse, including empty text, becomes null instead of
                // raising an error.
                e.Value = DateTime.TryParse(e.Value as string, out date) ? (object)date.Date : null;
            };
            textBox.DataBindings.Add(binding);
            return textBox;
        }

        private static void SetEnumSource(ComboBox comboBox, object enumWrappers)
        {
            // Items are shown by Name, and their Id is what the SelectedValue bindings exchange
            // with the view model.
            comboBox.DisplayMember = "Name";
            comboBox.ValueMember = "Id";
            comboBox.DataSource = enumWrappers;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            // Fields bound on validation write their value before the mandate is saved.
            if (!ValidateChildren() || !_viewModel.SaveButtonEnabled)
            {
                return;
            }

            _viewModel.Save();
            // Setting DialogResult to OK closes the form and skips the discard question in
            // OnFormClosing.
            DialogResult = DialogResult.OK;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The Cancel button, Esc and the title bar all end up here. Answering No sets
            // e.Cancel, which keeps the dialog open with its edits.
            if (DialogResult != DialogResult.OK && _viewModel.WereDataChanged &&
                MessageBox.Show(this, "Die Änderungen am Mandat werden verworfen. Möchten Sie den Dialog trotzdem schließen?", Text,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns the binding source and the error provider.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
