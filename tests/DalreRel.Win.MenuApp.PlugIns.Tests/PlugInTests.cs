/*
 * Tests the plug-ins of the plug-in assembly one by one, creating each the way its catalog entry
 * names it and driving it through its interfaces, while the static fakes in Services stand in for
 * the session and the host. The catalog is the XML file shipped beside the test assembly: Create
 * loads an entry's assembly and type, and CreateDepending takes a type from an owner's
 * PlugInCreateDependingAttribute. Each test starts from Services.Reset and a fresh temporary
 * directory, which Dispose deletes. Get and Field reach private state of a plug-in by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DalreRel.Win.MenuApp.BrowserAccessRules;
using DalreRel.Win.MenuApp.PlugIns.BrowserRules;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Xunit;

namespace DalreRel.Win.MenuApp.PlugIns.Tests
{
	/// <summary>
	/// Parallel runs are off because every test in this collection writes the same static Services
	/// state (config params, host answer, last message). Run side by side, tests would read each
	/// other's values.
	/// </summary>
	[CollectionDefinition("PlugIn services", DisableParallelization = true)]
	public class PlugInServicesCollection { }

	[Collection("PlugIn services")]
	public partial class PlugInTests : IDisposable
	{
		/// <summary>
		/// xUnit builds one instance per test, so each test gets its own directory name and never
		/// sees files another test left behind.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "plugins-" + Guid.NewGuid().ToString("N"));

		public PlugInTests()
		{
			// Clears the config params, host answer, development flag and last message an earlier
			// test set; the mocks and their setups stay in place.
			Services.Reset();
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			// The delete is recursive, so the "bin" folder and Maintenance.ini written by the
			// maintenance test go with it.
			Directory.Delete(_dir, true);
		}

		/// <summary>
		/// One plugin element of the catalog. MinNetFxVersion stays null when the element has no
		/// such child.
		/// </summary>
		private class Entry
		{
			public string Name, TypeName, AssemblyFile;
			public Version MinNetFxVersion;
		}

		/// <summary>The plug-in of a catalog entry, created as the PlugInManager creates it.</summary>
		internal static T Create<T>() where T : IPlugIn
		{
			// Entries are matched on the simple type name, so Single throws unless exactly one
			// entry carries that name.
			var entry = _Catalog().Single(e => e.Name == typeof(T).Name);
			// TypeName is assembly-qualified, and the text before its first comma is the full type
			// name. GetType is called without throwing and ignoring case, so an unknown name gives
			// null and CreateInstance then throws.
			var type = Assembly.LoadFrom(entry.AssemblyFile).GetType(entry.TypeName.Substring(0, entry.TypeName.IndexOf(',')), false, true);
			return (T)Activator.CreateInstance(type);
		}

		/// <summary>A plug-in that a catalog plug-in demands, created as the PlugInManager creates it.</summary>
		internal static T CreateDepending<TOwner, T>() where T : IPlugIn
		{
			// The owner type must carry the attribute and list T exactly once; otherwise Single
			// throws.
			var attribute = typeof(TOwner).GetCustomAttribute<PlugInCreateDependingAttribute>();
			return (T)Activator.CreateInstance(attribute.DependingPlugIns.Single(t => t == typeof(T)));
		}

		private static object Get(object o, string property)
		{
			// Reads a public instance property by name. This is used for the maintenance result,
			// whose type the tests never name.
			return o.GetType().GetProperty(property).GetValue(o);
		}

		/// <summary>The shipped catalog beside the plug-in assembly.</summary>
		private static Entry[] _Catalog()
		{
			// The catalog name is fixed and looked up in the test assembly's folder, so the build
			// must copy it there. Each entry's Assembly element is resolved against that same
			// folder.
			var file = Path.Combine(Path.GetDirectoryName(typeof(PlugInTests).Assembly.Location), "DalreRel.Win.MenuApp.PlugIns.amsplugin");
			// Each plugin element under the root becomes one entry. A missing child element casts
			// to a null string.
			return XDocument.Load(file).Root.Elements("plugin").Select(p => new Entry
			{
				Name = (string)p.Element("Name"),
				TypeName = (string)p.Element("Type"),
				AssemblyFile = Path.Combine(Path.GetDirectoryName(file), (string)p.Element("Assembly")),
				MinNetFxVersion = p.Element("MinNetFxVersion") == null ? null : new Version((string)p.Element("MinNetFxVersion")),
			}).ToArray();
		}

		[Fact]
		public void Catalog_ListsEveryPlugIn_SignedAndLoadable_WpfAndWebView2NotOnThisMachine()
		{
			var entries = _Catalog();

			// The count is fixed, so adding or removing a catalog entry means changing this
			// number.
			Assert.Equal(19, entries.Length);
			foreach (var entry in entries)
			{
				// Every entry must carry the same public key token in its type name.
				Assert.Contains("PublicKeyToken=e9f87b8dc7233a56", entry.TypeName);
				var type = Assembly.LoadFrom(entry.AssemblyFile).GetType(entry.TypeName.Substring(0, entry.TypeName.IndexOf(',')), false, true);
				Assert.True(typeof(IPlugIn).IsAssignableFrom(type), entry.TypeName);
				// The entry name must equal the type's simple name, because Create looks entries
				// up by that name.
				Assert.Equal(type.Name, entry.Name);
			}
			// Mono is no .NET Framework 4.8: the WPF and WebView2 entries stay out, all others load.
			var skipped = entries.Where(e => !LoadConditionHelper.EvalNetFxVersion(e.MinNetFxVersion, null)).Select(e => e.Name).OrderBy(n => n);
			Assert.Equal(new[] { "WebView2BrowserFormFactory", "WebView2BrowserFormProtocolHandler", "WpfApplicationEarlyInitializer" }, skipped);
		}

		[Fact]
		public void AccessRules_FirstMatchingRuleDecides()
		{
			// Rules are separated by semicolons; a leading "-" denies and "+" allows. The patterns
			// are a host wildcard, an address with a wildcard, and a regular expression anchored
			// by ^ and $.
			Services.ConfigParams["BROWSER_ACCESS_RULES"] = "-*.example.org; +https://*.example.org/public/*; -^http://10\\.0\\.0\\.\\d+/.*$; +http://intranet/app*";
			IBrowserAccessFilter filter = Create<BrowserAccessRulesProcessor>();

			// This address matches both the first rule (deny) and the second (allow), and comes
			// back Deny, so the earlier rule decides.
			Assert.Equal(BrowserAccessCredential.Deny, filter.CheckAccessPermission(new Uri("https://www.example.org/public/x"), "https://www.example.org/public/x"));
			Assert.Equal(BrowserAccessCredential.Deny, filter.CheckAccessPermission(new Uri("http://10.0.0.7/a"), "http://10.0.0.7/a"));
			// The host is written in capitals but matches the lower-case rule, so the host is
			// compared without case.
			Assert.Equal(BrowserAccessCredential.Allow, filter.CheckAccessPermission(new Uri("http://INTRANET/app/start?x=1"), "http://INTRANET/app/start?x=1"));
			// scheme and path must match too; no matching rule leaves the decision to others
			Assert.Equal(BrowserAccessCredential.None, filter.CheckAccessPermission(new Uri("ftp://intranet/app"), "ftp://intranet/app"));
			// The host matches the last rule but the path does not start with its prefix, so no
			// rule applies.
			Assert.Equal(BrowserAccessCredential.None, filter.CheckAccessPermission(new Uri("http://intranet/other"), "http://intranet/other"));
		}

		[Fact]
		public void AccessRules_DefaultAllowsAll_InvalidRulesAreSkipped()
		{
			// Reset removed BROWSER_ACCESS_RULES, and with no rules every address is allowed.
			IBrowserAccessFilter filter = Create<BrowserAccessRulesProcessor>();
			Assert.Equal(BrowserAccessCredential.Allow, filter.CheckAccessPermission(new Uri("http://any.host/x"), "http://any.host/x"));

			// The first two rules have no usable pattern and are dropped, leaving only "-*", which
			// denies every address.
			Services.ConfigParams["BROWSER_ACCESS_RULES"] = "+; -http://; -*";
			filter = Create<BrowserAccessRulesProcessor>();
			Assert.Equal(BrowserAccessCredential.Deny, filter.CheckAccessPermission(new Uri("http://any.host/x"), "http://any.host/x"));
		}

		[Fact]
		public void LegacyRedirectRules_RedirectOrKeep()
		{
			// These rules are separated by commas; "-" keeps the page in this browser and "+"
			// sends it to the legacy browser.
			Services.ConfigParams["BROWSER_LEGACY_REDIRECT_RULES"] = "-http://legacy.local/new/*, +*.legacy.local, +http://legacy.local";
			var filter = Create<BrowserLegacyRedirectFilter>();

			// The path is under the "-" rule and also on the host of the last "+" rule; the first
			// rule wins, so the page is not redirected.
			Assert.Equal(BrowserLegacyRedirection.DoNotRedirect, filter.CheckRedirection(new Uri("http://legacy.local/new/page"), "http://legacy.local/new/page"));
			Assert.Equal(BrowserLegacyRedirection.RedirectToLegacyBrowser, filter.CheckRedirection(new Uri("http://www.legacy.local/"), "http://www.legacy.local/"));
			// The last rule has no path, yet it covers this path on its host.
			Assert.Equal(BrowserLegacyRedirection.RedirectToLegacyBrowser, filter.CheckRedirection(new Uri("http://legacy.local/old"), "http://legacy.local/old"));
			// No rule matches, so the result stays Undefined.
			Assert.Equal(BrowserLegacyRedirection.Undefined, filter.CheckRedirection(new Uri("http://other/"), "http://other/"));
		}

		[Fact]
		public void AddressAliases_FromTheHost_MapBothWays_LongestMatchWins()
		{
			// Fake host answer to the alias request. Parameters other than event and eventid
			// become aliases; the Archive value lies under the Docs value.
			Services.MessageResult = "<event name=\"frontend.getaddressaliases.result\">" +
				"<parameter name=\"event\" type=\"string\">frontend.getaddressaliases</parameter>" +
				"<parameter name=\"eventid\" type=\"string\">{5f1b6a32-3d3e-4c6b-9d55-0d7b8d3c1e11}</parameter>" +
				"<parameter name=\"Docs\" type=\"string\">http://127.0.0.1/docs/</parameter>" +
				"<parameter name=\"Archive\" type=\"string\">http://127.0.0.1/docs/archive</parameter></event>";
			// Creates the directory the way WorkspacesToolWindow's attribute demands; Register
			// then sends the alias request to the fake host.
			var directory = CreateDepending<Workspaces.WorkspacesToolWindow, AddressAliasDirectory>();
			((IPlugInManagerRegister)directory).Register(null);

			Assert.Equal("frontend.getaddressaliases", Services.LastMessage.Event);
			// The alias name is matched without case, and the rest of the address, including the
			// query, is appended after the value.
			Assert.Equal("http://127.0.0.1/docs/archive/2024?id=1", directory.GetAddress("%archive%/2024?id=1"));
			// StartPage was not sent by the host; it resolves to the HomeUrl set on the
			// MdiParentForm mock.
			Assert.Equal("http://127.0.0.1/home", directory.GetAddress("%StartPage%"));
			// An unknown alias is returned unchanged.
			Assert.Equal("%docsx%/a", directory.GetAddress("%docsx%/a"));
			// Both Docs and Archive are prefixes of this address; the longer Archive value is the
			// one used.
			Assert.Equal("%Archive%/2024", directory.GetSystemIndependentAddress("http://127.0.0.1/docs/archive/2024"));
			Assert.Equal("%Docs%/other", directory.GetSystemIndependentAddress("http://127.0.0.1/docs/other"));
			// The Docs value ends in a slash, yet the address without that slash still maps to the
			// alias.
			Assert.Equal("%Docs%", directory.GetSystemIndependentAddress("http://127.0.0.1/docs"));
			// Shares the Docs text up to "doc" but not a whole path segment, so no alias applies.
			Assert.False(directory.CanGetSystemIndependentAddress("http://127.0.0.1/documents"));
		}

		[Fact]
		public void AddressAliases_ARelativeValue_IsKept_AndTheOthersStillRegister()
		{
			// This answer has no event or eventid parameters, and the Shared value is relative.
			Services.MessageResult = "<event name=\"frontend.getaddressaliases.result\">" +
				"<parameter name=\"Shared\" type=\"string\">files/shared</parameter>" +
				"<parameter name=\"Docs\" type=\"string\">http://127.0.0.1/docs/</parameter></event>";
			var directory = CreateDepending<Workspaces.WorkspacesToolWindow, AddressAliasDirectory>();
			((IPlugInManagerRegister)directory).Register(null);

			// A relative value is put in as it stands and does not stop the Docs alias from
			// registering.
			Assert.Equal("files/shared/a.txt", directory.GetAddress("%Shared%/a.txt"));
			Assert.Equal("http://127.0.0.1/docs/a", directory.GetAddress("%Docs%/a"));
			Assert.Equal("%Shared%/a.txt", directory.GetSystemIndependentAddress("files/shared/a.txt"));
		}

		[Fact]
		public void MaintenanceIni_LogonDisabled_Schedule_AndMessage()
		{
			// Maintenance.ini is written to the parent of this backend folder and is read from
			// there.
			Directory.CreateDirectory(Path.Combine(_dir, "bin"));
			Services.BackendPath = Path.Combine(_dir, "bin");
			var processor = Create<RemoteShutdownProcessor>();
			// The check is private and invoked by reflection. Get reads its result, whose type is
			// not public to the test.
			var check = typeof(RemoteShutdownProcessor).GetMethod("_CheckMaintenanceIni", BindingFlags.NonPublic | BindingFlags.Instance);
			var mode = check.Invoke(processor, null);
			// With no file present, logon stays enabled and there is no schedule.
			Assert.False((bool)Get(mode, "LogonDisabled"));
			Assert.Null(Get(mode, "LogoffBySchedule"));

			// A schedule in year-month-day "T" hour:minute form is parsed, and Message is returned
			// as MaintenanceMessage.
			File.WriteAllText(Path.Combine(_dir, "Maintenance.ini"), "[Maintenance]\r\nLogonDisabled=1\r\nLogoffBySchedule=2026-12-24T18:30\r\nMessage=Update tonight\r\n");
			mode = check.Invoke(processor, null);
			Assert.True((bool)Get(mode, "LogonDisabled"));
			Assert.Equal(new DateTime(2026, 12, 24, 18, 30, 0), (DateTime?)Get(mode, "LogoffBySchedule"));
			Assert.Equal("Update tonight", (string)Get(mode, "MaintenanceMessage"));

			// LogonDisabled=0 reads as false, and seconds in the schedule are kept.
			File.WriteAllText(Path.Combine(_dir, "Maintenance.ini"), "[Maintenance]\r\nLogonDisabled=0\r\nLogoffBySchedule=2026-12-24T18:30:15\r\n");
			mode = check.Invoke(processor, null);
			Assert.False((bool)Get(mode, "LogonDisabled"));
			Assert.Equal(new DateTime(2026, 12, 24, 18, 30, 15), (DateTime?)Get(mode, "LogoffBySchedule"));

			// A day-first dotted date is not accepted, so the schedule stays null.
			File.WriteAllText(Path.Combine(_dir, "Maintenance.ini"), "[Maintenance]\r\nLogoffBySchedule=24.12.2026 18:30\r\n");
			mode = check.Invoke(processor, null);
			Assert.Null(Get(mode, "LogoffBySchedule"));
		}
	
		internal static T Field<T>(object o, string name)
		{
			// Reads a non-public instance field, which is how the tests reach the tool window's
			// designer controls.
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		[Fact]
		public void EventTrace_RecordsWhileStarted_Filters_Clears()
		{
			var trace = Create<ExternalEventTrace.ExternalEventTraceToolWindow>();
			var list = Field<System.Windows.Forms.ListBox>(trace, "listBoxEvents");
			var filter = Field<System.Windows.Forms.ComboBox>(trace, "comboBoxFilter");
			IExternalEventProcessor events = trace;

			// Nothing is recorded before Start is clicked.
			events.ProcessEvent(new ExternalEventData("preview", "1"));
			Assert.Empty(list.Items);

			// After Start, events arriving through IExternalEventProcessor and through
			// IExternalMessageProcessor both add an entry.
			Field<System.Windows.Forms.Button>(trace, "bttnStart").PerformClick();
			events.ProcessEvent(new ExternalEventData("preview", "2"));
			((IExternalMessageProcessor)trace).ProcessExternalEvent(IntPtr.Zero, new ExternalEventData("analysis.save", "3"));
			Assert.Equal(2, list.Items.Count);

			// The text is padded with spaces, yet "analysis.refreshdata" still passes the Include
			// filter, so the filter text is used without the padding.
			Field<System.Windows.Forms.TextBox>(trace, "textBoxFilter").Text = " analysis ";
			filter.SelectedIndex = 1; // Include
			events.ProcessEvent(new ExternalEventData("preview", "4"));
			events.ProcessEvent(new ExternalEventData("analysis.refreshdata", "5"));
			filter.SelectedIndex = 2; // Exclude
			events.ProcessEvent(new ExternalEventData("analysis.close", "6"));
			events.ProcessEvent(new ExternalEventData("contexteditable", "7"));
			// Include dropped "preview" (4) and kept 5; Exclude dropped 6 and kept 7. Entries 2
			// and 3 came before the filter was set.
			Assert.Equal(new[] { "2", "3", "5", "7" }, list.Items.Cast<ExternalEventTrace.ExternalEventDataWrapper>().Select(i => i.ExternalEventData.EventId));

			// Stop ends recording but keeps the list; only Clear empties it.
			Field<System.Windows.Forms.Button>(trace, "bttnStop").PerformClick();
			events.ProcessEvent(new ExternalEventData("contexteditable", "8"));
			Assert.Equal(4, list.Items.Count);
			Field<System.Windows.Forms.Button>(trace, "bttnClear").PerformClick();
			Assert.Empty(list.Items);
		}

		[Fact]
		public void DragDropPreprocessing_TakesTheHostsAttributes()
		{
			// The cancel parameter in the answer is empty. Parameters in the amsdocinfo group are
			// taken under their own names, and those in the dms group with a "DMS/" prefix.
			Services.MessageResult = "<event name=\"dms.preprocessdragdrop.result\">" +
				"<parameter name=\"cancel\"></parameter>" +
				"<parameters name=\"amsdocinfo\"><parameter name=\"Title\">Offer 4711</parameter><parameter name=\"Type\">Offer</parameter></parameters>" +
				"<parameters name=\"dms\"><parameter name=\"Title\">DMS title</parameter></parameters></event>";
			IDocumentPreprocessor preprocessor = Create<DocumentProcessing.CommonDocumentPreprocessor>();
			// Cancel is preset to "0". The empty cancel in the answer leaves it at "0", as the
			// later assert shows.
			var attributes = new System.Collections.Generic.Dictionary<string, string> { { "cancel", "0" } };
			string fileName = "offer.pdf";
			FileInfo current = new FileInfo(Path.Combine(_dir, "copy.pdf"));

			preprocessor.PreprocessFileOnPath(ref fileName, new FileInfo(Path.Combine(_dir, "offer.pdf")), ref current, attributes);

			Assert.Equal("dms.preprocessdragdrop", Services.LastMessage.Event);
			// The request carries the file name and the full path of the current file.
			Assert.Equal("offer.pdf", (string)Services.LastMessage["filename"]);
			Assert.Equal(Path.Combine(_dir, "copy.pdf"), (string)Services.LastMessage["filepathcurrent"]);
			Assert.Equal("0", attributes["cancel"]);
			Assert.Equal("Offer 4711", attributes["Title"]);
			Assert.Equal("Offer", attributes["Type"]);
			Assert.Equal("DMS title", attributes["DMS/Title"]);

			// A second answer sets cancel to "1". A null original file still leads to a request
			// and an answer.
			Services.MessageResult = "<event name=\"dms.preprocessdragdrop.result\"><parameter name=\"cancel\">1</parameter></event>";
			preprocessor.PreprocessFileOnPath(ref fileName, null, ref current, attributes);
			Assert.Equal("1", attributes["cancel"]);
		}
	
		[Fact]
		public void OutlookMessagePreprocessing_NamesTheFileBySentTime_AndTakesSubjectAndText()
		{
			const string outlookKey = @"SOFTWARE\Clients\Mail\Microsoft Outlook";
			// Outlook on this machine: its ProgID among the classes, its MAPI library (the mapi32 stand-in beside the tests)
			using (var key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"Outlook.Application\CLSID"))
				key.SetValue("", "{0006F03A-0000-0000-C000-000000000046}");
			// The preprocessor looks the library path up under this key as DLLPathEx.
			using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(outlookKey))
				key.SetValue("DLLPathEx", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libmapi32.so"));
			string file = Path.Combine(_dir, "mail.msg");
			var sent = new DateTime(2024, 3, 5, 9, 31, 0, DateTimeKind.Utc);
			// Writes a real .msg file with MsgKit. Its ReceivedOn is the UTC time that the file
			// name and DateTimeSent are built from.
			using (var email = new MsgKit.Email(new MsgKit.Sender("anna@demo.example", "Anna"), "Angebot 4711"))
			{
				email.Recipients.AddTo("jan@beispiel.example", "Jan");
				email.ReceivedOn = sent;
				email.BodyText = "Hallo Jan";
				email.Save(file);
			}
			try
			{
				Services.ConfigParams["PIM_APPLICATION"] = "OL";
				// Register and ThreadBind come before preprocessing and ThreadUnbind after, the
				// order in which the preprocessor is used.
				IDocumentPreprocessor preprocessor = Create<DocumentProcessing.OutlookMailMessagePreprocessor>();
				((IPlugInManagerRegister)preprocessor).Register(null);
				preprocessor.ThreadBind();
				Assert.True(preprocessor.CanHandleFileExtension(".msg"));
				string fileName = "Angebot.msg";
				FileInfo current = null;
				var attributes = new System.Collections.Generic.Dictionary<string, string>();

				preprocessor.PreprocessFileOnPath(ref fileName, new FileInfo(file), ref current, attributes);
				preprocessor.ThreadUnbind();

				// The format ends in a space and " - " follows it, so a local sent time of 09:31
				// gives a name ending in "09.31  - Angebot.msg", with two spaces before the dash.
				Assert.Equal(sent.ToLocalTime().ToString("yyyy-MM-dd - HH.mm ") + " - Angebot.msg", fileName);
				Assert.Equal("Angebot 4711", attributes["Description"]);
				// The sent time is stored as local time in sortable "s" form.
				Assert.Equal(sent.ToLocalTime().ToString("s"), attributes["DateTimeSent"]);
				Assert.Equal("Hallo Jan", attributes["FullTextExtract"]);
			}
			finally
			{
				// Runs even when an assert fails, so no registry entries are left behind for other
				// tests.
				Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("Outlook.Application", false);
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(outlookKey, false);
			}
		}

		private static ITool Tool(string key)
		{
			// Only Key is set up; every other member returns Moq's defaults.
			var tool = new Moq.Mock<ITool>();
			tool.Setup(t => t.Key).Returns(key);
			return tool.Object;
		}

		[Fact]
		public void StyleLoader_LoadsEmbeddedStyles_OnlyInDevelopmentMode()
		{
			IMenuExtension loader = Create<Style.StyleLoader>();
			// Clears any style library an earlier test loaded, since StyleManager is static.
			Infragistics.Win.AppStyling.StyleManager.Reset();

			// Outside development mode the loader returns true and loads no library.
			Assert.True(loader.ProcessMenuClick(null, Tool("StyleLoader_Embedded_#draderex60")));
			Assert.Null(Infragistics.Win.AppStyling.StyleManager.StyleLibraryName);

			Services.Development = true;
			Assert.False(loader.ProcessMenuClick(null, Tool("StyleLoader_Embedded_#draderex60")));
			// In development mode the embedded style is loaded, and the library name then reads
			// "stream".
			Assert.Equal("stream", Infragistics.Win.AppStyling.StyleManager.StyleLibraryName);
			// The Disable entry unloads the library again.
			Assert.False(loader.ProcessMenuClick(null, Tool("StyleLoader_Disable")));
			Assert.Null(Infragistics.Win.AppStyling.StyleManager.StyleLibraryName);
			// an unknown embedded style loads nothing
			Assert.False(loader.ProcessMenuClick(null, Tool("StyleLoader_Embedded_#draderex10")));
			Assert.Null(Infragistics.Win.AppStyling.StyleManager.StyleLibraryName);
		}
	}
}
