/*
 * Builds the closing page of the wizard. It lists, for each of four lists, how many bank items
 * were taken into the master data and how many were not, plus how many stayed unclear. Every use
 * builds the four owner collections anew from the manager's current lists, so the label, print and
 * Excel export always show the data as it stands when they run. Counts are of bank rows, not of
 * owners.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Last page: how many generated and corrected items were taken into the master data and how many not, with
    /// print and Excel export of these lists.
    /// </summary>
    public class SepaGenerationWizardPageSummary : SepaGenerationWizardPageBase
    {
        private Label _lb_summary;
        private Button _btn_print;
        private Button _btn_export;

        /// <summary>
        /// The whole layout is built here in code, and the print and export buttons hand their
        /// lists to the wizard form.
        /// </summary>
        public SepaGenerationWizardPageSummary()
        {
            _lb_summary = new Label();
            _btn_print = new Button();
            _btn_export = new Button();
            SuspendLayout();
            labelTitle.Text = "Zusammenfassung";
            labelSubtitle.Size = new Size(729, 50);
            labelSubtitle.Text = "Mit \"Fertig stellen\" wird das Ergebnis der Prüfung für die aktuelle Firma gespeichert.";
            _lb_summary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _lb_summary.Location = new Point(15, 95);
            _lb_summary.Name = "_lb_summary";
            _lb_summary.Size = new Size(715, 200);
            _btn_print.Location = new Point(15, 310);
            _btn_print.Name = "_btn_print";
            _btn_print.Size = new Size(110, 25);
            _btn_print.Text = "Drucken";
            // CreateOwnerLists runs on each click, so a print after InitializePage still reads the
            // manager's lists afresh.
            _btn_print.Click += (sender, e) => WizardForm.PrintLists(CreateOwnerLists(), false);
            _btn_export.Location = new Point(135, 310);
            _btn_export.Name = "_btn_export";
            _btn_export.Size = new Size(110, 25);
            _btn_export.Text = "Excel-Export";
            _btn_export.Click += (sender, e) => WizardForm.ExportLists(CreateOwnerLists(), false);
            AutoScaleDimensions = new SizeF(96F, 96F);
            Controls.Add(_lb_summary);
            Controls.Add(_btn_print);
            Controls.Add(_btn_export);
            Name = "SepaGenerationWizardPageSummary";
            Size = new Size(745, 593);
            ResumeLayout(false);
        }

        /// <summary>
        /// Writes one line "name: count" per list, then a blank line and the unclear count. For
        /// example, two owners with 3 and 1 bank rows give a count of 4.
        /// </summary>
        public override void InitializePage()
        {
            var text = new StringBuilder();
            foreach (GridViewOwnerCollection ownerList in CreateOwnerLists())
            {
                text.AppendFormat(CultureInfo.CurrentCulture, "{0}: {1}\n", ownerList.ContentTypeName, CountItems(ownerList));
            }

            // The unclear list is not wrapped in a collection, so its caption comes from the enum
            // description and its count straight from the manager's list.
            text.AppendFormat(CultureInfo.CurrentCulture, "\n{0}: {1}", EnumText(OwnerListContentType.Unclear), WizardForm.SepaBankDataManager.BankListIbanBicUnclearResults.Count);
            _lb_summary.Text = text.ToString();
            base.InitializePage();
        }

        /// <summary>
        /// Returns four new collections in a fixed order: generated and saved, generated but not
        /// saved, corrected and saved, corrected but not saved. That order is the order of the
        /// summary lines and of the printed lists.
        /// </summary>
        private IList<GridViewOwnerCollection> CreateOwnerLists()
        {
            SepaBankDataManager manager = WizardForm.SepaBankDataManager;
            return new List<GridViewOwnerCollection>
            {
                CreateOwnerCollection(manager.BankListGeneratedAndSavedData, OwnerListContentType.ClearAndSaved),
                CreateOwnerCollection(manager.BankListGeneratedButNotSavedData, OwnerListContentType.ClearButNotSaved),
                CreateOwnerCollection(manager.BankListCorrectedAndSavedData, OwnerListContentType.CorrectedAndSaved),
                CreateOwnerCollection(manager.BankListCorrectedButNotSavedData, OwnerListContentType.CorrectedButNotSaved)
            };
        }

        /// <summary>
        /// Sums the bank rows under every owner; an empty list gives 0.
        /// </summary>
        private static int CountItems(GridViewOwnerCollection ownerList)
        {
            int count = 0;
            foreach (GridViewOwnerItem owner in ownerList)
            {
                count += owner.BankDataList.Count;
            }

            return count;
        }

        /// <summary>
        /// Reads the text of an enum value through EnumInfoBuilder, used where no owner collection
        /// gives a ContentTypeName.
        /// </summary>
        private static string EnumText(OwnerListContentType contentType)
        {
            return Tallatix.BusinessComponents.Administration.EnumInfoBuilder<OwnerListContentType>.GetDescription(contentType);
        }
    }
}
