/*
 * Detects the Crystal Reports runtime by probing Crpe32.dll and Usp10.dll for three runtime
 * versions, plus a shared U2lams.dll located through MSI, and reports the result as list-view rows
 * and a per-version tree. The arrays versions and versionDisplay and the lists Crpe32Dll and
 * Usp10Dll are kept in step by index, and crKeyNames maps each version string to the location its
 * components are read from. Detect must run before the display methods. It fills the component
 * lists, sets DetectionState and CrystalVersion, and stores HashCode, which the display methods
 * recompute and compare to flag changes made after detection.
 */
using static syneNor.Win32.Interop.Kernel32;
using static syneNor.Win32.Interop.Msi;
using DalvaFen.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

namespace DalvaFen.Detectors
{
    #region CrystalReportsRuntime

    public class CrystalReportsRuntime : DetectInformationBase
    {
        // installed versions
        public string CrystalVersion;

        public List<DetectionFileInfo> Crpe32Dll;
        public List<DetectionFileInfo> Usp10Dll;

        // common
        public DetectionFileInfo U2lamsdll;

        /// <summary>
        /// Detect sets this when at least one installed version, cut to major.minor, is not above
        /// maxSupportedV. GetDisplayState turns an installed runtime without such a version into a
        /// Warning.
        /// </summary>
        public bool hasSupportedVersionInstalled = false;
        /// <summary>
        /// Only major and minor are compared against this limit, so any 13.x build such as 13.0.20
        /// counts as supported, while 14.0 does not.
        /// </summary>
        private readonly Version maxSupportedV = new Version("13.0");

        // keep the crystal version or keyname mapping
        private List<CRKeyNames> crKeyNames;
        // keep all versions found to be installed to be processed later
        private List<Version> installedVersions;

        private ResourceManager rm;

        /// <summary>
        /// Pairs a key-path format with the version strings it applies to; the path may hold a {0}
        /// slot that receives the version.
        /// </summary>
        public class CRKeyNames
        {
            public string keyName;
            public string[] applicableVersion;

            public CRKeyNames(string KeyName, string[] ApplicableVersions)
            {
                keyName = KeyName;
                applicableVersion = ApplicableVersions;
            }


            /// <summary>
            /// Returns the formatted path of the first entry whose list contains ver exactly, or
            /// null when none does. For "12.0" the v12 entry yields "LocalMachine\SOFTWARE\Business
            /// Objects\Suite 12.0\Crystal Reports\CommonFiles". The v13 and v14 paths have no {0},
            /// so String.Format returns them unchanged.
            /// </summary>
            public static string getKeyNameForVer(List<CRKeyNames> inList, string ver)
            {
                string ans = null;
                foreach (CRKeyNames crkn in inList)
                {
                    if (crkn.applicableVersion.Contains(ver))
                    {
                        return String.Format(crkn.keyName, ver);
                    }
                }
                return ans;
            }
        }

        string[] versions;
        string[] versionDisplay;

        public CrystalReportsRuntime()
        {
            Name = "Crystal Reports Runtime";
            Crpe32Dll = new List<DetectionFileInfo>();
            Usp10Dll = new List<DetectionFileInfo>();
            installedVersions = new List<Version>();

            // The two arrays must keep the same length and order: index i names the version probed
            // and the label ToTreeNodes shows for it.
            versions = new string[] { "12.0", "13.0", "14.0" };
            versionDisplay = new string[] { "12.0 (2008)", "13.0", "14.0 (2011)" };

            crKeyNames = new List<CRKeyNames>();

            String regEnding = @"\Crystal Reports\CommonFiles";

            // the order is important for display in treeview
            // v12
            crKeyNames.Add(new CRKeyNames(@"LocalMachine\SOFTWARE\Business Objects\Suite {0}" + regEnding, new string[] { "12.0" }));

            // v13
            crKeyNames.Add(new CRKeyNames(@"LocalMachine\SOFTWARE\SAP BusinessObjects\Crystal Reports for .NET Framework 4.0" + regEnding, new string[] { "13.0" }));

            // v14
            crKeyNames.Add(new CRKeyNames(@"LocalMachine\SOFTWARE\SAP BusinessObjects\Suite XI 4.0" + regEnding, new string[] { "14.0" }));

        }

