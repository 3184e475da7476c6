/*
 * Builds an Excel workbook through Infragistics.Excel for COM callers. A caller sets the file and
 * sheet names, calls Create, may switch sheets with SetSheet, writes values and formatting with
 * the Set methods, then calls Save. The workbook and the current worksheet are held in two fields
 * that every method shares. Create, SetSheet and Save catch exceptions and append the message to
 * ErrorDescription, while the cell and format setters let exceptions reach the caller.
 */
using System;
using Infragistics.Excel;
using System.Runtime.InteropServices;

namespace ElleNo
{
	[GuidAttribute("32C07F5E-14D5-83c5-BA7E-A4850C5E23F1"),
	ClassInterfaceAttribute(ClassInterfaceType.None),
	ProgIdAttribute("ElleNo.ExcelEngine"),
	ComVisibleAttribute(true)]
	public class ExcelEngine : _ExcelEngine
	{
		/// <summary>
		/// Stays null until Create runs, which is why Save tests it before writing.
		/// </summary>
		private Workbook w;
		/// <summary>
		/// This is the sheet that every cell, row and column setter writes to, and only Create and
		/// SetSheet assign it.
		/// </summary>
		private Worksheet ws;
		private string xlsworkbookname = @"C:\GALRORA\ElleNo.xls";
		private string xlsworksheetname = "Foglio 1";
		/// <summary>
		/// Grows through AddError and is never cleared, so it holds every message recorded over the
		/// object's lifetime.
		/// </summary>
		private string errordescription = "";
		
		public ExcelEngine()
		{
		}

		public string XlsWorkbookName
		{
			set
			{
				xlsworkbookname = value;
			}
			get
			{
				return xlsworkbookname;
			}
		}

		public string XlsWorksheetName
		{
			set
			{
				xlsworksheetname = value;
			}
			get
			{
				return xlsworksheetname;
			}
		}

		public string ErrorDescription
		{
			get
			{
				return errordescription;
			}
		}

		/// <summary>
		/// A failure here is only recorded in ErrorDescription, so callers must read that property
		/// to learn whether the workbook exists.
		/// </summary>
		public void Create()
		{
			try
			{
				if (xlsworkbookname == "")
				{
					AddError("Specificare il nome del Workbook per effettuare la creazione.");
				}
				w = new Workbook();
				ws = w.Worksheets.Add(xlsworksheetname);
			}
			catch (System.Exception ex)
			{
				AddError(ex.Message);
			}
		}

		public void SetSheet(string xlsheetname)
		{
			try
			{
				if (xlsheetname == "")
				{
					AddError("Specificare il nome dello Sheet per effettuare la creazione.");
				}
				// Reusing a sheet that already exists avoids adding a second sheet with the same
				// name.
				if (w.Worksheets.Exists(xlsheetname))
				{
					ws = w.Worksheets[xlsheetname];
				}
				else
				{
					ws = w.Worksheets.Add(xlsheetname);
				}
			}
			catch (System.Exception ex)
			{
				AddError(ex.Message);
			}
		}


		public void Save()
		{
			try
			{
				if(w!=null)
					w.Save(xlsworkbookname);
			}
			catch (System.Exception ex)
			{
				AddError(ex.Message);
			}
		}

		/// <summary>
		/// These setters have no try/catch and need Create or SetSheet to have assigned ws first. A
		/// negative row or column makes the call do nothing.
		/// </summary>
		public void SetCellString(int iCol, int iRow, string strValue)
		{
			if(iRow>=0 && iCol>=0)
				ws.Rows[iRow].Cells[iCol].Value=strValue;
		}

		public void SetCellDouble(int iCol, int iRow, double dValue)
		{
			if(iRow>=0 && iCol>=0)
				ws.Rows[iRow].Cells[iCol].Value=dValue;
		}

