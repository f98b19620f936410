/*
 * Detect runs one WMI query, copies each hotfix's properties as strings into wrappers, sorts them
 * newest first by installation date and stores a hash code in finally, so the hash is set even
 * after a failure. The list view shows the name, count, hash and any error, and the tree view
 * shows one node per hotfix, built by the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Windows.Forms;
using DalvaFen.Properties;

namespace DalvaFen.Detectors
{
	/// <summary>
	/// Lists the installed Windows hotfixes through WMI (Win32_QuickFixEngineering).
	/// </summary>
	public class InstalledHotfixes : DetectInformationBase
	{
		public List<InstalledHotfixWrapper> HotfixList = new List<InstalledHotfixWrapper>();

		public InstalledHotfixes() : base()
		{
			Name = "Installed Hotfixes";
		}

		public override void Detect()
		{
			try
			{
				foreach (ManagementObject hotfix in new ManagementObjectSearcher("SELECT * FROM Win32_QuickFixEngineering").Get())
				{
					// A date that fails to parse leaves installedOn at DateTime.MinValue, so that
					// hotfix sorts last.
					DateTime installedOn;
					// InstalledOn is given as M/d/yyyy (or as a hexadecimal FILETIME on old systems).
					DateTime.TryParse(Convert.ToString(hotfix["InstalledOn"]), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out installedOn);
					// Convert.ToString turns a missing WMI value into an empty string, not null.
					HotfixList.Add(new InstalledHotfixWrapper
					{
						Caption = Convert.ToString(hotfix["Caption"]),
						CSName = Convert.ToString(hotfix["CSName"]),
						Description = Convert.ToString(hotfix["Description"]),
						FixComments = Convert.ToString(hotfix["FixComments"]),
						HotFixID = Convert.ToString(hotfix["HotFixID"]),
						InstalledBy = Convert.ToString(hotfix["InstalledBy"]),
						InstalledOn = installedOn,
						Name = Convert.ToString(hotfix["Name"]),
						ServicePackInEffect = Convert.ToString(hotfix["ServicePackInEffect"]),
						Status = Convert.ToString(hotfix["Status"])
					});
				}
				HotfixList.Sort((h1, h2) => h2.InstalledOn.CompareTo(h1.InstalledOn));
				DetectionState = DetectionState.Installed;
			}
			catch (Exception ex)
			{
				// Hotfixes read before the failure stay in HotfixList and in the stored hash.
				DetectionState = DetectionState.Error;
				ErrorMessage = ex.Message;
			}
			finally
			{
				HashCode = GetHashCode();
			}
		}

		public override Int32 GetHashCode()
		{
			Int32 hashCode = base.GetHashCode();
			foreach (var hotfix in HotfixList)
			{
				// XOR per hotfix of ID and date hashes, so the order does not matter; a null ID
				// counts as empty.
				hashCode = hashCode ^ (hotfix.HotFixID ?? "").GetHashCode() ^ hotfix.InstalledOn.GetHashCode();
			}
			return hashCode;
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();

			// Name is the fixed English string set in the constructor, not a resource string like
			// the other labels.
			listViewItems.Add(new ListViewItem(new string[] { Strings.Name, Name }));
			listViewItems.Add(new ListViewItem(new string[] { Strings.Number_of_entries, HotfixList.Count.ToString() }));
			listViewItems.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				listViewItems.Add(new ListViewItem(new string[] { Strings.Error, ErrorMessage }));
			}

			return listViewItems.ToArray();
		}

		public override TreeNode[] ToTreeNodes()
		{
			var nodes = new List<TreeNode>();
			foreach (var hotfix in HotfixList)
			{
				nodes.Add(hotfix.ToTreeNode());
			}
			if (nodes.Count == 0)
			{
				// The placeholder also appears after a failed Detect, since no error node is added
				// here; its icon index is 2, where the Eventlog detector uses 0.
				nodes.Add(new TreeNodeEx(Strings._No_entries_available_, 2, Strings._No_entries_available_));
			}
			return nodes.ToArray();
		}
	}
}
