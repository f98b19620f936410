/*
 * Runs the real menu program end to end and drives it through its menus. Each test resets the
 * static service holders, starts the assembly's entry point on its own STA thread against the demo
 * system, and feeds it step functions from the Application.Idle event. A step that returns false
 * runs again on the next idle pass, so steps also serve as waits. An exception from a step ends
 * the run and fails Assert.Null after the thread joins. Steps store what they see in locals, which
 * are asserted once Run has returned; the environment variables and the temporary user-data folder
 * are process-wide state that the constructor sets and Dispose clears.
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

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalreRel.Win.MenuApp.Tests
{
	/// <summary>
	/// The shell's jobs behind its menus, each started as the user starts it: the program runs from its
	/// entry point on the demo system and the test clicks the tools of its main menu, one step per idle time.
	/// </summary>
	[Collection("program")]
	public class ShellJobTests : IDisposable
	{
		/// <summary>
		/// The demo system's bin folder beside the test binaries, passed to the program as its
		/// -apppath argument.
		/// </summary>
		private static readonly string _demo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demo-system", "bin");
		/// <summary>
		/// A new folder for each test instance, named with a GUID without dashes; it becomes the
		/// XDG data and config home, so each test's settings start empty, and Dispose deletes it.
		/// </summary>
		private readonly string _userData = Path.Combine(Path.GetTempPath(), "menuapp-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Title and control texts of every message box seen during a run; they go into the failure
		/// message when the program does not end.
		/// </summary>
		private readonly List<string> _messageBoxes = new List<string>();
		/// <summary>
		/// Texts of the error forms closed during a run, plus a note on timeout; most tests assert
		/// this list is empty.
		/// </summary>
		private readonly List<string> _errors = new List<string>();

		public ShellJobTests()
		{
			// Pointing both XDG homes at _userData puts the program's settings storage under it.
			// These variables belong to the whole process, which is why the assembly disables
			// parallel tests.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", _userData);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _userData);
			// the plug-ins of 041 (address aliases, tool windows) from the program's folder, as the shell is started
			Environment.SetEnvironmentVariable("draderexClientPluginPath", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "bin")));
		}

		public void Dispose()
		{
			// Cleared so the next test starts from the constructor's values alone; MAPI_OUTBOX is
			// set by only one test but cleared for all.
			Environment.SetEnvironmentVariable("draderexClientPluginPath", null);
			Environment.SetEnvironmentVariable("MAPI_OUTBOX", null);
			// Recursive delete, which also removes the files the program wrote on exit and the
			// mail outbox.
			if (Directory.Exists(_userData))
				Directory.Delete(_userData, true);
		}

		private string SettingsFolder
		{
			// Read through the program's services, so it is used inside steps while a run has them
			// set up.
			get { return PlugIn.EnvironmentInfo.SettingsStoragePath; }
		}

		/// <summary>
		/// Runs the program's Main with the demo user on an STA thread and works off <paramref name="steps"/>,
		/// one whenever the program waits for input and the step before has returned true. Message boxes are
		/// answered Yes; error forms are recorded and closed unless a step handles them itself.
		/// </summary>
		private void Run(string[] extraArgs, params Func<bool>[] steps)
		{
			// each run starts as a new process of the program does: without the services of an earlier run
			foreach (var field in typeof(PlugIn).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.FieldType.IsInterface))
				field.SetValue(null, null);
			// The plug-in manager's and the session factory's cached instances are found by field
			// name and cleared, so Main builds them again instead of reusing the previous run's
			// objects.
			typeof(PlugInManager).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(MainForm).Assembly.GetTypes().First(t => t.Name == "AMSpp32SessionFactory").GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// Holds the first exception from a step or from Main; it is written on the UI thread
			// and read here only after Join.
			Exception error = null;
			var thread = new Thread(() =>
			{
				// Index of the next step to run; it advances past a step only when that step
				// returns true.
				int step = 0;
				// Start time for the 90-second watchdog below.
				var started = DateTime.Now;
				EventHandler idle = (s, e) =>
				{
					// Setting DialogResult ends each box's modal loop, so every box the program
					// shows is answered Yes without blocking the run.
					foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
					{
						_messageBoxes.Add(box.Text + ": " + string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text)));
						box.DialogResult = DialogResult.Yes;
					}
					if (step < steps.Length)
					{
						try
						{
							// The index advances before the call, so a step that throws is not run
							// again. A false result puts the index back, so the same step runs on
							// the next idle pass: with step at 2, a false return goes 2, then 3,
							// then back to 2.
							int current = step++;
							if (!steps[current]())
								step = current;
						}
						catch (Exception ex)
						{
							error = ex;
							// Marking every step as done and leaving the thread's message loop
							// lets Main return, so the thread can end and Join succeeds.
							step = steps.Length;
							Application.ExitThread();
						}
					}
					// Error forms are gathered after the step has run, so a step can deal with a
					// form it expects first; only visible forms are recorded and closed.
					foreach (var ef in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "ExceptionHandlingForm" && f.Visible).ToList())
					{
						_errors.Add(string.Join("\n", ef.Controls.Cast<Control>().Select(c => c.Text)));
						ef.Close();
					}
					// Watchdog. Moving started to one day before DateTime.MaxValue makes Now minus
					// started negative, so this branch fires once and not on every later idle
					// pass.
					if (DateTime.Now - started > TimeSpan.FromSeconds(90))
					{
						_errors.Add("timed out at step " + step);
						started = DateTime.MaxValue - TimeSpan.FromDays(1);
						Application.ExitThread();
					}
				};
				// Subscribed before Main starts, so steps already run on the first idle pass of
				// the program's message loop.
				Application.Idle += idle;
				try
				{
					// The fixed demo arguments come first and the test's extra arguments after
					// them, such as a workspace file to open.
					typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-apppath=" + _demo, "-u:demo", "-m:1" }.Concat(extraArgs).ToArray() });
				}
				catch (Exception e)
				{
					// An exception recorded by a step takes precedence over one that Main throws
					// afterwards.
					error = error ?? e;
				}
				finally
				{
					// Removes the handler so it does not outlive this run.
					Application.Idle -= idle;
				}
			});
			// Windows Forms needs a single-threaded apartment for its UI.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// The 120-second limit leaves time for shutdown after the 90-second watchdog; on
			// failure the message lists the recorded errors and message boxes.
			Assert.True(thread.Join(TimeSpan.FromSeconds(120)), "the program did not end: " + string.Join("\n", _errors.Concat(_messageBoxes)));
			Assert.Null(error);
		}

		private static MainForm Main
		{
			// Only a visible form at full opacity counts, so Started keeps waiting while the
			// window is hidden or still fading in.
			get { return Application.OpenForms.OfType<MainForm>().FirstOrDefault(f => f.Visible && f.Opacity == 1); }
		}

		/// <summary>The main window is up with its home page.</summary>
		private static bool Started()
		{
			// Requires at least one MDI child, the home page, so later steps that count or index
			// the children find it.
			return Main != null && PlugIn.MdiManager.AllChildForms.Length > 0;
		}

		/// <summary>Clicks a tool of the main window's menus (or of <paramref name="wrapper"/>'s) as its menu item does.</summary>
		private static void Click(string key, IToolbarsManager wrapper = null)
		{
			// When no wrapper is given, the main window's toolbars manager is used; service
			// windows pass their own.
			wrapper = wrapper ?? PlugIn.MenuProvider.ToolbarsManager;
			// The wrapper's private UltraToolbarsManager is read by field name, and its non-public
			// OnToolClick is invoked with the tool looked up by key.
			var ultra = (UltraToolbarsManager)wrapper.GetType().GetField("_toolbarsManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wrapper);
			ultra.GetType().GetMethod("OnToolClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ultra, new object[] { ultra.Tools[key] });
		}

		/// <summary>
		/// File ▸ Exit, once the message loop of a dialog has returned: a closed dialog's loop (Mono) ends only
		/// with the next message, and a quit posted before then ends that loop instead of the program's.
		/// </summary>
		private static bool Exit()
		{
			// On Mono the private per-thread record exposes the current ApplicationContext; where
			// the nested type is missing, context stays null and only the modal check below
			// applies.
			var thread = typeof(Application).GetNestedType("MWFThread", BindingFlags.NonPublic);
			var context = thread == null ? null : (ApplicationContext)thread.GetProperty("Context").GetValue(thread.GetProperty("Current", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
			// Returns false, so the step runs again on the next idle pass, while any modal form is
			// visible or while the thread's current context belongs to a form other than the main
			// window.
			if (Application.OpenForms.Cast<Form>().Any(f => f.Modal && f.Visible) || context != null && !(context.MainForm is MainForm))
				return false;
			// Posted with BeginInvoke, so the click runs from the message loop after this idle
			// handler has returned rather than inside it.
			Main.BeginInvoke(new Action(() => Click("FileExit")));
			return true;
		}

		[Fact]
		public void WindowCloseInactive_AndCloseAll_CloseTheTabsOfTheMainWindow()
		{
			// -1 tells "step not reached" apart from a real count of zero.
			int opened = 0, afterInactive = -1;
			string active = null, left = null;
			string[] afterAll = null;
			Run(new string[0],
				Started,
				() => { PlugIn.MdiParentForm.BrowserNavigate("draderex:ADRESSEN", BrowserNavigateFlag.OpenNewWindow); return true; },
				() => { PlugIn.MdiParentForm.BrowserNavigate("draderex:ARTIKEL", BrowserNavigateFlag.OpenNewWindow); return true; },
				() =>
				{
					// The home page plus the two newly opened windows gives the 3 asserted below.
					opened = PlugIn.MdiManager.AllChildForms.Length;
					active = PlugIn.MdiManager.ActiveMdiChildForm.Address;
					Click("WindowCloseInactive");
					return true;
				},
				() =>
				{
					// Close Inactive keeps only the window that was active, so the single address
					// left must equal the one saved in the previous step.
					afterInactive = PlugIn.MdiManager.AllChildForms.Length;
					left = PlugIn.MdiManager.AllChildForms[0].Address;
					Click("WindowCloseAll");
					return true;
				},
				() => { afterAll = PlugIn.MdiManager.AllChildForms.Select(c => c.Address).ToArray(); return Exit(); });

			Assert.Equal(3, opened);
			Assert.Equal(1, afterInactive);
			Assert.Equal(active, left);
			// the home page is the last window and stays
			Assert.EndsWith("/htm/StartPage.xml?tab=detail", Assert.Single(afterAll));
			Assert.Empty(_errors);
		}

		[Fact]
		public void ClientOptions_ShowOnePagePerPlugIn_AndOkStoresTheChangedMdiManagerSetting()
		{
			string[] pages = null;
			bool before = false;
			string stored = null;
			Run(new string[0],
				Started,
				() => { Main.BeginInvoke(new Action(() => Click("FileSetupClientOptions"))); return true; },
				() =>
				{
					var options = Application.OpenForms.OfType<OptionsDialog>().FirstOrDefault(f => f.Visible);
					// The dialog is not up yet, so this step runs again.
					if (options == null)
						return false;
					var tree = options.Controls.OfType<TreeView>().Single();
					pages = tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
					tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Workspace");
					// Choosing the Workspace node fills exactly one panel with its page; the
					// checkbox is that page's private field, read by name.
					var page = options.Controls.OfType<Panel>().Single(p => p.Controls.Count > 0).Controls[0];
					var highlight = (CheckBox)page.GetType().GetField("checkBoxHighlightActiveTab", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
					before = highlight.Checked;
					// Inverting the current value makes sure there is a change to store, whatever
					// the setting was before.
					highlight.Checked = !before;
					// Ok is expected to close the dialog and write the file before the next step
					// reads it.
					options.Controls.OfType<Button>().Single(b => b.Text == "Ok").PerformClick();
					return true;
				},
				() =>
				{
					stored = File.ReadAllText(Path.Combine(SettingsFolder, "MdiManager.amscfg"));
					return Exit();
				});

			// the MDI manager's page is the workspace page
			Assert.Contains("General Settings", pages);
			Assert.Contains("Workspace", pages);
			Assert.Contains("Loaded PlugIns", pages);
			// (!before).ToString() gives "True" or "False": if the box was unchecked, the file
			// must contain <HighlightActiveTab>True</HighlightActiveTab>.
			Assert.Contains("<HighlightActiveTab>" + (!before).ToString() + "</HighlightActiveTab>", stored);
			Assert.Empty(_errors);
		}

		[Fact]
		public void FileExit_StoresTheAutosaveWorkspace_AndTheNextStartRestoresIt()
		{
			string autosave = null;
			Run(new string[0],
				Started,
				() => { autosave = SettingsFolder; return Exit(); });
			// Exactly one autosave workspace file is expected once the program has exited.
			var file = Directory.GetFiles(autosave, "Autosave.*.amsws").Single();
			Assert.Equal("Autosave.15.0.amsws", Path.GetFileName(file));
			// the settings folder is the vendor's folder that the link helper (003) and the profile cleaner use
			Assert.Equal(Path.GetFileName(DalreRel.Tools.LinkHelper.TelraTix.SettingsStoragePath), Path.GetFileName(autosave));
			Assert.Contains("StartPage.xml?tab=detail", File.ReadAllText(file));
			Assert.Empty(_errors);

			string[] restored = null;
			string workspace = null;
			// The second run uses the same _userData as the first, so the stored settings remain,
			// and it passes the autosave file after the fixed arguments.
			Run(new[] { file },
				Started,
				() =>
				{
					restored = PlugIn.MdiManager.AllChildForms.Select(c => c.Address).ToArray();
					workspace = PlugIn.WorkspaceManager.CurrentWorkspaceName;
					return Exit();
				});
			// The workspace name is the file name without its .amsws extension.
			Assert.Equal("Autosave.15.0", workspace);
			Assert.EndsWith("StartPage.xml?tab=detail", Assert.Single(restored));
			Assert.Empty(_errors);
		}

		[Fact]
		public void FileExit_AfterTheNewMailBalloon_DisposesTheTrayIcon()
		{
			bool shown = false, disposed = false;
			Run(new string[0],
				Started,
				() =>
				{
					// the demo user has unread mail: the tray icon shows the balloon from the start
					var tray = (NotifyIcon)typeof(MainForm).GetField("notifyIconTray", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
					shown = tray.Visible;
					// Subscribed before Exit, so the flag shows that shutdown disposes the icon.
					tray.Disposed += (s, e) => disposed = true;
					return Exit();
				});

			Assert.True(shown);
			Assert.True(disposed);
			Assert.Empty(_errors);
		}

		[Fact]
		public void InfoPane_ShownWhileAServiceWindowOpens_ListsTheServicesInfoEntries()
		{
			string[] entries = null;
			TreeView tree = null;
			Run(new string[0],
				Started,
				() =>
				{
					// The form's private method that fills the Window menu's dynamic entries is
					// called here, so the tool-window key exists before Click looks it up.
					typeof(MainForm).GetMethod("_AddDynamicMenusRecursive", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Main, new object[] { PlugIn.MenuProvider.ToolbarsManager, PlugIn.MenuProvider.ToolbarsManager.Tools["Window"] });
					Click("WindowToolWindows_InfoPaneWindow");
					var pane = PlugIn.GetPlugIns<IToolWindow>().Single(w => w.GetType().Name == "InfoPaneWindow");
					tree = (TreeView)pane.GetType().GetField("mainMenuTree", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pane);
					PlugIn.MdiParentForm.BrowserNavigate("draderex:ADRESSEN", BrowserNavigateFlag.OpenNewWindow);
					return true;
				},
				// the engine tells the shell of the loaded service window (contexteditable)
				() => tree.Nodes.Count > 0,
				() => { entries = tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray(); return Exit(); });

			Assert.Equal(new[] { "Info über DRADEREX" }, entries);
			Assert.Empty(_errors);
		}

		[Fact]
		public void ServiceWindowTools_FollowWhatTheWindowAllows_AndAClickReachesTheServiceWindow()
		{
			// The ten service-window tools whose enabled state is compared on load and after the
			// event.
			var keys = new[] { "StandardNewDocument", "StandardCopyDocument", "StandardModifyDocument", "StandardDeleteDocument", "ViewNavigateFirst",
				"ViewNavigatePrevious", "ViewNavigateNext", "ViewNavigateLast", "StandardPrint", "StandardFindDocument" };
			BrowserForm form = null;
			string[] disabledOnLoad = null, disabledAfterEvent = null, lines = null;
			Run(new string[0],
				Started,
				() => { PlugIn.MdiParentForm.BrowserNavigate("draderex:ADRESSEN", BrowserNavigateFlag.OpenNewWindow); return true; },
				// the engine's contexteditable has arrived once one of the two previous tools is hidden
				() =>
				{
					form = PlugIn.MdiManager.AllChildForms.OfType<BrowserForm>().FirstOrDefault(f => f.CurrentDRADEREXDocument != null);
					return form != null && !(form.ToolbarsManager.Tools["ViewNavigatePrevious"].Visible && form.ToolbarsManager.Tools["ViewNavigatePreviousPage"].Visible);
				},
				() =>
				{
					disabledOnLoad = keys.Where(k => !form.ToolbarsManager.Tools[k].Enabled).ToArray();
					// The window handle in hex with a 0x prefix, as the event's handle parameter
					// carries it.
					var handle = "0x" + form.CurrentDRADEREXDocument.GetWindowHandle().ToString("X");
					((DRADEREX.Win32.IAMSSessionCallback)PlugIn.MdiParentForm).ProcessExternalEvent("contexteditable", "<event><parameter name=\"handle\">" + handle + "</parameter>" +
						"<parameter name=\"insertable\">false</parameter><parameter name=\"copyable\">true</parameter><parameter name=\"updatable\">true</parameter><parameter name=\"deletable\">true</parameter>" +
						"<parameter name=\"cannavigatenext\">true</parameter><parameter name=\"printable\">true</parameter><parameter name=\"filterable\">true</parameter></event>");
					disabledAfterEvent = keys.Where(k => !form.ToolbarsManager.Tools[k].Enabled).ToArray();
					Click("ViewNavigateNext", form.ToolbarsManager);
					// The service window is found as a managed control from its handle, and the
					// items of its list boxes are gathered as text for the check below.
					lines = Control.FromHandle(form.CurrentDRADEREXDocument.GetWindowHandle()).Controls.OfType<ListBox>().SelectMany(l => l.Items.Cast<object>()).Select(i => i.ToString()).ToArray();
					return Exit();
				});

			Assert.Empty(disabledOnLoad);
			// the navigation keys left out disable their tools
			Assert.Equal(new[] { "StandardNewDocument", "ViewNavigateFirst", "ViewNavigatePrevious", "ViewNavigateLast" }, disabledAfterEvent);
			Assert.Contains("ViewNavigateNext", lines);
			Assert.Empty(_errors);
		}

		[Fact]
		public void Open2_FromAnotherThread_OpensTheServiceInANewWindowOnTheUiThread()
		{
			System.Threading.Tasks.Task<IntPtr> call = null;
			// Starts at -1, so a value left untouched cannot pass the IntPtr.Zero assertion.
			IntPtr notReady = new IntPtr(-1);
			string[] addresses = null;
			Run(new string[0],
				Started,
				() =>
				{
					var proxy = (DRADEREXApplicationProxy)typeof(MainForm).GetField("_applicationProxy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
					// the link handler of another process calls on a thread of its own
					call = System.Threading.Tasks.Task.Run(() => proxy.Open2("ARTIKEL", IntPtr.Zero));
					return true;
				},
				() => call.IsCompleted,
				() =>
				{
					addresses = PlugIn.MdiManager.AllChildForms.Select(c => c.Address).ToArray();
					var proxy = (DRADEREXApplicationProxy)typeof(MainForm).GetField("_applicationProxy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
					// With ReadyToNavigate off, this call made on the UI thread is expected to
					// return IntPtr.Zero.
					proxy.ReadyToNavigate = false;
					notReady = proxy.Open2("ADRESSEN", IntPtr.Zero);
					return true;
				},
				Exit);

			// call.Result is read only after Run has returned, when the task has completed.
			Assert.NotEqual(IntPtr.Zero, call.Result);
			Assert.Contains(addresses, a => a.Contains("ARTIKEL"));
			// before the main window is ready the call is refused
			Assert.Equal(IntPtr.Zero, notReady);
			Assert.Empty(_errors);
		}

		[Fact]
		public void HelpOnline_ShowsTheHelpContentsOfTheSession()
		{
			string help = null;
			Run(new string[0],
				Started,
				() => { Click("HelpOnline"); return true; },
				() =>
				{
					// The help window is found by type name; until it is visible, this step runs
					// again.
					var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "ServiceForm" && f.Visible);
					if (form == null)
						return false;
					help = form.Text;
					form.Close();
					return true;
				},
				Exit);

			Assert.Contains("Help", help);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TempFilesFavoritesAndErrorMail_WorkThroughTheShellsServices()
		{
			string temp = null, favorite = null, icon = null;
			bool tempExistsWhileRunning = false;
			// The outbox lies under _userData, so Dispose removes it together with the sent mail.
			string outbox = Path.Combine(_userData, "outbox");
			Directory.CreateDirectory(outbox);
			// Read by the mail sending during the run; Dispose clears it.
			Environment.SetEnvironmentVariable("MAPI_OUTBOX", outbox);
			Run(new string[0],
				Started,
				() =>
				{
					// A temp file from the shell's manager, which is expected to be gone once the
					// program has exited.
					temp = PlugIn.TempFileManager.Create("txt");
					File.WriteAllText(temp, "x");
					tempExistsWhileRunning = File.Exists(temp);
					PlugIn.EnvironmentInfo.SaveFavorite("Artikel", "draderex:ARTIKEL");
					favorite = Path.Combine(PlugIn.EnvironmentInfo.FavoritesPath, "draderex", "Artikel.url");
					int timeout = 1000;
					icon = PlugIn.EnvironmentInfo.GetAssociatedIconForFile("http://example.invalid/page.xml", false, ref timeout) != null ? "icon" : null;
					// Only the description text is given; the other arguments are null.
					PlugIn.DiagnosticsManager.SendErrorMail(null, null, "Steps to reproduce: none", null);
					return true;
				},
				Exit);

			Assert.True(tempExistsWhileRunning);
			// The shell removes its temp files by the time Main returns.
			Assert.False(File.Exists(temp));
			Assert.Contains("URL=draderex:ARTIKEL", File.ReadAllText(favorite));
			File.Delete(favorite);
			Assert.Equal("icon", icon);
			// Exactly one .eml file is expected in the outbox.
			var mail = File.ReadAllText(Directory.GetFiles(outbox, "*.eml").Single());
			Assert.Contains("admin@demo.example", mail);
			Assert.Contains("Subject:", mail);
			Assert.Empty(_errors);
		}

		[Fact]
		public void ToolWindows_ShowAndHideFromTheWindowMenu_AndTheStoredLayoutRestoresThem()
		{
			// othersShown and afterClose start out true, so a step that never ran cannot pass
			// their False assertions.
			bool shown = false, othersShown = true, afterClose = true, restored = false;
			Run(new string[0],
				Started,
				() =>
				{
					// Window ▸ Tool Windows as its drop-down fills it, then a click on Favorites
					typeof(MainForm).GetMethod("_AddDynamicMenusRecursive", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Main, new object[] { PlugIn.MenuProvider.ToolbarsManager, PlugIn.MenuProvider.ToolbarsManager.Tools["Window"] });
					Click("WindowToolWindows_FavoritesToolWindow");
					var manager = PlugIn.ToolWindowManager;
					shown = manager.GetToolWindowVisible("FavoritesToolWindow");
					othersShown = manager.GetToolWindowVisible("MenuExplorerToolWindow");
					// The layout is stored while Favorites is shown; the second click hides it,
					// and Restore must show it again.
					var layout = manager.Store();
					Click("WindowToolWindows_FavoritesToolWindow");
					afterClose = manager.GetToolWindowVisible("FavoritesToolWindow");
					manager.Restore(layout);
					restored = manager.GetToolWindowVisible("FavoritesToolWindow");
					return Exit();
				});

			Assert.True(shown);
			Assert.False(othersShown);
			Assert.False(afterClose);
			Assert.True(restored);
			Assert.Empty(_errors);
		}

		[Fact]
		public void HelpRedirection_ToAConfiguredFolder_ReachesTheEnginesHelp()
		{
			// The demo system's ini file is changed in place and written back in finally, so later
			// tests see the original.
			string ini = Path.Combine(_demo, "..", "mandant.ini"), original = File.ReadAllText(ini), folder = Path.Combine(_userData, "help");
			string[] help = null;
			// Appends a section that turns help redirection on, with auto copy off, and points it
			// at a folder under _userData.
			File.AppendAllText(ini, "\n[00:help]\nHelpRedirectionEnabled=1\nHelpRedirectionAutoCopy=0\nHelpRedirectionDirectory=" + folder + "\n");
			try
			{
				Run(new string[0],
					Started,
					() => { Click("HelpOnline"); return true; },
					() =>
					{
						var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "ServiceForm" && f.Visible);
						if (form == null)
							return false;
						help = form.Controls.OfType<ListBox>().SelectMany(l => l.Items.Cast<object>()).Select(i => i.ToString()).ToArray();
						form.Close();
						return true;
					},
					Exit);
			}
			finally
			{
				File.WriteAllText(ini, original);
			}

			// The help listing must name the configured folder after "directory = ".
			Assert.Contains("directory = " + folder, help);
			Assert.Empty(_errors);
		}
	}
}
