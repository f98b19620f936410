/*
 * Runs DRADEREXSession through open, logon, configuration, menu, window and data container calls
 * against the demo system under the test output folder. Every test body is handed to Run, which
 * queues it on one static background STA thread and blocks until it finishes, so all sessions of
 * all tests share that single thread. Each test instance points XDG_DATA_HOME at its own temporary
 * folder, which Dispose deletes after disposing the current session on the engine thread. Tests
 * that open a second session dispose the first themselves before calling OpenAndLogon again,
 * because that call replaces the _session field.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using draderex.DataContainerContract;
using DRADEREX.Win32;
using DRADEREX.Win32.DRADEREXGui;
using Xunit;

namespace DRADEREX.Win32.DRADEREXGui.Tests
{
	/// <summary>
	/// The session against the engine stand-in and its demo system (copied beside the tests). The session
	/// belongs to the thread that opened it, so every call runs on one engine thread.
	/// </summary>
	public class SessionTests : IDisposable
	{
		/// <summary>
		/// Work queue for the engine thread: actions run one at a time in the order Run adds them,
		/// and nothing here completes the queue, so the consumer loop runs as long as the process
		/// does.
		/// </summary>
		private static readonly BlockingCollection<Action> _engineThreadQueue = new BlockingCollection<Action>();
		/// <summary>
		/// BaseDirectory makes the path independent of the working directory the test runner starts
		/// in.
		/// </summary>
		private static readonly string _demo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demo-system", "bin");
		/// <summary>
		/// A fresh folder per test instance; xUnit creates one instance per test, so settings saved
		/// in one test cannot reach another.
		/// </summary>
		private readonly string _userData = Path.Combine(Path.GetTempPath(), "dgui-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// The session opened last in this test; Dispose closes only this one, so a test that
		/// replaces it must dispose the old one first.
		/// </summary>
		private DRADEREXSession _session;

		/// <summary>
		/// Starts the single consumer thread once, before any test in this class runs; it is a
		/// background thread so it does not keep the process alive, and STA because OpenLink
		/// creates Windows Forms windows, which need a single-threaded apartment.
		/// </summary>
		static SessionTests()
		{
			// GetConsumingEnumerable blocks while the queue is empty and yields each added action
			// in order.
			var thread = new Thread(() => { foreach (var action in _engineThreadQueue.GetConsumingEnumerable()) action(); }) { IsBackground = true };
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		public SessionTests()
		{
			// The engine writes the user's settings below the local application data folder.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", _userData);
		}

		public void Dispose()
		{
			// Disposal goes through Run because the session belongs to the engine thread; the null
			// check covers tests that failed before creating a session, and the folder is removed
			// only after the session is closed.
			Run(() => { _session?.Dispose(); return 0; });
			if (Directory.Exists(_userData))
				Directory.Delete(_userData, true);
		}

		/// <summary>
		/// Executes call on the engine thread and waits for it, handing the result or exception
		/// back through captured locals; done.Set orders those writes before the reads below.
		/// ExceptionDispatchInfo rethrows the original exception, xUnit assertion failures
		/// included, with its own stack trace, so a failing Assert inside a body reports where it
		/// failed.
		/// </summary>
		private static T Run<T>(Func<T> call)
		{
			T result = default(T);
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				_engineThreadQueue.Add(() =>
				{
					// Catching here keeps the engine thread alive for later tests and makes sure
					// done is set; an escaping exception would end the thread and leave the caller
					// waiting forever.
					try { result = call(); }
					catch (Exception e) { error = e; }
					done.Set();
				});
				done.Wait();
			}
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
			return result;
		}

		/// <summary>
		/// Must be called inside Run. The session is stored in _session before anything is
		/// asserted, so Dispose still closes it when Open or Logon fails, and the last error
		/// message becomes the assertion text.
		/// </summary>
		private DRADEREXSession OpenAndLogon(int client, string user)
		{
			_session = new DRADEREXSession();
			Assert.True(_session.Open(_demo, ""), _session.GetLastErrorMessage());
			Assert.True(_session.Logon(client, user, false), _session.GetLastErrorMessage());
			return _session;
		}

		/// <summary>
		/// Logs on to client 1 as DEMO and checks the values the session reads from the demo
		/// system; the user name comes back in lower case although DEMO was passed.
		/// </summary>
		[Fact]
		public void OpenAndLogon_TakesUserClientAndProjectFromTheSystem()
		{
			Run(() =>
			{
				var session = OpenAndLogon(1, "DEMO");

				Assert.True(session.IsLoggedIn);
				Assert.Equal("demo", session.UserName);
				Assert.Equal(1, session.Client);
				Assert.Equal("DEMO", session.Project);
				Assert.Equal("DRADEREX Demo", session.ApplicationName);
				Assert.Equal(15, session.Version.Major);
				Assert.Equal(1031, session.Lcid);
				Assert.Equal(DataContainerVersion.Version13, session.DataContainerVersion);
				Assert.Equal("reporter", session.DashboardUserName);
				Assert.Equal("DEMO", session.DashboardDomain);
				Assert.Equal("reporter", session.DashboardPassword);
				Assert.Equal(3, session.GetUnreadMailCount());
				Assert.Equal("DEMO", session.GetSessionInfo("SYSTEM", "ALIAS", null, "-"));
				return 0;
			});
		}

		/// <summary>
		/// Each row is refused for a different reason, and every one should show the same way.
		/// </summary>
		[Theory]
		[InlineData(2, "gast")]  // client the user may not use
		[InlineData(3, "demo")]  // hidden client
		[InlineData(9, "demo")]  // client missing in mandant.ini
		[InlineData(1, "nobody")]
		public void Logon_RefusedForWrongClientOrUser_LeavesSessionLoggedOff(int client, string user)
		{
			Run(() =>
			{
				_session = new DRADEREXSession();
				Assert.True(_session.Open(_demo, ""));

				// Logon itself still returns true; the refusal shows only in IsLoggedIn and the
				// last error message.
				Assert.True(_session.Logon(client, user, false));
				Assert.False(_session.IsLoggedIn);
				// the engine's ERROR_LOGON_FAILURE, in Windows's words (kernel32 FormatMessage)
				Assert.Equal("The user name or password is incorrect.\r\n", _session.GetLastErrorMessage());
				// With no successful logon, OpenLink fails with a sequence error instead of
				// opening a window.
				Assert.False(_session.OpenLink("ADRESSEN", IntPtr.Zero, out IntPtr hwnd));
				Assert.Contains("Function sequence error", _session.GetLastErrorMessage());
				return 0;
			});
		}

		[Fact]
		public void Open_DemoSystemWithDevelopment_EnablesDevelopmentBeforeAnyLogon()
		{
			Run(() =>
			{
				_session = new DRADEREXSession();

				Assert.True(_session.Open(_demo, ""));
				Assert.True(_session.IsDevelopmentEnabled());
				return 0;
			});
		}

		/// <summary>
		/// After a failed Open the session counts as not opened: Logon fails and its message says
		/// so, replacing the library loading error.
		/// </summary>
		[Fact]
		public void Open_FolderWithoutEngine_FailsWithMessage()
		{
			Run(() =>
			{
				_session = new DRADEREXSession();

				Assert.False(_session.Open(Path.GetTempPath(), ""));
				Assert.Contains("Error loading library", _session.GetLastErrorMessage());
				Assert.False(_session.Logon(1, "demo", false));
				Assert.Contains("Open was not called", _session.GetLastErrorMessage());
				return 0;
			});
		}

		/// <summary>
		/// FORM_DEFAULT_WIDTH is set with an empty group and read back with a null group, so the
		/// test expects both spellings to reach the same group. The user value written before
		/// Dispose is read by a second session, so it must outlive the session object.
		/// </summary>
		[Fact]
		public void ConfigParams_UserValuesOverrideSystemAndSurviveANewSession()
		{
			Run(() =>
			{
				var session = OpenAndLogon(1, "demo");
				Assert.Equal("800", session.GetConfigParam("", "FORM_DEFAULT_WIDTH", null));
				Assert.Equal("100", session.GetConfigParam("DOC", "DMS_SEARCH_LIMIT", null));
				Assert.Equal("dflt", session.GetConfigParam("DOC", "NOT_THERE", "dflt"));
				Assert.True(DRADEREXSession.ConfigParam.ConvertToBool(session.GetConfigParam(null, "CONFIRM_TERMINATE", null)));

				Assert.True(session.SetUserConfigParam("", "FORM_DEFAULT_WIDTH", "1024"));
				Assert.True(session.SetUserConfigParamRaw("LAYOUT", "GRID", "<grid/>", "Grid layout"));
				// Disposing here matters because OpenAndLogon overwrites _session, and Dispose
				// would then never close this first session.
				session.Dispose();

				session = OpenAndLogon(1, "demo");
				Assert.Equal("1024", session.GetConfigParam(null, "FORM_DEFAULT_WIDTH", null));
				Assert.Equal("<grid/>", session.GetUserConfigParamRaw("LAYOUT", "GRID"));
				// A key that was never written returns null, not an empty string.
				Assert.Null(session.GetUserConfigParamRaw("LAYOUT", "OTHER"));
				return 0;
			});
		}

		[Fact]
		public void StartableServices_DependOnTheUserAndComeWithCaptions()
		{
			Run(() =>
			{
				var session = OpenAndLogon(1, "gast");
				// captions is a parallel array: the caption of a service is found at that
				// service's index in services.
				var services = session.GetStartableServices();
				var captions = session.GetStartableServicesCaption();

				Assert.Contains("WFLP210", services);
				Assert.Contains("amsrpt:UMSATZ", services);
				Assert.DoesNotContain("PERSONAL", services);
				Assert.Equal("Adressen", captions[Array.IndexOf(services, "ADRESSEN")]);
				Assert.Equal("Aufträge", session.GetDisplayName(0, "draderex:AUFTRAEGE?adr=1"));
				return 0;
			});
		}

		[Fact]
		public void GetMenus_FillsTheTreeAsLevelledEntriesAndReportsTheFullCount()
		{
			Run(() =>
			{
				var session = OpenAndLogon(1, "gast");
				// count goes in as the capacity of entries and comes back as the number of entries
				// filled, while the return value is the total the menu has: capacity 800 gives 7
				// and 7, and capacity 2 further down gives 7 and 2.
				int count = 800;
				var entries = new MenuEntry[count];

				Assert.Equal(7, session.GetMenus("#AMSMODULE", entries, ref count));
				Assert.Equal(7, count);
				// Levels give the tree shape: entry 0 is a top-level menu with entries 1 and 2
				// below it, entry 3 has entry 4 below it, and entries 5 and 6 stand alone at the
				// top level.
				Assert.Equal(new[] { 0, 1, 1, 0, 1, 0, 0 }, entries.Take(count).Select(e => e.nLevel));
				Assert.Equal(MenuClass.Menu, entries[0].nClass);
				Assert.Equal("ADRESSEN", entries[1].cItem);
				Assert.Equal(MenuClass.MenuClassUrl, entries[1].nClass);
				Assert.True(entries[1].lEnabled);
				Assert.False(entries[1].IsEmpty);

				// A buffer too small gets what fits; the return value tells the size needed.
				count = 2;
				Assert.Equal(7, session.GetMenus("#AMSMODULE", new MenuEntry[2], ref count));
				Assert.Equal(2, count);

				// The administration menu is empty for a user who is no administrator.
				count = 800;
				// count was reset to 800 just above because the previous call left it at 2.
				Assert.False(session.IsAdminUser());
				Assert.Equal(0, session.GetMenus("#AMSVERWALTUNG", entries, ref count));
				return 0;
			});
		}

		[Fact]
		public void OpenLink_OpensAServiceWindowThatReceivesExternalEvents()
		{
			Run(() =>
			{
				var session = OpenAndLogon(1, "demo");

				Assert.True(session.OpenLink("draderex:ADRESSEN?id=1&tab=overview", IntPtr.Zero, out IntPtr hwnd), session.GetLastErrorMessage());
				// A link with parameters opens a Form titled with the service name, whose first
				// ListBox lists the parameters as name = value lines in the order the link gives
				// them.
				var form = Control.FromHandle(hwnd) as Form;
				Assert.NotNull(form);
				Assert.Equal("ADRESSEN", form.Text);
				var lines = form.Controls.OfType<ListBox>().First().Items.Cast<string>().ToList();
				Assert.Equal(new[] { "id = 1", "tab = overview" }, lines.Take(2));

				// Events are addressed by the window handle OpenLink returned; the second call
				// also hands back a result string, which the test expects to be 4.
				Assert.True(session.SetExternalEventData(hwnd, SetExternalEventDataCommand.SetHead, "adrchanged", "7"));
				Assert.True(session.SetExternalEventDataWithResult(hwnd, SetExternalEventDataCommand.SetValue, "id", "2", out string result));
				Assert.Equal("4", result);
				// Coordinates 5,5 inside the window resolve to record 1 of alias ADR, matching the
				// id=1 the link opened.
				Assert.Equal("1", session.GetRecordIdentFromCoords(hwnd, 5, 5));
				Assert.Equal("ADR", session.GetTableAliasFromCoords(hwnd, 5, 5));

				// A service the user may not start opens no window.
				session.Dispose();
				session = OpenAndLogon(1, "gast");
				// OpenLink still returns true for a service the user may not start; only the zero
				// handle shows that no window opened.
				Assert.True(session.OpenLink("PERSONAL", IntPtr.Zero, out hwnd));
				Assert.Equal(IntPtr.Zero, hwnd);
				return 0;
			});
		}

		[Fact]
		public void WindowCoordinates_AreSavedPerUser()
		{
			Run(() =>
			{
				var session = OpenAndLogon(1, "demo");
				// The values start at 1 so that a sum of 0 after the failed read proves that all
				// four were overwritten with 0 for an unknown key.
				int left = 1, top = 1, right = 1, bottom = 1;

				Assert.False(session.GetSavedWindowCoordinates("MAIN", ref left, ref top, ref right, ref bottom));
				Assert.Equal(0, left + top + right + bottom);
				Assert.True(session.SaveWindowCoordinates("MAIN", 10, 20, 810, 620));
				Assert.True(session.GetSavedWindowCoordinates("MAIN", ref left, ref top, ref right, ref bottom));
				Assert.Equal(new[] { 10, 20, 810, 620 }, new[] { left, top, right, bottom });
				return 0;
			});
		}

		[Fact]
		public void DataContainer_ReadsADemoRecordAndFailsWhereNoneIsDefined()
		{
			Run(() =>
			{
				OpenAndLogon(1, "demo");
				// No session object is handed to the factory, whose first argument is null; each
				// client is created on the engine thread after OpenAndLogon, inside the same Run
				// call.
				var name = new DataFieldIdentifier("ADR", "NAME");

				using (var client = DataContainerClientFactory.CreateClient(new DataContainerSessionConfig(null, "ADRESSEN", "ADR", "1")))
				{
					client.OpenAsync(FormVerb.Display, "1").Wait();
					client.SetBindingsAsync(new[] { new DataFieldDescriptor(name, DataFieldType.String), new DataFieldDescriptor(new DataFieldIdentifier("ADR", "ORT"), DataFieldType.String) }).Wait();
					var record = client.GetRecordAsync().Result.ToList();

					Assert.True(client.IsOpen);
					Assert.Equal("1", client.CurrentRecordId);
					Assert.Equal("Muster GmbH", record.Single(f => f.FieldIdentifier == name).Value);
					// Opened with FormVerb.Display, every bound field is expected to be read-only
					// and visible.
					Assert.True(record.All(f => f.IsReadOnly && f.IsVisible));
				}

				// Changes go to the record when committed; a required field left empty refuses the commit.
				var ort = new DataFieldIdentifier("ADR", "ORT");
				using (var client = DataContainerClientFactory.CreateClient(new DataContainerSessionConfig(null, "ADRESSEN", "ADR", "1")))
				{
					var changes = new List<IDataFieldState>();
					// RecordChanged is attached before OpenAsync; changes.Single below shows that
					// setting NAME raised exactly one field change.
					client.RecordChanged += (s, e) => changes.AddRange(e.Changes);
					client.OpenAsync(FormVerb.Modify, "1").Wait();
					client.SetBindingsAsync(new[] { new DataFieldDescriptor(name, DataFieldType.String), new DataFieldDescriptor(ort, DataFieldType.String) }).Wait();

					client.SetFieldValueAsync(name, "Neu GmbH").Wait();
					Assert.Equal("Neu GmbH", changes.Single().Value);
					// An empty ORT fails field validation and makes the commit refuse with a
					// message naming ORT; setting ORT again lets the same client commit.
					client.SetFieldValueAsync(ort, "").Wait();
					Assert.False(client.ValidateFieldAsync(ort).Result);
					var refused = client.CommitAsync().Result;
					Assert.False(refused.Success);
					Assert.Contains("ORT", refused.Message);

					client.SetFieldValueAsync(ort, "Nordstadt").Wait();
					Assert.True(client.CommitAsync().Result.Success);
				}
				using (var client = DataContainerClientFactory.CreateClient(new DataContainerSessionConfig(null, "ADRESSEN", "ADR", "1")))
				{
					client.OpenAsync(FormVerb.Display, "1").Wait();
					client.SetBindingsAsync(new[] { new DataFieldDescriptor(name, DataFieldType.String) }).Wait();
					// With only NAME bound, the record has a single field, and it shows the value
					// committed above, so the commit reached the stored record.
					Assert.Equal("Neu GmbH", client.GetRecordAsync().Result.Single().Value);
				}

				// A service with no data container definition in the demo system makes
				// CreateClient itself throw, before any Open.
				Assert.Throws<COMException>(() => DataContainerClientFactory.CreateClient(new DataContainerSessionConfig(null, "ARTIKEL", "ART", "1")));
				return 0;
			});
		}
	}
}
