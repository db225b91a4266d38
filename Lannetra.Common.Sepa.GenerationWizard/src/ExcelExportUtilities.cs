#region

using System;
using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

#endregion

namespace Lannetra.Common.Sepa.GenerationWizard
{
	internal static class ExcelExportUtilities
	{
		/// <summary>
		///   Adds a new cell merge to the given merge cells collection.
		/// </summary>
		public static void AddNewCellMerge(MergeCells mergeCells, uint rowIndex, int columnStartIndex,
		                                   int columnEndIndex)
		{
			if (mergeCells == null)
			{
				throw new ArgumentNullException("mergeCells");
			}

			string reference1 = GetColumnName(columnStartIndex) + rowIndex;
			string reference2 = GetColumnName(columnEndIndex) + rowIndex;
			var mergeCell = new MergeCell {Reference = new StringValue(reference1 + ":" + reference2)};
			mergeCells.Append(mergeCell);
		}

		/// <summary>
		/// Creates a custom column with the given column range and width.
		/// </summary>
		public static Column CreateCustomColumn(uint startColumnIndex, uint endColumnIndex, double columnWidth)
		{
			var column = new Column
				{
					Min = startColumnIndex,
					Max = endColumnIndex,
					Width = columnWidth,
					CustomWidth = true
				};
			return column;
		}

		/// <summary>
		/// The new row's index is one more than the last child's RowIndex, or 1 if the sheet is
		/// empty. Every child of sheetData must be a Row with a RowIndex set, otherwise the cast on
		/// line 59 fails.
		/// </summary>
		public static Row AppendNewRow(SheetData sheetData)
		{
			if (sheetData == null)
			{
				throw new ArgumentNullException("sheetData");
			}

			uint nextRowIndex = 1;
			var lastRow = (Row) sheetData.LastChild;
			if (lastRow != null)
			{
				nextRowIndex = lastRow.RowIndex + 1;
			}

			var newRow = new Row {RowIndex = nextRowIndex};
			sheetData.Append(newRow);

			return newRow;
		}

		/// <summary>
		/// A null index leaves that attribute unset and its Apply flag off, so the cell falls back
		/// to the default for that aspect.
		/// </summary>
		public static UInt32Value CreateCellFormat(Stylesheet styleSheet, UInt32Value fontIndex,
		                                           UInt32Value fillIndex, UInt32Value numberFormatId)
		{
			if (styleSheet == null)
			{
				throw new ArgumentNullException("styleSheet");
			}

			var cellFormat = new CellFormat();

			if (fontIndex != null)
			{
				cellFormat.FontId = fontIndex;
				cellFormat.ApplyFont = BooleanValue.FromBoolean(true);
			}

			if (fillIndex != null)
			{
				cellFormat.FillId = fillIndex;
				cellFormat.ApplyFill = BooleanValue.FromBoolean(true);
			}

			if (numberFormatId != null)
			{
				cellFormat.NumberFormatId = numberFormatId;
				cellFormat.ApplyNumberFormat = BooleanValue.FromBoolean(true);
			}

			// Append this CellFormat to the cell format collection
			styleSheet.CellFormats.Append(cellFormat);

			// The index of the new cell format is the count-based of its collection
			UInt32Value cellFormatIndex = styleSheet.CellFormats.Count;

			// Update the cell format counter
			styleSheet.CellFormats.Count++;

			return cellFormatIndex;
		}

