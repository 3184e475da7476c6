// Stand-in for the commercial Infragistics.Excel library, which no registry serves: only the members
// that ElleNo calls, handing the .xls (Excel 97-2003) file work to NPOI's HSSF.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Infragistics.Excel
{
	public enum ExcelDefaultableBoolean
	{
		Default, True, False
	}

	public enum HorizontalCellAlignment
	{
		General, Left, Center, Right, Fill, Justify, CenterAcrossSelection, Distributed, Default = -1
	}

	public class Items<TKey, T>
	{
		internal readonly Dictionary<TKey, T> all = new Dictionary<TKey, T>();
		private readonly Func<TKey, T> make;

		internal Items(Func<TKey, T> make)
		{
			this.make = make;
		}

		public T this[TKey key]
		{
			get
			{
				T item;
				return all.TryGetValue(key, out item) ? item : all[key] = make(key);
			}
		}
	}

	public class CellFont
	{
		public string Name { get; set; }
		public int Height { get; set; }
		public ExcelDefaultableBoolean Bold { get; set; }
		public ExcelDefaultableBoolean Italic { get; set; }
		public ExcelDefaultableBoolean Strikeout { get; set; }
	}

	public class CellFormat
	{
		public CellFont Font { get; } = new CellFont();
		public string FormatString { get; set; }
		public ExcelDefaultableBoolean WrapText { get; set; }
		public HorizontalCellAlignment Alignment { get; set; } = HorizontalCellAlignment.Default;
	}

	public class Workbook
	{
		private readonly HSSFWorkbook book = new HSSFWorkbook();
		private readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();

		public Worksheets Worksheets { get; }

		public Workbook()
		{
			Worksheets = new Worksheets(book);
		}

		public void Save(string fileName)
		{
			foreach (Worksheet ws in Worksheets.all.Values)
			{
				foreach (KeyValuePair<int, Column> c in ws.Columns.all)
					ws.sheet.SetDefaultColumnStyle(c.Key, Style(false, c.Value.CellFormat));
				foreach (Row r in ws.Rows.all.Values)
				{
					r.row.RowStyle = Style(false, r.CellFormat);
					foreach (KeyValuePair<int, Cell> c in r.Cells.all)
					{
						Column col;
						ws.Columns.all.TryGetValue(c.Key, out col);
						c.Value.cell.CellStyle = Style(c.Value.date, c.Value.CellFormat, r.CellFormat, col?.CellFormat);
					}
				}
			}
			HSSFFormulaEvaluator.EvaluateAllFormulaCells(book);
			using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				book.Write(fs);
		}

		// A setting left unset by the first format comes from the next one: cell, then row, then column.
		private ICellStyle Style(bool date, params CellFormat[] formats)
		{
			CellFormat[] f = formats.Where(x => x != null).ToArray();
			string name = First(null, f.Select(x => x.Font.Name)) ?? "Arial";
			short height = (short)First(0, f.Select(x => x.Font.Height));
			Func<Func<CellFormat, ExcelDefaultableBoolean>, bool> on = setting => First(ExcelDefaultableBoolean.Default, f.Select(setting)) == ExcelDefaultableBoolean.True;
			bool bold = on(x => x.Font.Bold);
			bool italic = on(x => x.Font.Italic);
			bool strikeout = on(x => x.Font.Strikeout);
			string format = First(null, f.Select(x => x.FormatString)) ?? (date ? "m/d/yy" : "General");
			bool wrap = on(x => x.WrapText);
			HorizontalCellAlignment align = First(HorizontalCellAlignment.Default, f.Select(x => x.Alignment));
			if (height == 0)
				height = 200;
			string key = string.Join("|", name, height, bold, italic, strikeout, format, wrap, align);
			ICellStyle style;
			if (!styles.TryGetValue(key, out style))
			{
				IFont font = book.FindFont(bold, IndexedColors.Automatic.Index, height, name, italic, strikeout, FontSuperScript.None, FontUnderlineType.None);
				if (font == null)
				{
					font = book.CreateFont();
					font.FontName = name;
					font.FontHeight = height;
					font.IsBold = bold;
					font.IsItalic = italic;
					font.IsStrikeout = strikeout;
				}
				style = styles[key] = book.CreateCellStyle();
				style.SetFont(font);
				style.DataFormat = book.CreateDataFormat().GetFormat(format);
				style.WrapText = wrap;
				style.Alignment = align == HorizontalCellAlignment.Default ? HorizontalAlignment.General : (HorizontalAlignment)align;
			}
			return style;
		}

		private static T First<T>(T unset, IEnumerable<T> values)
		{
			foreach (T v in values)
				if (!Equals(v, unset))
					return v;
			return unset;
		}
	}

	public class Worksheets
	{
		private readonly HSSFWorkbook book;
		internal readonly Dictionary<string, Worksheet> all = new Dictionary<string, Worksheet>(StringComparer.OrdinalIgnoreCase);

		internal Worksheets(HSSFWorkbook book)
		{
			this.book = book;
		}

		public Worksheet this[string name]
		{
			get
			{
				return all[name];
			}
		}

		public bool Exists(string name)
		{
			return all.ContainsKey(name);
		}

		public Worksheet Add(string name)
		{
			return all[name] = new Worksheet(book.CreateSheet(name));
		}
	}

	public class Worksheet
	{
		internal readonly ISheet sheet;

		public Items<int, Row> Rows { get; }
		public Items<int, Column> Columns { get; }

		internal Worksheet(ISheet sheet)
		{
			this.sheet = sheet;
			Rows = new Items<int, Row>(i => new Row(sheet.CreateRow(i)));
			Columns = new Items<int, Column>(j => new Column(sheet, j));
		}
	}

	public class Row
	{
		internal readonly IRow row;

		public Items<int, Cell> Cells { get; }
		public CellFormat CellFormat { get; } = new CellFormat();

		public int Height
		{
			set
			{
				row.Height = (short)value;
			}
		}

		internal Row(IRow row)
		{
			this.row = row;
			Cells = new Items<int, Cell>(j => new Cell(row.CreateCell(j)));
		}
	}

	public class Column
	{
		private readonly ISheet sheet;
		private readonly int index;

		public CellFormat CellFormat { get; } = new CellFormat();

		public int Width
		{
			set
			{
				sheet.SetColumnWidth(index, value);
			}
		}

		internal Column(ISheet sheet, int index)
		{
			this.sheet = sheet;
			this.index = index;
		}
	}

	public class Cell
	{
		internal readonly ICell cell;
		internal bool date;

		public CellFormat CellFormat { get; } = new CellFormat();

		/// <summary>
		/// Only DateTime, double and string are handled here; any other type fails the string cast,
		/// whereas Infragistics also takes values such as integers, decimals and booleans.
		/// </summary>
		public object Value
		{
			set
			{
				date = value is DateTime;
				if (date)
					cell.SetCellValue((DateTime)value);
				else if (value is double)
					cell.SetCellValue((double)value);
				else
					cell.SetCellValue((string)value);
			}
		}

		internal Cell(ICell cell)
		{
			this.cell = cell;
		}

		public void ApplyFormula(string formula)
		{
			date = false;
			cell.SetCellFormula(formula.StartsWith("=") ? formula.Substring(1) : formula);
		}
	}
}
