using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DalreRel.Tools.LinkHelper
{
	public static class TelraTix
	{
		private static Configuration _configuration = null;
		private static DateTime _configurationLastRead = DateTime.MinValue;
		private static string _settingsStoragePath;

		private static Configuration Configuration
		{
			get
			{
				// Reloads whenever the config file was written after the last read, so edits by
				// another process are picked up on the next access; a null field forces a fresh
				// load.
				bool changed = false;
				if (_configuration != null)
				{
					changed = new FileInfo(_configuration.ConfigPath).LastWriteTime > _configurationLastRead;
				}
				if (_configuration == null || changed)
				{
					_configuration = new Configuration();
					_configurationLastRead = DateTime.Now;
				}
				return _configuration;
			}
			// Assigning null drops the cached instance, so the next read builds a new
			// Configuration from disk.
			set
			{
				_configuration = value;
				_configurationLastRead = DateTime.Now;
			}
		}

		public static void SetDefaultSystem(string binPath)
		{
			SetDefaultSystem(binPath, 0, null, false);
		}

		public static void SetDefaultSystem(string binPath, int clientId)
		{
			SetDefaultSystem(binPath, clientId, null, false);
		}

		public static void SetDefaultSystem(string binPath, int clientId, string localPath)
		{
			SetDefaultSystem(binPath, clientId, localPath, true);
		}

		/// <summary>
		/// The backend is initialized before it is looked up or stored, so its client list and
		/// detection state are current when the default is chosen.
		/// </summary>
		public static void SetDefaultSystem(string binPath, int clientId, string localPath, bool setLocalPath)
		{
			Backend backend = new Backend(binPath);
			backend.Initialize();

			Client client = backend.GetClient(clientId);

			Configuration.Add(new Backend[] { backend });

			if (setLocalPath)
			{
				// Add may keep an already stored entry instead of this new object; the local path
				// must be set on the stored one or it would not be saved. If no match is found,
				// the new object is used.
				backend = Configuration.Backends.FirstOrDefault(b => b == backend) ?? backend;
				backend.LocalPath = localPath;
			}

			// A new default backend always replaces the default client too, even when the client
			// lookup returned null.
			if (Configuration.DefaultBackend != backend)
			{
				Configuration.DefaultBackend = backend;
				Configuration.DefaultClient = client;
			}
			else if (Configuration.DefaultClient != client)
			{
				Configuration.DefaultClient = client;
			}

			Configuration.Save();
			// Saving updates the file's write time; stamping the read time afterwards stops the
			// getter from reloading the file just written.
			_configurationLastRead = DateTime.Now;
		}

		/// <summary>
		///	Get the default system bin path from draderex jump list
		/// </summary>
		/// <param name="clientId">the client id of the default system</param>
		public static string GetDefaultSystem(out int clientId)
		{
			// clientId is 0 when no default client is stored, and the method returns null when no
			// default backend is stored.
			if (Configuration.DefaultClient != null)
			{
				clientId = Configuration.DefaultClient.Id;
			}
			else
			{
				clientId = 0;
			}

			if (Configuration.DefaultBackend != null)
			{
				return Configuration.DefaultBackend.BinPath;
			}

			return null;
		}

		/// <summary>
		///	Adds a system to the JumpList without setting the LocalPath.
		///	This is a shorthand to AddSystem(binPath, localPath, false)
		/// </summary>
		/// <param name="binPath">The binary path of the backend system</param>
		public static void AddSystem(string binPath)
		{
			AddSystem(binPath, null, false);
		}

		/// <summary>
		///	Adds a system to the JumpList with a specific LocalPath.
		///	This is a shorthand to AddSystem(binPath, localPath, true)
		/// </summary>
		/// <param name="binPath">The binary path of the backend system</param>
		/// <param name="localPath">The local path of the first client</param>
		public static void AddSystem(string binPath, string localPath)
		{
			AddSystem(binPath, localPath, true);
		}

		/// <summary>
		///	Adds a system to the JumpList
		/// </summary>
		/// <param name="binPath">The bin path of the backend system</param>
		/// <param name="localPath">The local path of the system</param>
		/// <param name="setLocalPath">Whether or not to update the local path of the system</param>
		public static void AddSystem(string binPath, string localPath, bool setLocalPath)
		{
			// A null or empty path is ignored silently, with nothing added or saved.
			if (string.IsNullOrEmpty(binPath))
			{
				return;
			}

			Backend backend = new Backend(binPath);
			backend.Initialize();

			Configuration.AddOrUpdate(new Backend[] { backend });

			if (setLocalPath)
			{
				// The stored entry is looked up after AddOrUpdate so the local path lands on the
				// instance that gets saved; if none matches, the path is dropped.
				backend = Configuration.Backends.FirstOrDefault(b => b == backend);
				if (backend != null)
				{
					backend.LocalPath = localPath;
				}
			}

			Configuration.Save();
			_configurationLastRead = DateTime.Now;
		}

		/// <summary>
		///	Returns a Backend object by a requested alias. Regarding to the draderex.Start behavior, this
		///	method looks for a backend by following priorities:
		///	1. Backends, where stored alias is equal to the requested alias, ordered by LastDetected date
		///	2. Backends, which have neither DetectionErrors != 0 nor stored alias, ordered by LastDetected date
		///	3. All other backends, which have a stored alias but it differs the requested alias, ordered by LastDetected date
		///	4. All other backends, which have DetectionErrors != 0 and no stored alias, ordered by LastDetected date
		///		
		///	For performance purposes, this method neither checks for existance of the backend, nor checks for an alias conflict.
		///	Before this method returns a Backend, it <b>REDETECTS</b> the backend.
		/// </summary>
		/// <param name="backendAlias">A string which represents a backend alias</param>
		/// <returns>The Backend of the requested alias or <b>null</b></returns>
		public static Backend GetSystem(string backendAlias)
		{
			// The four groups are disjoint, so each backend appears once, and the groups are tried
			// in this order, newest detection first within each.
			if (!string.IsNullOrEmpty(backendAlias))
			{
				try
				{
					List<Backend> backends = new List<Backend>();
					backends.AddRange(Configuration.Backends.Where(b => backendAlias.Equals(b.StoredAlias, StringComparison.InvariantCultureIgnoreCase)).OrderByDescending(b => b.LastDetected));
					backends.AddRange(Configuration.Backends.Where(b => string.IsNullOrEmpty(b.StoredAlias) && b.DetectionErrors == 0).OrderByDescending(b => b.LastDetected));
					backends.AddRange(Configuration.Backends.Where(b => !string.IsNullOrEmpty(b.StoredAlias) && !backendAlias.Equals(b.StoredAlias, StringComparison.InvariantCultureIgnoreCase)).OrderByDescending(b => b.LastDetected));
					backends.AddRange(Configuration.Backends.Where(b => string.IsNullOrEmpty(b.StoredAlias) && b.DetectionErrors != 0).OrderByDescending(b => b.LastDetected));

					foreach (Backend backend in backends)
					{
						// The stored alias is captured before Alias and State are read, because
						// reading them redetects the backend and may change the alias.
						string stored = backend.StoredAlias;
						try
						{
							if (backendAlias.Equals(backend.Alias, StringComparison.InvariantCultureIgnoreCase) && backend.State == BackendState.Existing)
							{
								return backend;
							}
						}
						finally
						{
							// Runs even when a match is returned, so an alias changed by
							// redetection marks the configuration for saving.
							if (!string.Equals(backend.Alias, stored, StringComparison.InvariantCultureIgnoreCase))
							{
								Configuration.MakeDirty();
							}
						}
					}
				}
				finally
				{
					// Saves once at the end rather than per backend; it also runs when an
					// exception leaves the loop.
					if (Configuration.IsDirty)
					{
						Configuration.Save();
					}
				}
			}

			return null;
		}

		public static bool CheckConfiguration()
		{
			return Configuration.Check();
		}

		public static void UpdateJumpList()
		{
			Configuration.UpdateJumpList();
		}

		public static void ShowStartUpWizardDialog()
		{
			if (DialogResult.Yes == MessageBox.Show(Properties.Resources.There_were_errors_or_problems_detected_concerning_your_draderex_startup_configuration__Do_you_want_to_launch_the_Start_CleanUpWizzard_now_, Properties.Resources.draderex___Start_CleanUp_Wizard, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
			{
				DialogResult result = new StartUpWizardDialog(Configuration, false).ShowDialog();
				if (result == DialogResult.OK)
				{
					Configuration.Save();
					_configurationLastRead = DateTime.Now;
				}
			}
		}

		/// <summary>
		///	Checks if the backend located at <b>path</b> could be started by draderex
		/// </summary>
		/// <param name="path">The backend path to be checked. If path is <b>null</b> or empty, it searches for the default path</param>
		/// <returns><b>false</b>, if the backend is not found or not startable by draderex, otherwise <b>true</b></returns>
		public static bool CheckSystemStartable(string path)
		{
			DialogResult result = DialogResult.No;
			bool ok = true;

			// With no path given, the default app path from Invoker is used; if that is empty too,
			// the result is false.
			if (string.IsNullOrEmpty(path))
			{
				path = new Invoker().DefaultAppPath;
			}

			if (string.IsNullOrEmpty(path))
			{
				ok = false;
				result = MessageBox.Show(Properties.Resources.CheckSystemStartable_Message_NoConfiguration, Properties.Resources.CheckSystemStartable_Message_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			else
			{
				Backend backend = new Backend(path);
				backend.Initialize();

				if (backend.DetectionErrors != 0)
				{
					ok = false;
					result = MessageBox.Show(string.Format(Properties.Resources.CheckSystemStartable_Message_NotFound, path), Properties.Resources.CheckSystemStartable_Message_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				}
			}

			// The system selector is only launched when the user answered Yes to one of the two
			// prompts; ok stays false either way.
			if (result == DialogResult.Yes)
			{
				ProcessStartInfo processStartInfo = new ProcessStartInfo("draderex.exe", "-selectsystem");
				processStartInfo.UseShellExecute = true;
				processStartInfo.Verb = "open";
				Process.Start(processStartInfo);
			}

			return ok;
		}

		/// <summary>
		///	Shows the SelectSystemDialog in mode start. 
		///	If the backendPath or clientId are missing, the default values 
		///	are read from JumpList
		/// </summary>
		/// <param name="backendPath">The backend path of the backend which should be selected</param>
		/// <param name="clientId">The id of the client which should be selected</param>
		/// <returns>A SelectedClient after the dialog is confirmed</returns>
		public static Client ShowDialog(string backendPath, int clientId)
		{
			return ShowDialog(SelectSystemDialogMode.Start, backendPath, clientId);
		}

		/// <summary>
		///	Shows the SelectSystemDialog in the requested mode.
		///	If the backendPath or clientId are missing, the default values
		///	are read from JumpList
		/// </summary>
		/// <param name="mode">The SelectSystemDialogMode as information display reason</param>
		/// <param name="backendPath">The backend path of the backend which should be selected</param>
		/// <param name="clientId">The id of the client which should be selected</param>
		/// <returns>A SelectedClient after the dialog is confirmed</returns>
		public static Client ShowDialog(SelectSystemDialogMode mode, string backendPath, int clientId)
		{
			// Only an empty path pulls in the default; in that case the stored default client id
			// also replaces the clientId passed in.
			if (string.IsNullOrEmpty(backendPath))
			{
				backendPath = GetDefaultSystem(out clientId);
			}

			SelectSystemDialog dialog = new SelectSystemDialog(mode, backendPath, clientId);
			dialog.ShowDialog();

			// reset internal configuration
			Configuration = null;

			if (dialog.DialogResult == DialogResult.Cancel)
			{
				// user canceled dialog, exit.
				return null;
			}

			// return selected client
			return dialog.SelectedClient;
		}

		internal static FileInfo GetInstallIni()
		{
			// The path from GetInstallFolderName runs the same lookup as below; it is only kept if
			// the version subkey or its value is missing.
			string path = GetInstallFolderName();
			// HKLM is searched before HKCU, each in the native and the Wow6432Node view; a key
			// without CurrentVersion counts as not found.
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Velnevel&Velrevia\DRADEREX");
			if (key == null)
			{
				key = Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\Velnevel&Velrevia\DRADEREX");
			}

			string version = null;
			if (key != null)
			{
				version = (string) key.GetValue("CurrentVersion");
				if (version == null)
				{
					key.Close();
					key = null;
				}
			}

			if (key == null)
			{
				key = Registry.CurrentUser.OpenSubKey(@"Software\Velnevel&Velrevia\DRADEREX");
				if (key == null)
				{
					key = Registry.CurrentUser.OpenSubKey(@"Software\Wow6432Node\Velnevel&Velrevia\DRADEREX");
				}

				if (key != null)
				{
					version = (string) key.GetValue("CurrentVersion");
					if (version == null)
					{
						key.Close();
						key = null;
					}
				}
			}

			if (key != null)
			{
				RegistryKey versionKey = key.OpenSubKey(version);
				if (versionKey != null)
				{
					path = (string) versionKey.GetValue("InstallationFolder");
					versionKey.Close();
				}
				key.Close();
			}

			// Both an empty path and a missing folder raise the same not-installed error.
			if (path == null || path == string.Empty)
			{
				throw new ApplicationException(Properties.Resources.The_application_is_not_correctly_installed__Please_run_draderex_client_setup_first_);
			}
			else
			{
				DirectoryInfo dir = new DirectoryInfo(path);
				if (!dir.Exists)
				{
					throw new ApplicationException(Properties.Resources.The_application_is_not_correctly_installed__Please_run_draderex_client_setup_first_);
				}

				return new FileInfo(dir.FullName + @"\install.ini");
			}
		}

		public static string GetInstallFolderName()
		{
			string path = null;

			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Velnevel&Velrevia\DRADEREX");
			if (key == null)
			{
				key = Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\Velnevel&Velrevia\DRADEREX");
			}

			string version = null;
			if (key != null)
			{
				version = (string) key.GetValue("CurrentVersion");
				if (version == null)
				{
					key.Close();
					key = null;
				}
			}

			if (key == null)
			{
				key = Registry.CurrentUser.OpenSubKey(@"Software\Velnevel&Velrevia\DRADEREX");
				if (key == null)
				{
					key = Registry.CurrentUser.OpenSubKey(@"Software\Wow6432Node\Velnevel&Velrevia\DRADEREX");
				}

				if (key != null)
				{
					version = (string)key.GetValue("CurrentVersion");
					if (version == null)
					{
						key.Close();
						key = null;
					}
				}
			}

			if (key != null)
			{
				RegistryKey versionKey = key.OpenSubKey(version);
				if (versionKey != null)
				{
					path = (string)versionKey.GetValue("InstallationFolder");
					versionKey.Close();
				}
				key.Close();
			}

			return path;
		}

		/// <summary>
		///	Gets the path of configuration and jump list entry storage location
		/// </summary>
		public static string SettingsStoragePath
		{
			get
			{
				// Computed once per process; later changes to the registry value are not seen.
				if (string.IsNullOrEmpty(_settingsStoragePath))
				{
					bool isRoaming = false;
					const string sameKey = "Software\\draderex.velnevel+quanoto GmbH\\draderex.Menu";
					RegistryKey samePath = Registry.LocalMachine.OpenSubKey(sameKey, writable: false);
					if (samePath != null)
					{
						try
						{
							// The value counts as roaming when it is "1" or parses as true;
							// anything else, or a read error, keeps local application data.
							string value = samePath.GetValue("SettingsRoaming", "false") as String;
							if (!string.IsNullOrEmpty(value))
							{
								if (value == "1")
								{
									isRoaming = true;
								}
								else
								{
									Boolean.TryParse(value, out isRoaming);
								}
							}
						}
						catch
						{
							/* nothing, 
							 * do not change _settingsStoragePath, 
							 * use and/or return default value
							 */
						}
						finally
						{
							samePath.Close();
						}
					}
					// Roaming settings go under ApplicationData, the rest under
					// LocalApplicationData, in the same subfolder.
					_settingsStoragePath = Path.Combine(Environment.GetFolderPath(isRoaming ? Environment.SpecialFolder.ApplicationData : Environment.SpecialFolder.LocalApplicationData), "draderex.velnevel+quanoto GmbH");
				}
				return _settingsStoragePath;
			}
		}

		private static string _draderexStartPathRegistryKey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\DRADEREXStart.exe";
		private static string _draderexStartPath = null;

		public static void AddWorkspaceToRecent(string path, string caption)
		{
			try
			{
				if (string.IsNullOrEmpty(path))
				{
					return;
				}

				if (string.IsNullOrEmpty(caption))
				{
					// Without a caption, the file or folder name is used, for example "Main.ws"
					// for a path ending in "\Main.ws".
					caption = new FileInfo(path).Name;
				}

				// The path is quoted so that a path with spaces is passed to DRADEREXStart as one
				// argument.
				AddToRecent(DRADEREXStartPath, string.Format("\"{0}\"", path), caption);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}
		}

		public static void AddToRecent(string path, string arguments, string caption)
		{
			try
			{
				var jumpListLink = new Microsoft.WindowsAPICodePack.Taskbar.JumpListLink(path, caption);
				jumpListLink.Arguments = arguments;
				// The icon is taken from the first icon of the target executable.
				jumpListLink.IconReference = new Microsoft.WindowsAPICodePack.Shell.IconReference (path, 0);
				jumpListLink.AddToRecent();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}
		}

		public static string DRADEREXStartPath
		{
			get
			{
				if (_draderexStartPath == null)
				{
					try
					{
						_draderexStartPath = Registry.GetValue(_draderexStartPathRegistryKey, null, null) as string;
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.TraceError(ex.ToString());
					}

					// Falls back to the bare file name when the App Paths entry is missing or
					// unreadable, leaving the shell to resolve it; the fallback is cached too.
					_draderexStartPath = _draderexStartPath ?? "DRADEREXStart.exe";
				}
				return _draderexStartPath;
			}
		}

		public static void CheckNetworkDirectoryManifest(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentNullException("path");
			}
			if (!Directory.Exists(path))
			{
				throw new DirectoryNotFoundException();
			}
			// The backend is not initialized here; only its network directory manifest is checked.
			Backend backend = new Backend(path);

			// check network directory manifest only
			var issues = backend.CheckNetworkDirectoryManifest();

			// present issues, if any
			if (issues != null && issues.Count > 0)
			{
				string msg = string.Format(Properties.Resources.An_error_occured_while_validating_the_system_directory___0____The_following_issues_were_found______1_, path, string.Join(Environment.NewLine, issues));
				MessageBox.Show(msg, Properties.Resources.draderex___Validate_Manifest, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return;
		}


	}
}
