// Stand-in for the Office Web Components 11 (Microsoft.Office.Interop.Owc11), an ActiveX host this machine lacks.
// A plain stand-in: it holds only the members the project calls (early bound and late bound through dynamic),
// keeps the values it is given and renders nothing.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Owc11
{
	public interface IPivotControl
	{
		void Copy(object Source);
	}

	public class PivotLabel
	{
		public string Caption { get; set; } = "";
		public bool Visible { get; set; } = true;
	}

	public class PivotField
	{
		public string Name { get; set; }
	}

	public class PivotFieldSet
	{
		public string Name { get; set; }
		public List<PivotField> Fields { get; } = new List<PivotField>();
	}

	public class PivotFieldSets : IEnumerable
	{
		internal readonly List<PivotFieldSet> Items = new List<PivotFieldSet>();

		public int Count { get { return Items.Count; } }

		public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
	}

	public class PivotGroupAxis
	{
		public PivotLabel Label { get; } = new PivotLabel();
		public PivotFieldSets FieldSets { get; } = new PivotFieldSets();
	}

	public class PivotFilterAxis
	{
		public PivotFieldSets FieldSets { get; } = new PivotFieldSets();
	}

	public class PivotView
	{
		public PivotLabel TitleBar { get; } = new PivotLabel();
		public PivotGroupAxis ColumnAxis { get; } = new PivotGroupAxis();
		public PivotGroupAxis RowAxis { get; } = new PivotGroupAxis();
		public PivotFilterAxis FilterAxis { get; } = new PivotFilterAxis();
	}

	/// <summary>Members shared by the pivot table and the chart space, which the project reaches late bound.</summary>
	public abstract class ComponentBase
	{
		public string XMLData { get; set; } = "";
		public string CommandText { get; set; }
		public bool AllowPropertyToolbox { get; set; } = true;
		public object DataSource { get; set; }
		public int RefreshCount { get; private set; }

		public void Refresh() { RefreshCount++; }
	}

	public class PivotTable : ComponentBase, IPivotControl
	{
		public PivotView ActiveView { get; } = new PivotView();

		/// <summary>Puts the view on the clipboard as text: the title, then one line per field set of each axis.</summary>
		public void Copy(object Source)
		{
			PivotView view = (PivotView)Source;
			List<string> lines = new List<string> { view.TitleBar.Caption };
			foreach (PivotFieldSets sets in new[] { view.FilterAxis.FieldSets, view.ColumnAxis.FieldSets, view.RowAxis.FieldSets })
				foreach (PivotFieldSet set in sets)
					lines.Add(set.Name);
			Clipboard.SetText(string.Join("\r\n", lines));
		}
	}

	public class ChTitle
	{
		public string Caption { get; set; } = "";
	}

	public class ChartSpace : ComponentBase
	{
		public ChTitle ChartSpaceTitle { get; } = new ChTitle();
	}

	public class DataSourceControl
	{
		public ADODB.Connection Connection { get; } = new ADODB.Connection();

		public string ConnectionString
		{
			get { return Connection.ConnectionString; }
			set { Connection.ConnectionString = value; }
		}
	}
}