		/// <summary>
		/// Children are appended in the schema order bold, size, colour, name. An empty or null
		/// font name adds no name element.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Argb")]
		public static UInt32Value CreateFont(Stylesheet styleSheet, string fontName, double? fontSize, bool isBold,
		                                     string foreColorAsArgb)
		{
			if (styleSheet == null)
			{
				throw new ArgumentNullException("styleSheet");
			}

			// Create the new font
			var font = new Font();

			// Check if we want to set the font to bold mode.
			if (isBold)
			{
				var boldFont = new Bold();
				font.Append(boldFont);
			}

			// Check if we want to set a custom font size.
			if (fontSize != null)
			{
				var size = new FontSize {Val = fontSize.Value};
				font.Append(size);
			}

			// Check if we want to set a custom fore color.
			if (foreColorAsArgb != null)
			{
				var color = new Color {Rgb = foreColorAsArgb};
				font.Append(color);
			}

			// Check if we want to set a custom font name.
			if (!string.IsNullOrEmpty(fontName))
			{
				var fontNameElement = new FontName {Val = fontName};
				font.Append(fontNameElement);
			}

			// Append this Font to the font collection.
			styleSheet.Fonts.Append(font);

			// The index of the new font is the count-based index of its collection.
			UInt32Value fontIndex = styleSheet.Fonts.Count;

			// Update the font count.
			styleSheet.Fonts.Count++;

			return fontIndex;
		}

		/// <summary>
		/// A null pattern defaults to Solid. An empty or null colour adds no foreground colour.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Argb")]
		public static UInt32Value CreateFill(Stylesheet styleSheet, string foreColorAsArgb, PatternValues? pattern)
		{
			if (styleSheet == null)
			{
				throw new ArgumentNullException("styleSheet");
			}

			// Create the new fill.
			var fill = new Fill();

			// Create a new fill pattern.
			var patternFill = new PatternFill();

			// Check if we want to set a custom fill pattern.
			if (pattern != null)
			{
				patternFill.PatternType = pattern.Value;
			}
			else
			{
				patternFill.PatternType = PatternValues.Solid;
			}

			// Check if we want to set a custom fore color.
			if (!string.IsNullOrEmpty(foreColorAsArgb))
			{
				patternFill.Append(new ForegroundColor {Rgb = foreColorAsArgb});
			}

			fill.Append(patternFill);

			// Append this Fill to the fill collection.
			styleSheet.Fills.Append(fill);

			// The index of the new fill is the count-based index of its collection.
			UInt32Value fillIndex = styleSheet.Fills.Count;

			// Update the fill count.
			styleSheet.Fills.Count++;

			return fillIndex;
		}

		/// <summary>
		/// The text is stored inline rather than in the shared string table, so no
		/// SharedStringTablePart is needed.
		/// </summary>
		public static Cell CreateTextCell(int columnIndex, uint rowIndex, object cellValue, uint? styleIndex)
		{
			if (cellValue == null)
			{
				throw new ArgumentNullException("cellValue");
			}

			var cell = new Cell {DataType = CellValues.InlineString, CellReference = GetColumnName(columnIndex) + rowIndex};

			if (styleIndex != null)
			{
				cell.StyleIndex = styleIndex.Value;
			}

			// Create the inline string object that contains the string.
			var inlineString = new InlineString();

			// Create the text object that will hold the string value.
			var text = new Text {Text = cellValue.ToString()};
			inlineString.AppendChild(text);

			cell.AppendChild(inlineString);

			return cell;
		}

		/// <summary>
		/// No DataType is set, so the value is read as a number. The text from ToString must
		/// therefore parse as one.
		/// </summary>
		public static Cell CreateValueCell(int columnIndex, uint rowIndex, object cellValue, uint? styleIndex)
		{
			if (cellValue == null)
			{
				throw new ArgumentNullException("cellValue");
			}

			var cell = new Cell {CellReference = GetColumnName(columnIndex) + rowIndex};
			var value = new CellValue {Text = cellValue.ToString()};

			if (styleIndex != null)
			{
				cell.StyleIndex = styleIndex.Value;
			}

			cell.AppendChild(value);

			return cell;
		}

		/// <summary>
		/// Converts a 1-based column number to its letter name in bijective base 26, where there is
		/// no zero digit. For example, 28 gives modulo 1 ('B') and then dividend (28-1)/26 = 1,
		/// which gives 'A', so the result is "AB". A column number of zero or less returns an empty
		/// string.
		/// </summary>
		public static string GetColumnName(int columnIndex)
		{
			int dividend = columnIndex;
			string columnName = String.Empty;

			while (dividend > 0)
			{
				// Subtracting 1 maps 1..26 onto 'A'..'Z'. Because of this, 26 gives "Z" and not
				// "A" followed by a zero digit.
				int modulo = (dividend - 1)%26;
				columnName = Convert.ToChar(65 + modulo) + columnName;
				dividend = ((dividend - modulo)/26);
			}

			return columnName;
		}

