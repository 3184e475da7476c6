/*
 * Defines the late-bound COM contract for ExcelEngine. Each DispId fixes the dispatch number that
 * scripting callers resolve by name, and the interface lists all sixteen public members of the
 * class.
 */
using System.Runtime.InteropServices;

namespace ElleNo
{
	/// <summary>
	/// As an IDispatch-only interface, calls are resolved at run time, so changing a DispId or
	/// removing a member breaks existing callers.
	/// </summary>
	[GuidAttribute("39C9D258-6749-4f7e-C83A-4835103D16C9"),
	InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch),
	ComVisibleAttribute(true)]
	public interface _ExcelEngine
	{
		[DispId(1)]
		string XlsWorkbookName
		{
			set;
			get;
		}

		[DispId(2)]
		string XlsWorksheetName
		{
			set;
			get;
		}

		[DispId(3)]
		string ErrorDescription
		{
			// ErrorDescription has no setter, so callers can read the accumulated messages but
			// cannot reset them.
			get;
		}

		[DispId(4)]
		void Create();

		[DispId(5)]
		void Save();

		[DispId(6)]
		void SetCellString(int iCol, int iRow, string strValue);

		[DispId(7)]
		void SetCellFormula(int iCol, int iRow, string strValue);

		[DispId(8)]
		void SetFont(int iCol, int iRow, string strFontName, int iHeight, int iBold, int iItalic, int iStrikeout);

		[DispId(9)]
		void SetFormat(int iCol, int iRow, string strFormat);

		[DispId(10)]
		void SetColWidth(int iCol, int iWidth);

		[DispId(11)]
		void SetRowHeight(int iRow, int iHeight);

		[DispId(12)]
		void SetAlignment(int iCol, int iRow, int iAlign);

		[DispId(13)]
		void SetCellDouble(int iCol, int iRow, double dValue);

		[DispId(14)]
		void SetCellDate(int iCol, int iRow, string strValue);

		[DispId(15)]
		void SetSheet(string xlsheetname);

		[DispId(16)]
		void SetWrapText(int iCol, int iRow, bool bValue);
	}
}
