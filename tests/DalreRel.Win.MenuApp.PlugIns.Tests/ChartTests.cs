/*
 * Tests of ChartEventProcessor's analysis path, written as part of the PlugInTests fixture. An
 * "analysis" event makes it fill an HTML template into the temp file handed out by TempFileManager
 * and navigate the MDI parent's browser there. When the browser reports the loaded document, the
 * component in the page's object element gets its configuration and data source. Menu clicks,
 * print, export and close then act on that same browser. AnalysisPage stands in for the loaded
 * document and its element, AnalysisBrowser wraps it in a mocked browser form, AnswerDialog
 * answers the processor's message boxes, and SendExternalMessage is mocked to capture the messages
 * sent to the session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalreRel.Win.MenuApp.Chart;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Microsoft.Office.Interop.Owc11;
using Microsoft.Win32;
using Moq;
using Xunit;

namespace DalreRel.Win.MenuApp.PlugIns.Tests
{
	public partial class PlugInTests
	{
		/// <summary>The page the browser shows for an analysis: its title and the object element of the component.</summary>
		private class AnalysisPage : mshtml.IHTMLDocument2, mshtml.IHTMLDocument3, mshtml.IHTMLObjectElement
		{
			/// <summary>
			/// One object serves as both document interfaces and as the object element, and it
			/// exposes the given component as that element's object.
			/// </summary>
			public readonly object Component;
			public AnalysisPage(object component) { Component = component; }
			public object Script { get { return null; } }
			public string title { get; set; }
			public string id { get; set; }
			public object @object { get { return Component; } }
			/// <summary>
			/// Only the id AnalysisComponent finds an element, the page itself; any other id gives
			/// null.
			/// </summary>
			public mshtml.IHTMLElement getElementById(string v) { return v == "AnalysisComponent" ? this : null; }
		}

		/// <summary>Answers the next modal dialog (message box) with the given result.</summary>
		private static void AnswerDialog(DialogResult result)
		{
			// A WinForms timer ticks through the message loop that the modal box runs. Every 50 ms
			// it looks for the last modal form, closes it by setting its DialogResult, and
			// disposes itself, so only one dialog is answered.
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
				if (dialog != null)
				{
					timer.Dispose();
					dialog.DialogResult = result;
				}
			};
			timer.Start();
		}

		private static Mock<IMdiChildBrowserForm> AnalysisBrowser(string address, AnalysisPage page)
		{
			// the shell's browser windows are forms; the chart's message boxes take them as owner
			var browser = new Mock<IMdiChildBrowserForm>();
			browser.Setup(b => b.Handle).Returns(new Form().Handle);
			browser.Setup(b => b.Address).Returns(address);
			// Both document interfaces return the same page, whichever one the processor asks for.
			browser.Setup(b => b.GetCurrentDocument<mshtml.IHTMLDocument>()).Returns(page);
			browser.Setup(b => b.GetCurrentDocument<mshtml.IHTMLDocument3>()).Returns(page);
			return browser;
		}

		/// <summary>An analysis event with an empty template and the given further parameters, whose page is written to the given file.</summary>
		private System.Xml.XmlDocument PlainAnalysisEvent(string page, string parameters)
		{
			// Sets up the parent form and an empty template, and makes the temp file manager hand
			// out the given page path.
			Services.MdiParentForm.Setup(f => f.Form).Returns(new Form());
			File.WriteAllText(Path.Combine(_dir, "t.htm"), "<html></html>");
			Mock.Get(PlugIn.TempFileManager).Setup(t => t.Create(".htm")).Returns(page);
			var xml = new System.Xml.XmlDocument();
			// The event id {1} is fixed; callers add their own parameter elements.
			xml.LoadXml("<event name=\"analysis\"><parameter name=\"eventid\">{1}</parameter><parameter name=\"template\">" + Path.Combine(_dir, "t.htm") +
				"</parameter>" + parameters + "</event>");
			return xml;
		}

		private static void Click(IMenuExtension extension, IMdiChildForm child, string key)
		{
			extension.ProcessMenuClick(child, Tool(key));
		}

		[Fact]
		public void Analysis_PreparesThePage_BindsThePivot_Refreshes_Saves_Deletes_Closes()
		{
			// Each message the processor sends to the session is appended to sent in order and
			// reported as delivered.
			var sent = new List<ExternalEventData>();
			Services.Session.Setup(s => s.SendExternalMessage(It.IsAny<IntPtr>(), It.IsAny<ExternalEventData>()))
				.Callback((IntPtr handle, ExternalEventData message) => sent.Add(message)).Returns(true);
			Services.MdiParentForm.Setup(f => f.Form).Returns(new Form());
			string template = Path.Combine(_dir, "pivot.htm");
			// Markers of the form ###Name### are filled from the event. The footer has no
			// parameter, and the expected body shows it as empty.
			File.WriteAllText(template, "<html><head><title>###AnalysisTitle###</title></head><body>###HtmlBodyHeader###" +
				"<object id=\"AnalysisComponent\" classid=\"clsid:0002E552-0000-0000-C000-000000000046\"></object>###HtmlBodyFooter###</body></html>");
			string page = Path.Combine(_dir, "analysis.htm");
			Mock.Get(PlugIn.TempFileManager).Setup(t => t.Create(".htm")).Returns(page);
			var xml = new System.Xml.XmlDocument();
			// xmldata carries an escaped pivot configuration. Its connection string and command
			// text are replaced by the event's, and its Height is removed.
			xml.LoadXml("<event name=\"analysis\"><parameter name=\"eventid\">{2b7e1516-28ae-4d2a-abf7-158809cf4f3c}</parameter>" +
				"<parameter name=\"templatesource\">DB</parameter><parameter name=\"template\">" + template + "</parameter>" +
				"<parameter name=\"connectionstring\">Server=127.0.0.1;Database=demo;UID=sa;PWD=secret</parameter>" +
				"<parameter name=\"commandtext\">SELECT * FROM SALES</parameter><parameter name=\"title\">Sales &amp; costs</parameter>" +
				"<parameter name=\"analysisname\">SALES</parameter><parameter name=\"private\">1</parameter>" +
				"<parameter name=\"htmlbodyheader\">&lt;h1&gt;Demo&lt;/h1&gt;</parameter>" +
				"<parameter name=\"xmldata\">&lt;xml xmlns:x=\"urn:schemas-microsoft-com:office:excel\"&gt;&lt;x:PivotTable&gt;" +
				"&lt;x:ConnectionString&gt;Provider=MSOLAP&lt;/x:ConnectionString&gt;&lt;x:CommandText&gt;SELECT OLD&lt;/x:CommandText&gt;" +
				"&lt;x:Height&gt;300&lt;/x:Height&gt;&lt;/x:PivotTable&gt;&lt;/xml&gt;</parameter></event>");
			var processor = Create<ChartEventProcessor>();

			// After writing the page and asking the parent to navigate, ProcessEvent returns
			// false.
			Assert.False(((IExternalEventProcessor)processor).ProcessEvent(new ExternalEventData("analysis", xml)));

			string html = File.ReadAllText(page);
			Assert.Contains("<title>Sales &amp; costs</title>", html);
			// The object element's classid differs from the template's, and the header is inserted
			// unescaped.
			Assert.Contains("<body><h1>Demo</h1><object id=\"AnalysisComponent\" classid=\"clsid:0002E55A-0000-0000-C000-000000000046\"></object></body>", html);
			Services.MdiParentForm.Verify(f => f.BrowserNavigate(page, BrowserNavigateFlag.Replace));

			// the browser has loaded the page: the pivot gets its configuration and data source
			var pivot = new PivotTable();
			var analysis = new AnalysisPage(pivot);
			var browser = AnalysisBrowser(page, analysis);
			Assert.True(((IBrowserDocumentProcessor)processor).ProcessDocument(browser.Object));
			// The document title is unescaped: &amp; becomes &.
			Assert.Equal("Sales & costs", analysis.title);
			Assert.Contains("<x:CommandText>SELECT * FROM SALES</x:CommandText>", pivot.XMLData);
			Assert.DoesNotContain("Height", pivot.XMLData);
			var dataSource = Assert.IsType<DataSourceControl>(pivot.DataSource);
			// The event's connection string has no provider; the data source's connection string
			// nevertheless starts with Provider=SQLOLEDB, and its command timeout is 300.
			Assert.StartsWith("Provider=SQLOLEDB", dataSource.ConnectionString);
			Assert.Equal(300, dataSource.Connection.CommandTimeout);

			IMenuExtension menu = processor;
			Click(menu, browser.Object, "ChartEventProcessor_RefreshData");
			Assert.Equal(1, pivot.RefreshCount);

			// The answer is armed before the click because the click waits inside the modal
			// confirmation.
			AnswerDialog(DialogResult.Yes);
			Click(menu, browser.Object, "ChartEventProcessor_Save");
			var save = Assert.Single(sent);
			Assert.Equal("analysis.save", save.Event);
			Assert.Equal("SELECT * FROM SALES", (string)save["commandtext"]);
			// The saved XML keeps an empty CommandText; the query travels separately as
			// commandtext.
			Assert.Contains("<x:CommandText></x:CommandText>", (string)save["xmldata"]);
			Assert.Equal("Sales & costs", (string)save["title"]);
			Assert.Equal("0", (string)save["append"]);
			Assert.Equal("1", (string)save["private"]);
			Assert.Equal("DB", (string)save["templatesource"]);

			AnswerDialog(DialogResult.Yes);
			// After confirmation, the delete message names the analysis, and the browser window is
			// closed.
			Click(menu, browser.Object, "ChartEventProcessor_DeletePrivate");
			Assert.Equal("analysis.delete", sent[1].Event);
			Assert.Equal("SALES", (string)sent[1]["analysisname"]);
			browser.Verify(b => b.Close());

			// CloseDocument returns false and sends analysis.close with the event's original id.
			Assert.False(((IBrowserDocumentProcessor)processor).CloseDocument(browser.Object));
			Assert.Equal("analysis.close", sent[2].Event);
			Assert.Equal("{2b7e1516-28ae-4d2a-abf7-158809cf4f3c}", sent[2].EventId);
		}

		/// <summary>A component that notes the thread its data source is given on.</summary>
		public class ThreadNotingComponent
		{
			/// <summary>
			/// Set by the DataSource setter to the managed id of the thread that assigned it.
			/// </summary>
			public int DataSourceThread;
			public string CommandText { get; set; }
			public object DataSource { set { DataSourceThread = System.Threading.Thread.CurrentThread.ManagedThreadId; } }
		}

		[Fact]
		public void Analysis_DataSource_IsGivenOnTheThreadThatProcessesThePage()
		{
			string page = Path.Combine(_dir, "thread.htm");
			var xml = PlainAnalysisEvent(page, "");
			var processor = Create<ChartEventProcessor>();
			((IExternalEventProcessor)processor).ProcessEvent(new ExternalEventData("analysis", xml));

			var component = new ThreadNotingComponent();
			Assert.True(((IBrowserDocumentProcessor)processor).ProcessDocument(AnalysisBrowser(page, new AnalysisPage(component)).Object));
			// The data source was assigned on the thread that called ProcessDocument.
			Assert.Equal(System.Threading.Thread.CurrentThread.ManagedThreadId, component.DataSourceThread);
		}

		[Fact]
		public void AnalysisPivot_PrintsThroughExcel_OnlyWhenExcelIsInstalled()
		{
			string page = Path.Combine(_dir, "print.htm");
			var xml = PlainAnalysisEvent(page, "<parameter name=\"title\">Pivot</parameter>");
			var pivot = new PivotTable();
			pivot.ActiveView.TitleBar.Caption = "Pivot";
			var browser = AnalysisBrowser(page, new AnalysisPage(pivot));
			// The App Paths key for excel.exe in HKCU is where the test registers Excel; finally
			// deletes it.
			const string appPaths = @"Software\Microsoft\Windows\CurrentVersion\App Paths\excel.exe";

			var processor = Create<ChartEventProcessor>();
			((IExternalEventProcessor)processor).ProcessEvent(new ExternalEventData("analysis", xml));
			// no Excel: no export, and printing falls back to the browser after a notice
			Assert.False(((IBrowserExportProcessor)processor).CanExport(browser.Object));
			// Without Excel, the notice shown before the browser fallback is answered with OK, and
			// Print returns false.
			AnswerDialog(DialogResult.OK);
			Assert.False(((IBrowserPrintProcessor)processor).Print(browser.Object));

			// Excel 11 or later registered (any file of that file version: Newtonsoft.Json 13)
			using (var key = Registry.CurrentUser.CreateSubKey(appPaths))
				key.SetValue(null, Path.Combine(Path.GetDirectoryName(typeof(PlugInTests).Assembly.Location), "Newtonsoft.Json.dll"));
			try
			{
				// A new processor is given the event again, now with the key present.
				processor = Create<ChartEventProcessor>();
				((IExternalEventProcessor)processor).ProcessEvent(new ExternalEventData("analysis", xml));
				Assert.True(((IBrowserExportProcessor)processor).CanExport(browser.Object));
				// With Excel registered, Print and PrintPreview both return true without a notice
				// to answer.
				Assert.True(((IBrowserPrintProcessor)processor).Print(browser.Object));
				Assert.True(((IBrowserPrintProcessor)processor).PrintPreview(browser.Object));
			}
			finally
			{
				// Removes the key so that other tests run without Excel.
				Registry.CurrentUser.DeleteSubKeyTree(appPaths);
			}
		}
	}
}
