/*
 * Contract for pivot-based chart data that copies itself into an Excel worksheet and names its
 * table.
 */
using Excel = Microsoft.Office.Interop.Excel;

namespace DalreRel.Win.MenuApp.Chart
{
	interface IChartPivotWrapper
	{
		void CopyToWorksheet(Excel.Worksheet worksheet);
		string TableCaption { get; }
	}
}
