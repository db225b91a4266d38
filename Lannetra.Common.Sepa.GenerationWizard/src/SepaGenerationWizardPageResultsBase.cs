/*
 * Shows one result list of the bank data manager as a two-level grid, with owner rows and their
 * bank rows nested below, and lets the user mark rows for saving. InitializeComponent builds the
 * grid and its columns from the content type and the checkable flag, so the constructor must set
 * both first. InitializePage fills the grid once from BankList. The check-all box and the per-row
 * "Checked" columns all write into the one owner collection. Leaving the page totals the marked
 * items of both savable lists into the wizard form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using DevExpress.XtraGrid;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Base of the result pages: a master-detail grid of one result list (owners, then their bank rows), with
    /// check boxes where the rows can be marked for saving, and print and Excel export of the list.
    /// </summary>
    public abstract class SepaGenerationWizardPageResultsBase : SepaGenerationWizardPageBase
    {
        private readonly OwnerListContentType _contentType;
        private readonly bool _checkable;
        private GridViewOwnerCollection _ownerCollection;
        private CheckBox _cb_checkAll;
        private PanelNoScrollOnFocus _panelGrid;
        private GridControl _gridControl;
        private Button _btn_print;
        private Button _btn_export;

        protected SepaGenerationWizardPageResultsBase(OwnerListContentType contentType, bool checkable, string title, string subtitle)
        {
            // Set before InitializeComponent, which reads both to choose the columns and the
            // visibility of the check-all box.
            _contentType = contentType;
            _checkable = checkable;
            InitializeComponent();
            labelTitle.Text = title;
            labelSubtitle.Text = subtitle;
        }

        public GridViewOwnerCollection OwnerCollection
        {
            get { return _ownerCollection; }
        }

        /// <summary>
        /// The manager's list this page shows.
        /// </summary>
        protected abstract ReadOnlyCollection<IBankItem> BankList { get; }

        public override void InitializePage()
        {
            // Built once, so the ticks stay when the user comes back to the page.
            if (!Initialized)
            {
                _ownerCollection = CreateOwnerCollection(BankList, _contentType);
                _gridControl.DataSource = _ownerCollection;
                // The box starts ticked when at least one bank item is already checked. Setting it
                // raises CheckedChanged, so OnCheckAllChanged then applies that state to every
                // item of the new collection.
                _cb_checkAll.Checked = _checkable && _ownerCollection.CalculateCheckedBankItemsCount() > 0;
            }

            base.InitializePage();
        }

        protected override void OnValidatingPage(System.ComponentModel.CancelEventArgs e)
        {
            if (_checkable)
            {
                // Both lists that can be saved count, whichever page was left last.
                SepaBankDataManager manager = WizardForm.SepaBankDataManager;
                WizardForm.MarkedForSavingCount = manager.BankListIbanBicClearResults.Count(item => item.MarkedForSaving) +
                    manager.BankListIbanBicCorrectedResult.Count(item => item.MarkedForSaving);
            }

            base.OnValidatingPage(e);
        }

        private void OnCheckAllChanged(object sender, EventArgs e)
        {
            // The box can change before InitializePage has built the collection; in that case
            // there is nothing to tick.
            if (_ownerCollection != null)
            {
                _ownerCollection.CheckAllItems(_cb_checkAll.Checked);
            }
        }

        private void OnPrintClick(object sender, EventArgs e)
        {
            // Only this page's collection goes out, unlike the summary page, which passes its four
            // lists with false.
            WizardForm.PrintLists(new List<GridViewOwnerCollection> { _ownerCollection }, true);
        }

        private void OnExportClick(object sender, EventArgs e)
        {
            WizardForm.ExportLists(new List<GridViewOwnerCollection> { _ownerCollection }, true);
        }

        /// <summary>
        /// Field names given to AddVisible bind to properties of the owner and bank rows, and the
        /// level name "BankData" ties the detail view to that relation of each owner row. Each
        /// entry such as "Iban|IBAN" splits into field "Iban" and caption "IBAN".
        /// </summary>
        private void InitializeComponent()
        {
            _cb_checkAll = new CheckBox();
            _panelGrid = new PanelNoScrollOnFocus();
            _gridControl = new GridControl();
            _btn_print = new Button();
            _btn_export = new Button();
            SuspendLayout();

            labelSubtitle.Size = new Size(729, 50);

            _cb_checkAll.AutoSize = true;
            _cb_checkAll.Location = new Point(15, 88);
            _cb_checkAll.Name = "_cb_checkAll";
            _cb_checkAll.Text = "Alle Datensätze markieren";
            _cb_checkAll.Visible = _checkable;
            _cb_checkAll.CheckedChanged += OnCheckAllChanged;

            _panelGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _panelGrid.Location = new Point(15, 115);
            _panelGrid.Name = "_panelGrid";
            _panelGrid.Size = new Size(715, 430);

            var ownerView = new MyGridView(_gridControl);
            var bankDataView = new MyGridView(_gridControl);
            if (_checkable)
            {
                ownerView.Columns.AddVisible("Checked", "Übernehmen");
                bankDataView.Columns.AddVisible("Checked", "Übernehmen");
            }

            ownerView.Columns.AddVisible("Owner", "Herkunft").OptionsColumn.AllowEdit = false;
            foreach (var column in new[] { "Accountholder|Kontoinhaber", "BankName|Bankname", "BankCode|BLZ", "AccountNumber|Kontonummer", "Iban|IBAN", "Bic|BIC" })
            {
                bankDataView.Columns.AddVisible(column.Split('|')[0], column.Split('|')[1]).OptionsColumn.AllowEdit = false;
            }

            if (_contentType == OwnerListContentType.Corrected)
            {
                bankDataView.Columns.AddVisible("CorrectedIban", "Korrigierte IBAN").OptionsColumn.AllowEdit = false;
                bankDataView.Columns.AddVisible("CorrectedBic", "Korrigierte BIC").OptionsColumn.AllowEdit = false;
            }

            _gridControl.Dock = DockStyle.Fill;
            _gridControl.Name = "_gridControl";
            _gridControl.AllowUserToAddRows = false;
            _gridControl.AllowUserToDeleteRows = false;
            _gridControl.RowHeadersVisible = false;
            _gridControl.MainView = ownerView;
            _gridControl.LevelTree.Nodes.Add("BankData", bankDataView);
            _panelGrid.Controls.Add(_gridControl);

            _btn_print.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btn_print.Location = new Point(15, 555);
            _btn_print.Name = "_btn_print";
            _btn_print.Size = new Size(110, 25);
            _btn_print.Text = "Drucken";
            _btn_print.Click += OnPrintClick;

            _btn_export.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btn_export.Location = new Point(135, 555);
            _btn_export.Name = "_btn_export";
            _btn_export.Size = new Size(110, 25);
            _btn_export.Text = "Excel-Export";
            _btn_export.Click += OnExportClick;

            AutoScaleDimensions = new SizeF(96F, 96F);
            Controls.Add(_cb_checkAll);
            Controls.Add(_panelGrid);
            Controls.Add(_btn_print);
            Controls.Add(_btn_export);
            Name = GetType().Name;
            Size = new Size(745, 593);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
