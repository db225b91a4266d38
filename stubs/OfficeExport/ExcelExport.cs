// Stand-in for the maker's Office export library (Lannetra.Components.OfficeExport): the grid export to an Excel
// workbook (.xlsx on the Open XML SDK), one sheet with the visible columns' captions and the rows' shown values.
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Lannetra.Components.OfficeExport
{
    public static class GridViewExportExtensions
    {
        public static void LexExportToExcel(this GridView gridView, string path)
        {
            var grid = gridView.GridControl;
            var columns = grid.Columns.Cast<DataGridViewColumn>().Where(column => column.Visible).OrderBy(column => column.DisplayIndex).ToList();
            var sheetData = new SheetData(new Row(columns.Select(column => TextCell(column.HeaderText))));
            foreach (var row in grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow))
            {
                sheetData.AppendChild(new Row(columns.Select(column => TextCell(System.Convert.ToString(row.Cells[column.Index].FormattedValue)))));
            }

            using (var document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet(sheetData);
                workbookPart.Workbook = new Workbook(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "Export" }));
                workbookPart.Workbook.Save();
            }
        }

        private static Cell TextCell(string text)
        {
            return new Cell(new InlineString(new Text(text ?? string.Empty))) { DataType = CellValues.InlineString };
        }
    }
}
