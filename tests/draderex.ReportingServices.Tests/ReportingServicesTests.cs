/*
 * Drives ReportingServicesPlugIn through navigation, restore, external events, settings and access
 * checks against the shared report server. Each test inspects the resulting forms by walking their
 * control trees. Open navigates with NewWindow and casts the result to ReportingServicesForm.
 * Viewer finds the single ReportViewer below a form, and Values reads a server parameter's current
 * values. Several tests reset the mock setups or settings they change, because the fixture's state
 * outlives each test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using draderex.Menu.Core.Interfaces;
using draderex.ReportingServices;
using Microsoft.Reporting.WinForms;
using Xunit;

[Collection("ReportServer")]
public class ReportingServicesTests
{
	readonly ReportingServicesPlugIn plugIn = new ReportingServicesPlugIn();

	static IEnumerable<Control> All(Control control)
	{
		// Lists every descendant of control depth-first in pre-order, without control itself. For
		// a form holding panel P with button B inside, it yields P and then B.
		return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
	}

	static ReportViewer Viewer(Control form)
	{
		// Single throws unless exactly one ReportViewer exists anywhere below the given control.
		return All(form).OfType<ReportViewer>().Single();
	}

	static string Values(ReportViewer viewer, string name)
	{
		// Joins the values with commas. A parameter holding 1 and 2 gives "1,2", and one with no
		// values gives an empty string.
		return string.Join(",", viewer.ServerReport.GetParameters().Single(p => p.Name == name).Values);
	}

	ReportingServicesForm Open(string url, IntPtr parent = default(IntPtr))
	{
		// parent defaults to IntPtr.Zero. The context tests pass a service form's handle here to
		// make that form the report's parent.
		return (ReportingServicesForm)plugIn.Navigate(url, BrowserNavigateFlag.NewWindow, parent);
	}

	static bool Send(IExternalEventProcessor processor, string name, params string[] parameters)
	{
		var xml = new XmlDocument();
		// parameters alternate name and value, so ("rowid", "2", "table", "ADR") gives two
		// parameter elements. A trailing name without a value is dropped by the integer division.
		// Names and values are pasted in unescaped, so they must already be valid XML text.
		xml.LoadXml("<event name=\"" + name + "\">" + string.Concat(Enumerable.Range(0, parameters.Length / 2).Select(i =>
			"<parameter name=\"" + parameters[2 * i] + "\">" + parameters[2 * i + 1] + "</parameter>")) + "</event>");
		return processor.ProcessEvent(new ExternalEventData(name, xml));
	}

	[Fact]
	public void OpenDashboard_ShowsTheServerReportWithTheLinkParameters()
	{
		// Cleared here so that only errors logged while this dashboard opens are checked.
		ReportServerFixture.Errors = "";
		var form = Open("amsrpt://./UMSATZ?ADR=2");

		Assert.Equal("", ReportServerFixture.Errors);
		// The ./ host is expected to be expanded with the aliases that the mocked
		// ExpandSystemEnvironment supplies.
		Assert.Equal("amsrpt://DEMO/M1/UMSATZ?ADR=2", form.Address);
		Assert.Equal("UMSATZ (Dashboard)", form.Text);
		var viewer = Viewer(form);
		Assert.Equal("/UMSATZ", viewer.ServerReport.ReportPath);
		Assert.Equal("2", Values(viewer, "ADR"));
		Assert.Equal("2026", Values(viewer, "JAHR"));
		Assert.NotNull(All(viewer).OfType<PictureBox>().Single().Image);
		// The viewer's only DarkRed label must stay hidden after a successful load.
		Assert.False(All(viewer).OfType<Label>().Single(l => l.ForeColor == System.Drawing.Color.DarkRed).Visible);
		form.Close();
	}

	[Fact]
	public void OpenLink_ReusesTheOpenDashboard_OnlyWhenTheHostAllowsIt()
	{
		var form = Open("amsrpt://./UMSATZ?floating=True");

		// While ReuseServiceWindowOnLink is false, a second identical link opens a second form.
		var second = Open("amsrpt://./UMSATZ?floating=True");
		Assert.NotSame(form, second);
		second.Close();

		ReportServerFixture.Environment.Setup(e => e.ReuseServiceWindowOnLink).Returns(true);
		try
		{
			// Reuse is expected to compare expanded addresses case-insensitively: DEMO/M1/umsatz
			// finds the form opened as ./UMSATZ.
			Assert.Same(form, Open("amsrpt://DEMO/M1/umsatz?floating=True"));
			// MainWindow navigation also reuses the open form, while Undefined opens a new one
			// here.
			Assert.Same(form, plugIn.Navigate("amsrpt://./UMSATZ?floating=True", BrowserNavigateFlag.MainWindow, IntPtr.Zero));
			second = (ReportingServicesForm)plugIn.Navigate("amsrpt://./UMSATZ?floating=True", BrowserNavigateFlag.Undefined, IntPtr.Zero);
			Assert.NotSame(form, second);
			second.Close();
		}
		finally
		{
			// Puts the shared mock back to false so that later tests open new windows again.
			ReportServerFixture.Environment.Setup(e => e.ReuseServiceWindowOnLink).Returns(false);
		}
		form.Close();
	}

	[Fact]
	public void ReportServerUrl_OpensTheReportBelowTheServer()
	{
		// An address below the fixture's server URL is accepted in addition to the amsrpt scheme.
		// The remainder after the base becomes the report path, with a leading slash added.
		Assert.True(plugIn.CanNavigate(ReportServerFixture.Url + "Vertrieb/AUFTRAGSEINGANG"));
		var form = Open(ReportServerFixture.Url + "Vertrieb/AUFTRAGSEINGANG?MONAT=4");

		var viewer = Viewer(form);
		Assert.Equal("/Vertrieb/AUFTRAGSEINGANG", viewer.ServerReport.ReportPath);
		Assert.Equal("4", Values(viewer, "MONAT"));
		Assert.NotNull(All(viewer).OfType<PictureBox>().Single().Image);
		form.Close();
	}

	[Fact]
	public void RestoreManager_ReopensAStoredDashboard()
	{
		var form = Open("amsrpt://./UMSATZ?ADR=3");
		// The serialized persist info of the open form is what gets fed back through
		// MdiChildPersistInfo below.
		var stored = form.Store().Serialize();
		form.Close();

		var restored = ((IMdiChildFormRestoreManager)plugIn).Restore(new MdiChildPersistInfo(stored));

		Assert.IsType<ReportingServicesForm>(restored);
		Assert.Equal("amsrpt://DEMO/M1/UMSATZ?ADR=3", restored.Address);
		Assert.Equal("3", Values(Viewer(restored.Form), "ADR"));
		restored.Close();
		// Persist info naming another form type yields null rather than throwing.
		Assert.Null(((IMdiChildFormRestoreManager)plugIn).Restore(new MdiChildPersistInfo { Type = "Other.Form" }));
	}

	[Fact]
	public void ContextEvent_OfTheParentsTable_TakesTheRowIntoTheReport()
	{
		using (var service = new Form())
		{
			var form = Open("amsrpt://./UMSATZ?contexttable=ADR&ADR=1", service.Handle);
			// The event identifies the parent by its window handle in hexadecimal with a 0x
			// prefix, for example 0x1A2B.
			var handle = "0x" + service.Handle.ToString("X");

			Assert.True(form.ContextRefreshEnabled);
			// A row of table AUF does not match contexttable=ADR. The event is still reported as
			// handled, but the context record stays 1.
			Assert.True(Send(plugIn, "rowchanged", "handle", handle, "rowid", "2", "table", "AUF", "refresh", "true"));
			Assert.Equal("1", form.ContextRecord);
			// A matching table sent with a different handle (0x1) is ignored as well.
			Send(plugIn, "rowchanged", "handle", "0x1", "rowid", "2", "table", "ADR", "refresh", "true");
			Assert.Equal("1", form.ContextRecord);

			// The event name and the table name are matched case-insensitively. rowid 2 becomes
			// both the context record and the ADR parameter value.
			Send(plugIn, "RowChanged", "handle", handle, "rowid", "2", "table", "adr", "refresh", "true");

			Assert.Equal("2", form.ContextRecord);
			Assert.Equal("2", Values(Viewer(form), "ADR"));
			form.Close();
		}
	}

	[Fact]
	public void SaveModes_KeepTheParametersPerReport()
	{
		var settings = (ISettingsSupported)plugIn;
		// Cleared so the assertions see only what this test saves.
		ReportServerFixture.UserSettings.Clear();

		settings.Load(new Dictionary<string, string> { { "ParametersSaveMode", "SaveOnUser" } });
		var form = Open("amsrpt://./UMSATZ?ADR=2");
		form.Close();
		// With SaveOnUser, closing a form whose parameters the user never changed in the viewer
		// stores nothing.
		Assert.Empty(ReportServerFixture.UserSettings);
		form = Open("amsrpt://./UMSATZ?ADR=2&floating=true");
		Assert.True(form.Floating);
		var viewer = Viewer(form);
		// Typing 3 into the ADR box and clicking View Report counts as a user change. Closing then
		// stores ADR=3 together with JAHR under SSRS_PARAMETERS_ followed by the report name.
		All(viewer).OfType<TextBox>().Single(t => t.Name == "ADR").Text = "3";
		All(viewer).OfType<Button>().Single(b => b.Text == "View Report").PerformClick();
		form.Close();
		Assert.Equal("<ssrsReportParameters version=\"2\"><parameter name=\"ADR\"><value>3</value></parameter><parameter name=\"JAHR\"><value>2026</value></parameter></ssrsReportParameters>",
			ReportServerFixture.UserSettings["SSRS_PARAMETERS_UMSATZ"]);

		settings.Load(new Dictionary<string, string> { { "ParametersSaveMode", "SaveAlways" } });
		form = Open("amsrpt://./UMSATZ?JAHR=2024");
		// SaveAlways fills parameters the link leaves out from the stored values, here ADR=3. The
		// link's own JAHR overrides the stored value and is saved again on close.
		Assert.Equal("3", Values(Viewer(form), "ADR"));
		form.Close();
		Assert.Contains("<parameter name=\"JAHR\"><value>2024</value>", ReportServerFixture.UserSettings["SSRS_PARAMETERS_UMSATZ"]);

		settings.Load(new Dictionary<string, string> { { "ParametersSaveMode", "None" } });
		form = Open("amsrpt://./UMSATZ");
		// Mode None ignores the stored ADR=3, so the viewer shows 1.
		Assert.Equal("1", Values(Viewer(form), "ADR"));
		form.Close();

		settings.Load(new Dictionary<string, string> { { "ParametersSaveMode", "saveAlways" } });
		// A mode name in the wrong case is not accepted. Save then reports SaveOnUser, the
		// expected fallback.
		Assert.Equal("SaveOnUser", settings.Save()["ParametersSaveMode"]);
	}

	[Fact]
	public void ContextParameter_IsNotSaved()
	{
		var settings = (ISettingsSupported)plugIn;
		ReportServerFixture.UserSettings.Clear();
		settings.Load(new Dictionary<string, string> { { "ParametersSaveMode", "SaveAlways" } });

		// ADR is the context parameter because contexttable names it. It comes from the parent's
		// row, so only JAHR reaches the saved XML.
		using (var service = new Form())
			Open("amsrpt://./UMSATZ?contexttable=ADR&ADR=2", service.Handle).Close();

		Assert.Equal("<ssrsReportParameters version=\"2\"><parameter name=\"JAHR\"><value>2026</value></parameter></ssrsReportParameters>",
			ReportServerFixture.UserSettings["SSRS_PARAMETERS_UMSATZ"]);
		settings.Load(new Dictionary<string, string>());
	}

	[Fact]
	public void Print_ShowsThePrintPreviewWithTheDashboardsValues()
	{
		var form = Open("amsrpt://./UMSATZ?ADR=2");
		string title = null;
		string values = null;
		Image page = null;
		// The print dialog is expected to block PerformClick below until it closes. A WinForms
		// timer on this thread keeps ticking inside the dialog's message loop, and it is the timer
		// that reads and closes the dialog.
		var timer = new Timer { Interval = 100 };
		timer.Tick += (s, e) =>
		{
			var dialog = Application.OpenForms.OfType<ReportingServicesPrintDialog>().FirstOrDefault();
			if (dialog == null)
				return;
			// The timer is stopped first, so a later tick cannot handle the same dialog twice.
			timer.Stop();
			title = dialog.Text;
			values = Values(Viewer(dialog), "ADR");
			page = All(Viewer(dialog)).OfType<PictureBox>().Single().Image;
			dialog.Close();
		};
		timer.Start();

		// The form's toolbar is expected to hold a single button, and that button opens the print
		// dialog.
		All(form).OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().Single().PerformClick();

		Assert.Equal("Print UMSATZ", title);
		Assert.Equal("2", values);
		Assert.NotNull(page);
		form.Close();
	}

	[Fact]
	public void ForeignSystemLinks_GoToTheShellWithTheirShortAddress()
	{
		var handler = new ExternalSystemDocumentProtocolHandler();

		// Only hosts other than the session's DEMO/M1 count as foreign. The local ./ form and
		// other schemes are refused.
		Assert.True(handler.CanNavigate("amsrpt://TEST/M9/UMSATZ"));
		Assert.False(handler.CanNavigate("amsrpt://DEMO/M1/UMSATZ"));
		Assert.False(handler.CanNavigate("amsrpt://./UMSATZ"));
		Assert.False(handler.CanNavigate("http://host/x"));
		// A foreign link opens no window here, so Navigate returns null. Navigating a local link
		// through this handler throws.
		Assert.Null(handler.Navigate("amsrpt://TEST/M9/UMSATZ", BrowserNavigateFlag.NewWindow, IntPtr.Zero));
		Assert.Throws<InvalidOperationException>(() => handler.Navigate("amsrpt://DEMO/M1/UMSATZ", BrowserNavigateFlag.NewWindow, IntPtr.Zero));
		// The caption shows host, client and report without the query string. Simple mode adds
		// "Dashboard / " in front, while ForLinks does not.
		Assert.Equal("Umsatz (Dashboard / TEST/M9/UMSATZ)", handler.PrettyPrintAddressCaption("Umsatz", "amsrpt://TEST/M9/UMSATZ?ADR=1", PrettyPrintMode.Simple));
		Assert.Equal("Umsatz (TEST/M9/UMSATZ)", handler.PrettyPrintAddressCaption("Umsatz", "amsrpt://TEST/M9/UMSATZ", PrettyPrintMode.ForLinks));
	}

	[Fact]
	public void DashboardUsers_OnlyReachTheirStartableReports()
	{
		// Listing amsrpt:UMSATZ among the startable services makes the UMSATZ report reachable for
		// a dashboard user.
		ReportServerFixture.Session.Setup(s => s.StartableServices).Returns(new[] { "ADRESSEN", "amsrpt:UMSATZ" });
		ReportServerFixture.Session.Setup(s => s.DashboardUserName).Returns(@"DEMO\reporter");
		try
		{
			// Access is decided by report name, case-insensitively, for both amsrpt links and
			// server URLs. Other reports and foreign hosts are refused.
			Assert.True(plugIn.CanAccess("amsrpt://./umsatz?ADR=1"));
			Assert.True(plugIn.CanAccess(ReportServerFixture.Url + "UMSATZ"));
			Assert.False(plugIn.CanAccess("amsrpt://DEMO/M1/AUFTRAGSEINGANG"));
			Assert.False(plugIn.CanAccess("amsrpt://TEST/M9/UMSATZ"));

			ReportServerFixture.Session.Setup(s => s.DashboardUserName).Returns("");
			// An empty DashboardUserName lifts the restriction, so any report is reachable.
			Assert.True(plugIn.CanAccess("amsrpt://DEMO/M1/AUFTRAGSEINGANG"));
		}
		finally
		{
			// Returns null again, the state the other tests run with. StartableServices keeps the
			// list set above.
			ReportServerFixture.Session.Setup(s => s.DashboardUserName).Returns((string)null);
		}
	}

	[Fact]
	public void ReportParameters_RoundTrip()
	{
		// ReportParameters is looked up by name through reflection, and its static methods are
		// called via Invoke.
		var type = typeof(ReportingServicesPlugIn).Assembly.GetType("draderex.ReportingServices.ReportParameters");
		Func<object[], object> serialize = a => type.GetMethod("SerializeReportParameters").Invoke(null, a);
		Func<object[], object> deserialize = a => type.GetMethod("DeserializeReportParameters").Invoke(null, a);
		// Covers a null value next to an empty one, a value that needs XML escaping, a null array,
		// and a name to skip.
		var parameters = new Dictionary<string, string[]> { { "A", new[] { null, "" } }, { "B", new[] { "x<y" } }, { "C", null }, { "Skip", new[] { "1" } } };

		// The skip list is matched case-insensitively, so SKIP removes the entry named Skip.
		var xml = (string)serialize(new object[] { parameters, new[] { "SKIP" } });
		// The third argument is an out parameter. After Invoke, args[2] holds the version read
		// from the XML: 2 for what Serialize writes and 1 when the attribute is missing.
		var args = new object[] { xml, new string[0], 0 };
		var result = (Dictionary<string, string[]>)deserialize(args);

		Assert.Equal(2, args[2]);
		Assert.Equal(new[] { "A", "B", "C" }, result.Keys);
		Assert.Equal(new[] { null, "" }, result["A"]);
		Assert.Equal(new[] { "x<y" }, result["B"]);
		// A null array comes back as an empty one.
		Assert.Empty(result["C"]);
		// Serializing a null dictionary gives an empty string.
		Assert.Equal("", serialize(new object[] { null, new string[0] }));

		// This XML has no version attribute, so the version counts as 1. isnull="no" is read as an
		// ordinary value.
		args = new object[] { "<ssrsReportParameters><parameter name=\"A\"><value isnull=\"no\">1</value></parameter></ssrsReportParameters>", new[] { "B" }, 0 };
		Assert.Equal(new[] { "1" }, ((Dictionary<string, string[]>)deserialize(args))["A"]);
		Assert.Equal(1, args[2]);
		// A foreign root element and malformed XML both give null instead of throwing.
		Assert.Null(deserialize(new object[] { "<other/>", new string[0], 0 }));
		Assert.Null(deserialize(new object[] { "<ssrsReportParameters><parameter>", new string[0], 0 }));
	}
}
