/*
 * Detects the Office CDO library and the mail settings it depends on. It reads the CDO COM
 * registration and win.ini, then the MAPI, MAPIX and CMC DLL entries from the [Mail] section of
 * win.ini. Detect fills the fields and stores HashCode. The CMC file entries are created only when
 * win.ini names them, so ToTreeNodes and GetHashCode skip them when null. The detector counts as
 * installed only when MAPI is enabled and both CDO and win.ini are present and error-free.
 */
using static syneNor.Win32.Interop.Kernel32;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using DalvaFen.Properties;

namespace DalvaFen.Detectors
{
    public class MicrosoftOfficeCDO : DetectInformationBase
    {
        /// <summary>
        /// Latest CDO version
        /// </summary>
        public string CDOVersion;
        /// <summary>
        /// CMCDLLNAME value in win.ini
        /// </summary>
        public string CMCFile;
        /// <summary>
        /// CMCDLLNAME32 value in win.ini
        /// </summary>
        public string CMC32File;

        // CDO
        public DetectionFileInfo CDODll;

        /// <summary>
        /// true if MAPI = 1 in win.ini in mail group else false
        /// </summary>
        public bool MAPIConfigured = false;
        /// <summary>
        /// true if MAPIX = 1 in win.ini in mail group else false
        /// </summary>
        public bool MAPIXConfigured = false;
        public DetectionFileInfo WinIni;
        // CMCDLLNAME
        public DetectionFileInfo CMCFileInfo;
        // CMCDLLNAME32
        public DetectionFileInfo CMC32FileInfo;

        private ResourceManager rm;