		public void SetCellDate(int iCol, int iRow, string sValue)
		{
			// The text must match yyyyMMdd exactly. Parsing runs before the index check, so bad
			// text throws even when the indices are negative.
			DateTime dt = DateTime.ParseExact(sValue,"yyyyMMdd",null);
			if(iRow>=0 && iCol>=0)
				ws.Rows[iRow].Cells[iCol].Value=dt;
		}

		public void SetCellFormula(int iCol, int iRow, string strValue)
		{
			if(iRow>=0 && iCol>=0)
				ws.Rows[iRow].Cells[iCol].ApplyFormula(strValue);
		}

		/// <summary>
		/// The two indices choose the target. Both non-negative targets one cell, only iRow
		/// non-negative targets the whole row, only iCol non-negative targets the whole column, and
		/// both negative changes nothing. An empty font name, a height of zero or less, or a flag
		/// other than 0 or 1 leaves that attribute unchanged.
		/// </summary>
		public void SetFont(int iCol, int iRow, string strFontName, int iHeight, int iBold, int iItalic, int iStrikeout)
		{
			if(iRow>=0 && iCol>=0)
			{
				if(strFontName!="")
					ws.Rows[iRow].Cells[iCol].CellFormat.Font.Name=strFontName;
				if(iHeight>0)
					ws.Rows[iRow].Cells[iCol].CellFormat.Font.Height=iHeight*20;
				switch (iBold)
				{
					case 1:
						ws.Rows[iRow].Cells[iCol].CellFormat.Font.Bold=ExcelDefaultableBoolean.True;
						break;
					case 0:
						ws.Rows[iRow].Cells[iCol].CellFormat.Font.Bold=ExcelDefaultableBoolean.False;
						break;
				}
				switch (iItalic)
				{
					case 1:
						ws.Rows[iRow].Cells[iCol].CellFormat.Font.Italic=ExcelDefaultableBoolean.True;
						break;
					case 0:
						ws.Rows[iRow].Cells[iCol].CellFormat.Font.Italic=ExcelDefaultableBoolean.False;
						break;
				}
				switch (iStrikeout)
				{
					case 1:
						ws.Rows[iRow].Cells[iCol].CellFormat.Font.Strikeout=ExcelDefaultableBoolean.True;
						break;
					case 0:
						ws.Rows[iRow].Cells[iCol].CellFormat.Font.Strikeout=ExcelDefaultableBoolean.False;
						break;
				}
			}
			else if(iRow>=0)
			{
				if(strFontName!="")
					ws.Rows[iRow].CellFormat.Font.Name=strFontName;
				if(iHeight>0)
					ws.Rows[iRow].CellFormat.Font.Height=iHeight*20;
				switch (iBold)
				{
					case 1:
						ws.Rows[iRow].CellFormat.Font.Bold=ExcelDefaultableBoolean.True;
						break;
					case 0:
						ws.Rows[iRow].CellFormat.Font.Bold=ExcelDefaultableBoolean.False;
						break;
				}
				switch (iItalic)
				{
					case 1:
						ws.Rows[iRow].CellFormat.Font.Italic=ExcelDefaultableBoolean.True;
						break;
					case 0:
						ws.Rows[iRow].CellFormat.Font.Italic=ExcelDefaultableBoolean.False;
						break;
				}
				switch (iStrikeout)
				{
					case 1:
						ws.Rows[iRow].CellFormat.Font.Strikeout=ExcelDefaultableBoolean.True;
						break;
					case 0:
						ws.Rows[iRow].CellFormat.Font.Strikeout=ExcelDefaultableBoolean.False;
						break;
				}
			}
			else if(iCol>=0)
			{
				if(strFontName!="")
					ws.Columns[iCol].CellFormat.Font.Name=strFontName;
				if(iHeight>0)
					ws.Columns[iCol].CellFormat.Font.Height=iHeight*20;
				switch (iBold)
				{
					case 1:
						ws.Columns[iCol].CellFormat.Font.Bold=ExcelDefaultableBoolean.True;
						break;
					case 0:
						ws.Columns[iCol].CellFormat.Font.Bold=ExcelDefaultableBoolean.False;
						break;
				}
				switch (iItalic)
				{
					case 1:
						ws.Columns[iCol].CellFormat.Font.Italic=ExcelDefaultableBoolean.True;
						break;
					case 0:
						ws.Columns[iCol].CellFormat.Font.Italic=ExcelDefaultableBoolean.False;
						break;
				}
				switch (iStrikeout)
				{
					case 1:
						ws.Columns[iCol].CellFormat.Font.Strikeout=ExcelDefaultableBoolean.True;
						break;
					case 0:
						ws.Columns[iCol].CellFormat.Font.Strikeout=ExcelDefaultableBoolean.False;
						break;
				}
			}
		}

