/*
 * Builds one shared preview setup for all the tests in this file. A static constructor installs
 * mocked MDI, environment and tool-window services on PlugIn, creates the preview event processor
 * and its document list tool window, registers them with a plug-in manager, and docks the list in
 * a shown form. Each test sends XML preview events through PreviewShell.Event, which blocks until
 * the list view is filled. It then reads the list's items, groups and selection and the
 * processor's active preview data. Key replays key presses through the list's private key handler.
 * All of this state is static, so every test shares one processor, one list and one form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalreRel.Win.MenuApp.Preview;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Moq;
using Xunit;

namespace DalreRel.Win.MenuApp.PlugIns.Tests
{
	/// <summary>
	/// The preview plug-ins of one shell: the event processor from the catalog, the document list it demands, and
	/// the address alias directory, held by a plug-in manager; the document list shown in a form, as a docked
	/// tool window is. The event processor exists once per process (PlugIn.PreviewEventProcessor).
	/// </summary>
	internal static class PreviewShell
	{
		/// <summary>
		/// Both mocks are returned by the MDI manager below, so the active child and every handle
		/// lookup resolve to this one browser.
		/// </summary>
		public static readonly Mock<IMdiManager> MdiManager = new Mock<IMdiManager>();
		public static readonly Mock<IMdiChildBrowserForm> Browser = new Mock<IMdiChildBrowserForm>();
		public static PreviewEventProcessor Processor;
		public static DocumentListToolWindow DocumentList;
		public static Form Host;

		static PreviewShell()
		{
			Services.Reset();
			// Moq only adds a second interface if As is called before Browser.Object is first
			// read, and the setups on the next lines read it.
			Browser.As<INavigationContainer>();
			MdiManager.Setup(m => m.ActiveMdiChildForm).Returns(Browser.Object);
			MdiManager.Setup(m => m.GetMdiChildFromDraderexHandle(It.IsAny<int>())).Returns(Browser.Object);
			var environment = new Mock<IEnvironmentInfo>();
			// Every file path gets the stock application icon, so building the list's icons
			// depends neither on the file type nor on the file existing.
			environment.Setup(e => e.GetAssociatedIconForFile(It.IsAny<string>(), false, ref It.Ref<int>.IsAny)).Returns(SystemIcons.Application);
			var toolWindows = new Mock<IToolWindowManager>();
			// The lambda reads Host.Visible at call time. Host is only assigned further down, so a
			// visibility query before the form exists would throw a NullReferenceException.
			toolWindows.Setup(t => t.GetToolWindowVisible("DocumentListToolWindow")).Returns(() => Host.Visible);
			// These are installed on PlugIn before any plug-in is created below.
			PlugIn.MdiManager = MdiManager.Object;
			PlugIn.EnvironmentInfo = environment.Object;
			PlugIn.ToolWindowManager = toolWindows.Object;
			// 026's OLE drop registration fails under Mono (Application.OleRequired() is not STA) when the list's
			// handle is created: the shell shows that error, here it is dropped.
			Application.ThreadException += (sender, e) => { };

			Processor = PlugInTests.Create<PreviewEventProcessor>();
			DocumentList = PlugInTests.CreateDepending<PreviewEventProcessor, DocumentListToolWindow>();
			var aliases = PlugInTests.CreateDepending<Workspaces.WorkspacesToolWindow, AddressAliasDirectory>();
			// the session's DMS, served by its preview plug-in (007)
			Services.ConfigParams["DOC.DMS_SYSTEM"] = "DocuWare";
			// The manager instance is not stored; the registration below reaches it through
			// PlugInManager.Current.
			new PlugInManager(new Version(9, 5, 0, 0), true, true, false, DocumentList, aliases, new draderex.DMS.DocuWarePreview.DocuWareThumbnailProvider());
			// The manager would queue this registration when it adds the processor; under Mono it never gets there,
			// as testing for the depending PreviewToolWindow (WPF) throws before (019 PlugInManager.cs:350).
			((IPlugInManagerRegister)Processor).Register(PlugInManager.Current);
			((ISettingsSupported)Processor).Load(null);

			// The list fills the form's client area. Show followed by DoEvents creates the window
			// handles and drains pending messages before the first test sends an event.
			Host = new Form { Size = new Size(300, 400) };
			DocumentList.Dock = DockStyle.Fill;
			Host.Controls.Add(DocumentList);
			Host.Show();
			Application.DoEvents();
		}

		/// <summary>
		/// Reads the private listViewPreview field by reflection on every access, so callers always
		/// see the list the tool window currently holds.
		/// </summary>
		public static ListView List
		{
			get { return PlugInTests.Field<ListView>(DocumentList, "listViewPreview"); }
		}

		/// <summary>Sends an external event to the processor as the shell does and waits for the list to be built.</summary>
		public static void Event(string xml)
		{
			// the demo session's document limit, read on the first preview event
			Services.ConfigParams["DOC.PREVIEW_MAX_DOCUMENTS"] = "3";
			// The event name passed on is the root's name attribute; for markup built by Preview
			// that is "preview".
			var document = new System.Xml.XmlDocument();
			document.LoadXml(xml);
			((IExternalEventProcessor)Processor).ProcessEvent(new ExternalEventData(document.DocumentElement.GetAttribute("name"), document));
			WaitForList();
		}

		public static void WaitForList()
		{
			// the icons are built on a pool thread and the list filled through BeginInvoke
			DateTime end = DateTime.Now.AddSeconds(10);
			// The loop ends as soon as the list is visible with at least one item, or after 10
			// seconds. A timeout is not reported, so the tests' assertions see whatever the list
			// holds by then. The 20 ms sleep gives the pool thread time to work. The final
			// DoEvents runs messages posted after the last check.
			do
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			} while ((!List.Visible || List.Items.Count == 0) && DateTime.Now < end);
			Application.DoEvents();
		}

		public static void Key(Keys key)
		{
			// Invokes the private handler directly with the list as sender, so no real key message
			// is needed. If the method is renamed, GetMethod returns null and the call throws.
			typeof(DocumentListToolWindow).GetMethod("_ListViewPreview_KeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(DocumentList, new object[] { List, new KeyEventArgs(key) });
			WaitForList();
		}

		public static string File(string caption, string url, string extra = "")
		{
			// Builds a link of type FL whose caption is also the element's name attribute. Extra
			// is inserted unescaped inside the element, for example group or default parameters.
			// Captions, paths and extra must therefore not contain XML markup characters.
			return "<parameters name=\"" + caption + "\"><parameter name=\"type\">FL</parameter><parameter name=\"caption\">" + caption +
				"</parameter><parameter name=\"url\">" + url + "</parameter>" + extra + "</parameters>";
		}

		public static string Preview(params string[] files)
		{
			// The files' markup is concatenated without a separator inside a "files" element,
			// under a fixed event id.
			return "<event name=\"preview\"><parameter name=\"eventid\">{7d4c3a4e-1b2f-4d0e-9a61-5c0b2f9d8e11}</parameter>" +
				"<parameters name=\"files\">" + string.Join("", files) + "</parameters></event>";
		}
	}

	public partial class PlugInTests
	{
		private static string[] Captions()
		{
			return PreviewShell.List.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		[Fact]
		public void Preview_FillsTheDocumentList_WithGroups_DefaultLink_AndTheLimitRow()
		{
			// Four documents against the limit of 3 that Event sets. The first three are shown,
			// followed by a notice row; groups appear in order of first use, followed by the
			// Notice group. Order carries the default flag, so it becomes the selected and current
			// link.
			PreviewShell.Event(PreviewShell.Preview(
				PreviewShell.File("Offer", Path.Combine(_dir, "offer.pdf"), "<parameter name=\"group\">Sales</parameter>"),
				PreviewShell.File("Order", Path.Combine(_dir, "order.pdf"), "<parameter name=\"group\">Sales</parameter><parameter name=\"default\">true</parameter>"),
				PreviewShell.File("Invoice", Path.Combine(_dir, "invoice.pdf"), "<parameter name=\"group\">Accounting</parameter>"),
				PreviewShell.File("Reminder", Path.Combine(_dir, "reminder.pdf"))));

			var list = PreviewShell.List;
			// 3 of the 4 documents fit the limit, so Reminder is left out and the fourth row is
			// the notice "Only 3 of 4 documents shown.".
			Assert.Equal(new[] { "Offer", "Order", "Invoice", "Only 3 of 4 documents shown." }, Captions());
			Assert.Equal(View.Details, list.View);
			Assert.Equal(new[] { "Sales", "Accounting", "Notice" }, list.Groups.Cast<ListViewGroup>().Select(g => g.Header));
			Assert.Equal(1, list.SelectedIndices[0]);
			Assert.Equal("Order", PlugIn.PreviewEventProcessor.ActivePreviewData.CurrentLink.Caption);
		}

		[Fact]
		public void Preview_CorrelationKey_KeepsTheShownDocumentAcrossRefreshes()
		{
			// Without a default flag the first row is selected. Selecting the third row by hand
			// and pumping messages makes C the current link.
			string first = PreviewShell.Preview(PreviewShell.File("A", Path.Combine(_dir, "a.txt")), PreviewShell.File("B", Path.Combine(_dir, "b.txt")), PreviewShell.File("C", Path.Combine(_dir, "c.txt")));
			PreviewShell.Event(first);
			Assert.Equal(0, PreviewShell.List.SelectedIndices[0]);
			PreviewShell.List.Items[2].Selected = true;
			Application.DoEvents();
			Assert.Equal("C", PlugIn.PreviewEventProcessor.ActivePreviewData.CurrentLink.Caption);

			// the refreshed list holds c.txt elsewhere and in another folder: the file name keeps it shown
			PreviewShell.Event(PreviewShell.Preview(PreviewShell.File("A", Path.Combine(_dir, "a.txt")), PreviewShell.File("C (new)", Path.Combine(_dir, "x", "c.txt"))));
			// C moved from index 2 to index 1 and to a subfolder, yet it stays selected because
			// only its file name c.txt is matched.
			Assert.Equal(1, PreviewShell.List.SelectedIndices[0]);
			Assert.Equal("C (new)", PlugIn.PreviewEventProcessor.ActivePreviewData.CurrentLink.Caption);
		}

		[Fact]
		public void DocumentList_ForeignId_IsResolvedThroughTheHost()
		{
			Directory.CreateDirectory(_dir);
			string path = Path.Combine(_dir, "resolved.txt");
			System.IO.File.WriteAllText(path, "x");
			// The host's answer is queued before the event, because the processor asks for the
			// document path while it handles the preview.
			Services.MessageResult = "<event name=\"preview.getdocumentpath.result\"><parameter name=\"documentpath\">" + path + "</parameter></event>";

			PreviewShell.Event(PreviewShell.Preview("<parameters name=\"1\"><parameter name=\"type\">FL</parameter><parameter name=\"caption\">Stored</parameter>" +
				"<parameter name=\"foreignid\">{3f2504e0-4f89-11d3-9a0c-0305e82c3301}</parameter></parameters>"));

			// The request carries the foreign id without its braces. Once resolved, the link holds
			// the real path and its foreign id is cleared.
			Assert.Equal("preview.getdocumentpath", Services.LastMessage.Event);
			Assert.Equal("3f2504e0-4f89-11d3-9a0c-0305e82c3301", Services.LastMessage.EventId);
			Assert.Equal(path, PreviewShell.List.Items[0].ToolTipText);
			var link = PlugIn.PreviewEventProcessor.ActivePreviewData.CurrentLink;
			Assert.Equal(path, link.Link);
			Assert.Null(link.ForeignId);
		}

		[Fact]
		public void DocumentList_ForeignStorageIcons_ComeFromTheDmsPreviewPlugIn()
		{
			Func<string, string, string> stored = (caption, state) => "<parameters name=\"" + caption + "\"><parameter name=\"type\">FS</parameter><parameter name=\"caption\">" + caption +
				"</parameter><parameter name=\"foreignid\">7@" + caption + "@1</parameter><parameter name=\"linkstate\">" + state + "</parameter></parameters>";
			// Three stored links that differ only in their linkstate value: f, c and a.
			PreviewShell.Event(PreviewShell.Preview(stored("Frozen", "f"), stored("Current", "c"), stored("Approved", "a")));

			// DocuWare gives icons for frozen and current links only; without an icon a row keeps the default image 0
			Assert.Equal(new[] { 1, 2, 0 }, PreviewShell.List.Items.Cast<ListViewItem>().Select(i => i.ImageIndex));
		}

		[Fact]
		public void DocumentList_DefaultAction_RunsTheHostsDefaultAction()
		{
			PreviewShell.Event(PreviewShell.Preview("<parameters name=\"1\"><parameter name=\"type\">FS</parameter><parameter name=\"caption\">Contract</parameter>" +
				"<parameter name=\"foreignid\">4711@12</parameter><parameter name=\"docid\">12</parameter></parameters>"));
			// The actions answer is queued after the preview event and before Enter. This way it
			// answers the getforeignstorageactions request rather than anything sent while the
			// list was built.
			Services.MessageResult = "<event name=\"getforeignstorageactions.result\"><parameters name=\"actions\">" +
				"<parameters name=\"1\"><parameter name=\"actionid\">dms.checkout</parameter><parameter name=\"caption\">Check out</parameter><parameter name=\"default\">false</parameter></parameters>" +
				"<parameters name=\"2\"><parameter name=\"actionid\">dms.open</parameter><parameter name=\"caption\">Open</parameter><parameter name=\"default\">true</parameter><parameter name=\"docid\">12</parameter></parameters>" +
				"</parameters></event>";
			var sentMessages = new List<ExternalEventData>();
			Services.Session.Setup(s => s.SendExternalMessage(It.IsAny<IntPtr>(), It.IsAny<ExternalEventData>()))
				.Callback((IntPtr handle, ExternalEventData message) => sentMessages.Add(message)).Returns(true);

			// Enter first asks the host for the link's actions by its foreign id. Only the action
			// flagged default, dms.open with its docid 12, is then sent through
			// SendExternalMessage; the checkout action is not.
			PreviewShell.Key(Keys.Enter);

			Assert.Equal("getforeignstorageactions", Services.LastMessage.Event);
			Assert.Equal("4711@12", (string)Services.LastMessage["foreignid"]);
			var sent = Assert.Single(sentMessages);
			Assert.Equal("dms.open", sent.Event);
			Assert.Equal("12", (string)sent["docid"]);
		}

		[Fact]
		public void DocumentList_BrowsesALinkedFolder_AndBackspaceReturns()
		{
			Directory.CreateDirectory(Path.Combine(_dir, "sub"));
			System.IO.File.WriteAllText(Path.Combine(_dir, "note.txt"), "x");
			PreviewShell.Event(PreviewShell.Preview("<parameters name=\"1\"><parameter name=\"type\">FO</parameter><parameter name=\"caption\">Project folder</parameter>" +
				"<parameter name=\"url\">" + _dir + "</parameter></parameters>", PreviewShell.File("Offer", Path.Combine(_dir, "offer.pdf"))));

			// Enter opens the folder link in the first row. The folder's content replaces the
			// list, with ".." first and subfolders before files.
			PreviewShell.Key(Keys.Enter);
			Assert.Equal(new[] { "..", "sub", "note.txt" }, Captions());

			// Backspace restores the list from the preview event, not a view of the parent folder.
			PreviewShell.Key(Keys.Back);
			Assert.Equal(new[] { "Project folder", "Offer" }, Captions());
		}

		[Fact]
		public void Preview_UrlLinks_KeepTheShownDocument_WhenOnlyTheQueryChanges()
		{
			Func<string, string, string> url = (caption, address) => "<parameters name=\"" + caption + "\"><parameter name=\"type\">UR</parameter><parameter name=\"caption\">" +
				caption + "</parameter><parameter name=\"url\">" + address + "</parameter></parameters>";
			// Both links are type UR, and the first one becomes current.
			PreviewShell.Event(PreviewShell.Preview(url("Start", "http://127.0.0.1/start?id=1"), url("Report", "http://127.0.0.1/report?id=1")));
			Assert.Equal(PreviewLinkType.WebSite, PlugIn.PreviewEventProcessor.ActivePreviewData.CurrentLink.Type);
			PreviewShell.List.Items[1].Selected = true;
			Application.DoEvents();

			// the address without its query is the link's correlation key
			PreviewShell.Event(PreviewShell.Preview(url("Start", "http://127.0.0.1/start?id=2"), url("Report", "http://127.0.0.1/report?id=2")));
			// Only id=1 changed to id=2, so the key without the query still matches Report. The
			// current link takes the new address.
			Assert.Equal(1, PreviewShell.List.SelectedIndices[0]);
			Assert.Equal("http://127.0.0.1/report?id=2", PlugIn.PreviewEventProcessor.ActivePreviewData.CurrentLink.Link);
		}

		[Fact]
		public void BackendFormPreviewHost_IsMadeForTheFormsWindow_AndLoadsOnlyThere()
		{
			IExternalEventProcessor events = PreviewShell.Processor;
			Func<string, string, string, ExternalEventData> formEvent = (name, hwnd, url) =>
			{
				var document = new System.Xml.XmlDocument();
				document.LoadXml("<event name=\"" + name + "\"><parameter name=\"hwnd\">" + hwnd + "</parameter><parameter name=\"url\">" + url + "</parameter></event>");
				return new ExternalEventData(name, document);
			};

			// The call returns false but still stores a host control under the window handle
			// 0x4D2, which the next line reads from the private dictionary.
			Assert.False(events.ProcessEvent(formEvent("documentform.createpreviewhost", "0x4D2", null)));
			var host = PlugInTests.Field<Dictionary<IntPtr, draderex.PreviewHandlers.PreviewHostControl>>(PreviewShell.Processor, "_prevHostControls")[new IntPtr(0x4D2)];
			// the backend form's window is no window of this machine: user32 gives it no area
			Assert.Equal(Rectangle.Empty, host.Bounds);

			// no shell preview handler is registered for the file's type
			var failure = Assert.Throws<draderex.PreviewHandlers.PreviewHandlerFailedException>(() => events.ProcessEvent(formEvent("documentform.loadpreview", "0x4D2", Path.Combine(_dir, "offer.pdf"))));
			Assert.Contains(".pdf", failure.Message);
			// a handler is registered for the type where the shell registers one, under no valid CLSID: it can't be created
			// (Mono's JIT aborts the process when a COM class of a valid CLSID fails to be created)
			using (var key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@".amsprevtest\ShellEx\{8895b1c6-b41f-4c1c-a562-0d564250836f}"))
				key.SetValue(null, "{5b0e7a8c-3d41}");
			try
			{
				failure = Assert.Throws<draderex.PreviewHandlers.PreviewHandlerFailedException>(() => events.ProcessEvent(formEvent("documentform.loadpreview", "0x4D2", Path.Combine(_dir, "offer.amsprevtest"))));
				Assert.Contains("{5b0e7a8c-3d41} for '.amsprevtest' could not be created: ", failure.Message);
			}
			finally
			{
				// The test extension's key is removed even when an assertion fails, so no
				// registration survives into other runs.
				Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(".amsprevtest");
			}
			// a form without a preview host loads nothing
			Assert.False(events.ProcessEvent(formEvent("documentform.loadpreview", "0x4D3", Path.Combine(_dir, "offer.pdf"))));
		}

		[Fact]
		public void PreviewSettingsPage_AppliesAndSavesTheValues()
		{
			ISettingsSupported settings = PreviewShell.Processor;
			var page = settings.UIControl;
			Assert.Equal("Preview Window", settings.UIControlCaption);
			// The page's controls are private fields, filled here as a user would type and click
			// before the changes are applied.
			Field<TextBox>(page, "textBoxFileTypesOpenInternal").Text = "pdf, txt";
			Field<CheckBox>(page, "checkBoxBrowseLinkedFolders").Checked = false;

			settings.ApplyUIChanges();
			var saved = settings.Save();
			// The comma list "pdf, txt" is saved with semicolons as "pdf; txt". The checkbox is
			// saved as "False" under the key BrowseLocalFolders and is applied to the static
			// BrowseLinkedFolders.
			Assert.Equal("pdf; txt", saved["FileTypesOpenInternal"]);
			Assert.Equal("False", saved["BrowseLocalFolders"]);
			Assert.False(PlugIn.PreviewEventProcessor.BrowseLinkedFolders);

			// Loading with no settings restores the defaults: browsing linked folders is on, and
			// only the five image types open internally.
			settings.Load(null);
			Assert.True(PlugIn.PreviewEventProcessor.BrowseLinkedFolders);
			Assert.Equal(new[] { "bmp", "jpg", "jpeg", "gif", "png" }, PlugIn.PreviewEventProcessor.FileTypesOpenInternal);
		}
	}
}