		public static void GenerateCommonWorkbookStylesContent(WorkbookStylesPart workbookStylesPart)
		{
			if (workbookStylesPart == null)
			{
				throw new ArgumentNullException("workbookStylesPart");
			}

            // The x14ac prefix is marked ignorable, and both it and mc are declared, so readers
            // without that extension can still open the part.
            var stylesheet = new Stylesheet {MCAttributes = new MarkupCompatibilityAttributes {Ignorable = "x14ac"}};
            stylesheet.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
			stylesheet.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

			// The stylesheet children are appended in the order the schema requires: fonts, fills,
			// borders, cell style formats, cell formats, cell styles, differential formats and
			// table styles. Reordering these calls produces a file that spreadsheet applications
			// reject.
			GenerateCommonFonts(stylesheet);

			// The Fills collection must exist with Count 0 before CreateFill runs, because
			// CreateFill appends to it and uses its Count as the new index.
			stylesheet.Append(new Fills {Count = 0});

			// The two reserved fills, None and Gray125, must take indices 0 and 1, in this order.
			// Any custom fill therefore starts at index 2.
			CreateFill(stylesheet, null, PatternValues.None);
			CreateFill(stylesheet, null, PatternValues.Gray125);

			GenerateCommonBorders(stylesheet);

			// The single default cell style format at index 0 is what CellFormat FormatId 0 and
			// the "Normal" style refer to.
			var cellStyleFormats = new CellStyleFormats {Count = 1};
			cellStyleFormats.Append(new CellFormat
				{
					NumberFormatId = 0,
					FontId = 0,
					FillId = 0,
					BorderId = 0
				});

			stylesheet.Append(cellStyleFormats);

			// Add basic cell format that is required in all stylesheets.
			var cellFormats = new CellFormats {Count = 1};
			cellFormats.Append(new CellFormat
				{
					NumberFormatId = 0,
					FontId = 0,
					FillId = 0,
					BorderId = 0,
					FormatId = 0
				});

			stylesheet.Append(cellFormats);

			// Add basic cell style that is required in all stylesheets.
			var cellStyles = new CellStyles {Count = 1};
			cellStyles.Append(new CellStyle {Name = "Normal", FormatId = 0, BuiltinId = 0});

			stylesheet.Append(cellStyles);

			// Finalize the stylesheet.
			stylesheet.Append(new DifferentialFormats {Count = 0});
			stylesheet.Append(new TableStyles
				{
					Count = 0,
					DefaultTableStyle = "TableStyleMedium2",
					DefaultPivotStyle = "PivotStyleLight16"
				});

			// Assign the stylesheet to the current WorkbookStylesPart object.
			workbookStylesPart.Stylesheet = stylesheet;
		}

		private static void GenerateCommonFonts(Stylesheet stylesheet)
		{
			var fonts = new Fonts {Count = 1, KnownFonts = true};
			Font font = new Font();
			font.Append(new FontSize {Val = 11d});
			font.Append(new Color {Theme = 1});
			font.Append(new FontName {Val = "Calibri"});
			font.Append(new FontFamilyNumbering {Val = 2});
			font.Append(new FontScheme {Val = FontSchemeValues.Minor});

			fonts.Append(font);
			stylesheet.Append(fonts);
		}

		private static void GenerateCommonBorders(Stylesheet stylesheet)
		{
			var borders = new Borders {Count = 1};
			var border = new Border();
			border.Append(new LeftBorder());
			border.Append(new RightBorder());
			border.Append(new TopBorder());
			border.Append(new BottomBorder());
			border.Append(new DiagonalBorder());

			borders.Append(border);
			stylesheet.Append(borders);
		}
	}
}
