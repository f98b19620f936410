// Stand-in for the Office Web Components 10 (Microsoft.Office.Interop.OWC), an ActiveX host this machine lacks.
// A plain stand-in: it holds only the members the project calls (type tests and the chart title).
namespace Microsoft.Office.Interop.OWC
{
	public class PivotTable
	{
	}

	public class ChTitle
	{
		public string Caption { get; set; } = "";
	}

	public class ChartSpace
	{
		public ChTitle ChartSpaceTitle { get; } = new ChTitle();
	}
}