        public override void Detect()
        {

            // Builds one Crpe32 entry per version in the order of versions, so Crpe32Dll[i]
            // belongs to versions[i].
            foreach (string ver in versions)
            {
                // init all Crpe32Dll
                Crpe32Dll.Add(
                        new DetectionFileInfo(FileInfoType.Win32Reg,
                                  CRKeyNames.getKeyNameForVer(crKeyNames, ver),
                                  "Crpe32.dll", "Crpe32.dll"));
            }

            // Must run after the Crpe32 loop because it reads Crpe32Dll[i]. Each Usp10 entry
            // shares the ComponentCode of the Crpe32 entry at the same index.
            for (int i = 0; i < versions.Count(); i++)
            {
                // init all Usp10Dll
                Usp10Dll.Add(
                        new DetectionFileInfo(FileInfoType.Win32Reg,
                                  Crpe32Dll[i].ComponentCode,  // use same comp code as Crpe32Dll
                                  "Usp10.dll", "Usp10.dll"));
            }

            // Unlike the per-version DLLs, U2lams.dll is identified by an MSI component code, and
            // a single entry serves all versions.
            U2lamsdll = new DetectionFileInfo(FileInfoType.Win32Msi, "{02CC6E55-0635-4331-B4F1-EAF1E9444C22}", "U2lams.dll");

            try
            {
                for (int i = 0; i < versions.Count(); i++)
                {
                    var thisCrpe32 = Crpe32Dll[i];
                    var thisUsp10 = Usp10Dll[i];
                    thisCrpe32.GetComponentInformation();
                    thisUsp10.GetComponentInformation();
                }

                // 39 characters hold a braced GUID product code of 38 characters plus the
                // terminating null.
                var productCode = new System.Text.StringBuilder(39);
                // Looks up the product that installed the U2lams component. On failure the
                // component is marked NotInstalled and is not queried further; otherwise its
                // product code is stored before GetComponentInformation runs.
                var err = syneNor.Win32.Interop.Msi.UnsafeNativeMethods.MsiGetProductCode(U2lamsdll.ComponentCode, productCode);
                if (err != syneNor.Win32.Interop.Msi.UnsafeNativeMethods.ErrorCode.SUCCESS)
                {
                    U2lamsdll.InstallState = InstallStates.NotInstalled;
                }
                else
                {
                    U2lamsdll.ProductCode = productCode.ToString();
                    U2lamsdll.GetComponentInformation();
                }


                // Starts from NotInstalled. The loop below raises it to Installed when any
                // version's Crpe32.dll is local, has the expected file name and carries no error.
                this.DetectionState = DetectionState.NotInstalled;

                // Walks from the newest version down, so installedVersions and CrystalVersion list
                // versions newest first.
                for (int i = (versions.Count()) - 1; i >= 0; i--)
                {
                    var thisCrpe32 = Crpe32Dll[i];

                    if ((thisCrpe32.InstallState == InstallStates.LOCAL) && (thisCrpe32.FileName == "Crpe32.dll") && String.IsNullOrEmpty(thisCrpe32.ErrorMessage))
                    {
                        this.DetectionState = DetectionState.Installed;
                        // keep every installed version found
                        installedVersions.Add(new Version(thisCrpe32.Version));
                    }

                }

                // An installed runtime whose U2lams.dll is not local becomes an Error. Any U2lams
                // error message also gives Error, even when no version was found.
                if ((this.DetectionState == DetectionState.Installed && (U2lamsdll.InstallState != InstallStates.LOCAL)) || (!String.IsNullOrEmpty(U2lamsdll.ErrorMessage)))
                {
                    this.DetectionState = DetectionState.Error;
                }

            }

            catch (Exception err)
            {
                this.DetectionState = DetectionState.Error;
                this.ErrorMessage = err.Message;
            }
            finally
            {
                // Records the hash even when an exception was caught, so the stored value reflects
                // the Error state.
                HashCode = GetHashCode();
            }

            installedVersions.ForEach(thisVersion =>
            {
                if (((new Version(thisVersion.Major, thisVersion.Minor)) <= maxSupportedV) && (hasSupportedVersionInstalled == false))
                {
                    hasSupportedVersionInstalled = true;
                }
                CrystalVersion = (CrystalVersion + (((CrystalVersion == "" || CrystalVersion == null) ? "" : ", ") + thisVersion.ToString()));
            });
            // This also runs when nothing was installed, so a missing runtime carries this message
            // too.
            if (hasSupportedVersionInstalled == false)
            {
                this.ErrorMessage = Strings.No_supported_version_installed;
            }

            // Taken again because CrystalVersion and ErrorMessage change after the finally block
            // and both feed the hash. Without this, the display would report a hash mismatch after
            // every detection.
            HashCode = GetHashCode();
        }

