// Stand-in for Excel automation (Microsoft.Office.Interop.Excel), a host program this machine lacks. A plain
// stand-in: it holds only the members the project calls (the types 041 carried as decompiled interop copies among
// them). A worksheet keeps the text pasted into it as lines and SaveAs writes them out; nothing is printed.
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlWBATemplate { xlWBATChart = -4109, xlWBATExcel4IntlMacroSheet = 4, xlWBATExcel4MacroSheet = 3, xlWBATWorksheet = -4167 }

	public enum XlBuiltInDialog { xlDialogPrint = 8, xlDialogPrinterSetup = 9 }

	public class Application
	{
		public bool Visible { get; set; }
		public bool UserControl { get; set; }
		public bool DisplayAlerts { get; set; } = true;
		public Workbooks Workbooks { get; } = new Workbooks();
		public Dialogs Dialogs { get; } = new Dialogs();

		public void Quit() { Workbooks.Items.Clear(); }
	}

	public class Workbooks
	{
		internal readonly List<Workbook> Items = new List<Workbook>();

		public Workbook Add(object Template)
		{
			Workbook workbook = new Workbook();
			Items.Add(workbook);
			return workbook;
		}
	}

	public class Workbook
	{
		public string Title { get; set; }
		public Sheets Worksheets { get; } = new Sheets();
	}

	public class Sheets
	{
		readonly Worksheet _sheet = new Worksheet { Name = "Sheet1" };

		/// <summary>A new workbook has one worksheet, index 1.</summary>
		public object this[object Index] { get { return (int)Index == 1 ? _sheet : null; } }
	}

	public class Worksheet
	{
		public string Name { get; set; }
		public List<string> Lines { get; } = new List<string>();
		public PageSetup PageSetup { get; } = new PageSetup();
		public Range UsedRange { get { return new Range(); } }

		public Range get_Range(object Cell1, object Cell2) { return new Range(); }

		public void Paste(object Destination, object Link)
		{
			if (Clipboard.ContainsText())
				Lines.AddRange(Clipboard.GetText().Split(new[] { "\r\n" }, System.StringSplitOptions.None));
		}

		public void PrintPreview(object EnableChanges) { }

		public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
			object CreateBackup, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
		{
			File.WriteAllLines((string)Filename, Lines);
		}
	}

	public class Range
	{
		public Range Columns { get { return this; } }

		public object AutoFit() { return true; }
	}

	public class PageSetup
	{
		public string CenterFooter { get; set; }
		public string CenterHeader { get; set; }
		public string PrintTitleColumns { get; set; }
		public string PrintTitleRows { get; set; }
		public bool PrintGridlines { get; set; }
	}

	public class Dialogs
	{
		public Dialog this[XlBuiltInDialog Index] { get { return new Dialog(); } }
	}

	public class Dialog
	{
		/// <summary>No printer is installed here: the dialog is taken as cancelled.</summary>
		public bool Show(object Arg1, object Arg2, object Arg3, object Arg4, object Arg5, object Arg6, object Arg7, object Arg8, object Arg9, object Arg10,
			object Arg11, object Arg12, object Arg13, object Arg14, object Arg15, object Arg16, object Arg17, object Arg18, object Arg19, object Arg20,
			object Arg21, object Arg22, object Arg23, object Arg24, object Arg25, object Arg26, object Arg27, object Arg28, object Arg29, object Arg30)
		{
			return false;
		}
	}
}
