using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using draderex.StaffPlanning;
using Moq;
using Xunit;

public class StaffPlanningProcessorTests
{
	static StaffPlanningProcessorTests()
	{
		// the shell's services as the MDI child reaches them through PlugIn
		Mock<IDiagnosticsManager> diagnostics = new Mock<IDiagnosticsManager>();
		diagnostics.Setup(d => d.LogError(It.IsAny<Exception>())).Callback((Exception e) => Errors += e + "\n");
		PlugIn.DiagnosticsManager = diagnostics.Object;
		PlugIn.MdiParentForm = new Mock<IMdiParentForm>().Object;
		PlugIn.MenuProvider = new Mock<IMenuProvider> { DefaultValue = DefaultValue.Mock }.Object;
		PlugIn.MdiManager = new Mock<IMdiManager> { DefaultValue = DefaultValue.Mock }.Object;
		PlugIn.DRADEREXSessionProxy = new Mock<IAMSSessionProxy>().Object;
	}

	static string Errors = "";

	static bool Send(string name, string parameters)
	{
		XmlDocument xml = new XmlDocument();
		xml.LoadXml("<event name=\"" + name + "\">" + parameters + "</event>");
		return ((IExternalEventProcessor)new StaffPlanningProcessor()).ProcessEvent(new ExternalEventData(name, xml));
	}

	[Fact]
	public void StaffPlanningEvent_OpensTheChildWithTheTitleAndThePlanning()
	{
		bool propagate = Send("staffplanning", "<parameter name=\"resourceid\">e30d6b29-4453-11d3-a447-00e0290a67ab</parameter>"
			+ "<parameter name=\"planpersons\">2</parameter><parameter name=\"minfreecap\">0</parameter><parameter name=\"title\">Plan</parameter>");

		Assert.False(propagate);
		Assert.Equal("", Errors);
		StaffPlanningMdiChildForm child = Application.OpenForms.OfType<StaffPlanningMdiChildForm>().Single(f => f.Text == "Plan");
		DataGridView grid = child.Controls.OfType<StaffPlanningControl>().Single().Controls.OfType<DataGridView>().Single();
		Assert.Equal("Personalnummer 1000000000", grid.Rows[0].Cells[0].Value);
		child.Close();
	}

	[Fact]
	public void OtherEvents_ArePassedOn()
	{
		int open = Application.OpenForms.Count;

		Assert.True(Send("other", ""));
		Assert.Equal(open, Application.OpenForms.Count);
	}
}
