/*
 * Checks for the SQL Server Native Client DLLs and their versions. Detect builds the candidate
 * list, lets each record probe its file, then derives an overall state. The state is Installed
 * when any file is present, and Error when an old sqlncli or sqlncli10 falls below its minimum or
 * anything throws. Detect also records the newest version among error-free present files. The
 * stored hash covers the records and that version; ToListViewItems recomputes it to flag a
 * mismatch, and ToTreeNodes shows one node per candidate.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using DalvaFen;
using DalvaFen.Detectors;
using System.Resources;
using System.Windows.Forms;

namespace DalvaFen.Detectors
{
	public class SqlServerNativeClient : DetectInformationBase
	{
		/// <summary>
		/// Minimum accepted versions, compared component by component against the DLL versions;
		/// only sqlncli.dll and sqlncli10.dll have one.
		/// </summary>
		protected static Version SqlNCliMinVersion = new Version("2005.90.4035.0");
		protected static Version SqlNCli10MinVersion = new Version("2007.100.1600.22");

		/// <summary>
		/// Candidate DLL records, appended by Detect in a fixed order.
		/// </summary>
		public List<DetectionFileInfo> SqlNCliDll;
		public Version SqlNCliVersion;
		private ResourceManager rm;

		public SqlServerNativeClient() : base()
		{
			Name = "Microsoft SQL Server Native Client";
			SqlNCliDll = new List<DetectionFileInfo>();
		}

		public override void Detect()
		{
			// The empty suffix covers sqlncli.dll, which is looked for only in system32. sqlncli10
			// and sqlncli11 are looked for in both system32 and syswow64, giving five entries.
			string[] VersionSuffixes = { "", "10", "11" };

			foreach (var suffix in VersionSuffixes)
			{
				SqlNCliDll.Add(new DetectionFileInfo(FileInfoType.Win32FS, "", "sqlncli" + suffix + ".dll (x86)", @"%windir%\system32\sqlncli" + suffix + ".dll"));
				if (suffix != "")
					SqlNCliDll.Add(new DetectionFileInfo(FileInfoType.Win32FS, "", "sqlncli" + suffix + ".dll (x64)", @"%windir%\syswow64\sqlncli" + suffix + ".dll"));
			}

			try
			{
				foreach (var Dll in SqlNCliDll)
				{
					// Each record fills in its own install state, version and error message.
					Dll.GetComponentInformation();
				}

				// Installed as soon as any candidate is present locally.
				DetectionState = DetectionState.NotInstalled;
				foreach (var comp in SqlNCliDll)
				{
					if (comp.InstallState == InstallStates.LOCAL)
						DetectionState = DetectionState.Installed;
				}

				foreach (var comp in SqlNCliDll)
				{
					// Only present records without an error count toward the newest version, and
					// the largest Version among them is kept.
					if ((comp.InstallState == InstallStates.LOCAL) && (String.IsNullOrEmpty(comp.ErrorMessage)))
					{
						if (SqlNCliVersion == null)
						{
							SqlNCliVersion = new Version(comp.Version);
						}
						else if (new Version(comp.Version) > SqlNCliVersion)
						{
							SqlNCliVersion = new Version(comp.Version);
						}

						// Names carry a suffix such as " (x86)", so only their prefix is compared.
						// For "sqlncli10.dll (x64)" at 2007.100.1500.0, the 13-character prefix
						// matches and 1500 is below 1600 in the third component. The state then
						// becomes Error, and the record's message names the minimum. sqlncli11
						// names match neither prefix and are never checked.
						if (((comp.Name.Substring(0, "sqlncli.dll".Length) == "sqlncli.dll")) || ((comp.Name.Substring(0, "sqlncli10.dll".Length) == "sqlncli10.dll")))
						{
							Version minVersion = null;
							if (comp.Name.Substring(0, "sqlncli.dll".Length) == "sqlncli.dll") minVersion = SqlNCliMinVersion;
							if (comp.Name.Substring(0, "sqlncli10.dll".Length) == "sqlncli10.dll") minVersion = SqlNCli10MinVersion;
							if (new Version(comp.Version) < minVersion)
							{
								DetectionState = DetectionState.Error;
								ErrorMessage = Properties.Strings.A_deprecated_version_of_Microsoft_SQL_Server_Native_Client_was_found_;
								comp.ErrorMessage = String.Format(Properties.Strings.A_deprecated_version_of_Microsoft_SQL_Server_Native_Client_was_found__Please_install_version__0__or_higher_, minVersion);
							}
						}
					}
				}

			}
			catch (Exception ex)
			{
				// Any exception marks the whole detector as Error with that exception's message.
				DetectionState = DetectionState.Error;
				ErrorMessage = ex.Message;
			}
			finally
			{
				// The stored hash is what ToListViewItems later compares against a fresh
				// computation.
				HashCode = GetHashCode();
			}
		}

		public override Int32 GetHashCode()
		{
			Int32 hashCode = base.GetHashCode();

			foreach (var comp in SqlNCliDll)
			{
				if (comp != null) hashCode = hashCode ^ comp.GetHashCode();
			}

			if (SqlNCliVersion != null)
			{
				hashCode = hashCode ^ SqlNCliVersion.GetHashCode();
			}

			return hashCode;
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();

			// Detection state labels are looked up as DetectionState_ plus the enum name.
			rm = new System.Resources.ResourceManager(DetectionInfo.StringResourcesPath, this.GetType().Assembly);

			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Name, Name }));
			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Detection_state, rm.GetString("DetectionState_" + DetectionState.ToString()) }));
			if (DetectionState == DetectionState.Installed && SqlNCliVersion != null)
			{
				listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Latest_SqlNCli_Version, SqlNCliVersion.ToString() }));
			}

			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Hash_code, this.HashCode.ToString() }));
			// A differing recomputed hash means SqlNCliDll or SqlNCliVersion changed after Detect
			// finished; the row shows the new value.
			if (this.HashCode != this.GetHashCode())
			{
				listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Error, String.Format(Properties.Strings.Calculated_hash_code___0___does_not_match_stored_hash_code_, GetHashCode()) }));
			}

			if (!String.IsNullOrEmpty(this.ErrorMessage))
			{
				listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Error, ErrorMessage }));
			}

			return listViewItems.ToArray();
		}

		public override TreeNode[] ToTreeNodes()
		{
			var res = new List<TreeNode>();

			foreach (var comp in SqlNCliDll)
			{
				// A present DLL flagged by the minimum-version check is drawn as a warning; every
				// other record uses its own display state.
				if ((comp.InstallState == InstallStates.LOCAL) && (!String.IsNullOrEmpty(comp.ErrorMessage)))
				{
					res.Add(new TreeNodeEx(comp.Name,(int)DisplayState.Warning, comp.ToListViewItems()));
				}
				else
				{
					res.Add(new TreeNodeEx(comp.Name, (int)comp.GetDisplayState(), comp.ToListViewItems()));
				}
			}

			return res.ToArray();
		}

		/// <summary>
		/// Error and NotInstalled both map to Warning; only Installed is Ok.
		/// </summary>
		public override DisplayState GetDisplayState()
		{
			if (DetectionState == DetectionState.Installed)
				return DisplayState.Ok;

			if (DetectionState == DetectionState.NotInstalled)
				return DisplayState.Warning;

			return DisplayState.Warning;
		}
	}
}