        public MicrosoftOfficeCDO()
        {
            Name = "Microsoft Office CDO";
            // CDO is found through its COM class registration under ClassesRoot, and the last
            // argument is an empty path.
            CDODll = new DetectionFileInfo(FileInfoType.Win32Reg, @"ClassesRoot\CLSID\{3FA7DEB3-6438-101B-ACC1-00AA00423326}\InprocServer32\", @"CDO.dll",@"");
            // The combined flags describe win.ini as a text data file on disk, and the %windir%
            // path is handed over as written.
            WinIni = new DetectionFileInfo(
                FileInfoType.DataFile | FileInfoType.FileSystemComponent | FileInfoType.TextFile,
                "",
                "Win.ini",
                @"%windir%\win.ini");
        }

        public override void Detect()
        {
            try
            {
                CDODll.GetComponentInformation();
                WinIni.GetComponentInformation();

                // Set before the checks below, so any run that does not reach Installed, the MAPI
                // error, or an exception leaves NotInstalled.
                this.DetectionState = DetectionState.NotInstalled;

                // GetPrivateProfileInt returns the default 0 when the key or file is missing, so a
                // missing entry counts as not configured; only the exact value 1 counts.
                MAPIConfigured = (UnsafeNativeMethods.GetPrivateProfileInt("Mail", "MAPI", 0, WinIni.Path) == 1);
                MAPIXConfigured = (UnsafeNativeMethods.GetPrivateProfileInt("Mail", "MAPIX", 0, WinIni.Path) == 1);

                // Failures while reading the CMC entries are swallowed, so they never change
                // DetectionState or ErrorMessage.
                try
                {
                    var cmc32 = new StringBuilder(65535);
                    // The empty default makes a missing key yield an empty string, which skips the
                    // file entry below.
                    UnsafeNativeMethods.GetPrivateProfileString("Mail", "CMCDLLNAME32", "", cmc32, 65535, WinIni.Path);
                    CMC32File = StringHelper.NormalizeAnsi(cmc32.ToString());

                    var cmc = new StringBuilder(65535);
                    UnsafeNativeMethods.GetPrivateProfileString("Mail", "CMCDLLNAME", "", cmc, 65535, WinIni.Path);
                    CMCFile = StringHelper.NormalizeAnsi(cmc.ToString());

                    if (!string.IsNullOrEmpty(CMCFile))
                    {
                        // The name from win.ini is looked up under %windir%\system32, and its
                        // label carries the key it came from, for example "mapi32.dll
                        // (CMCDLLNAME)".
                        CMCFileInfo = new DetectionFileInfo(FileInfoType.FileSystemComponent, "", CMCFile + " (CMCDLLNAME)", @"%windir%\system32\" + CMCFile);
                        CMCFileInfo.GetComponentInformation();
                    }

                    if (!string.IsNullOrEmpty(CMC32File))
                    {
                        CMC32FileInfo = new DetectionFileInfo(FileInfoType.FileSystemComponent, "", CMC32File + " (CMCDLLNAME32)", @"%windir%\system32\" + CMC32File);
                        CMC32FileInfo.GetComponentInformation();

                    }
                }
                catch
                {
                }

                // MAPI must be 1. Otherwise the state is Error with a message and Detect returns
                // early, while the finally block still stores the hash. MAPIX is read but not
                // required.
                if (!MAPIConfigured)
                {
                    this.DetectionState = DetectionState.Error;
                    this.ErrorMessage = Strings.Key_MAPI_with_value_1_in_section_Mail_of_win_ini_not_found_;
                    return;
                }


                // Installed requires both CDO and win.ini to be local with no error message;
                // otherwise the NotInstalled set above stays.
                if (CDODll.InstallState == InstallStates.LOCAL && String.IsNullOrEmpty(CDODll.ErrorMessage) &&
                    WinIni.InstallState == InstallStates.LOCAL && String.IsNullOrEmpty(WinIni.ErrorMessage))
                {
                    this.DetectionState = DetectionState.Installed;
                }
            }
            catch (Exception ex)
            {
                this.DetectionState = DetectionState.Error;
                this.ErrorMessage = ex.Message;
            }
            finally
            {
                HashCode = GetHashCode();
            }
        }

        /// <summary>
        /// Extends the base hash with the CDO-specific fields. The CMC entries are included only
        /// when created, and both MAPI flags are always included.
        /// </summary>
        public override int GetHashCode()
        {
            int code = base.GetHashCode();

            if (CDOVersion != null)
            {
                code ^= CDOVersion.GetHashCode();
            }

            if (CDODll != null)
                code ^= CDODll.GetHashCode();

            if (WinIni != null)
                code ^= WinIni.GetHashCode();

            if (CMCFileInfo != null)
                code ^= CMCFileInfo.GetHashCode();
            if (CMC32FileInfo != null)
                code ^= CMC32FileInfo.GetHashCode();

            code ^= MAPIConfigured.GetHashCode();
            code ^= MAPIXConfigured.GetHashCode();

            return code;
        }

        public override ListViewItem[] ToListViewItems()
        {
            var listViewItems = new List<ListViewItem>();

            // The key "DetectionState_" plus the enum name, for example "DetectionState_Error", is
            // looked up in the resources at DetectionInfo.StringResourcesPath.
            rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);
            listViewItems.Add(new ListViewItem(new string[] { Strings.Name, Name }));
            listViewItems.Add(new ListViewItem(new string[] { Strings.Detection_state, this.rm.GetString("DetectionState_" + this.DetectionState.ToString()) }));

            if (!string.IsNullOrEmpty(CDOVersion))
            {
                listViewItems.Add(new ListViewItem(new string[] { Strings.CDO_version, CDOVersion }));
            }

            listViewItems.Add(new ListViewItem(new string[] { Strings.MAPI_configured_in_win_ini, MAPIConfigured.ToString() }));
            listViewItems.Add(new ListViewItem(new string[] { Strings.MAPIX_configured_in_win_ini, MAPIXConfigured.ToString() }));

            listViewItems.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));

            // A mismatch means a hashed field changed after Detect stored HashCode.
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

        /// <summary>
        /// The CDO and win.ini nodes are always built from the constructor's entries. CMC nodes
        /// appear only when win.ini named those files.
        /// </summary>
        public override TreeNode[] ToTreeNodes()
        {
            List<TreeNode> ary = new List<TreeNode>();
            ary.Add(new TreeNodeEx(CDODll.Name, (int)CDODll.GetDisplayState(), CDODll.ToListViewItems()));
            ary.Add(new TreeNodeEx(WinIni.Name, (int)WinIni.GetDisplayState(), WinIni.ToListViewItems()));
            if (CMCFileInfo != null)
            {
                ary.Add(new TreeNodeEx(CMCFileInfo.Name, (int)CMCFileInfo.GetDisplayState(), CMCFileInfo.ToListViewItems()));
            }
            if (CMC32FileInfo != null)
            {
                ary.Add(new TreeNodeEx(CMC32FileInfo.Name, (int)CMC32FileInfo.GetDisplayState(), CMC32FileInfo.ToListViewItems()));
            }
            return ary.ToArray();
        }

        /// <summary>
        /// Uses only DetectionState, unlike the base version, so an error message or hash mismatch
        /// does not change the icon of an installed detector.
        /// </summary>
        public override DisplayState GetDisplayState()
        {
            if (DetectionState == DetectionState.Installed)
            {                
                return DisplayState.Ok;
            }
            if (DetectionState == DetectionState.NotInstalled)
            {
                return DisplayState.NotAvailable;
            }
            return DisplayState.Warning;
        }
    }
}
