/*
 * Sets up detection of the "draderex.VersionDetector" feature, whose component list includes
 * DalvaFen.exe with its config, resources and helper libraries. Detection follows the same path as
 * the other feature detectors: shared key component, product lookup, local feature check, then
 * each component.
 */
using System.Collections.Generic;
using DalvaFen.Properties;
using System.Windows.Forms;
using static syneNor.Win32.Interop.Msi;
using System.Resources;

namespace DalvaFen.Detectors
{
    public class DalvaFen : DRADEREXSimpleDetection
    {
        public DalvaFen()
            : base()
        {
            Name = "draderex.VersionDetector";
            Feature = "draderex.VersionDetector";
            KeyComponentCode = "{91C46813-D0DB-4EC5-98C4-420E8A858063}";

            List<DetectionFileInfo> componentInfos = new List<DetectionFileInfo>();

            // The entries are queried in this order, after Detect copies the resolved product code
            // into each one.
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{9BB052D0-BE79-D79C-D47D-05771CBDD1AE}", "DalvaFen.exe"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{0343DA92-AADB-4965-9E3F-3A28D5ECAC73}", "DalvaFen.exe.config"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F05BC739-6B66-4FA8-AE94-43D569EC278F}", "DalvaFen.resources.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{AC1B9B75-F104-4C17-A8F1-B25666E6FA27}", "syneNor.CmdLineParser.dll"));
            // This entry uses a different component code for syneNor.Win32.Interop.dll than
            // DRADEREXStaffPlanning does, while TelraTix and DalreRel.Tools.Network share the
            // client's codes.
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{AB4470BB-F30A-42B3-8C1D-4C6C000378A0}", "syneNor.Win32.Interop.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{908AB111-194B-494B-B2C3-705981177BE5}", "TelraTix.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F3231D9A-2D7E-43F6-B5EF-8835BC779FCF}", "DalreRel.Tools.Network.dll"));

            Components = componentInfos.ToArray();
        }
    }
}