        /// <summary>
        /// XORs the base hash with the version text and every non-null DLL entry, so the result
        /// does not depend on entry order. U2lamsdll is not part of it.
        /// </summary>
        public override int GetHashCode()
        {
            int code = base.GetHashCode();

            if (CrystalVersion != null)
            {
                code ^= CrystalVersion.GetHashCode();
            }

            foreach (var thisCrpe32 in Crpe32Dll)
            {
                if (thisCrpe32 != null)
                {
                    code ^= thisCrpe32.GetHashCode();
                }
            }

            foreach (var thisUsp10 in Usp10Dll)
            {
                if (thisUsp10 != null)
                {
                    code ^= thisUsp10.GetHashCode();
                }
            }

            return code;
        }

        public override ListViewItem[] ToListViewItems()
        {
            var listViewItems = new List<ListViewItem>();

            // The key "DetectionState_" plus the enum name, for example
            // "DetectionState_Installed", is looked up in the string resources named by
            // DetectionInfo.StringResourcesPath.
            rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);

            listViewItems.Add(new ListViewItem(new string[] { Strings.Name, Name }));
            listViewItems.Add(new ListViewItem(new string[] { Strings.Detection_state, this.rm.GetString("DetectionState_" + this.DetectionState.ToString()) }));

            if (CrystalVersion != null && CrystalVersion != string.Empty)
            {
                listViewItems.Add(new ListViewItem(new string[] { Strings.Latest_Crystal_Runtime_version, CrystalVersion }));
            }

            listViewItems.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));

            // A differing recomputed hash means a hashed field changed after Detect stored
            // HashCode, so an extra error row is shown.
            if (HashCode != GetHashCode())
            {
                listViewItems.Add(new ListViewItem(new string[] { Strings.Error, String.Format(Strings.Calculated_hash_code___0___does_not_match_stored_hash_code_, GetHashCode()) }));
            }

            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                listViewItems.Add(new ListViewItem(new string[] { Strings.Error, ErrorMessage }));
            }

            return listViewItems.ToArray();
        }

        public override TreeNode[] ToTreeNodes()
        {
            List<TreeNode> nodes = new List<TreeNode>();

            for (int i = 0; i < versions.Count(); i++)
            {
                // Before Detect the lists are empty and no version nodes are built. Afterwards
                // each version gets a node with Crpe32.dll and Usp10.dll children, and the parent
                // takes Crpe32's display state.
                if (Crpe32Dll.Count > 0 && Usp10Dll.Count > 0 && Crpe32Dll[i] != null && Usp10Dll[i] != null)
                {
                    var thisCrpe = Crpe32Dll[i];
                    var thisUsp10 = Usp10Dll[i];
                    var tn = new TreeNodeEx(versionDisplay[i], (int)thisCrpe.GetDisplayState(), "");

                    var Crycommon = new TreeNodeEx("Crpe32.dll", (int)thisCrpe.GetDisplayState(), thisCrpe.ToListViewItems());
                    var usp = new TreeNodeEx("Usp10.dll", (int)thisUsp10.GetDisplayState(), thisUsp10.ToListViewItems());

                    tn.Nodes.Add(Crycommon);
                    tn.Nodes.Add(usp);
                    nodes.Add(tn);
                }
            }

            // U2lams.dll
            if (U2lamsdll != null)
            {
                nodes.Add(new TreeNodeEx(U2lamsdll.Name, (int)U2lamsdll.GetDisplayState(), U2lamsdll.ToListViewItems()));
            }

            return nodes.ToArray();
        }

        /// <summary>
        /// Installed gives Ok only when a supported version exists, otherwise Warning. NotInstalled
        /// gives NotAvailable, and Error or Unknown give Warning. The base class's hash and
        /// component checks are not applied here.
        /// </summary>
        public override DisplayState GetDisplayState()
        {
            if (DetectionState == DetectionState.Installed)
            {
                if (!this.hasSupportedVersionInstalled)
                {
                    return DisplayState.Warning;
                }
                return DisplayState.Ok;
            }
            if (DetectionState == DetectionState.NotInstalled)
            {
                return DisplayState.NotAvailable;
            }
            return DisplayState.Warning;

        }
    } // CrystalReportsRuntime

    #endregion CrystalReportsRuntime
}
