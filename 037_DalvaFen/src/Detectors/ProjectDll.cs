/*
 * Loads the backend's project DLL from a given folder, reads its licence data through optional
 * exports into public fields, and unloads it again. Detect must run first: it sets Loaded,
 * ErrorMessage and the stored HashCode. GetDisplayState and ToListViewItems then compare that
 * stored hash with a fresh GetHashCode to flag fields changed since detection. While the exports
 * run, the working directory is the backend folder; the previous directory is restored afterwards
 * whether or not detection succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DalvaFen.Properties;

namespace DalvaFen.Detectors
{
	/// <summary>
	/// Licence information of the backend, read from the exports of its project DLL
	/// (DRADEREXPjCfg.dll in the backend folder). Exports the DLL does not have stay unset.
	/// </summary>
	public class ProjectDll
	{
		public string Name = "DRADEREXPjCfg.dll";
		public string Path;
		public string ErrorMessage;
		public bool Loaded;
		public string projectAbbrev;
		public int standardLanguage;
		public bool useWindowsAuthorization;
		public uint moduleLicenses;
		public uint systemMask;
		public int HashCode;

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, EntryPoint = "LoadLibrary", SetLastError = true)]
		static extern IntPtr _LoadLibrary(string libname);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, EntryPoint = "FreeLibrary")]
		static extern bool _FreeLibrary(IntPtr hModule);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetProcAddress")]
		static extern IntPtr _GetProcAddress(IntPtr hModule, string lpProcName);

		private delegate IntPtr _StringDelegate();
		private delegate int _IntDelegate();
		private delegate uint _UIntDelegate();
		private delegate int _InSystemMaskDelegate(uint mask);

		public void Detect(string backendNetPath)
		{
			IntPtr handle = IntPtr.Zero;
			// like SyneNor.dll, the project DLL runs in the backend folder
			var backupPath = Environment.CurrentDirectory;
			try
			{
				Path = System.IO.Path.Combine(backendNetPath, Name);
				if (!File.Exists(Path))
				{
					throw new Exception(string.Format(Strings.File__0__does_not_exist_, Path));
				}
				// SetLastError on the import lets the failure branch report the Win32 error code.
				handle = _LoadLibrary(Path);
				if (handle == IntPtr.Zero)
				{
					throw new Exception(string.Format("Failed to load library (ErrorCode: {0})", Marshal.GetLastWin32Error()));
				}
				// Set before any export is read, so a failure after loading leaves Loaded true
				// with ErrorMessage filled.
				Loaded = true;
				Environment.CurrentDirectory = backendNetPath;

				IntPtr proc;
				// Each export is optional: when GetProcAddress finds none, the field keeps its
				// default (null, 0 or false). The returned pointer is copied into a managed string
				// as ANSI text.
				if ((proc = _GetProcAddress(handle, "AMSPJCFG_Project")) != IntPtr.Zero)
					projectAbbrev = Marshal.PtrToStringAnsi(((_StringDelegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(_StringDelegate)))());
				if ((proc = _GetProcAddress(handle, "AMSPJCFG_SystemLanguage")) != IntPtr.Zero)
					standardLanguage = ((_IntDelegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(_IntDelegate)))();
				if ((proc = _GetProcAddress(handle, "AMSPJCFG_WindowsAuthentication")) != IntPtr.Zero)
					useWindowsAuthorization = ((_IntDelegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(_IntDelegate)))() != 0;
				// product type: one bit per licensed module
				if ((proc = _GetProcAddress(handle, "AMSPJCFG_Func4")) != IntPtr.Zero)
					moduleLicenses = ((_UIntDelegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(_UIntDelegate)))();
				// the DLL only answers whether a mask lies in the system mask, so it is asked bit by bit
				if ((proc = _GetProcAddress(handle, "AMSPJCFG_FuncN")) != IntPtr.Zero)
				{
					var inSystemMask = (_InSystemMaskDelegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(_InSystemMaskDelegate));
					for (int bit = 0; bit < 32; bit++)
					{
						// One call per bit: if the DLL answers nonzero only for masks 0x1 and 0x8,
						// systemMask ends as 0x9.
						if (inSystemMask(1u << bit) != 0)
							systemMask |= 1u << bit;
					}
				}
			}
			catch (Exception ex)
			{
				ErrorMessage = ex.Message;
			}
			finally
			{
				// The library is freed and the previous directory restored before the hash is
				// taken, whichever path Detect left by.
				if (handle != IntPtr.Zero)
				{
					_FreeLibrary(handle);
				}
				Environment.CurrentDirectory = backupPath;
				HashCode = GetHashCode();
			}
		}

		public override int GetHashCode()
		{
			// Combines every detected field by XOR; null strings are left out rather than hashed.
			int hash = Name.GetHashCode() ^ Loaded.GetHashCode() ^ standardLanguage ^ useWindowsAuthorization.GetHashCode() ^ (int)moduleLicenses ^ (int)systemMask;
			if (projectAbbrev != null)
				hash ^= projectAbbrev.GetHashCode();
			if (ErrorMessage != null)
				hash ^= ErrorMessage.GetHashCode();
			return hash;
		}

		public DisplayState GetDisplayState()
		{
			if (!Loaded)
				return DisplayState.NotAvailable;
			// A stored hash that no longer matches the current fields means they changed after
			// Detect.
			if (HashCode != GetHashCode())
				return DisplayState.Warning;
			return DisplayState.Ok;
		}

		public ListViewItem[] ToListViewItems()
		{
			List<ListViewItem> items = new List<ListViewItem>();

			items.Add(new ListViewItem(new[] { Strings.Component_name, Name }));
			items.Add(new ListViewItem(new[] { Strings.Path, Path }));
			if (Loaded)
			{
				items.Add(new ListViewItem(new[] { Strings.Project_abbrev, projectAbbrev }));
				// Eight hex digits, so 0x9 shows as 00000009.
				items.Add(new ListViewItem(new[] { Strings.Systemmask, systemMask.ToString("X8") }));
				items.Add(new ListViewItem(new[] { Strings.Language, DetectionInfo.languageIdToLanguageString(standardLanguage) }));
				items.Add(new ListViewItem(new[] { Strings.Use_Windows_authorization, useWindowsAuthorization ? Strings.Yes : Strings.No }));
			}
			items.Add(new ListViewItem(new[] { Strings.Hash_code, HashCode.ToString() }));
			if (HashCode != GetHashCode())
			{
				items.Add(new ListViewItem(new[] { Strings.Error, string.Format(Strings.Calculated_hash_code___0___does_not_match_stored_hash_code_, GetHashCode()) }));
			}
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				items.Add(new ListViewItem(new[] { Strings.Error, ErrorMessage }));
			}

			return items.ToArray();
		}

		/// <summary>
		/// The module licences, one row per module with its licence state.
		/// </summary>
		public TreeNode[] ToTreeNode()
		{
			if (!Loaded)
				return new TreeNode[0];

			// Module labels come from resources named "draderexPjCfgModules_" plus the enum member
			// name.
			ResourceManager rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);
			List<ListViewItem> modules = new List<ListViewItem>();
			foreach (draderexPjCfgModules module in Enum.GetValues(typeof(draderexPjCfgModules)))
			{
				// Each module's enum value is tested as a bit mask against moduleLicenses.
				modules.Add(new ListViewItem(new[] { string.Format(Strings.Module__0__licensed, rm.GetString("draderexPjCfgModules_" + module.ToString())), (moduleLicenses & (uint)module) != 0 ? Strings.Yes : Strings.No }));
			}
			return new TreeNode[] { new TreeNodeEx(Strings.Modullicenses, 0, modules.ToArray()) };
		}
	}
}
