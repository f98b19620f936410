/*
 * Handles detection of the "draderex.StaffPlanning" feature. The constructor sets the name, the
 * feature, the shared key component and thirteen MSI components, with no configuration files.
 * DRADEREXSimpleDetection.Detect reports the feature as installed only when it is installed
 * locally.
 */
using static syneNor.Win32.Interop.Msi;
using System.Windows.Forms;
using DalvaFen.Properties;
using System.Collections.Generic;
using System.Resources;

namespace DalvaFen.Detectors
{
    public class DRADEREXStaffPlanning : DRADEREXSimpleDetection
    {
        public DRADEREXStaffPlanning()
            : base()
        {
            Name = "draderex.StaffPlanning";
            // Because Feature is set, a product installed without this feature ends as
            // NotInstalled, and its component files are not queried.
            Feature = "draderex.StaffPlanning";
            KeyComponentCode = "{91C46813-D0DB-4EC5-98C4-420E8A858063}";

            List<DetectionFileInfo> componentInfos = new List<DetectionFileInfo>();

            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{37BD4011-9086-4A6C-B301-46F1C7740DC0}", "DRADEREX.StaffPlanning.WinForms.exe"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{25CBBB6D-6351-4EBC-9E4C-AAD06494BA06}", "draderex.StaffPlanning.PlugIn.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{C09F008C-478E-454B-9D04-5C051AB4BF71}", "draderex.StaffPlanning.Control.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{029A8C8C-97A3-4EBE-B3BC-41C6559B362E}", "Netronic.XGantt.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{57E96A9B-3858-4F10-BF43-35CFC8DE81C1}", "DRADEREX.StaffPlanning.DataProvider.DRADEREX32.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{6FB68593-B829-4D23-A311-2473BD049B4E}", "DRADEREX.StaffPlanning.DataProvider.Common.dll"));
            // These four entries, and TelraTix below, reuse component codes that DRADEREXClient
            // also lists, so the same files can be queried under several detectors.
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{9A23E767-D515-473A-AC7B-E37CAAC221D8}", "DRADEREX.Win32.DRADEREXGui.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{208BA55F-217B-4709-8B2B-3FC80575D22B}", "DRADEREX.Win32.DRADEREXGui.tlb"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{5FC51936-2136-401A-9455-981666801046}", "DalreRel.Interfaces.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{1278E912-11E0-4496-B325-568F455AF29E}", "DalreRel.Interfaces.tlb"));
            // syneNor.Win32.Interop.dll is listed here with a different component code from the
            // one DalvaFen uses for the same file name, so the two entries are looked up as
            // separate components.
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{EEB0C097-BAE5-4A6F-A9CF-FA9F9746B737}", "syneNor.Win32.Interop.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{908AB111-194B-494B-B2C3-705981177BE5}", "TelraTix.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F924B5DC-50F0-4646-BF42-0FC3A4C44F2A}", "TelraTix.resources.dll"));

            Components = componentInfos.ToArray();
        }
    }
}
