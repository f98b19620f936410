/*
 * Sends XML events to StaffPlanningProcessor. A staffplanning event must open a
 * StaffPlanningMdiChildForm with the event's title and planning data, and any other event must be
 * passed on. The static constructor installs mocked shell services into PlugIn before the first
 * test, and logged exceptions collect in Errors. The culture theory swaps a recording Provider
 * into StaffPlanningControl.DefaultDataProvider to see how the minfreecap text reaches the
 * provider. Afterwards it restores the culture and the test provider and closes its windows.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using draderex.StaffPlanning;
using draderex.StaffPlanning.DataProvider.Common;
using Moq;
using Xunit;

public class StaffPlanningProcessorTests
{
	static StaffPlanningProcessorTests()
	{
		// the shell's services as the MDI child reaches them through PlugIn
		Mock<IDiagnosticsManager> diagnostics = new Mock<IDiagnosticsManager>();
		// Logged exceptions are appended here, so a test can assert that opening the child logged
		// none.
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
		// parameters is raw XML placed unescaped between the event tags.
		xml.LoadXml("<event name=\"" + name + "\">" + parameters + "</event>");
		// Each event goes to a fresh processor. The returned flag is expected to be false when the
		// event was handled and true when it should go on to other processors.
		return ((IExternalEventProcessor)new StaffPlanningProcessor()).ProcessEvent(new ExternalEventData(name, xml));
	}

	[Fact]
	public void StaffPlanningEvent_OpensTheChildWithTheTitleAndThePlanning()
	{
		bool propagate = Send("staffplanning", "<parameter name=\"resourceid\">e30d6b29-4453-11d3-a447-00e0290a67ab</parameter>"
			+ "<parameter name=\"planpersons\">2</parameter><parameter name=\"minfreecap\">0</parameter><parameter name=\"title\">Plan</parameter>");

		Assert.False(propagate);
		Assert.Equal("", Errors);
		// The child is found by its title Plan, so windows with other titles do not interfere.
		StaffPlanningMdiChildForm child = Application.OpenForms.OfType<StaffPlanningMdiChildForm>().Single(f => f.Text == "Plan");
		DataGridView grid = child.Controls.OfType<StaffPlanningControl>().Single().Controls.OfType<DataGridView>().Single();
		// The first row is expected to be the person from the default test data.
		Assert.Equal("Personalnummer 1000000000", grid.Rows[0].Cells[0].Value);
		child.Close();
	}

	[Fact]
	public void OtherEvents_ArePassedOn()
	{
		int open = Application.OpenForms.Count;

		Assert.True(Send("other", ""));
		// An unknown event must not open any form.
		Assert.Equal(open, Application.OpenForms.Count);
	}

	// Records the parameters the planning view passes to its provider.
	class Provider : IDataProvider
	{
		public string Planpersons, Minfreekap;

		public void GetStaffResourceDailyInfos(Guid resourceId, string planpersons, string minfreekap, out StaffResourceDailyInfo[] infos)
		{
			Planpersons = planpersons;
			Minfreekap = minfreekap;
			infos = new StaffResourceDailyInfo[0];
		}

		public bool SaveStaffPlannedHours(Guid resourceId, StaffPlannedHoursInfo[] records, out StaffResourceDailyInfo[] modifiedInfos, out string message)
		{
			modifiedInfos = null;
			message = null;
			return false;
		}
	}

	[Theory]
	[InlineData("de-DE", "0,5", 0.5)]
	[InlineData("en-US", "0.5", 0.5)]
	[InlineData("en-US", "0,5", 5.0)]
	[InlineData("de-DE", "x", 0.0)]
	public void MinFreeCap_IsReadInTheShellsCulture(string culture, string minfreecap, double expected)
	{
		CultureInfo previous = Thread.CurrentThread.CurrentCulture;
		Provider provider = new Provider();
		// Set before sending, because the control the event creates picks up this default
		// provider.
		StaffPlanningControl.DefaultDataProvider = provider;
		Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
		try
		{
			Assert.False(Send("staffplanning", "<parameter name=\"planpersons\">3</parameter><parameter name=\"minfreecap\">" + minfreecap + "</parameter><parameter name=\"title\">Culture</parameter>"));

			// Minfreekap is parsed back while the test's culture is still current, the same
			// culture the processor used to write it.
			Assert.Equal(expected, double.Parse(provider.Minfreekap));
			Assert.Equal("3", provider.Planpersons);
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = previous;
			StaffPlanningControl.DefaultDataProvider = new TestDataProvider();
			foreach (Form child in Application.OpenForms.OfType<StaffPlanningMdiChildForm>().Where(f => f.Text == "Culture").ToArray())
				child.Close();
		}
	}
}
