/*
 * Starts the report server from the solution's bin folder under Mono and reads its base address
 * from the first line it prints. Fakes the shell's services on the static PlugIn properties so the
 * reporting plug-in can run without a shell. xUnit builds this fixture once for the whole
 * ReportServer collection, so the static Session, Environment, UserSettings and MainWindow are
 * shared by every test in it. Tests change those mock setups and clear UserSettings themselves.
 * Dispose closes the MDI children still open and then kills the server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Moq;
using Xunit;

/// <summary>
/// Starts the report server stand-in of bin/ on a free port and gives the plug-in the shell's services,
/// with SSRS_BASE_ADDRESS pointing at that server and the user's saved settings kept in memory.
/// </summary>
public class ReportServerFixture : IDisposable
{
	readonly Process process;

	public static string Url;
	/// <summary>
	/// Every error the mocked diagnostics manager receives is appended here, one per line. Tests
	/// reset it to an empty string just before the step they check.
	/// </summary>
	public static string Errors = "";
	public static readonly Mock<IAMSSessionProxy> Session = new Mock<IAMSSessionProxy>();
	public static readonly Mock<IEnvironmentInfo> Environment = new Mock<IEnvironmentInfo>();
	public static readonly Dictionary<string, string> UserSettings = new Dictionary<string, string>();
	public static readonly Form MainWindow = new Form { IsMdiContainer = true };

	public ReportServerFixture()
	{
		var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
		// Walks up from the test output folder until Program.sln is found. If no ancestor has it,
		// Parent eventually yields null and the loop ends with an exception.
		while (!File.Exists(Path.Combine(dir.FullName, "Program.sln")))
			dir = dir.Parent;
		process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir.FullName, "bin", "ReportServer.exe") + "\" 0")
		{
			UseShellExecute = false,
			RedirectStandardOutput = true,
		});
		// Blocks until the server writes its first line and uses that line as the base address.
		// ReportingServicesTests append report paths such as Vertrieb/AUFTRAGSEINGANG directly to
		// it.
		Url = process.StandardOutput.ReadLine();

		Session.Setup(s => s.Version).Returns(new Version(9, 5, 0, 0));
		// Replaces the two alias placeholders, so %BackendAlias%/%ClientAlias% becomes DEMO/M1.
		// Tests expect a link host of ./ to turn into exactly this.
		Session.Setup(s => s.ExpandSystemEnvironment(It.IsAny<string>())).Returns((string s) => s.Replace("%BackendAlias%", "DEMO").Replace("%ClientAlias%", "M1"));
		Session.Setup(s => s.GetConfigParam("", "SSRS_BASE_ADDRESS", "")).Returns(Url);
		Session.Setup(s => s.GetConfigParam("RPT", "DASHBOARD_KONTEXT_AUTO_AKTUALISIEREN", "0")).Returns("0");
		Session.Setup(s => s.GetConfigParamBool("RPT", "DASHBOARD_KONTEXT_AKTUALISIEREN", false)).Returns(true);
		// User settings are read from and written to the in-memory dictionary. An unknown name
		// yields null, and a later save overwrites an earlier value of the same name.
		Session.Setup(s => s.GetUserConfigParamRaw("RPT", It.IsAny<string>())).Returns((string section, string param) => UserSettings.ContainsKey(param) ? UserSettings[param] : null);
		Session.Setup(s => s.SetUserConfigParamRaw("RPT", It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>()))
			.Callback((string section, string param, string value, string descript) => UserSettings[param] = value).Returns(true);
		// The static PlugIn services are set only by the first fixture built in the process. Later
		// fixtures reuse them, which is why the mocks they point to are static.
		if (PlugIn.DRADEREXSessionProxy == null)
		{
			PlugIn.DRADEREXSessionProxy = Session.Object;
			var diagnostics = new Mock<IDiagnosticsManager>();
			diagnostics.Setup(d => d.LogError(It.IsAny<Exception>())).Callback((Exception e) => Errors += e + "\n");
			diagnostics.Setup(d => d.LogError(It.IsAny<string>())).Callback((string e) => Errors += e + "\n");
			PlugIn.DiagnosticsManager = diagnostics.Object;
			PlugIn.EnvironmentInfo = Environment.Object;
			PlugIn.MenuProvider = new Mock<IMenuProvider> { DefaultValue = DefaultValue.Mock }.Object;
			var mainWindow = new Mock<IMdiParentForm>();
			mainWindow.Setup(m => m.Form).Returns(MainWindow);
			PlugIn.MdiParentForm = mainWindow.Object;
			var mdiManager = new Mock<IMdiManager> { DefaultValue = DefaultValue.Mock };
			// The lambda is evaluated on every call, so AllChildForms reflects the forms open at
			// that moment.
			mdiManager.Setup(m => m.AllChildForms).Returns(() => Application.OpenForms.OfType<IMdiChildForm>().ToArray());
			PlugIn.MdiManager = mdiManager.Object;
		}
	}

	public void Dispose()
	{
		// ToList copies the forms first, because closing one removes it from Application.OpenForms
		// while the loop runs.
		foreach (var form in Application.OpenForms.OfType<IMdiChildForm>().ToList())
			form.Close();
		process.Kill();
		// Waiting after Kill makes sure the server has really ended before Dispose returns.
		process.WaitForExit();
	}
}

/// <summary>
/// Test classes marked Collection("ReportServer") share one fixture instance and so one server
/// process.
/// </summary>
[CollectionDefinition("ReportServer")]
public class ReportServerCollection : ICollectionFixture<ReportServerFixture>
{
}
