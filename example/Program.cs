// Builds a small report the way a late-bound COM client would, through the _ExcelEngine interface.
using System;
using ElleNo;

_ExcelEngine xls = new ExcelEngine();
xls.XlsWorkbookName = args.Length > 0 ? args[0] : "report.xls";
xls.XlsWorksheetName = "Vendite";
xls.Create();
xls.SetCellString(0, 0, "Mese");
xls.SetCellString(1, 0, "Importo");
xls.SetCellString(2, 0, "Data");
// Column -1 bolds the whole header row 0; the empty name, size 0 and -1 flags leave the other font
// settings as they are.
xls.SetFont(-1, 0, "", 0, 1, -1, -1);
xls.SetCellString(0, 1, "Gennaio");
xls.SetCellDouble(1, 1, 1250.5);
xls.SetCellString(0, 2, "Febbraio");
xls.SetCellDouble(1, 2, 980.25);
xls.SetCellDate(2, 1, "20260131");
xls.SetCellString(0, 3, "Totale");
xls.SetCellFormula(1, 3, "=SUM(B2:B3)");
// Row -1 gives this number format to all of column B, amounts and total alike.
xls.SetFormat(1, -1, "#,##0.00");
xls.SetColWidth(0, 20);
xls.SetSheet("Note");
xls.SetCellString(0, 0, "Dati di esempio");
xls.Save();
Console.WriteLine(xls.ErrorDescription != "" ? xls.ErrorDescription : xls.XlsWorkbookName);
