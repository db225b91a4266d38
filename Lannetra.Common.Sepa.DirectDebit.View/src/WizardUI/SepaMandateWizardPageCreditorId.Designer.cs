using DevExpress.XtraEditors;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardUI
{
    partial class SepaMandateWizardPageCreditorId
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.BindingSource bindingSource;
        private global::System.Windows.Forms.Button btnRequestCreditorId;
        private LabelControl labelPageDescriptionText1;
        private LabelControl labelPageDescriptionText2;
        private global::System.Windows.Forms.Label label;
        private LabelControl labelPageDescriptionText3;
        private TextEdit textCreditorId;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.btnRequestCreditorId = new System.Windows.Forms.Button();
            this.labelPageDescriptionText1 = new DevExpress.XtraEditors.LabelControl();
            this.labelPageDescriptionText2 = new DevExpress.XtraEditors.LabelControl();
            this.label = new System.Windows.Forms.Label();
            this.labelPageDescriptionText3 = new DevExpress.XtraEditors.LabelControl();
            this.textCreditorId = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textCreditorId.Properties)).BeginInit();
            this.SuspendLayout();
            //
            //   labelTitle
            //
            this.labelTitle.Size = new System.Drawing.Size(122, 24);
            this.labelTitle.Text = "Gläubiger ID";
            //
            //   labelSubtitle
            //
            this.labelSubtitle.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "HeaderDescriptionText", true));
            this.labelSubtitle.Location = new System.Drawing.Point(12, 33);
            this.labelSubtitle.Size = new System.Drawing.Size(749, 50);
            this.labelSubtitle.Text = "";
            //
            //   textCreditorId
            //
            this.textCreditorId.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "CreditorIdentifier", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textCreditorId.DataBindings.Add(new System.Windows.Forms.Binding("ToolTip", this.bindingSource, "Error", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textCreditorId.DataBindings.Add(new System.Windows.Forms.Binding("Visible", this.bindingSource, "TextBoxCreditorIdentifierVisible", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textCreditorId.Location = new System.Drawing.Point(96, 337);
            this.textCreditorId.Name = "textCreditorId";
            this.textCreditorId.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.textCreditorId.Properties.Appearance.Options.UseFont = true;
            this.textCreditorId.Properties.Mask.EditMask = "[a-zA-Z0-9]{1,18}";
            this.textCreditorId.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.textCreditorId.Properties.MaxLength = 18;
            this.textCreditorId.Size = new System.Drawing.Size(150, 21);
            this.textCreditorId.TabIndex = 0;
            //
            //   SepaMandateWizardPageCreditorId
            //
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.Controls.Add(this.textCreditorId);
            this.Controls.Add(this.labelPageDescriptionText3);
            this.Controls.Add(this.label);
            this.Controls.Add(this.labelPageDescriptionText2);
            this.Controls.Add(this.labelPageDescriptionText1);
            this.Controls.Add(this.btnRequestCreditorId);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Name = "SepaMandateWizardPageCreditorId";
            this.Size = new System.Drawing.Size(765, 650);
            this.Controls.SetChildIndex(this.btnRequestCreditorId, 0);
            this.Controls.SetChildIndex(this.labelPageDescriptionText1, 0);
            this.Controls.SetChildIndex(this.labelPageDescriptionText2, 0);
            this.Controls.SetChildIndex(this.label, 0);
            this.Controls.SetChildIndex(this.labelPageDescriptionText3, 0);
            this.Controls.SetChildIndex(this.textCreditorId, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.labelSubtitle, 0);
            //
            //   bindingSource
            //
            this.bindingSource.DataSource = typeof(Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel.CreditorIdViewModel);
            //
            //   btnRequestCreditorId
            //
            this.btnRequestCreditorId.DataBindings.Add(new System.Windows.Forms.Binding("Visible", this.bindingSource, "OpenWebBrowserButtonVisible", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btnRequestCreditorId.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnRequestCreditorId.Location = new System.Drawing.Point(15, 204);
            this.btnRequestCreditorId.Name = "btnRequestCreditorId";
            this.btnRequestCreditorId.Size = new System.Drawing.Size(165, 23);
            this.btnRequestCreditorId.TabIndex = 1;
            this.btnRequestCreditorId.Text = "Gläubiger-ID beantragen";
            this.btnRequestCreditorId.UseVisualStyleBackColor = true;
            this.btnRequestCreditorId.Click += new System.EventHandler(this.BtnRequestCreditorIdClick);
            //
            //   labelPageDescriptionText1
            //
            this.labelPageDescriptionText1.AllowHtmlString = true;
            this.labelPageDescriptionText1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) |
            System.Windows.Forms.AnchorStyles.Right)));
            this.labelPageDescriptionText1.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.labelPageDescriptionText1.Appearance.Options.UseFont = true;
            this.labelPageDescriptionText1.Appearance.Options.UseTextOptions = true;
            this.labelPageDescriptionText1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.labelPageDescriptionText1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelPageDescriptionText1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "PageDescriptionText1", true));
            this.labelPageDescriptionText1.Location = new System.Drawing.Point(15, 101);
            this.labelPageDescriptionText1.Name = "labelPageDescriptionText1";
            this.labelPageDescriptionText1.Size = new System.Drawing.Size(735, 90);
            this.labelPageDescriptionText1.TabIndex = 7;
            this.labelPageDescriptionText1.Text = "PageDescriptionText1";
            //
            //   labelPageDescriptionText2
            //
            this.labelPageDescriptionText2.AllowHtmlString = true;
            this.labelPageDescriptionText2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) |
            System.Windows.Forms.AnchorStyles.Right)));
            this.labelPageDescriptionText2.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.labelPageDescriptionText2.Appearance.Options.UseFont = true;
            this.labelPageDescriptionText2.Appearance.Options.UseTextOptions = true;
            this.labelPageDescriptionText2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.labelPageDescriptionText2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelPageDescriptionText2.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "PageDescriptionText2", true));
            this.labelPageDescriptionText2.DataBindings.Add(new System.Windows.Forms.Binding("Visible", this.bindingSource, "PageDescriptionText2Visible", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.labelPageDescriptionText2.Location = new System.Drawing.Point(15, 255);
            this.labelPageDescriptionText2.Name = "labelPageDescriptionText2";
            this.labelPageDescriptionText2.Size = new System.Drawing.Size(735, 70);
            this.labelPageDescriptionText2.TabIndex = 8;
            this.labelPageDescriptionText2.Text = "PageDescriptionText2";
            //
            //   label
            //
            this.label.AutoSize = true;
            this.label.DataBindings.Add(new System.Windows.Forms.Binding("Visible", this.bindingSource, "LabelCreditorIdentifierVisible", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.label.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label.Location = new System.Drawing.Point(13, 340);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(77, 14);
            this.label.TabIndex = 10;
            this.label.Text = "Gläubiger-ID:";
            //
            //   labelPageDescriptionText3
            //
            this.labelPageDescriptionText3.AllowHtmlString = true;
            this.labelPageDescriptionText3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) |
            System.Windows.Forms.AnchorStyles.Right)));
            this.labelPageDescriptionText3.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.labelPageDescriptionText3.Appearance.Options.UseFont = true;
            this.labelPageDescriptionText3.Appearance.Options.UseTextOptions = true;
            this.labelPageDescriptionText3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.labelPageDescriptionText3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelPageDescriptionText3.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "PageDescriptionText3", true));
            this.labelPageDescriptionText3.DataBindings.Add(new System.Windows.Forms.Binding("Visible", this.bindingSource, "PageDescriptionText3Visible", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.labelPageDescriptionText3.Location = new System.Drawing.Point(15, 373);
            this.labelPageDescriptionText3.Name = "labelPageDescriptionText3";
            this.labelPageDescriptionText3.Size = new System.Drawing.Size(735, 20);
            this.labelPageDescriptionText3.TabIndex = 11;
            this.labelPageDescriptionText3.Text = "PageDescriptionText3";

            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textCreditorId.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
