/*
 * Builds the list of installed programs from the Windows Uninstall registry keys. Detect replaces
 * ProgramList with the result of _GetListOfInstalledPrograms and then stores the hash. That hash
 * combines every entry, so the list must be in place before GetHashCode runs. Each entry holds the
 * name, version, publisher, parsed install date and the registry path it came from. The summary
 * rows and tree nodes all derive from ProgramList; an empty list shows a placeholder node and the
 * NotAvailable state.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Globalization;
using System.Windows.Forms;
using System.Security.Policy;
using DalvaFen.Detectors;
using DalvaFen;
using System.Management;

namespace DalvaFen.Detectors
{
	public class InstalledPrograms : DetectInformationBase
	{
		/// <summary>
		/// Replaced wholesale by each Detect call and kept sorted by product name.
		/// </summary>
		public List<InstalledProgramsEntryWrapper> ProgramList = new List<InstalledProgramsEntryWrapper>();
        
		public InstalledPrograms() : base()
		{
			Name = Properties.Strings.Installed_Programs;
		}

		public override void Detect()
		{
			// The hash is taken after the list is swapped in, because GetHashCode folds in every
			// entry.
			ProgramList = _GetListOfInstalledPrograms();
			HashCode = GetHashCode();
		}

        /// <summary>
        /// Scans the Uninstall key of HKEY_LOCAL_MACHINE and then HKEY_CURRENT_USER and returns one
        /// entry per subkey that has a DisplayName. A failure on one subkey skips only that subkey;
        /// a failure opening a hive's key skips that hive.
        /// </summary>
        public List<InstalledProgramsEntryWrapper> _GetListOfInstalledPrograms()
        {
            var res = new List<InstalledProgramsEntryWrapper>();

            RegistryHive[] hives = { RegistryHive.LocalMachine, RegistryHive.CurrentUser };

            foreach (var registryHive in hives)
            {
                // On a 64-bit OS the 64-bit view is opened. The WoW6432Node segment added below
                // for LocalMachine then reaches the 32-bit uninstall entries, while CurrentUser
                // gets the plain path.
                RegistryKey rootKey = RegistryKey.OpenBaseKey(registryHive, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);

                try
                {
                    using (var key = rootKey.OpenSubKey(@"SOFTWARE\" + ((Environment.Is64BitOperatingSystem && registryHive == RegistryHive.LocalMachine) ? @"WoW6432Node\" : "") + @"Microsoft\Windows\CurrentVersion\Uninstall"))
                    {
                        if (key != null)
                        {
                            foreach (var subKeyName in key.GetSubKeyNames())
                            {
                                string productName;
                                string productVersion;
                                string productPublisher;
                                DateTime installDate;
                                string productPath;

                                try
                                {
                                    using (var subkey = key.OpenSubKey(subKeyName))
                                    {
                                        if (subkey != null)
                                        {
                                            // Subkeys without a DisplayName are skipped entirely
                                            // and produce no entry.
                                            if (subkey.GetValue("DisplayName") != null)
                                            {
                                                productName = "";
                                                productVersion = "";
                                                productPublisher = "";
                                                DateTime dummyInstallDate;
                                                productPath = "";

                                                if (subkey.GetValue("DisplayName") != null)
                                                {
                                                    productName = subkey.GetValue("DisplayName").ToString();
                                                }

                                                // A missing version or publisher becomes the literal
                                                // N/A, so display and comparison never see null
                                                // here.
                                                if (subkey.GetValue("DisplayVersion") != null)
                                                {
                                                    productVersion = subkey.GetValue("DisplayVersion").ToString();
                                                }
                                                else
                                                {
                                                    productVersion = "N/A";
                                                }

                                                if (subkey.GetValue("Publisher") != null)
                                                {
                                                    productPublisher = subkey.GetValue("Publisher").ToString();
                                                }
                                                else
                                                {
                                                    productPublisher = "N/A";
                                                }

                                                if (subkey.GetValue("InstallDate") != null)
                                                {
                                                    String instDate = subkey.GetValue("InstallDate").ToString();

                                                    if (instDate != null && instDate != String.Empty)
                                                    {
                                                        // The formats are tried against the current culture
                                                        // first, then the invariant culture. An eight-digit
                                                        // year-month-day value matches yyyyMMdd, a
                                                        // slash-separated month/day/year value matches
                                                        // M/d/yyyy, and d is the culture's short date
                                                        // pattern. If both attempts fail, the out parameter
                                                        // holds DateTime.MinValue, and that is what gets
                                                        // stored.
                                                        string[] dateFormats = { "yyyyMMdd", "M/d/yyyy", "d" };

                                                        if (!DateTime.TryParseExact(instDate, dateFormats, Thread.CurrentThread.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out dummyInstallDate))
                                                        {
                                                            DateTime.TryParseExact(instDate, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dummyInstallDate);
                                                        }

                                                        installDate = dummyInstallDate;
                                                    }
                                                    else
                                                    {
                                                        // A present but empty value maps to the same fixed
                                                        // default date as an absent one, so every entry
                                                        // carries a date.
                                                        installDate = new DateTime(1970, 1, 1);
                                                    }
                                                }
                                                else
                                                {
                                                    installDate = new DateTime(1970, 1, 1);
                                                }

                                                // The bracketed prefix reflects the OS bitness, not
                                                // the hive. key.Name is the full registry path, so
                                                // the result reads like
                                                // [64-Bit]HKEY_LOCAL_MACHINE\SOFTWARE\...\Uninstall\<subkey>.
                                                productPath = (Environment.Is64BitOperatingSystem == true ? "[64-Bit]" : "[32-Bit]") + key.Name + "\\" + subKeyName;

                                                res.Add(new InstalledProgramsEntryWrapper(productName, productVersion, productPublisher, installDate, productPath));
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }


                    }
                }
                catch { }
            }

            // Entries from both hives are interleaved and ordered by name using string.CompareTo,
            // which compares by the current culture.
            res.Sort(delegate (InstalledProgramsEntryWrapper i1, InstalledProgramsEntryWrapper i2) { return i1.productName.CompareTo(i2.productName); });

            return res;
        }

		/// <summary>
		/// Base hash XORed with each entry's hash; the order of entries does not change the result.
		/// </summary>
		public override Int32 GetHashCode()
		{
			Int32 hashCode = base.GetHashCode();
			foreach (var element in ProgramList)
			{
				hashCode = hashCode ^ element.GetHashCode();
			}
			return hashCode;
		}

		public override ListViewItem[] ToListViewItems()
		{
			var listViewItems = new List<ListViewItem>();

			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Name, Properties.Strings.Installed_Programs }));
			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Program_Count, ProgramList.Count.ToString() }));
			// Shows the hash stored at the end of Detect, not a fresh computation.
			listViewItems.Add(new ListViewItem(new string[] { Properties.Strings.Hash_code, this.HashCode.ToString() }));

			return listViewItems.ToArray();
		}

		public override TreeNode[] ToTreeNodes()
		{
			var nodes = new List<TreeNode>();
			if (ProgramList.Count > 0)
			{
				foreach (var element in ProgramList)
				{
					nodes.Add(element.ToTreeNode());
				}
			}
			else
			{
				// An empty list still yields one placeholder node, so the tree always gets at
				// least one node.
				nodes.Add(new TreeNodeEx(Properties.Strings._No_entries_available_, 2, Properties.Strings._No_entries_available_));
			}

			return nodes.ToArray();
		}

		/// <summary>
		/// NotAvailable when the scan found nothing, which includes the case where both hives
		/// failed to open.
		/// </summary>
		public override DisplayState GetDisplayState()
		{
			if (ProgramList.Count > 0)
			{
				return DisplayState.Ok;
			} else
			{
				return DisplayState.NotAvailable;
			}
		}
	}
}