		/// <summary>
		/// SetFormat uses the same index rule as SetFont, so SetFormat(-1, 3, f) formats all of row
		/// 3.
		/// </summary>
		public void SetFormat(int iCol, int iRow, string strFormat)
		{
			if(iRow>=0 && iCol>=0)
				ws.Rows[iRow].Cells[iCol].CellFormat.FormatString=strFormat;
			else if(iRow>=0)
				ws.Rows[iRow].CellFormat.FormatString=strFormat;
			else if(iCol>=0)
				ws.Columns[iCol].CellFormat.FormatString=strFormat;
		}

		public void SetWrapText(int iCol, int iRow, bool bValue)
		{
			if(iRow>=0 && iCol>=0)
			{
				if(bValue==true)
					ws.Rows[iRow].Cells[iCol].CellFormat.WrapText=ExcelDefaultableBoolean.True;
				else
					ws.Rows[iRow].Cells[iCol].CellFormat.WrapText=ExcelDefaultableBoolean.False;
			}
			else if(iRow>=0)
			{
				if(bValue==true)
					ws.Rows[iRow].CellFormat.WrapText=ExcelDefaultableBoolean.True;
				else
					ws.Rows[iRow].CellFormat.WrapText=ExcelDefaultableBoolean.False;
			}
			else if(iCol>=0)
			{
				if(bValue==true)
					ws.Columns[iCol].CellFormat.WrapText=ExcelDefaultableBoolean.True;
				else
					ws.Columns[iCol].CellFormat.WrapText=ExcelDefaultableBoolean.False;
			}
		}

		public void SetColWidth(int iCol, int iWidth)
		{
			if(iCol>=0)
			{
				// The width is scaled by 256, so a value of 10 is stored as 2560 units.
				ws.Columns[iCol].Width=iWidth*256;
			}
		}

		public void SetRowHeight(int iRow, int iHeight)
		{
			if(iRow>=0)
			{
				// The height is scaled by 20, as font height is, so 15 becomes 300.
				ws.Rows[iRow].Height=iHeight*20;
			}
		}

		public void SetAlignment(int iCol, int iRow, int iAlign)
		{
			HorizontalCellAlignment hca=HorizontalCellAlignment.Default;
			// Only 0 through 7 are cast to the enum, and any other value falls back to Default.
			if(iAlign>=0 && iAlign<=7)
			{
				hca=(HorizontalCellAlignment)iAlign;
			}

			if(iRow>=0 && iCol>=0)
				ws.Rows[iRow].Cells[iCol].CellFormat.Alignment=hca;
			else if(iRow>=0)
				ws.Rows[iRow].CellFormat.Alignment=hca;
			else if(iCol>=0)
				ws.Columns[iCol].CellFormat.Alignment=hca;
		}

		/// <summary>
		/// Messages are joined with ";", so recording "a" and then "b" yields "a;b".
		/// </summary>
		private void AddError(string error)
		{
			if(errordescription!="")
				errordescription+=";";
			errordescription+=error;
		}
	}
}
