using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Xunit;

namespace DalreRel.Win.MenuApp.Tests
{
	/// <summary>
	/// Starts the program as its users do (its entry point with command line arguments) on the demo system of
	/// the engine stand-in, on a UI thread of its own, and answers its windows from that thread's idle time.
	/// </summary>
	public class StartTests : IDisposable
	{
		private static readonly string _demo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demo-system", "bin");
		private readonly string _userData = Path.Combine(Path.GetTempPath(), "menuapp-" + Guid.NewGuid().ToString("N"));
		// texts of the message boxes and error forms the program showed during the last run
		private static readonly List<string> MessageBoxes = new List<string>();
		private static readonly List<string> Errors = new List<string>();

		public StartTests()
		{
			// settings, autosave and the engine's user data go below the local application data folder
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", _userData);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _userData);
		}

		public void Dispose()
		{
			if (Directory.Exists(_userData))
				Directory.Delete(_userData, true);
		}

		/// <summary>
		/// Runs the program's Main on an STA thread; <paramref name="onIdle"/> is called whenever the
		/// program waits for input, until it returns true. Message boxes are answered Yes.
		/// </summary>
		private static void RunProgram(string[] args, Func<bool> onIdle)
		{
			BrowserTests.ResetProcess();
			Exception error = null;
			MessageBoxes.Clear();
			Errors.Clear();
			var thread = new Thread(() =>
			{
				bool done = false;
				var started = DateTime.Now;
				EventHandler idle = (s, e) =>
				{
					foreach (var ef in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "ExceptionHandlingForm").ToList())
					{
						Errors.Add(string.Join("\n", ef.Controls.Cast<Control>().Select(c => c.Text)));
						ef.Close();
					}
					foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
					{
						MessageBoxes.Add(box.Text);
						box.DialogResult = DialogResult.Yes;
					}
					if (!done && onIdle())
						done = true;
					else if (!done && DateTime.Now - started > TimeSpan.FromSeconds(60))
					{
						done = true;
						Errors.Add("timed out");
						Application.Exit();
					}
				};
				Application.Idle += idle;
				try
				{
					typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
				}
				catch (Exception e)
				{
					error = e;
				}
				finally
				{
					Application.Idle -= idle;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(TimeSpan.FromSeconds(120)), "the program did not end");
			Assert.Null(error);
		}

		[Fact]
		public void Main_WithDemoSystemUserAndClient_ShowsMainWindowWithMainMenuAddressBarAndHomePage()
		{
			string[] menus = null;
			string status = null;
			string home = null;
			bool addressBar = false;
			RunProgram(new[] { "-apppath=" + _demo, "-u:demo", "-m:1" }, () =>
			{
				var form = Application.OpenForms.OfType<MainForm>().FirstOrDefault(f => f.Visible && f.Opacity == 1);
				if (form == null || PlugIn.MdiManager.AllChildForms.Length == 0)
					return false;
				var tools = PlugIn.MenuProvider.ToolbarsManager.Tools;
				menus = new[] { "File", "View", "Navigation", "Window", "Help", "FileExit", "FileSetupClientOptions", "WindowCloseAll", "HelpAbout" }.Where(k => tools.ContainsKey(k)).ToArray();
				addressBar = tools.ContainsKey("AddressBarEdit");
				status = PlugIn.StatusBarProvider.Text;
				home = PlugIn.MdiManager.AllChildForms[0].Address;
				// the program's message loop ends here (closing the windows is the browser window's job)
				Application.ExitThread();
				return true;
			});

			Assert.Equal(new[] { "File", "View", "Navigation", "Window", "Help", "FileExit", "FileSetupClientOptions", "WindowCloseAll", "HelpAbout" }, menus);
			Assert.True(addressBar);
			Assert.Equal("demo | M1 | DRADEREX Demo 15.0.0.0", status);
			Assert.EndsWith("/htm/StartPage.xml?tab=detail", home);
			Assert.Empty(Errors);
		}

		[Fact]
		public void Main_WithClientTheUserMayNotUse_ShowsTheLogonErrorAndNoMainWindow()
		{
			bool mainForm = false;
			RunProgram(new[] { "-apppath=" + _demo, "-u:demo", "-m:3" }, () =>
			{
				mainForm |= Application.OpenForms.OfType<MainForm>().Any();
				return false;
			});

			Assert.False(mainForm);
			Assert.Single(MessageBoxes);
		}
	}
}
