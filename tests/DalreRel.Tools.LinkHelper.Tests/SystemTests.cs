/*
 * System tests of the link helper against a DRADEREX system built in a temporary folder. The
 * SystemFolder fixture writes mandant.ini, a shell script in place of draderex.exe that appends
 * its arguments to args.txt, and HKCU values that point at an installation folder. SystemTests
 * shares that one folder across all its tests. Some tests call Backend, Configuration, TelraTix
 * and ManifestDeploymentHost in this process; others run DRADEREXStart.exe under mono with a
 * settings folder of their own and compare the argument lines the script recorded. Tests that
 * write manifests or install.ini delete them in finally blocks, so later tests see the folder as
 * the fixture built it.
 */
using System;
using System.Collections.Generic;
using System.Deployment.Application;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace DalreRel.Tools.LinkHelper.Tests
{
	/// <summary>
	/// A DRADEREX system folder as the code reads it (sys/mandant.ini, sys/bin with draderex.exe, backend.dll,
	/// frontend.mod, amsgui.dll; draderex.exe records its arguments), an installation folder named in HKCU
	/// (the previous values are put back afterwards) and a settings folder (XDG_DATA_HOME) of this test run.
	/// Paths are lower case: the link handler lower-cases switch values.
	/// </summary>
	public sealed class SystemFolder : IDisposable
	{
		/// <summary>
		/// Registry key that the fixture points at the test installation: its CurrentVersion value
		/// names the subkey "7", and that subkey's InstallationFolder names Install.
		/// </summary>
		private const string InstallKey = @"Software\Velnevel&Velrevia\DRADEREX";
		/// <summary>
		/// Values found before the constructor changed them. Null means the value did not exist,
		/// and Dispose then deletes the value instead of restoring it.
		/// </summary>
		private readonly object _oldVersion, _oldFolder;

		public SystemFolder()
		{
			// A GUID-named folder per fixture keeps runs apart; Dispose deletes it with everything
			// below it.
			Root = Path.Combine(Path.GetTempPath(), "linkhelper-" + Guid.NewGuid().ToString("N"));
			Install = Path.Combine(Root, "install");
			Bin = Path.Combine(Root, "sys", "bin");
			Directory.CreateDirectory(Install);
			Directory.CreateDirectory(Bin);
			// [00] is the system section, with its subsection [00:Login]. [01] and [2] are
			// clients, [2] written without the leading zero. [03] is marked Hidden, and the
			// Backend test expects it to be left out of the clients.
			File.WriteAllText(Path.Combine(Root, "sys", "mandant.ini"),
				"[00]\nDescription=Test System\nAlias=TEST\nServer=srv0\n\n[00:Login]\nUser=admin\n\n"
				+ "[01]\nDescription=Mandant Eins\nAlias=M1\nServer=srv1\n\n[2]\nDescription=Mandant Zwei\n\n"
				+ "[03]\nDescription=Versteckt\nHidden=1\n");
			// The script appends its arguments, one line per start, to args.txt two levels above
			// bin, that is, in Root. It only runs once the execute bit is set on the next line.
			File.WriteAllText(Path.Combine(Bin, "draderex.exe"), "#!/bin/sh\necho \"$@\" >> \"$(dirname \"$0\")/../../args.txt\"\n");
			Process.Start("chmod", "+x \"" + Path.Combine(Bin, "draderex.exe") + "\"").WaitForExit();
			// Empty program files in bin. Backend_WithoutProgramFilesIsNotFound points at a folder
			// without them and gets one detection error.
			foreach (string name in new[] { "backend.dll", "frontend.mod", "amsgui.dll" })
				File.WriteAllText(Path.Combine(Bin, name), "");

			Settings = Path.Combine(Root, "settings");
			// This setting is for code run inside this test process. Child processes get their own
			// folder through RunDraderexStart.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Settings);

			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(InstallKey))
			{
				_oldVersion = key.GetValue("CurrentVersion");
				// Read through the full key path, so that a missing subkey "7" yields null instead
				// of being created before its old value is known.
				_oldFolder = Registry.GetValue(@"HKEY_CURRENT_USER\" + InstallKey + @"\7", "InstallationFolder", null);
				key.SetValue("CurrentVersion", "7");
				using (RegistryKey version = key.CreateSubKey("7"))
					version.SetValue("InstallationFolder", Install);
			}
		}

		public string Root { get; }
		public string Install { get; }
		public string Bin { get; }
		public string Settings { get; }

		/// <summary>
		/// Written only by the draderex.exe script; RunDraderexStart deletes it before each run, so
		/// its absence afterwards means draderex.exe was not started.
		/// </summary>
		public string ArgsFile { get { return Path.Combine(Root, "args.txt"); } }

		/// <summary>Runs bin's link handler with its own settings folder and waits for it; returns draderex.exe's arguments (a line per start), if it was started.</summary>
		public string RunDraderexStart(string settings, string arguments, string workingDirectory = null)
		{
			File.Delete(ArgsFile);
			// DRADEREXStart.exe is expected beside the test assembly. It is run under mono, with
			// the caller's arguments appended unchanged, so quoting is up to the caller.
			var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(typeof(SystemFolder).Assembly.Location), "DRADEREXStart.exe") + "\" " + arguments) { UseShellExecute = false };
			info.EnvironmentVariables["XDG_DATA_HOME"] = settings;
			// Lets Mono resolve Windows-style paths regardless of case and separators in the
			// child.
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			// An empty working directory leaves the child in the test process's current directory.
			info.WorkingDirectory = workingDirectory ?? "";
			using (Process process = Process.Start(info))
			{
				// After 30 s the child is killed and the test fails. A child that waits, for
				// example on a modal message box, would otherwise block the run.
				if (!process.WaitForExit(30000))
				{
					process.Kill();
					throw new TimeoutException("DRADEREXStart.exe did not end (a message box?)");
				}
			}
			// The launcher may exit before the script has written its line, so args.txt is polled
			// up to 50 × 100 ms = 5 s. A further 200 ms then lets a later line or a write in
			// progress finish.
			for (int i = 0; i < 50 && !File.Exists(ArgsFile); i++)
				Thread.Sleep(100);
			Thread.Sleep(200);
			// Trimmed so a single start compares as one line; a run in which draderex.exe never
			// started gives null.
			return File.Exists(ArgsFile) ? File.ReadAllText(ArgsFile).Trim() : null;
		}

		/// <summary>
		/// Puts both registry values back as the constructor found them, deleting those that did
		/// not exist, then removes the whole temporary tree.
		/// </summary>
		public void Dispose()
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(InstallKey))
			{
				if (_oldVersion == null)
					key.DeleteValue("CurrentVersion", false);
				else
					key.SetValue("CurrentVersion", _oldVersion);
				using (RegistryKey version = key.CreateSubKey("7"))
				{
					if (_oldFolder == null)
						version.DeleteValue("InstallationFolder", false);
					else
						version.SetValue("InstallationFolder", _oldFolder);
				}
			}
			Directory.Delete(Root, true);
		}
	}

	/// <summary>
	/// All tests of this class share one SystemFolder through IClassFixture, so each test must
	/// leave bin, sys and the registry as the constructor wrote them.
	/// </summary>
	public class SystemTests : IClassFixture<SystemFolder>
	{
		private readonly SystemFolder _system;

		public SystemTests(SystemFolder system)
		{
			_system = system;
		}

		[Fact]
		public void Backend_ReadsSystemAndClientsFromMandantIni()
		{
			// Backend is given the bin folder; the MandantIni assertion shows it finds mandant.ini
			// in the parent sys folder.
			var backend = new Backend(_system.Bin);

			Assert.Equal("Test System", backend.Name);
			Assert.Equal("TEST", backend.Alias);
			Assert.Equal(BackendState.Existing, backend.State);
			Assert.Equal(0, backend.DetectionErrors);
			Assert.Equal(Path.Combine(_system.Root, "sys", "mandant.ini"), backend.MandantIni);
			// [03] is hidden; [2] is a client section written without the leading zero
			Assert.Equal(new[] { 1, 2 }, backend.Clients.Select(c => c.Id));
			// Client 2 has no Alias line, and its alias comes out as "2".
			Assert.Equal("2", backend.GetClient(2).Alias);
			// Lookup by alias ignores case ("m1" finds M1), and the URI is built from the system
			// alias TEST and the client alias M1.
			Assert.Equal("draderex://TEST/M1/", backend.GetClient("m1").Uri);
			Assert.Null(backend.GetClient(3));
			Assert.Equal("admin", backend.GetParam("Login", "User", null));
			// a client value wins over the system's, the system's over the default
			Assert.Equal("srv1", backend.GetClient(1).GetParam(null, "Server", "x"));
			Assert.Equal("admin", backend.GetClient(1).GetParam("Login", "User", "x"));
			// With false as the fourth argument, the system's [00:Login] is not consulted, so the
			// default "x" comes back instead of "admin".
			Assert.Equal("x", backend.GetClient(1).GetParam("Login", "User", "x", false));
		}

		[Fact]
		public void BackendsAndClientsOfOnePath_AreOneKeyInAHashSet()
		{
			// The upper-cased bin path counts as the same backend: equality and hashing ignore the
			// case of the path.
			var backends = new HashSet<Backend> { new Backend(_system.Bin), new Backend(_system.Bin.ToUpperInvariant()) };
			var clients = new HashSet<Client> { new Backend(_system.Bin).GetClient(1), new Backend(_system.Bin).GetClient(1) };

			Assert.Single(backends);
			Assert.Single(clients);
		}

		[Fact]
		public void Backend_WithoutProgramFilesIsNotFound()
		{
			// Pointed at sys instead of bin, the name is still read from mandant.ini, but the
			// program files are missing, which gives NotFound and one detection error.
			var backend = new Backend(Path.Combine(_system.Root, "sys"));

			Assert.Equal("Test System", backend.Name);
			Assert.Equal(BackendState.NotFound, backend.State);
			Assert.Equal(1, backend.DetectionErrors);
		}

		[Fact]
		public void NetworkDirectoryManifest_ChecksFilesAndSizes()
		{
			string manifest = Path.Combine(_system.Bin, "draderex.Launcher.exe.manifest");
			// amsgui.dll gets 5 bytes so that the manifest's sizes can match or differ; finally
			// empties it again for the other tests.
			File.WriteAllText(Path.Combine(_system.Bin, "amsgui.dll"), "12345");
			try
			{
				File.WriteAllText(manifest, "<assembly xmlns=\"urn:schemas-microsoft-com:asm.v2\"><file name=\"amsgui.dll\" size=\"5\" /><file name=\"frontend.mod\" size=\"0\" /></assembly>");
				Assert.Empty(new Backend(_system.Bin).CheckNetworkDirectoryManifest());

				// Of three entries, two issues are expected in order: the 7 versus 5 bytes of
				// amsgui.dll and the missing missing.dll. For nosize.dll, which has no size
				// attribute, the test expects no issue.
				File.WriteAllText(manifest, "<assembly xmlns=\"urn:schemas-microsoft-com:asm.v2\"><file name=\"amsgui.dll\" size=\"7\" /><file name=\"missing.dll\" size=\"1\" /><file name=\"nosize.dll\" /></assembly>");
				var issues = new Backend(_system.Bin).CheckNetworkDirectoryManifest();
				Assert.Equal(2, issues.Count);
				Assert.Contains("Expected: 7, Current: 5", issues[0]);
				Assert.Contains("missing.dll", issues[1]);

				// Malformed XML gives a single "could not be loaded" issue instead of an
				// exception.
				File.WriteAllText(manifest, "<assembly");
				Assert.Contains("could not be loaded", Assert.Single(new Backend(_system.Bin).CheckNetworkDirectoryManifest()));
			}
			finally
			{
				File.Delete(manifest);
				File.WriteAllText(Path.Combine(_system.Bin, "amsgui.dll"), "");
			}
		}

		[Fact]
		public void DefaultSystem_IsStoredInAmsstartXmlAndReadBack()
		{
			string local = Path.Combine(_system.Root, "local");
			// Stores bin and client 2 as the default, with a local path, in amsstart.xml under
			// this process's XDG_DATA_HOME.
			TelraTix.SetDefaultSystem(_system.Bin, 2, local);

			int client;
			Assert.Equal(_system.Bin, TelraTix.GetDefaultSystem(out client));
			Assert.Equal(2, client);
			// Invoker derives its default application path from the default system: amsgui.dll in
			// its bin folder.
			Assert.Equal(Path.Combine(_system.Bin, "amsgui.dll"), new Invoker().DefaultAppPath);

			var configuration = new Configuration();
			Assert.Equal(Path.Combine(_system.Settings, "draderex.velnevel+quanoto GmbH", "amsstart.xml"), configuration.ConfigPath);
			Backend backend = Assert.Single(configuration.Backends);
			// The alias TEST is saved with the system in the configuration; GetSystem finds it by
			// "test", ignoring case, and returns null for an unknown alias.
			Assert.Equal("TEST", backend.StoredAlias);
			Assert.Equal(local, backend.LocalPath);
			Assert.Equal(2, configuration.DefaultClient.Id);
			Assert.Equal(_system.Bin, TelraTix.GetSystem("test").BinPath);
			Assert.Null(TelraTix.GetSystem("other"));

			// an export without local paths and statistics imports without them
			string export = Path.Combine(_system.Root, "export.xml");
			// The two false arguments leave out local paths and statistics; the last= check
			// further down confirms the file carries no statistics.
			configuration.Export(export, false, false);
			var imported = new Configuration();
			imported.Import(export);
			Assert.Null(Assert.Single(imported.Backends).LocalPath);
			Assert.Equal(_system.Bin, imported.DefaultBackend.BinPath);
			Assert.Equal(2, imported.DefaultClient.Id);
			Assert.DoesNotContain("last=", File.ReadAllText(export));
		}

		[Fact]
		public void DraderexStart_SetsDefaultAndOpensLinksInANewClient()
		{
			// A settings folder of its own, so amsstart.xml starts empty here and does not depend
			// on the in-process tests.
			string settings = Path.Combine(_system.Root, "start-settings");

			// -setdefault is both stored and passed on to draderex.exe. -forcenewinstance is not
			// passed on, while -nosplash -startfromhtmlapp -forcenetworkstart are added.
			Assert.Equal("-nosplash -startfromhtmlapp -setdefault -forcenetworkstart",
				_system.RunDraderexStart(settings, "-apppath:" + _system.Bin + " -setdefault -forcenewinstance"));
			// The stored default has jumplist False. The later runs of this test rely on it to
			// send links without a system to bin.
			Assert.Contains("<default jumplist=\"False\">" + _system.Bin + "</default>", File.ReadAllText(Path.Combine(settings, "draderex.velnevel+quanoto GmbH", "amsstart.xml")));

			// the system alias and client alias of the link choose the system and its client number
			Assert.Equal("draderex://TEST/M1/adressen?id=5&x=1 -mand:01 -nosplash -startfromhtmlapp -forcenetworkstart",
				_system.RunDraderexStart(settings, "\"draderex://TEST/M1/adressen?id=5&x=1\" -forcenewinstance"));
			// links without a system go together to the default system
			Assert.Equal("draderex://adressen draderex://artikel?nr=3 -nosplash -startfromhtmlapp -forcenetworkstart",
				_system.RunDraderexStart(settings, "draderex://adressen \"draderex://artikel?nr=3\" -forcenewinstance"));
		}

		[Fact]
		public void DraderexStart_OpensEachLinkOfALinkListInANewClient()
		{
			// a lone .draderex file is a link list (given relative: a leading '/' would make it a switch); no client
			// runs, so the moniker of the system's amsgui.dll binds to nothing and each link starts a client
			File.WriteAllText(Path.Combine(_system.Root, "links.draderex"), "<amslinks>"
				+ "<amslink><address>draderex://adressen?id=1</address><system>" + _system.Bin + "</system><client>2</client></amslink>"
				+ "<amslink><address>draderex://artikel</address><system>" + _system.Bin + "</system></amslink></amslinks>");

			// The list file is given relative to Root, which is the working directory of the
			// child.
			_system.RunDraderexStart(Path.Combine(_system.Root, "list-settings"), "links.draderex", _system.Root);
			// Each link starts its own draderex.exe, possibly after the launcher has ended, so the
			// wait goes on until both lines are in args.txt, for up to another 5 s.
			for (int i = 0; i < 50 && File.ReadAllLines(_system.ArgsFile).Length < 2; i++)
				Thread.Sleep(100);

			// Client 2 of the first link becomes -mand:02, with two digits. The second link names
			// no client and gets no -mand.
			Assert.Equal(new[] { "draderex://adressen?id=1 -mand:02 -nosplash -startfromhtmlapp -forcenetworkstart", "draderex://artikel -nosplash -startfromhtmlapp -forcenetworkstart" },
				File.ReadAllLines(_system.ArgsFile));
		}

		[Fact]
		public void DraderexStart_OpensAFolderLinkOfALinkListAndGoesOn()
		{
			// an amsfile link is opened with explorer (a script in the working directory here) and leaves the list
			string explorer = Path.Combine(_system.Root, "explorer");
			File.WriteAllText(explorer, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/explorer.txt\"\n");
			Process.Start("chmod", "+x \"" + explorer + "\"").WaitForExit();
			File.WriteAllText(Path.Combine(_system.Root, "folder.draderex"), "<amslinks>"
				+ "<amslink><address>amsfile:" + _system.Bin + "</address><system>" + _system.Bin + "</system></amslink>"
				+ "<amslink><address>draderex://artikel</address><system>" + _system.Bin + "</system></amslink></amslinks>");

			Assert.Equal("draderex://artikel -nosplash -startfromhtmlapp -forcenetworkstart",
				_system.RunDraderexStart(Path.Combine(_system.Root, "folder-settings"), "folder.draderex", _system.Root));
			Assert.True(File.Exists(Path.Combine(_system.Root, "explorer.txt")));
		}

		[Fact]
		public void ManifestDeployment_CopiesTheSystemLocallyOnlyWhenItsManifestChecksOut()
		{
			// the deployment manifest beside bin names the application manifest, whose install dependencies and files
			// are copied to the local cache (XDG_DATA_HOME here) under the system alias
			string deployment = Path.Combine(_system.Root, "sys", "draderex.application");
			string manifest = Path.Combine(_system.Bin, "draderex.Launcher.exe.manifest");
			// The deployment manifest in sys names the application manifest by a codebase relative
			// to sys.
			File.WriteAllText(deployment, "<asmv1:assembly xmlns:asmv1=\"urn:schemas-microsoft-com:asm.v1\" xmlns=\"urn:schemas-microsoft-com:asm.v2\">"
				+ "<dependency><dependentAssembly codebase=\"bin/draderex.Launcher.exe.manifest\" /></dependency></asmv1:assembly>");
			try
			{
				// One install dependency and one file of size 0. The local copy holds both, plus
				// the application manifest itself.
				File.WriteAllText(manifest, "<assembly xmlns=\"urn:schemas-microsoft-com:asm.v2\"><dependency><dependentAssembly dependencyType=\"install\" codebase=\"backend.dll\" /></dependency>"
					+ "<file name=\"frontend.mod\" size=\"0\" /></assembly>");
				using (var host = new ManifestDeploymentHost(deployment))
				{
					Assert.True(host.Install(false));
					// The target is draderex.erp/system/<system alias>/bin under the settings
					// folder. Backslashes are turned into slashes before comparing.
					Assert.Equal(Path.Combine(_system.Settings, "draderex.erp", "system", "TEST", "bin"), host.TargetApplicationManifestAbsoluteDirectory.Replace('\\', '/'));
					// An ordinal sort makes the comparison independent of the order of the
					// directory listing.
					Assert.Equal(new[] { "backend.dll", "draderex.Launcher.exe.manifest", "frontend.mod" },
						Directory.GetFiles(host.TargetApplicationManifestAbsoluteDirectory).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal));
				}

				// a file whose size differs from the manifest's stops the deployment before anything is copied
				File.WriteAllText(manifest, "<assembly xmlns=\"urn:schemas-microsoft-com:asm.v2\"><file name=\"frontend.mod\" size=\"7\" /></assembly>");
				using (var host = new ManifestDeploymentHost(deployment))
				{
					// The size check fails before copying: Install returns false and exposes the
					// failure as an InvalidDeploymentException in Exception.
					Assert.False(host.Install(true));
					Assert.IsType<InvalidDeploymentException>(host.Exception);
				}
			}
			finally
			{
				File.Delete(deployment);
				File.Delete(manifest);
			}
		}

		[Fact]
		public void ManifestDeployment_LeavesALockHeldThroughValidationAndCopy()
		{
			// a lock is still held while its host validates and copies, each up to the timeout (3 s): a second host
			// that comes a second after it waits, gives up and leaves it
			string deployment = Path.Combine(_system.Root, "sys", "draderex.application");
			string manifest = Path.Combine(_system.Bin, "draderex.Launcher.exe.manifest");
			// A lock file of another host in the target folder, backdated by one second so that it
			// looks held since before this host starts.
			string held = Path.Combine(_system.Settings, "draderex.erp", "system", "TEST", "bin", "other-host.lock");
			File.WriteAllText(deployment, "<asmv1:assembly xmlns:asmv1=\"urn:schemas-microsoft-com:asm.v1\" xmlns=\"urn:schemas-microsoft-com:asm.v2\">"
				+ "<dependency><dependentAssembly codebase=\"bin/draderex.Launcher.exe.manifest\" /></dependency></asmv1:assembly>");
			File.WriteAllText(manifest, "<assembly xmlns=\"urn:schemas-microsoft-com:asm.v2\"><file name=\"frontend.mod\" size=\"0\" /></assembly>");
			Directory.CreateDirectory(Path.GetDirectoryName(held));
			File.WriteAllText(held, "");
			File.SetCreationTime(held, DateTime.Now.AddSeconds(-1));
			File.SetLastWriteTime(held, DateTime.Now.AddSeconds(-1));
			// The timeout is lowered to 3 s through the environment so the wait ends quickly;
			// finally resets it to null.
			Environment.SetEnvironmentVariable("draderex.ManifestDeploymentHost.TimeOut", "3");
			try
			{
				using (var host = new ManifestDeploymentHost(deployment))
					Assert.False(host.Install(false));
				// The other host's lock file is left in place.
				Assert.True(File.Exists(held));
			}
			finally
			{
				Environment.SetEnvironmentVariable("draderex.ManifestDeploymentHost.TimeOut", null);
				File.Delete(held);
				File.Delete(deployment);
				File.Delete(manifest);
			}
		}

		[Fact]
		public void DraderexStart_WithoutConfigurationFindsTheSystemFromInstallIniAndRepairsIt()
		{
			string installIni = Path.Combine(_system.Install, "install.ini");
			// install.ini in the installation folder named by the registry points at a network
			// path that does not exist.
			File.WriteAllText(installIni, "[Install]\nNetworkPath=" + Path.Combine(_system.Bin, "gone") + "\n");
			try
			{
				// With an empty settings folder, the launcher still finds the system and starts
				// draderex.exe from bin.
				Assert.Equal("-nosplash -startfromhtmlapp -forcenetworkstart",
					_system.RunDraderexStart(Path.Combine(_system.Root, "empty-settings"), "-forcenewinstance"));
				// install.ini now names the bin folder that was found.
				Assert.Contains("NetworkPath=" + _system.Bin, File.ReadAllText(installIni));
			}
			finally
			{
				File.Delete(installIni);
			}
		}
	}
}
