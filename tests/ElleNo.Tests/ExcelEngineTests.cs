using System;
using System.IO;
using ElleNo;
using NPOI.HSSF.UserModel;
using Xunit;

namespace ElleNo.Tests
{
	public class ExcelEngineTests
	{
		private static _ExcelEngine Created(string sheet = "Foglio 1")
		{
			_ExcelEngine xls = new ExcelEngine();
			xls.XlsWorkbookName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
			xls.XlsWorksheetName = sheet;
			xls.Create();
			return xls;
		}

		private static HSSFWorkbook Saved(_ExcelEngine xls)
		{
			xls.Save();
			using (FileStream fs = File.OpenRead(xls.XlsWorkbookName))
				return new HSSFWorkbook(fs);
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
			Assert.Equal("Specificare il nome del Workbook per effettuare la creazione.", xls.ErrorDescription);
			xls.XlsWorkbookName = name;
			HSSFWorkbook book = Saved(xls);
			Assert.Equal(1, book.NumberOfSheets);
			Assert.Equal("Riepilogo", book.GetSheetName(0));
			Assert.Null(book.GetSheetAt(0).GetRow(0));
		}
	}
}
