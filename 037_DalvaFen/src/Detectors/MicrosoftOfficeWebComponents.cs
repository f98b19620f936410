/*
 * Detects Office Web Components by checking the COM registrations of OWC10.dll and OWC11.dll and
 * recording the version of the newer one found. Detect sets DetectionState, OWCVersion and
 * HashCode. The display methods then treat only a major version of 12 as current and mark any
 * other version as outdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using DalvaFen.Properties;

namespace DalvaFen.Detectors
{
    public class MicrosoftOfficeWebComponents : DetectInformationBase
    {
        public string OWCVersion;
        /// <summary>
        /// Parsed form of the detected version; OWCVersion is its string form.
        /// </summary>
        private Version verOWC;

        public DetectionFileInfo OWC10Dll;
        public DetectionFileInfo OWC11Dll;

        private ResourceManager rm;

        public MicrosoftOfficeWebComponents()
        {
            Name = "Microsoft Office Web Components";
            // Both DLLs are located through their COM class registration under ClassesRoot.
            OWC10Dll = new DetectionFileInfo(FileInfoType.Win32Reg, @"ClassesRoot\CLSID\{0002E556-0000-0000-C000-000000000046}\InprocServer32\", @"OWC10.dll");
            OWC11Dll = new DetectionFileInfo(FileInfoType.Win32Reg, @"ClassesRoot\CLSID\{0002E55D-0000-0000-C000-000000000046}\InprocServer32\", @"OWC11.dll");
        }

        public override void Detect()
        {            
                     
            try
            {
                OWC10Dll.GetComponentInformation();
                OWC11Dll.GetComponentInformation();               

                // OWC11 is checked first, so when both are local the reported version comes from
                // OWC11. OWC10 is considered only when OWC11 is missing or has an error.
                if (OWC11Dll.InstallState == InstallStates.LOCAL && String.IsNullOrEmpty(OWC11Dll.ErrorMessage))
                {
                    this.DetectionState = DetectionState.Installed;

                    // Without a file version, the version is taken from the DLL generation:
                    // Version(11, 0) gives "11.0".
                    if(OWC11Dll.Version == null)
                    {
                        verOWC = new Version(11, 0);
                    }
                    else
                    {
                        verOWC = new Version(OWC11Dll.Version);
                    }
                    OWCVersion = verOWC.ToString();                    
                    
                }
                else if (OWC10Dll.InstallState == InstallStates.LOCAL && String.IsNullOrEmpty(OWC10Dll.ErrorMessage))
                {
                    this.DetectionState = DetectionState.Installed;

                    if (OWC10Dll.Version == null)
                    {
                        verOWC = new Version(10, 0);
                    }
                    else
                    {
                        verOWC = new Version(OWC10Dll.Version);
                    }
                    OWCVersion = verOWC.ToString();                    
                }
                else
                {
                    // Neither DLL is usable, so OWCVersion stays unset and no version rows appear.
                    this.DetectionState = DetectionState.NotInstalled;
                }
            }
            catch (Exception e)
            {
                DetectionState = DetectionState.Error;
                this.ErrorMessage = e.Message;
            }
            finally
            {
                // Stored after either outcome, including the Error path.
                HashCode = GetHashCode();
            }
            
        }

        /// <summary>
        /// Extends the base hash with the version text and both DLL entries.
        /// </summary>
        public override int GetHashCode()
        {
            var code = base.GetHashCode();

            if (OWCVersion != null)
            {
                code ^= OWCVersion.GetHashCode();
            }

            if (OWC10Dll != null)
            {
                code ^= OWC10Dll.GetHashCode();
            }

            if (OWC11Dll != null)
            {
                code ^= OWC11Dll.GetHashCode();
            }

            return code;
        }

        public override ListViewItem[] ToListViewItems()
        {
            var listViewItems = new List<ListViewItem>();

            rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);
            listViewItems.Add(new ListViewItem(new string[] {Strings.Name, Name}));
            listViewItems.Add(new ListViewItem(new string[] { Strings.Detection_state, this.rm.GetString("DetectionState_" + this.DetectionState.ToString()) }));

            if (OWCVersion != null)
            {
                listViewItems.Add(new ListViewItem(new string[] { Strings.Latest_OWC_version, OWCVersion }));
            }

            // Example: OWCVersion "11.0" has major 11, so an outdated warning row is added. Any
            // version whose major part is 12 gets no warning.
            if (OWCVersion != null && (Version.Parse(OWCVersion).Major != 12))
            {
                    listViewItems.Add(new ListViewItem(new string[] {
                                                    Strings.Warning,
                                                    String.Format(Strings.OWC_version__0__is_outdated__Please_update_to_version_12_, OWCVersion)
                                                }));
            }

            listViewItems.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));

            // A mismatch means a hashed field changed after Detect stored HashCode.
            if (HashCode != GetHashCode())
            {
                listViewItems.Add(new ListViewItem(new string[] { Strings.Error, String.Format(Strings.Calculated_hash_code___0___does_not_match_stored_hash_code_, GetHashCode()) }));
            }

            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                listViewItems.Add(new ListViewItem(new string[] {Strings.Error, ErrorMessage}));
            }

            return listViewItems.ToArray();
        }

        /// <summary>
        /// Both DLL nodes are always shown, whichever one supplied the version.
        /// </summary>
        public override TreeNode[] ToTreeNodes()
        {
            return new List<TreeNode>
                {
                    new TreeNodeEx(OWC10Dll.Name, (int)OWC10Dll.GetDisplayState(), OWC10Dll.ToListViewItems()),
                    new TreeNodeEx(OWC11Dll.Name, (int)OWC11Dll.GetDisplayState(), OWC11Dll.ToListViewItems()),
                }.ToArray();
        }

        public override DisplayState GetDisplayState()
        {
            if (DetectionState == DetectionState.Installed)
            {
                // Detect sets OWCVersion in both branches that yield Installed, so it is present
                // here after Detect. Version.Parse would throw on null or unparseable text.
                if (Version.Parse(OWCVersion).Major == 12)
                {
                    return DisplayState.Ok;
                }                
                else
                {
                    return DisplayState.Warning;
                }
            }
            if (DetectionState == DetectionState.NotInstalled)
            {
                return DisplayState.NotAvailable;
            }
            return DisplayState.Warning;
        }
    }
}
