/*
 * Exercises ExcelEngine only through the _ExcelEngine interface, then reads back what it wrote
 * with NPOI. Most tests run Created, then a series of Set calls, then Saved. Saved writes the file
 * and reopens it as an HSSFWorkbook, so the assertions see the saved file rather than the engine's
 * state. Cell indexes are passed column first and row second, both from zero. A -1 in one of them
 * addresses a whole row or column in the formatting calls but writes nothing in the value calls.
 * Failures are checked either as messages gathered in ErrorDescription or as exceptions that reach
 * the test.
 */
using System;
using System.IO;
using ElleNo;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace ElleNo.Tests
{
	public class ExcelEngineTests
	{
		/// <summary>
		/// Each call gets its own file, named by a new GUID in the temp folder, so tests don't
		/// share a file. The default sheet name matches the one Create is expected to use when no
		/// name is set.
		/// </summary>
		private static _ExcelEngine Created(string sheet = "Foglio 1")
		{
			_ExcelEngine xls = new ExcelEngine();
			xls.XlsWorkbookName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
			xls.XlsWorksheetName = sheet;
			xls.Create();
			return xls;
		}

		/// <summary>
		/// HSSFWorkbook reads the whole stream in its constructor, so the file can be closed as
		/// soon as it returns.
		/// </summary>
		private static HSSFWorkbook Saved(_ExcelEngine xls)
		{
			xls.Save();
			using (FileStream fs = File.OpenRead(xls.XlsWorkbookName))
				return new HSSFWorkbook(fs);
		}

		/// <summary>
		/// GetRow gives null for a row that was never written, so this helper only suits cells the
		/// test knows exist.
		/// </summary>
		private static ICell Cell(HSSFWorkbook book, int col, int row, int sheet = 0)
		{
			return book.GetSheetAt(sheet).GetRow(row).GetCell(col);
		}

		[Fact]
		public void CreateMakesOneNamedSheetReplacingTheEarlierWorkbook()
		{
			_ExcelEngine xls = Created("Vecchio");
			xls.SetCellString(0, 0, "perso");
			string name = xls.XlsWorkbookName;
			xls.XlsWorkbookName = "";
			xls.XlsWorksheetName = "Riepilogo";
			xls.Create();
			// The empty workbook name must record this message and still replace the earlier
			// workbook. After the name is restored, the saved file holds only Riepilogo, and the
			// cell written to Vecchio is gone, so row 0 is null.
			Assert.Equal("Specificare il nome del Workbook per effettuare la creazione.", xls.ErrorDescription);
			xls.XlsWorkbookName = name;
			HSSFWorkbook book = Saved(xls);
			Assert.Equal(1, book.NumberOfSheets);
			Assert.Equal("Riepilogo", book.GetSheetName(0));
			Assert.Null(book.GetSheetAt(0).GetRow(0));
		}

		[Fact]
		public void SetSheetSelectsOrAddsSheetsInOrder()
		{
			_ExcelEngine xls = Created("Uno");
			xls.SetSheet("Due");
			xls.SetCellString(0, 0, "due");
			xls.SetSheet("Uno");
			xls.SetCellString(0, 0, "uno");
			HSSFWorkbook book = Saved(xls);
			Assert.Equal(2, book.NumberOfSheets);
			// Due was added second, so it sits at index 1 even though Uno is written to last.
			Assert.Equal("Due", book.GetSheetName(1));
			Assert.Equal("uno", Cell(book, 0, 0).StringCellValue);
			Assert.Equal("due", Cell(book, 0, 0, 1).StringCellValue);
			Assert.Equal("", xls.ErrorDescription);
		}

		[Fact]
		public void CellsHoldTextNumbersDatesAndFormulas()
		{
			_ExcelEngine xls = Created();
			xls.SetCellString(0, 0, "Mese");
			xls.SetCellDouble(1, 1, 1.5);
			xls.SetCellDouble(1, 2, 2);
			// The date is given as yyyyMMdd, so 20260131 is 31 January 2026.
			xls.SetCellDate(2, 0, "20260131");
			xls.SetCellFormula(1, 3, "=SUM(B2:B3)");
			HSSFWorkbook book = Saved(xls);
			Assert.Equal("Mese", Cell(book, 0, 0).StringCellValue);
			Assert.Equal(1.5, Cell(book, 1, 1).NumericCellValue);
			Assert.Equal(new DateTime(2026, 1, 31), Cell(book, 2, 0).DateCellValue);
			Assert.True(DateUtil.IsCellDateFormatted(Cell(book, 2, 0)));
			// The leading = is not kept in the stored formula.
			Assert.Equal("SUM(B2:B3)", Cell(book, 1, 3).CellFormula);
			// B2 and B3 hold 1.5 and 2, so the value read back is 3.5. A value is there at all
			// because the stub's Save evaluates every formula before writing.
			Assert.Equal(3.5, Cell(book, 1, 3).NumericCellValue);
		}

		[Fact]
		public void FormatsReachCellsRowsAndColumns()
		{
			_ExcelEngine xls = Created();
			xls.SetCellString(0, 0, "a");
			xls.SetCellDouble(1, 1, 2.5);
			xls.SetCellString(2, 2, "c");
			// A size of 14 points is stored as 280 twentieths of a point.
			xls.SetFont(0, 0, "Verdana", 14, 1, 1, 1);
			// Alignment codes follow the horizontal alignment order: 3 comes out as Right here and
			// 2 as Center below.
			xls.SetAlignment(0, 0, 3);
			// Column -1 formats all of row 1: the row style gets 0.00, and cell B2, which sets no
			// format of its own, inherits it.
			xls.SetFormat(-1, 1, "0.00");
			xls.SetAlignment(-1, 1, 2);
			// Row -1 sets wrapping on column C's default style and on the written cell C3.
			xls.SetWrapText(2, -1, true);
			HSSFWorkbook book = Saved(xls);
			IFont font = Cell(book, 0, 0).CellStyle.GetFont(book);
			Assert.Equal("Verdana", font.FontName);
			Assert.Equal(280, font.FontHeight);
			Assert.True(font.IsBold && font.IsItalic && font.IsStrikeout);
			Assert.Equal(HorizontalAlignment.Right, Cell(book, 0, 0).CellStyle.Alignment);
			Assert.Equal("0.00", Cell(book, 1, 1).CellStyle.GetDataFormatString());
			Assert.Equal(HorizontalAlignment.Center, Cell(book, 1, 1).CellStyle.Alignment);
			Assert.Equal("0.00", book.GetSheetAt(0).GetRow(1).RowStyle.GetDataFormatString());
			Assert.True(Cell(book, 2, 2).CellStyle.WrapText);
			Assert.True(book.GetSheetAt(0).GetColumnStyle(2).WrapText);
		}

		[Fact]
		public void ColumnWidthIsInCharactersAndRowHeightInPoints()
		{
			_ExcelEngine xls = Created();
			xls.SetColWidth(1, 10);
			xls.SetRowHeight(2, 15);
			HSSFWorkbook book = Saved(xls);
			// 10 characters at 256 units each give 2560; 15 points at 20 twips each give 300.
			Assert.Equal(2560, book.GetSheetAt(0).GetColumnWidth(1));
			Assert.Equal(300, book.GetSheetAt(0).GetRow(2).Height);
		}

		[Fact]
		public void SaveWritesTheFileOnlyAfterCreate()
		{
			_ExcelEngine xls = new ExcelEngine();
			xls.XlsWorkbookName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
			// Before Create there is no workbook, so no file appears. The empty ErrorDescription
			// checked later shows that this Save records no message either.
			xls.Save();
			Assert.False(File.Exists(xls.XlsWorkbookName));
			xls.Create();
			Assert.Equal("Foglio 1", Saved(xls).GetSheetName(0));
			Assert.Equal("", xls.ErrorDescription);
		}

		[Fact]
		public void ErrorsGatherAndAreNeverCleared()
		{
			_ExcelEngine xls = new ExcelEngine();
			xls.SetSheet("Dati");
			xls.XlsWorkbookName = "";
			xls.Create();
			xls.SetSheet("");
			// The GUID folder is never created, so the Save into it must fail.
			xls.XlsWorkbookName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "x.xls");
			xls.Save();
			xls.Create();
			// Messages accumulate in one string separated by ';'. These calls must leave five
			// parts, with the workbook-name and sheet-name messages second and third.
			string[] errors = xls.ErrorDescription.Split(';');
			Assert.Equal(5, errors.Length);
			Assert.Equal("Specificare il nome del Workbook per effettuare la creazione.", errors[1]);
			Assert.Equal("Specificare il nome dello Sheet per effettuare la creazione.", errors[2]);
		}

		[Fact]
		public void BadCallsThrowToTheCaller()
		{
			_ExcelEngine xls = new ExcelEngine();
			// Without Create there is no workbook, and the engine lets the NullReferenceException
			// through.
			Assert.Throws<NullReferenceException>(() => xls.SetCellString(0, 0, "a"));
			xls.Create();
			// The FormatException comes even with -1 indexes, so the date text is parsed before
			// the indexes are looked at.
			Assert.Throws<FormatException>(() => xls.SetCellDate(-1, -1, "31/01/2026"));
			Assert.ThrowsAny<Exception>(() => xls.SetCellFormula(0, 0, "=SUM(B2:"));
		}

		[Fact]
		public void NegativeIndexesWriteNothing()
		{
			_ExcelEngine xls = Created();
			xls.SetCellString(-1, 0, "a");
			xls.SetCellDouble(0, -1, 1);
			xls.SetCellDate(-1, 0, "20260131");
			xls.SetCellFormula(0, -1, "=1+1");
			// With -1 in either position, none of the four value calls creates a row, so the sheet
			// has no physical rows.
			Assert.Equal(0, Saved(xls).GetSheetAt(0).PhysicalNumberOfRows);
		}

		[Fact]
		public void OtherFlagAndAlignmentValuesKeepOrResetTheSetting()
		{
			_ExcelEngine xls = Created();
			xls.SetCellString(0, 0, "a");
			xls.SetFont(0, 0, "", 0, 1, 1, 1);
			// 0 turns bold off, while -1 and 2 leave italic and strikeout on; the empty name and
			// size 0 keep the current name and size.
			xls.SetFont(0, 0, "", 0, 0, -1, 2);
			xls.SetAlignment(0, 0, 2);
			// 8 is not an alignment code and resets the cell to General rather than keeping
			// Center.
			xls.SetAlignment(0, 0, 8);
			HSSFWorkbook book = Saved(xls);
			IFont font = Cell(book, 0, 0).CellStyle.GetFont(book);
			Assert.False(font.IsBold);
			Assert.True(font.IsItalic && font.IsStrikeout);
			Assert.Equal(HorizontalAlignment.General, Cell(book, 0, 0).CellStyle.Alignment);
		}

		[Fact]
		public void CellFormatWinsOverRowAndRowOverColumn()
		{
			_ExcelEngine xls = Created();
			xls.SetCellString(0, 0, "a");
			xls.SetCellString(1, 0, "b");
			xls.SetCellString(0, 1, "c");
			xls.SetFont(0, 0, "Verdana", -1, -1, -1, -1);
			xls.SetFont(-1, 0, "Tahoma", -1, -1, 1, -1);
			xls.SetFont(0, -1, "Courier New", 14, 1, 0, -1);
			// Each setting comes from the first of cell, row and column that set it. A1 takes
			// Verdana from the cell, 280 and bold from column A, and italic from row 0, whose 1
			// beats the column's 0. B1 only has row 0, and A2 only column A.
			HSSFWorkbook book = Saved(xls);
			IFont own = Cell(book, 0, 0).CellStyle.GetFont(book);
			IFont row = Cell(book, 1, 0).CellStyle.GetFont(book);
			IFont col = Cell(book, 0, 1).CellStyle.GetFont(book);
			// 280.0 is a double so that it matches FontHeight when the boxed values are compared.
			Assert.Equal(new object[] { "Verdana", 280.0, true, true }, new object[] { own.FontName, own.FontHeight, own.IsBold, own.IsItalic });
			Assert.Equal(new object[] { "Tahoma", false, true }, new object[] { row.FontName, row.IsBold, row.IsItalic });
			Assert.Equal(new object[] { "Courier New", true, false }, new object[] { col.FontName, col.IsBold, col.IsItalic });
		}
	}
}
