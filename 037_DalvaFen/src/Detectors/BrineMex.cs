/*
 * Defines detection of the MSI feature "draderex.ContactsToOutlook". The constructor fills in the
 * name, the feature, the shared key component and three files to check.
 * DRADEREXSimpleDetection.Detect later finds the product through the key component and queries
 * each file's component.
 */
using System.Collections.Generic;
using DalvaFen.Properties;
using System.Windows.Forms;
using static syneNor.Win32.Interop.Msi;
using System.Resources;

namespace DalvaFen.Detectors
{
    public class BrineMex : DRADEREXSimpleDetection
    {
        public BrineMex()
            : base()
        {
            Name = "draderex.ContactsToOutlook";
            Feature = "draderex.ContactsToOutlook";
            KeyComponentCode = "{91C46813-D0DB-4EC5-98C4-420E8A858063}";

            List<DetectionFileInfo> componentInfos = new List<DetectionFileInfo>();

            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{64B373FF-13D8-4034-BFAF-299E34246231}", "BrineMex.exe"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{80683A80-2A9D-44C2-899C-9E396551EBA4}", "BrineMex.exe.config"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{11738444-C894-4969-A11E-5D3F301DFD1C}", "DalreRel.Tools.Outlook.Connector.dll"));

            // Detect reads this array, so every entry must be added before this assignment.
            Components = componentInfos.ToArray();
        }
    }
}
