/*
 * Handles detection of the "draderex.MailNotifier" feature of the product identified by the shared
 * key component. The constructor sets the name, the feature and eight MSI components. Detect
 * treats the feature as installed only when MsiQueryFeatureState reports it installed locally.
 */
using System.Collections.Generic;
using DalvaFen.Properties;
using System.Windows.Forms;
using static syneNor.Win32.Interop.Msi;
using System.Resources;

namespace DalvaFen.Detectors
{
    public class DRADEREXMailNotifier : DRADEREXSimpleDetection
    {
        public DRADEREXMailNotifier()
            : base()
        {
            Name = "draderex.MailNotifier";
            Feature = "draderex.MailNotifier";
            KeyComponentCode = "{91C46813-D0DB-4EC5-98C4-420E8A858063}";

            List<DetectionFileInfo> componentInfos = new List<DetectionFileInfo>();

            // The first three entries are the notifier's own files. The rest reuse the component
            // codes that DRADEREXClient lists for TelraTix, DalreRel.Interfaces and AMSCLTMG.dll,
            // so those components are queried again under this detector.
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{9D64C5EC-7773-091C-973E-2896468337AA}", "DRADEREXMailNotifier.exe"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{F542BB0C-992E-136B-CE46-ADBF9B75411F}", "DRADEREXMailNotifier.exe.config"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{93494A40-DE17-EE93-84B8-67C4D87E7C1A}", "DRADEREXMailNotifier.resources.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{908AB111-194B-494B-B2C3-705981177BE5}", "TelraTix.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F924B5DC-50F0-4646-BF42-0FC3A4C44F2A}", "TelraTix.resources.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{5FC51936-2136-401A-9455-981666801046}", "DalreRel.Interfaces.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{1278E912-11E0-4496-B325-568F455AF29E}", "DalreRel.Interfaces.tlb"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, "{DDDD0CB1-EB49-4EB3-A63E-C08D645E8A71}", "AMSCLTMG.dll"));

            // No ConfigFiles are assigned in this constructor.
            Components = componentInfos.ToArray();
        }
    }
}
