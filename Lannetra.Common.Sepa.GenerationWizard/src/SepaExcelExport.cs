/*
 * Writes the wizard's owner lists into a new single-sheet Excel workbook using the Open XML SDK.
 * The styles part is created first so that the title, bold and heading cell formats exist before
 * any cell uses them. Rows are then appended in a fixed order into one SheetData, while merges and
 * column widths are gathered separately. All three are joined into the worksheet at the end. The
 * details column is written only when the constructor asked for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Writes the owner lists of the wizard into one worksheet: a title, then per list its name, per owner its name,
    /// the column headings and one row per bank item.
    /// </summary>
    public class SepaExcelExport
    {
        /// <summary>
        /// The Details heading must stay last, because leaving out details works by cutting off the
        /// final column.
        /// </summary>
        private static readonly string[] _headings = { "Kontoinhaber", "Bankname", "Bankleitzahl", "Kontonummer", "IBAN", "BIC", "Korrigierte IBAN", "Korrigierte BIC", "Details" };
        private readonly bool _includeDetails;

        public SepaExcelExport(bool includeDetails)
        {
            _includeDetails = includeDetails;
        }

        public void ExportToFile(string fileName, string companyName, IList<GridViewOwnerCollection> ownerListCollection)
        {
            if (ownerListCollection == null)
            {
                throw new ArgumentNullException("ownerListCollection");
            }

            // This gives nine columns with details and eight without; the same count limits
            // headings, values, merges and widths.
            int columnCount = _includeDetails ? _headings.Length : _headings.Length - 1;
            // Disposing the document at the end of the using block saves and closes the package.
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                WorkbookStylesPart stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
                ExcelExportUtilities.GenerateCommonWorkbookStylesContent(stylesPart);
                Stylesheet styleSheet = stylesPart.Stylesheet;
                // Each format is registered in the stylesheet, and the cells refer to it by the
                // index returned here.
                uint titleStyle = ExcelExportUtilities.CreateCellFormat(styleSheet, ExcelExportUtilities.CreateFont(styleSheet, null, 14d, true, null), null, null);
                uint boldStyle = ExcelExportUtilities.CreateCellFormat(styleSheet, ExcelExportUtilities.CreateFont(styleSheet, null, null, true, null), null, null);
                uint headingStyle = ExcelExportUtilities.CreateCellFormat(styleSheet, ExcelExportUtilities.CreateFont(styleSheet, null, null, true, null),
                    ExcelExportUtilities.CreateFill(styleSheet, "FFD9D9D9", null), null);

                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                var mergeCells = new MergeCells();
                var columns = new Columns();
                // Gives columns 1 to columnCount one shared custom width of 24.
                columns.Append(ExcelExportUtilities.CreateCustomColumn(1, (uint)columnCount, 24d));

                Row row = ExcelExportUtilities.AppendNewRow(sheetData);
                row.Append(ExcelExportUtilities.CreateTextCell(1, row.RowIndex, "IBAN + BIC: " + companyName, titleStyle));
                ExcelExportUtilities.AddNewCellMerge(mergeCells, row.RowIndex, 1, columnCount);
                row = ExcelExportUtilities.AppendNewRow(sheetData);
                // The export day goes into the second row as plain text in day.month.year form.
                row.Append(ExcelExportUtilities.CreateTextCell(1, row.RowIndex, DateTime.Now.ToString("dd.MM.yyyy", CultureInfo.CurrentCulture), null));

                // For one list with one owner of two bank items, the rows run: title, date, blank,
                // list name, owner, headings, item, item.
                foreach (GridViewOwnerCollection ownerList in ownerListCollection)
                {
                    // A blank row separates each list from what came before.
                    ExcelExportUtilities.AppendNewRow(sheetData);
                    row = ExcelExportUtilities.AppendNewRow(sheetData);
                    row.Append(ExcelExportUtilities.CreateTextCell(1, row.RowIndex, ownerList.ContentTypeName, titleStyle));
                    ExcelExportUtilities.AddNewCellMerge(mergeCells, row.RowIndex, 1, columnCount);

                    foreach (GridViewOwnerItem owner in ownerList)
                    {
                        row = ExcelExportUtilities.AppendNewRow(sheetData);
                        row.Append(ExcelExportUtilities.CreateTextCell(1, row.RowIndex, owner.Owner, boldStyle));
                        row = ExcelExportUtilities.AppendNewRow(sheetData);
                        // With details off, the loop stops at index 7 and the Details heading is
                        // not written.
                        for (int i = 0; i < columnCount; i++)
                        {
                            row.Append(ExcelExportUtilities.CreateTextCell(i + 1, row.RowIndex, _headings[i], headingStyle));
                        }

                        foreach (GridViewBankDataItem item in owner.BankDataList)
                        {
                            // The array always holds all nine values, but only the first
                            // columnCount are written, so Details drops out when it is excluded.
                            string[] values = { item.Accountholder, item.BankName, item.BankCode, item.AccountNumber, item.Iban, item.Bic, item.CorrectedIban, item.CorrectedBic, item.DetailsList[0].Details ?? string.Empty };
                            row = ExcelExportUtilities.AppendNewRow(sheetData);
                            for (int i = 0; i < columnCount; i++)
                            {
                                row.Append(ExcelExportUtilities.CreateTextCell(i + 1, row.RowIndex, values[i], null));
                            }
                        }
                    }
                }

                // The children go in the order the worksheet schema requires: columns, then sheet
                // data, then merges.
                worksheetPart.Worksheet = new Worksheet(columns, sheetData, mergeCells);
                Sheets sheets = workbookPart.Workbook.AppendChild(new Sheets());
                // The relationship id ties this Sheets entry to the worksheet part, and SheetId 1
                // marks it as the workbook's only sheet.
                sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "IBAN BIC" });
                workbookPart.Workbook.Save();
            }
        }
    }
}
