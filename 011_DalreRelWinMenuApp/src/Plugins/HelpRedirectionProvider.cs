/*
 * Turns help redirection on or off when the plug-in registers, and can copy help files to a local
 * folder for the help viewer to use. Register reads the backend "help" settings
 * HelpRedirectionEnabled and HelpRedirectionAutoCopy, both defaulting to true. When the bin path
 * is on a network path and no usable local path exists, it starts a thread that copies the .chm
 * files and a sibling hlu tree into the redirection directory. For some session versions it then
 * points hhctrl.ocx at the bin subfolder through a native call. Other code reads the directory and
 * the enabled flag by name through ContainsParam and GetParam.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using draderex.Menu.Core.Foundation;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Plugins
{
	/// <summary>Provides the application framework with help redirection.</summary>
	/// <remarks>
	/// This class implements the DRADEREX Menu Plug In interfaces.
	/// Methods of interface IPlugInManagerRegister;
	///   <see cref="Register"/>
	/// Methods of interface IParamSupported;
	///   <see cref="ContainsParam"/>, <see cref="GetParam"/>
	/// </remarks>
	class HelpRedirectionProvider : IPlugIn, IParamSupported, IPlugInManagerRegister
	{
		#region Data Members

		/// <summary>
		/// Cache for the resolved directory; it stays null until HelpRedirectionDirectory is first
		/// read.
		/// </summary>
		private string _helpRedirectionDirectory = null;

		#endregion

		/// <summary>
		/// Native entry in the HTML Help control, called with an ANSI string; if hhctrl.ocx lacks
		/// the entry, Register catches the EntryPointNotFoundException.
		/// </summary>
		[DllImport("hhctrl.ocx", CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern void SetRedirectionDirectory([MarshalAs(UnmanagedType.LPStr)] string path);

		#region Properties

		public string HelpRedirectionDirectory
		{
			get
			{
				// Resolved on first read and then cached; a null or empty result is resolved again
				// on the next read. The default template holds %...% placeholders that
				// ExpandSystemEnvironment replaces.
				if (string.IsNullOrEmpty(_helpRedirectionDirectory))
					_helpRedirectionDirectory =
						PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(
							PlugIn.DRADEREXSessionProxy.Backend.GetParam("help", "HelpRedirectionDirectory",
								@"%env.localappdata%\draderex.erp\help\%var.systemalias%"));

				return _helpRedirectionDirectory;
			}
		}

		/// <summary>
		/// Only Register sets this; it stays false until then and after any early return.
		/// </summary>
		public bool HelpRedirectionEnabled { get; private set; } = false;

		#endregion

		#region IParamSupported Members

		public bool ContainsParam(string param)
		{
			if (string.IsNullOrEmpty(param))
				return false;

			// Lowercasing makes names case-insensitive, so "HelpRedirectionEnabled" and
			// "helpredirectionenabled" both match.
			switch (param.ToLowerInvariant())
			{
				case "helpredirectiondirectory": return true;
				case "helpredirectionenabled": return true;
				default: return false;
			}
		}

		public string GetParam(string param, string defaultValue)
		{
			if (string.IsNullOrEmpty(param))
				return defaultValue;

			switch (param.ToLowerInvariant())
			{
				case "helpredirectiondirectory": return HelpRedirectionDirectory;
				// For known names defaultValue is ignored; the flag is returned as "1" or "0".
				case "helpredirectionenabled": return HelpRedirectionEnabled ? "1" : "0";
				default: return defaultValue;
			}
		}

		#endregion

		#region IPlugInManagerRegister Members

		public void Register(IPlugInManager plugInManager)
		{
			// Reset first, so a repeated Register call starts from disabled.
			HelpRedirectionEnabled = false;

			if (!PlugIn.DRADEREXSessionProxy.Backend.GetParamBool("help", "HelpRedirectionEnabled", true))
			{
				Trace.TraceInformation("Help redirection is disabled.");
				return;
			}

			bool helpRedirectionAutoCopy = PlugIn.DRADEREXSessionProxy.Backend.GetParamBool("help", "HelpRedirectionAutoCopy", true);

			// Without auto copy, the configured directory is used as it is, with nothing copied.
			if (!helpRedirectionAutoCopy)
			{
				Trace.TraceInformation(
					string.Format(
						"Help redirection is enabled. Help redirection directory auto copy is disabled. Help redirection directory is '{0}'.",
						HelpRedirectionDirectory));

				HelpRedirectionEnabled = true;
			}
			else if (FileHelper.IsNetworkPath(PlugIn.DRADEREXSessionProxy.Backend.BinPath))
			{
				// Auto copy runs only when BinPath is a network path and LocalPath is empty or
				// missing. In every other case HelpRedirectionEnabled stays false.
				if (string.IsNullOrEmpty(PlugIn.DRADEREXSessionProxy.Backend.LocalPath)
					|| !Directory.Exists(PlugIn.DRADEREXSessionProxy.Backend.LocalPath))
				{
					Trace.TraceInformation(
						string.Format(
							"Help redirection is enabled. Help redirection directory auto copy is enabled. Help redirection directory is '{0}'.",
							HelpRedirectionDirectory));

					// Register returns at once while the copy runs. The thread is not a background
					// thread, so it keeps the process alive until it ends. The LCID is passed as
					// four lowercase hex digits, e.g. 1031 becomes "0407".
					new Thread(new ParameterizedThreadStart(_CopyHelp)).Start(new string[]
						{
							PlugIn.DRADEREXSessionProxy.Backend.BinPath, HelpRedirectionDirectory,
							PlugIn.DRADEREXSessionProxy.Lcid.ToString("x4")
						});
					HelpRedirectionEnabled = true;
				}
			}

			#region Apply Patch

			Version version =
				PlugIn.DRADEREXSessionProxy.Version;

			if (version >= new Version(8, 0, 3, 0))
			{
				// Nothing to do, there is already support for this feature.
			}
			else if (version < new Version(7, 0, 17, 0) || version >= new Version(8, 0, 0, 0))
			{
				try
				{
					// The native call gets the bin subfolder, the same place _CopyHelp writes .chm
					// files to.
					string binDirectory =
						Path.Combine(HelpRedirectionDirectory, "bin");

					// With the auto copy started, the directory is set even if the background copy
					// has not produced any files yet.
					if ((helpRedirectionAutoCopy && HelpRedirectionEnabled)
						|| (Directory.Exists(binDirectory)
							&& Directory.GetFiles(binDirectory, "*.chm", SearchOption.TopDirectoryOnly).Any()))
						SetRedirectionDirectory(binDirectory);
					else
						PlugIn.DiagnosticsManager.LogWarning(
							string.Format(
								"Help redirection patch not applied. Help redirection directory '{0}' not found or does not contain help files. Help might not work properly.",
								HelpRedirectionDirectory));
				}
				catch (EntryPointNotFoundException)
				{
					PlugIn.DiagnosticsManager.LogWarning(string.Format(
						"Help redirection patch not applied. Cannot set redirection directory '{0}'. Help might not work properly.",
						HelpRedirectionDirectory));
					// Turning the flag off here means GetParam then reports "0".
					HelpRedirectionEnabled = false;
				}
			}
			#endregion
		}

		private void _CopyHelp(object data)
		{
			// A missing or wrongly shaped argument ends the thread silently.
			string[] parameter = data as string[];

			if (parameter == null
				|| parameter.Length != 3)
				return;

			string sourceDirectory = parameter[0];
			string targetDirectory = parameter[1];
			string lcid = parameter[2];

			try
			{
				string localBinDirectory = sourceDirectory;
				string localHelpRedirectionBinDirectory = Path.Combine(targetDirectory, "bin");

				Trace.TraceInformation(
					string.Format("Copying directory '{0}' to '{1}' for help redirection.", localBinDirectory,
						localHelpRedirectionBinDirectory));

				string localDefaultLanguageHelpFile =
					Path.Combine(localBinDirectory, string.Format("draderex{0}.chm", lcid));

				List<string> source = new List<string>();
				// Prefers the help file for the session language, e.g. draderex0407.chm. Otherwise
				// it copies every top-level .chm.
				if (File.Exists(localDefaultLanguageHelpFile))
					source.Add(localDefaultLanguageHelpFile);
				else
					source.AddRange(Directory.GetFiles(localBinDirectory, "*.chm", SearchOption.TopDirectoryOnly));

				// The target bin folder is created only when there is a file to copy, so no empty
				// folder appears.
				foreach (var file in source)
				{
					if (!Directory.Exists(localHelpRedirectionBinDirectory))
						Directory.CreateDirectory(localHelpRedirectionBinDirectory);

					_CopyFile(file, Path.Combine(localHelpRedirectionBinDirectory, Path.GetFileName(file)));
				}

				// This is the hlu folder next to the bin folder. For example, "X\bin" combined
				// with "..\hlu" gives "X\bin\..\hlu", which the file system resolves to "X\hlu".
				string localHluDirectory = Path.Combine(sourceDirectory, @"..\hlu");
				string localHelpRedirectionHluDirectory = Path.Combine(targetDirectory, @"hlu");

				if (Directory.Exists(localHluDirectory))
					_CopyDirectory(localHluDirectory, localHelpRedirectionHluDirectory);
			}
			catch (Exception e)
			{
				// Any exception stops the rest of the copy and is logged as a warning. The thread
				// then ends.
				PlugIn.DiagnosticsManager.LogWarning(string.Format("Error copying to help redirection directory '{0}':\r\n{1}",
					targetDirectory, e));
			}
		}

		/// <summary>
		/// Skips the copy when the target exists with the same length and a write time no older
		/// than the source's. For example, 10 KB at 09:00 against 10 KB at 09:05 is skipped.
		/// </summary>
		private static void _CopyFile(string source, string target)
		{
			if (File.Exists(target))
			{
				FileInfo sourceStat = new FileInfo(source);
				FileInfo targetStat = new FileInfo(target);

				if (sourceStat.Length == targetStat.Length
					&& sourceStat.LastWriteTime <= targetStat.LastWriteTime)
					return;
			}

			// Access and IO failures are only traced, so one locked file does not stop the others.
			// Any other exception reaches the catch in _CopyHelp.
			try
			{
				File.Copy(source, target, true);
			}
			catch (UnauthorizedAccessException ex)
			{
				Trace.TraceInformation(
					string.Format(
						"Error copying file '{0}' to help redirection file '{1}'. Skipping file.\r\n{2}", source, target, ex));
			}
			catch (IOException ex)
			{
				Trace.TraceInformation(
					string.Format(
						"Error copying file '{0}' to help redirection file '{1}'. Skipping file.\r\n{2}", source, target, ex));
			}
		}

		/// <summary>
		/// Recurses through subfolders, and each level's target is created only when it holds
		/// files. CreateDirectory also creates parents, so empty folders are not copied but folders
		/// that contain only subfolders still appear.
		/// </summary>
		private static void _CopyDirectory(string source, string target)
		{
			Trace.TraceInformation(
				string.Format("Copying directory '{0}' to '{1}' for help redirection.", source, target));

			foreach (var file in Directory.GetFiles(source, "*.*", SearchOption.TopDirectoryOnly))
			{
				if (!Directory.Exists(target))
					Directory.CreateDirectory(target);
				_CopyFile(file, Path.Combine(target, Path.GetFileName(file)));
			}

			foreach (var directory in Directory.GetDirectories(source, "*.*", SearchOption.TopDirectoryOnly))
				_CopyDirectory(directory, Path.Combine(target, new DirectoryInfo(directory).Name));
		}

		#endregion
	}
}
