/*
 * Runs the program's entry point against the demo system on an STA thread and drives it from
 * Application.Idle through a list of steps, the way a user would. Run first resets the
 * process-wide statics, answers message boxes, closes error forms, and fails if the program does
 * not end, a step throws or 60 seconds pass. The helpers reach private fields and methods of the
 * main window, the toolbars manager and the service windows by reflection to type into the address
 * bar, click tools, open menus and read a service window's list. Each test collects values inside
 * its steps and asserts them after the program has ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Infragistics.Win.UltraWinToolbars;
using Xunit;

namespace DalreRel.Win.MenuApp.Tests
{
	/// <summary>
	/// The browser window and navigation, used as the user uses them: the program runs from its entry point on
	/// the demo system, the test types into the address bar, clicks tools and menu entries and plays the
	/// engine's callbacks, one step per idle time.
	/// </summary>
	[Collection("program")]
	public class BrowserTests : IDisposable
	{
		/// <summary>
		/// Passed to the program as -apppath.
		/// </summary>
		private static readonly string _demo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demo-system", "bin");
		/// <summary>
		/// A per-test user folder. The constructor points XDG_DATA_HOME and XDG_CONFIG_HOME at it,
		/// so the program's per-user files land there and are deleted in Dispose.
		/// </summary>
		private readonly string _userData = Path.Combine(Path.GetTempPath(), "menuapp-" + Guid.NewGuid().ToString("N"));
		private readonly List<string> _messageBoxes = new List<string>();
		private readonly List<string> _errors = new List<string>();

		public BrowserTests()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", _userData);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _userData);
		}

		public void Dispose()
		{
			// Clears the plug-in path that some tests set, so later tests load plug-ins as usual.
			Environment.SetEnvironmentVariable("draderexClientPluginPath", null);
			if (Directory.Exists(_userData))
				Directory.Delete(_userData, true);
		}

		/// <summary>
		/// Runs the program's Main with the demo user on an STA thread and works off the steps, one whenever the
		/// program waits for input and the step before has returned true; the last step ends the program.
		/// Message boxes are recorded and answered OK; error forms are recorded and closed.
		/// </summary>
		/// <summary>
		/// Each run starts as a new process of the program does, and leaves none behind: without the services
		/// an earlier run registered process-wide.
		/// </summary>
		internal static void ResetProcess()
		{
			// Nulls every non-public static interface field of PlugIn, then the _current instance
			// of PlugInManager and of the session factory, which is found by its type name.
			foreach (var field in typeof(PlugIn).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.FieldType.IsInterface))
				field.SetValue(null, null);
			typeof(PlugInManager).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(MainForm).Assembly.GetTypes().First(t => t.Name == "AMSpp32SessionFactory").GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		private void Run(params Func<bool>[] steps)
		{
			// Reset first, so services registered by an earlier run are not picked up by this one.
			ResetProcess();
			Exception error = null;
			var thread = new Thread(() =>
			{
				// The step counter, the running flag and the start time are used only by the idle
				// handler on this thread.
				int step = 0;
				bool running = false;
				var started = DateTime.Now;
				EventHandler idle = (s, e) =>
				{
					// Message boxes are found by type name, and the texts of their non-empty
					// controls are joined with spaces. Setting DialogResult closes the modal box.
					foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
					{
						_messageBoxes.Add(string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t))));
						box.DialogResult = DialogResult.OK;
					}
					// Only visible error forms are recorded and closed.
					foreach (var ef in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "ExceptionHandlingForm" && f.Visible).ToList())
					{
						_errors.Add(string.Join("\n", ef.Controls.Cast<Control>().Select(c => c.Text)));
						ef.Close();
					}
					// a step that opens a modal window runs its message loop: the steps wait until it has returned
					if (running)
						return;
					try
					{
						running = true;
						// A step that returns false is tried again on a later idle; the counter
						// moves on only on true.
						if (step < steps.Length && steps[step]())
							step++;
						// Moving past the last index makes ExitThread run once. With two steps the
						// counter goes 0, 1, 2, then 3 as the thread exits.
						if (step == steps.Length)
						{
							step++;
							Application.ExitThread();
						}
					}
					catch (Exception ex)
					{
						error = ex;
						// A throwing step stops all further steps and the timeout check; its
						// exception is reported after Join.
						step = steps.Length + 1;
						Application.ExitThread();
					}
					finally
					{
						running = false;
					}
					// The timeout is measured from the thread's start and applies only while steps
					// remain.
					if (step <= steps.Length && DateTime.Now - started > TimeSpan.FromSeconds(60))
					{
						_errors.Add("timed out at step " + step);
						step = steps.Length + 1;
						Application.ExitThread();
					}
				};
				Application.Idle += idle;
				try
				{
					// Main runs the message loop and returns once ExitThread has ended it.
					typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-apppath=" + _demo, "-u:demo", "-m:1" } });
				}
				catch (Exception e)
				{
					// An exception from a step is kept in preference to one from Main.
					error = error ?? e;
				}
				finally
				{
					Application.Idle -= idle;
				}
			});
			// WinForms and the COM browser need a single-threaded apartment.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// The reset runs only once the thread has ended, so a program still running keeps its
			// services.
			bool ended = thread.Join(TimeSpan.FromSeconds(120));
			if (ended)
				ResetProcess();
			Assert.True(ended, "the program did not end");
			Assert.Null(error);
		}

		private static MainForm Main
		{
			// Only a visible main form at full opacity counts as the main window.
			get { return Application.OpenForms.OfType<MainForm>().FirstOrDefault(f => f.Visible && f.Opacity == 1); }
		}

		private static bool Started()
		{
			// The first step of each test; it returns false until the main window and at least one
			// MDI child exist.
			return Main != null && PlugIn.MdiManager.AllChildForms.Length > 0;
		}

		private static BrowserForm Active
		{
			get { return PlugIn.MdiManager.ActiveMdiChildForm as BrowserForm; }
		}

		private static BrowserForm[] Browsers
		{
			get { return PlugIn.MdiManager.AllChildForms.OfType<BrowserForm>().ToArray(); }
		}

		/// <summary>The window the service of the active browser window shows (the engine's service form).</summary>
		private static Form ServiceWindow(BrowserForm browser)
		{
			var document = browser.CurrentDRADEREXDocument;
			// Null when the browser holds no DRADEREX document, or when the document's window is
			// not a Form.
			return document == null ? null : Control.FromHandle(document.GetWindowHandle()) as Form;
		}

		private static UltraToolbarsManager Ultra
		{
			get
			{
				var wrapper = PlugIn.MenuProvider.ToolbarsManager;
				// The wrapper keeps the UltraToolbarsManager in a private field.
				return (UltraToolbarsManager)wrapper.GetType().GetField("_toolbarsManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wrapper);
			}
		}

		/// <summary>Clicks a tool of the main window's menus as its menu item does.</summary>
		private static void Click(ToolBase tool)
		{
			// Invoking the manager's OnToolClick raises the tool's click the way its menu item
			// does.
			Ultra.GetType().GetMethod("OnToolClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Ultra, new object[] { tool });
		}

		private static void Click(string key)
		{
			Click(Ultra.Tools[key]);
		}

		/// <summary>Opens a menu as the user does, which fills its dynamic entries.</summary>
		private static PopupMenuTool Open(string key)
		{
			var menu = (PopupMenuTool)Ultra.Tools[key];
			// FillDropDown is given a throwaway item collection; what matters is that it adds the
			// dynamic entries to menu.Tools.
			Ultra.GetType().GetMethod("FillDropDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Ultra, new object[] { new ToolStripDropDownMenu().Items, menu });
			return menu;
		}

		/// <summary>Types the text into the address bar and presses Enter.</summary>
		private static void Type(string text)
		{
			var addressBar = (ComboBox)typeof(MainForm).GetField("_addressBarTool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
			// SelectedItem is cleared first, so an item chosen before does not stay selected over
			// the typed text.
			addressBar.SelectedItem = null;
			addressBar.Text = text;
			// Raises KeyDown with Return directly through Control.OnKeyDown.
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(addressBar, new object[] { new KeyEventArgs(Keys.Return) });
		}

		private static ComboBox AddressBar
		{
			get { return (ComboBox)typeof(MainForm).GetField("_addressBarTool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main); }
		}

		private static Form OpenForm(string typeName)
		{
			return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
		}

		private static string[] Lines(Form serviceWindow)
		{
			// Reads the first ListBox of the service window; its items must be strings, or Cast
			// throws.
			return serviceWindow.Controls.OfType<ListBox>().First().Items.Cast<string>().ToArray();
		}

		private static IEnumerable<string> Captions(IEnumerable<ToolBase> tools)
		{
			foreach (var tool in tools)
			{
				// Depth first: each tool's caption, then the captions inside it if it is a popup
				// menu.
				yield return tool.SharedProps.Caption;
				var menu = tool as PopupMenuTool;
				if (menu != null)
					foreach (var caption in Captions(menu.Tools.Cast<ToolBase>()))
						yield return caption;
			}
		}

		[Fact]
		public void AddressBar_ServiceLinkWithParameters_OpensTheServiceWindowInsideABrowserWindow()
		{
			BrowserForm browser = null;
			Form service = null;
			Control parent = null;
			string[] completion = null, lines = null;
			Run(Started, () =>
			{
				Type("draderex:ADRESSEN?id=1");
				browser = Browsers.FirstOrDefault(b => b.Address.StartsWith("draderex:"));
				service = ServiceWindow(browser);
				parent = service.Parent;
				// Walks up to the nearest BrowserForm, which shows that the service window is
				// embedded and not top-level.
				while (parent != null && !(parent is BrowserForm))
					parent = parent.Parent;
				completion = AddressBar.AutoCompleteCustomSource.Cast<string>().ToArray();
				lines = Lines(service);
				return true;
			});

			Assert.Equal("draderex:ADRESSEN?id=1", browser.Address);
			Assert.Equal("ADRESSEN", browser.Text);
			Assert.Same(browser, parent);
			Assert.False(service.TopLevel);
			Assert.Contains("id = 1", lines);
			// Typing the link adds the service caption to the address bar's completion list.
			Assert.Contains("Adressen", completion);
			Assert.Empty(_messageBoxes);
			Assert.Empty(_errors);
		}

		/// <summary>Chooses the link of a service window that starts with the text, as a double click does.</summary>
		private static void OpenLink(Form serviceWindow, string start)
		{
			// Reads the service window's private Links list, picks the first entry with the given
			// start, and opens it as a double click would.
			var links = (ListBox)serviceWindow.GetType().GetField("Links", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(serviceWindow);
			links.SelectedItem = links.Items.Cast<string>().First(l => l.StartsWith(start));
			serviceWindow.GetType().GetMethod("OpenSelectedLink", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(serviceWindow, null);
		}

		[Fact]
		public void AddressBar_ServiceNameAndLinksOfServiceWindows_OpenTheirServices()
		{
			var opened = new List<string>();
			Run(Started, () =>
			{
				Type("Adressen");
				opened.Add(Active.Address + " " + Active.Text);
				// The AUFTRAEGE window is opened in a new window, and its links are then chosen
				// one by one.
				var auftraege = ServiceWindow((BrowserForm)PlugIn.MdiParentForm.BrowserNavigate("draderex:AUFTRAEGE?adr=2", BrowserNavigateFlag.OpenNewWindow));
				foreach (var link in new[] { "draderex:ADRESSEN", "amsdoc:", "draderex://./" })
				{
					OpenLink(auftraege, link);
					var detail = Browsers.Last();
					opened.Add(detail.Address + " " + detail.Text + " " + detail.Visible + " " + detail.ParentIdent);
				}
				return true;
			});

			// Each chosen link opens a visible window whose ParentIdent is AUFTRAEGE.
			Assert.Equal(new[] { "draderex:ADRESSEN?tab=overview ADRESSEN", "draderex:ADRESSEN?id=2 ADRESSEN True AUFTRAEGE", "amsdoc:ADRESSEN?id=2 ADRESSEN True AUFTRAEGE", "draderex://ARTIKEL ARTIKEL True AUFTRAEGE" }, opened);
			Assert.Empty(_messageBoxes);
			Assert.Empty(_errors);
		}

		[Fact]
		public void AddressBar_ServiceTheUserMayNotStart_ReportsTheFailureAndLeavesNoWindow()
		{
			int before = 0, after = 0;
			Run(Started, () =>
			{
				before = PlugIn.MdiManager.AllChildForms.Length;
				Type("draderex:UNBEKANNT");
				return true;
			}, () =>
			{
				// Runs one idle later and counts only windows not being closed, so a window torn
				// down after the failure does not count.
				after = PlugIn.MdiManager.AllChildForms.Count(c => !c.IsClosing);
				return true;
			});

			Assert.Equal(before, after);
			// The failure is reported by exactly one message box.
			Assert.Single(_messageBoxes);
		}

		[Fact]
		public void Links_OfEachScheme_GoToTheirHandlers()
		{
			var results = new Dictionary<string, string>();
			bool aboutReturned = false;
			Run(Started, () =>
			{
				var file = (BrowserForm)PlugIn.MdiParentForm.BrowserNavigate(PlugIn.MdiParentForm.HomeUrl, BrowserNavigateFlag.OpenNewWindow);
				// The home URL opens as a page with no DRADEREX document, and its title equals the
				// URL.
				results["file"] = (file.GetCurrentDocument<mshtml.IHTMLDocument2>().title == PlugIn.MdiParentForm.HomeUrl) + " " + (file.CurrentDRADEREXDocument == null);
				// The about dialog is modal. Opened through BeginInvoke, it appears after this
				// step returns, so its message loop can drive the next steps; the running guard
				// would otherwise hold them back.
				Main.BeginInvoke((Action)(() =>
				{
					PlugIn.MdiParentForm.BrowserNavigate("amshelp://about", BrowserNavigateFlag.DefaultOpenAction);
					aboutReturned = true;
				}));
				return true;
			}, () =>
			{
				// Retried until the dialog is visible.
				var about = OpenForm("AboutDialog");
				if (about == null)
					return false;
				results["amshelp"] = about.GetType().Name;
				about.Close();
				return true;
			}, () => aboutReturned);

			Assert.Equal("True True", results["file"]);
			Assert.Equal("AboutDialog", results["amshelp"]);
			Assert.Empty(_errors);
		}

		[Fact]
		public void WebPages_TheAccessRulesAllowOpen_OthersShowTheAccessDeniedPage()
		{
			var pages = new List<string>();
			var allowed = Path.Combine(_userData, "page.html");
			Directory.CreateDirectory(_userData);
			File.WriteAllText(allowed, "<html><head><title>Local page</title></head><body>text</body></html>");
			// the access rules of the demo system are applied by the plug-in of 041, from the program's folder
			Environment.SetEnvironmentVariable("draderexClientPluginPath", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "bin")));
			Run(Started, () =>
			{
				foreach (var url in new[] { new Uri(allowed).AbsoluteUri, "http://example.invalid/page.html" })
				{
					var browser = (BrowserForm)PlugIn.MdiParentForm.BrowserNavigate(url, BrowserNavigateFlag.OpenNewWindow);
					pages.Add(browser.Address + " " + browser.GetCurrentDocument<mshtml.IHTMLDocument2>().title);
				}
				return true;
			});

			Assert.Equal(new Uri(allowed).AbsoluteUri + " Local page", pages[0]);
			// A denied address ends on the AccessDenied page from the program's htm folder.
			Assert.Matches("^file:///.*/htm/AccessDenied.html Access denied$", pages[1]);
			Assert.Empty(_errors);
		}

		[Fact]
		public void AddressBar_FullPathOfALocalPage_OpensThePageInABrowserWindow()
		{
			string page = Path.Combine(_userData, "x", "p.htm"), opened = null;
			Directory.CreateDirectory(Path.GetDirectoryName(page));
			File.WriteAllText(page, "<html><head><title>Local page</title></head><body>text</body></html>");
			Environment.SetEnvironmentVariable("draderexClientPluginPath", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "bin")));
			Run(Started, () =>
			{
				// a local path has no scheme, yet it is no draderex link to backend "tmp", client "menuapp-…"
				Type(page);
				opened = Active.Address + " " + Active.GetCurrentDocument<mshtml.IHTMLDocument2>().title;
				return true;
			});

			Assert.Equal(page + " Local page", opened);
			Assert.Empty(_errors);
		}

		[Fact]
		public void BrowserCommands_OnTheActiveWindow_ChangeItsViewAndWalkItsHistory()
		{
			var steps = new List<string>();
			Run(Started, () =>
			{
				var home = Active;
				steps.Add(home.TextSize.ToString());
				// One click raises the text size a single stage, from Medium to Larger.
				Click("NavigationSize");
				steps.Add(home.TextSize.ToString());
				Click("NavigationRefresh");
				Click("NavigationStop");
				// A new window opens at the active window's address and becomes active, so two
				// windows share the address.
				Click("FileNewWindow");
				steps.Add(Browsers.Count(b => b.Address == home.Address) + " " + (Active != home));
				Click("ViewFullScreen");
				// Full screen hides the control box; the second click switches back.
				steps.Add(Main.ControlBox.ToString());
				Click("ViewFullScreen");
				var browser = (BrowserForm)PlugIn.MdiParentForm.BrowserNavigate("draderex:ARTIKEL", BrowserNavigateFlag.OpenNewWindow);
				browser.Navigate("draderex:ADRESSEN?id=1");
				// After a second navigation in the same window, Back is enabled.
				steps.Add(browser.Text + " back " + PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationBack"].Enabled);
				Click("NavigationBack");
				steps.Add(browser.Text + " forward " + browser.CanNavigateForward);
				Click("NavigationForward");
				steps.Add(browser.Text + " " + browser.Address);
				Click("NavigationHome");
				steps.Add(Active.Address == PlugIn.MdiParentForm.HomeUrl ? "home" : Active.Address);
				return true;
			});

			Assert.Equal(new[] { "Medium", "Larger", "2 True", "False", "ADRESSEN back True", "ARTIKEL forward True", "ADRESSEN draderex:ADRESSEN?id=1", "home" }, steps);
			Assert.Empty(_errors);
		}

		[Fact]
		public void DRADEREXMenus_FilledFromTheSessionAndTheActiveDocument_OpenTheirServices()
		{
			string[] open = null, setup = null, administration = null, development = null;
			string opened = null;
			Run(Started, () =>
			{
				// Each menu is opened before its captions are read, so its dynamic entries exist.
				open = Captions(Open("FileOpen").Tools.Cast<ToolBase>()).ToArray();
				setup = Captions(Open("FileSetup").Tools.Cast<ToolBase>()).ToArray();
				administration = Captions(Open("Administration").Tools.Cast<ToolBase>()).ToArray();
				development = Captions(Open("Development").Tools.Cast<ToolBase>()).ToArray();
				PlugIn.MdiParentForm.BrowserNavigate("draderex:ARTIKEL", BrowserNavigateFlag.OpenNewWindow);
				// The entry is taken from the Verkauf submenu after a new window has become
				// active.
				var entry = Open("FileOpen").Tools.Cast<ToolBase>().OfType<PopupMenuTool>().First(m => m.SharedProps.Caption == "Verkauf").Tools.Cast<ToolBase>().First(t => t.SharedProps.Caption == "Adressen");
				Click(entry);
				return true;
			}, () =>
			{
				// Runs one idle later, once the click's window has opened.
				opened = string.Join(",", Browsers.Select(b => b.Text));
				return true;
			});

			Assert.Contains("Verkauf", open);
			Assert.Contains("Adressen", open);
			Assert.Contains("Umsatzbericht", open);
			Assert.Contains("Personal", setup);
			Assert.Contains("Benutzerverwaltung", administration);
			Assert.Contains("Debug-Konsole", development);
			Assert.True(opened.Contains("ADRESSEN"), opened);
			Assert.Empty(_errors);
		}

		[Fact]
		public void EngineCallbacks_LinkFromAServiceWindowAndExternalEvents_OpenDependentAndNewWindows()
		{
			var results = new List<string>();
			Run(Started, () =>
			{
				var master = (BrowserForm)PlugIn.MdiParentForm.BrowserNavigate("draderex:ADRESSEN?id=1", BrowserNavigateFlag.OpenNewWindow);
				var masterWindow = ServiceWindow(master);
				var callback = (DRADEREX.Win32.IAMSSessionCallback)Main;
				var callback2 = (DRADEREX.Win32.IAMSSessionCallback2)Main;
				// Returns the new service window's handle; the detail window's ParentWindow is the
				// master browser window.
				IntPtr detailHandle = callback.OpenLinkInNewWindow("draderex:AUFTRAEGE?adr=1", masterWindow.Handle);
				var detail = Browsers.First(b => b.Address.StartsWith("draderex:AUFTRAEGE"));
				results.Add((detail.ParentWindow == master.Handle) + " " + (detail.CurrentDRADEREXDocument.GetWindowHandle() == detailHandle));
				// Registering the link makes the detail window carry ParentIdent "ADRESSEN" and
				// LinkTable "ADR".
				callback2.RegisterServiceLink(detailHandle, masterWindow.Handle, "ADRESSEN", "ADR", false, false);
				results.Add(detail.Visible + " " + detail.ParentIdent + " " + detail.LinkTable);
				// Well-formed event XML gives 0, and the unclosed element gives 1.
				results.Add(callback.ProcessExternalEvent("changed", "<event><parameter name=\"eventid\">7</parameter></event>") + " " + callback.ProcessExternalEvent("changed", "<event>"));
				// The "version" shell param is the program assembly's version in four parts.
				results.Add(callback2.GetShellParam("", "version", "none") == typeof(MainForm).Assembly.GetName().Version.ToString(4) ? "version" : "no version");
				// With zero handles, the call returns 0.
				results.Add(callback.OpenNewMdiChild("X", "Y", IntPtr.Zero, IntPtr.Zero).ToString());
				return true;
			});

			Assert.Equal(new[] { "True True", "True ADRESSEN ADR", "0 1", "version", "0" }, results);
			Assert.Empty(_errors);
		}

		[Fact]
		public void DatePicker_CalledByTheEngine_ReturnsTheChosenDay()
		{
			string picked = null;
			Run(Started, () =>
			{
				// Through BeginInvoke for the same reason as the modal about dialog. Dates go in
				// and come back as eight-digit year, month and day strings, the start date
				// followed by two bounds.
				Main.BeginInvoke((Action)(() => picked = ((DRADEREX.Win32.IAMSSessionCallback2)Main).ShowDatePicker(IntPtr.Zero, "20260315", "20260101", "20261231", null)));
				return true;
			}, () =>
			{
				var picker = OpenForm("DatePickerDialog") as DatePickerDialog;
				if (picker == null)
					return false;
				picker.Date = new DateTime(2026, 3, 20);
				// Setting DialogResult closes the picker, and ShowDatePicker then returns the
				// chosen day.
				picker.DialogResult = DialogResult.OK;
				return true;
			}, () => picked != null);

			Assert.Equal("20260320", picked);
		}

		[Fact]
		public void ExternalMessage_ToAServiceWindow_ReachesTheWindowAsOneEvent()
		{
			string[] lines = null;
			bool sent = false;
			Run(Started, () =>
			{
				var browser = (BrowserForm)PlugIn.MdiParentForm.BrowserNavigate("draderex:ARTIKEL", BrowserNavigateFlag.OpenNewWindow);
				var message = new ExternalEventData("refresh", "42");
				message.Add("record", "7");
				// The message goes to the document's window handle.
				sent = PlugIn.DRADEREXSessionProxy.SendExternalMessage(browser.CurrentDRADEREXDocument.GetWindowHandle(), message);
				lines = Lines(ServiceWindow(browser));
				return true;
			});

			Assert.True(sent);
			// The service window lists one event header, then each parameter, then one "Commit",
			// so the message arrives as a single event.
			Assert.Equal(new[] { "Event refresh (42)", "event = refresh", "eventid = 42", "record = 7", "Commit" }, lines);
		}

		[Fact]
		public void ScriptBridge_OfTheHomePage_ChecksServicesAndNavigates()
		{
			bool allowed = false, denied = true;
			string opened = null;
			Run(Started, () =>
			{
				var home = Active;
				var window = (mshtml.IHTMLWindow2)home.GetCurrentDocument<mshtml.IHTMLDocument>().Script;
				// The script window's external object exposes the bridge under its DRADEREX
				// property.
				var bridge = (DalreRel.Win.MenuApp.Plugins.BrowserScriptBridge)((DalreRel.Win.MenuApp.Browser.BrowserFormHtmlContainerExtension.External)window.external).DRADEREX;
				// A lower-case name is accepted for the service; an unknown service is refused.
				allowed = bridge.IsServiceAllowed("adressen");
				denied = bridge.IsServiceAllowed("UNBEKANNT");
				// The new window becomes active, which is why Active's address is read next.
				bridge.BrowserNavigate("draderex:ARTIKEL", false);
				opened = Active.Address;
				return true;
			});

			Assert.True(allowed);
			Assert.False(denied);
			Assert.Equal("draderex:ARTIKEL", opened);
		}
	}
}
