/*
 * Reads the HTML Help restriction keys (MaxAllowedZone and UrlAllowList under ItssRestrictions and
 * HHRestrictions) from both the 32-bit and 64-bit views of HKLM into eight fields. ToListViewItems
 * shows these fields as eight rows, so Detect must run first. updateRegistry does not use the
 * fields; it writes a .reg file that sets all four keys to zone 2 with a given allow list.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DalvaFen {
    public class RegistrySettings {
        /// <summary>
        /// NotPresent is -1, LocalMachine is 0, and so on up to RestrictedSites at 4, matching the
        /// standard zone numbers. MaxAllowedZone values are parsed against these.
        /// </summary>
        public enum AllowedZones : int {
            NotPresent = -1,
            LocalMachine = 0,
            LocalIntranet,
            TrustedSites,
            Internet,
            RestrictedSites
        }

        /// <summary>
        /// One zone and one allow list for each key (Itss, HH) in each view (32, 64); Detect
        /// assigns all eight.
        /// </summary>
        public AllowedZones ItssRestrictionZone32, HHRestrictionZone32, ItssRestrictionZone64, HHRestrictionZone64;
        public string ItssUrlAllowList32, HHUrlAllowList32, ItssUrlAllowList64, HHUrlAllowList64;

        public RegistrySettings() {
        }

        public void Detect() {
            RegistryHive rhRootKey = RegistryHive.LocalMachine;

            foreach (RegistryView rcRootKey in new[] { RegistryView.Registry32, RegistryView.Registry64 }) {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(rhRootKey, rcRootKey);

                foreach (string strParts in new[] { "Itss", "HH" }) {
                    AllowedZones azTemp = AllowedZones.NotPresent;
                    string strAllowList = "";

                    try {
                        // In the 32-bit view, Wow6432Node is put into the path. For example,
                        // Registry32 with "HH" opens
                        // SOFTWARE\Wow6432Node\Microsoft\HTMLHelp\1.x\HHRestrictions, and
                        // Registry64 with "Itss" opens
                        // SOFTWARE\Microsoft\HTMLHelp\1.x\ItssRestrictions. A missing key gives
                        // null and is handled in the else branch.
                        using (RegistryKey rkTemp = baseKey.OpenSubKey(@"SOFTWARE\" + (rcRootKey == RegistryView.Registry32 ? @"Wow6432Node\" : "") + @"Microsoft\HTMLHelp\1.x\" + strParts + "Restrictions")) {
                            if (rkTemp != null) {
                                // Enum.TryParse also accepts numbers that are not defined members,
                                // so values that are not defined members are mapped to NotPresent
                                // here as well.
                                if (rkTemp.GetValue("MaxAllowedZone") == null || !Enum.TryParse(rkTemp.GetValue("MaxAllowedZone").ToString(), out azTemp) || !Enum.IsDefined(typeof(AllowedZones), azTemp)) {
                                    azTemp = AllowedZones.NotPresent;
                                }

                                if (rkTemp.GetValue("UrlAllowList") != null) {
                                    // A present allow list is cleaned with NormalizeAnsi; a
                                    // missing one is stored as "".
                                    strAllowList = rkTemp.GetValue("UrlAllowList").ToString().NormalizeAnsi();
                                }
                                else {
                                    strAllowList = "";
                                }
                            }
                            else {
                                azTemp = AllowedZones.NotPresent;
                                strAllowList = "";
                            }
                        }
                    }
                    catch {
                        // Any exception, such as denied access, marks only this key as NotPresent
                        // with an empty allow list, and the loops carry on with the next key.
                        azTemp = AllowedZones.NotPresent;
                        strAllowList = "";
                    }

                    // Stores the result in the field for this view and key name.
                    if (rcRootKey == RegistryView.Registry64) {
                        if (strParts == "HH") {
                            HHRestrictionZone64 = azTemp;
                            HHUrlAllowList64 = strAllowList;
                        }
                        if (strParts == "Itss") {
                            ItssRestrictionZone64 = azTemp;
                            ItssUrlAllowList64 = strAllowList;
                        }
                    }
                    else {
                        if (strParts == "HH") {
                            HHRestrictionZone32 = azTemp;
                            HHUrlAllowList32 = strAllowList;
                        }
                        if (strParts == "Itss") {
                            ItssRestrictionZone32 = azTemp;
                            ItssUrlAllowList32 = strAllowList;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The row labels are fixed text, and the values come from string resources. An empty allow
        /// list shows the "AllowedZones_NotPresent" resource. A zone shows the resource named
        /// "AllowedZones_" plus the enum name; for example, TrustedSites looks up
        /// "AllowedZones_TrustedSites".
        /// </summary>
        public ListViewItem[] ToListViewItems() {
            System.Collections.Generic.List<ListViewItem> retList = new System.Collections.Generic.List<ListViewItem>();

            var assemblyName = GetType().Assembly;
            var resources = new System.Resources.ResourceManager(DetectionInfo.StringResourcesPath, assemblyName);

            retList.Add(new ListViewItem(new[] { "HTML Help (32 Bit): HHRestrictions / UrlAllowList", HHUrlAllowList32 == "" ? resources.GetString("AllowedZones_NotPresent") : HHUrlAllowList32 }));
            retList.Add(new ListViewItem(new[] { "HTML Help (32 Bit): HHRestrictions / MaxAllowedZone", resources.GetString("AllowedZones_" + HHRestrictionZone32.ToString()) }));
            retList.Add(new ListViewItem(new[] { "HTML Help (32 Bit): ItssRestrictions / UrlAllowList", ItssUrlAllowList32 == "" ? resources.GetString("AllowedZones_NotPresent") : ItssUrlAllowList32 }));
            retList.Add(new ListViewItem(new[] { "HTML Help (32 Bit): ItssRestrictions / MaxAllowedZone", resources.GetString("AllowedZones_" + ItssRestrictionZone32.ToString()) }));

            retList.Add(new ListViewItem(new[] { "HTML Help (64 Bit): HHRestrictions / UrlAllowList", HHUrlAllowList64 == "" ? resources.GetString("AllowedZones_NotPresent") : HHUrlAllowList64 }));
            retList.Add(new ListViewItem(new[] { "HTML Help (64 Bit): HHRestrictions / MaxAllowedZone", resources.GetString("AllowedZones_" + HHRestrictionZone64.ToString()) }));
            retList.Add(new ListViewItem(new[] { "HTML Help (64 Bit): ItssRestrictions / UrlAllowList", ItssUrlAllowList64 == "" ? resources.GetString("AllowedZones_NotPresent") : ItssUrlAllowList64 }));
            retList.Add(new ListViewItem(new[] { "HTML Help (64 Bit): ItssRestrictions / MaxAllowedZone", resources.GetString("AllowedZones_" + ItssRestrictionZone64.ToString()) }));

            return retList.ToArray();
        }
        public TreeNodeEx ToTreeNode() {
            return new TreeNodeEx(DalvaFen.Properties.Strings.Registry_settings, 0,  this.ToListViewItems());
        }

        /// <summary>
        /// Builds the .reg text with four sections in this order: 32-bit Itss, 32-bit HH, 64-bit
        /// Itss, 64-bit HH. Each sets the same zone and the same allow list. The file is written
        /// only if the user confirms the save dialog.
        /// </summary>
        public void updateRegistry(string backendPath) {
            string REG_VALUES = "Windows Registry Editor Version 5.00\r\n\r\n";

            foreach (int iTemp in new[] { 32, 64 }) {
                foreach (string strParts in new[] { "Itss", "HH" }) {
                    REG_VALUES += "[" + (iTemp == 32 ? @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\HTMLHelp\1.x" : @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\HTMLHelp\1.x") + @"\" + strParts + "Restrictions]" + "\r\n";
                    // dword 2 is TrustedSites in AllowedZones. The allow list line below doubles
                    // each backslash; for example, C:\Help is written as C:\\Help.
                    REG_VALUES += @"""MaxAllowedZone""=dword:00000002" + "\r\n";
                    // Each backslash is replaced by two backslashes in the .reg text.
                    REG_VALUES += @"""UrlAllowList""=""" + backendPath.Replace(@"\", @"\\") + @"""" + "\r\n\r\n";
                }
            }

            // CheckFileExists is false so that a new file name can be chosen, and AddExtension
            // appends ".reg" when the name has no extension.
            SaveFileDialog dlgSave = new SaveFileDialog {
                AddExtension = true,
                CheckFileExists = false,
                CheckPathExists = true,
                DefaultExt = "reg",
                FileName = "drasaBex.reg",
                Filter = "Registry|*.reg"
            };

            DialogResult drResult = dlgSave.ShowDialog();
            string strFile = dlgSave.FileName;

            // Cancelling writes nothing. File.CreateText overwrites an existing file and writes
            // UTF-8.
            if (drResult == DialogResult.OK && strFile != null && strFile != string.Empty) {
                StreamWriter swSave = File.CreateText(strFile);
                swSave.Write(REG_VALUES);
                swSave.Close();
            }
        }
    }
}
