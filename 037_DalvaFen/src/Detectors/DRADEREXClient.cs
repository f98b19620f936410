/*
 * Sets up detection of the main client installation. The constructor builds two lists: MSI
 * components, which are looked up by component code, and configuration files, which are found on
 * disk. It stores them as Components and ConfigFiles. DRADEREXSimpleDetection.Detect later gets
 * the product code from KeyComponentCode, copies it into every entry and asks each entry for its
 * component information. Because Feature is null, the installed state comes only from the product
 * query and not from a feature. Configuration entries carry an empty component code and an
 * explicit path instead.
 */
using static syneNor.Win32.Interop.Msi;
using System.IO;
using System.Windows.Forms;
using DalvaFen.Properties;
using System.Collections.Generic;
using System.Resources;
using DalreRel.Tools.LinkHelper;

namespace DalvaFen.Detectors
{
    public class DRADEREXClient : DRADEREXSimpleDetection
    {
        public DRADEREXClient()
            : base()
        {
            Name = "draderex.Client";
            // With Feature null, DetectProductState skips MsiQueryFeatureState. The client then
            // counts as installed whenever the product found through the key component is not
            // reported as not installed, and ToListViewItems leaves out the feature row.
            Feature = null;
            // The other detectors in these files use this same key component, so all of them
            // resolve to one product code and differ only in feature and file list.
            KeyComponentCode = "{91C46813-D0DB-4EC5-98C4-420E8A858063}";

            List<DetectionFileInfo> componentInfos = new List<DetectionFileInfo>();
            List<DetectionFileInfo> configInfos = new List<DetectionFileInfo>();

            // DRADEREXStart.exe reuses KeyComponentCode as its own component code, so the
            // component that identifies the product is also reported as one of its files.
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, KeyComponentCode, "DRADEREXStart.exe"));
            // Each entry pairs a FileInfoType, the MSI component code that GetComponentInformation
            // looks up, and the name shown for it. Detect queries them in the order they are added
            // here.
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{0F457FE6-A9CF-45AF-BB33-2E33711C5987}", "DalreRel.Win.MenuApp.exe"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{72F620E0-F138-4990-96F3-23E425B47286}", "DalreRel.Win.MenuApp.exe.config"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{BF452E93-9504-4C28-B86D-9F62879C1257}", "DalreRel.Win.MenuApp.resources.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{5B59FAF0-9041-43E6-A35B-97FC4FCC9B21}", "draderex.Menu.Core.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{CDF26784-8C33-49F8-99CB-B242439B0AAC}", "draderex.Menu.Core.resources.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{BDA1133A-2825-4236-AE72-519E09CFC29D}", "DalreRel.Win.MenuApp.PlugIns.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F20275D1-8CE3-46F2-BB53-5CAF757DBF62}", "DalreRel.Win.MenuApp.PlugIns.resources.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{D0835D9B-29C2-4453-9DAC-AC568F0834C1}", "DalreRel.Win.MenuApp.FileDrop.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{20D397EB-3E5A-4A66-A87C-1B0DCA60A9B2}", "DalreRel.Win.MenuLocalization.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{786AB4C1-6A3E-486B-BD17-95B763649570}", "DalreRel.Win.MenuLocalization.resources.dll"));

            // Several entries use the same component codes as the other detectors here:
            // DRADEREXGui, DalreRel.Interfaces, TelraTix, AMSCLTMG.dll, DalreRel.Tools.Network and
            // the Outlook connector. The same installed component can therefore appear in more
            // than one detector's results.
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{9A23E767-D515-473A-AC7B-E37CAAC221D8}", "DRADEREX.Win32.DRADEREXGui.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{208BA55F-217B-4709-8B2B-3FC80575D22B}", "DRADEREX.Win32.DRADEREXGui.tlb"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{5FC51936-2136-401A-9455-981666801046}", "DalreRel.Interfaces.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{1278E912-11E0-4496-B325-568F455AF29E}", "DalreRel.Interfaces.tlb"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F3231D9A-2D7E-43F6-B5EF-8835BC779FCF}", "DalreRel.Tools.Network.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{30B26CC0-E2BE-4E8C-9F21-F8003148C817}", "DalreRel.Tools.Network.tlb"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, "{7C6699FA-1083-40D5-9E68-508559A6283F}", "DalreRel.Tools.VOInterop.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.FileMsi, "{D01E6749-4B96-49F3-9661-E515CBD2D41E}", "DalreRel.Tools.VOInterop.tlb"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, "{DDDD0CB1-EB49-4EB3-A63E-C08D645E8A71}", "AMSCLTMG.dll"));
            // The x64 copy is built from separate flags, including Amd64Only, instead of the
            // combined Win32Msi value. It has its own component code, distinct from the 32-bit
            // AMSCLTMG.dll above.
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Executable | FileInfoType.MsiComponent | FileInfoType.Amd64Only, "{D04B4D60-C5B4-4A29-9FFF-C2AA56B94A2B}", "AMSCLTMG.dll (x64)"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, "{D40E9C9B-2D56-44BF-AEED-9DFFC64B9738}", "AMSDOCUI.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{908AB111-194B-494B-B2C3-705981177BE5}", "TelraTix.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F924B5DC-50F0-4646-BF42-0FC3A4C44F2A}", "TelraTix.resources.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{0205AF95-BC68-44F0-B695-CFD18BE93F83}", "WrapTelraTix.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, "{5E18C602-73F0-421D-9931-CBCCB0323F66}", "AMSRTRPL.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, "{AA0DF7EF-86C5-418D-A34B-3F4D0B405411}", "AMSSCENG.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, "{10FCFC5B-457F-4615-86A8-8C19372FE13C}", "AMSSHELL.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Executable | FileInfoType.MsiComponent | FileInfoType.Amd64Only, "{9A501431-A85A-4455-9980-E8A1B14A9CC0}", "AMSSHELL.dll (x64)"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{68BC23BB-7EAA-49D2-B5AA-F89E2ECCB3F2}", "Interop.SHDocVw.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F1745C25-8D51-475B-9DFA-706C9A48B5D1}", "AxInterop.SHDocVw.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{C32EE92B-D0FF-4C05-8C67-DDE3C2FF3BD1}", "Interop.DTS.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{42C0EC2D-CD7C-452E-B9C4-3E51E8A3C36A}", "SQL2Access.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{ECF47D59-573C-4A4D-B31A-11AEE4111DBE}", "SQL2AccessCmd.exe"));

            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{7160E765-39AA-4969-AD77-C4F968168BD4}", "DalreRel.Tools.David.Connector.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{44AEC51E-F58E-40F4-84DA-963D1E42499D}", "DalreRel.Tools.Excel.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{11738444-C894-4969-A11E-5D3F301DFD1C}", "DalreRel.Tools.Outlook.Connector.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F64025AB-45E5-4643-B6E7-C17A53721CFF}", "DalreRel.Tools.Translation.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{EDFE273A-B485-43AF-89E4-59CA3B2B8977}", "DalreRel.Tools.Export.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{EE9C5BF2-125B-45C3-A22D-ACD37A7EB59E}", "dtxgdpdu.exe"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{56EF7896-99CA-4B2C-89B7-226B2681080F}", "DalreRel.Tools.FTP.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{AE89D7DF-6FB6-4E22-863E-67C1756AD884}", "DalreRel.Tools.Security.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{AA6AFCEE-37E7-46F0-8FA3-EEE69CA9A1C9}", "DalreRel.Tools.PDF.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F98AB63B-357B-4221-8833-4B08465AF08E}", "itextsharp.dll"));

            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, "{5E18C602-73F0-421D-9931-CBCCB0323F66}", "AMSRTRPL.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.Win32Msi, "{1782CDF1-2FE9-4137-A7DC-2D936958D073}", "GRID32.OCX"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{24F13CBD-A4DD-4EF9-85EB-BCEA128D375F}", "Infragistics.Shared.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{F4FC87A4-5F30-4BC5-97FA-9B1A1E4D1A1A}", "Infragistics.Win.UltraWinDock.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{63913E4B-C919-49B8-BEAF-70517DF90C25}", "Infragistics.Win.UltraWinStatusBar.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{7D7AA15A-3B08-47EC-B2BC-DD1B7B773534}", "Infragistics.Win.UltraWinTabbedMdi.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{2FD351F5-B66A-49A0-A818-F2F177D2EF13}", "Infragistics.Win.UltraWinToolbars.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{8C83B7E4-4F9F-49E6-80C7-F32E9DB5FF1C}", "Infragistics.Win.UltraWinTree.dll"));
            componentInfos.Add(new DetectionFileInfo(FileInfoType.NetMsi, "{B31778AA-3F53-41E1-8250-8A5DC40F4243}", "Infragistics.Win.dll"));

            var settingsPath = TelraTix.SettingsStoragePath;
            // Configuration entries have an empty component code and a full path, and they combine
            // FileSystemComponent with TextFile. amsstart.xml and the *.amscfg files below also
            // carry AlternateFileStreams; install.ini does not.
            configInfos.Add(new DetectionFileInfo(FileInfoType.FileSystemComponent | FileInfoType.TextFile | FileInfoType.AlternateFileStreams, "", "amsstart.xml", System.IO.Path.Combine(settingsPath, "amsstart.xml")));
            // If GetInstallFolderName returns null, the empty string is used instead.
            // Path.Combine("", "install.ini") then yields just "install.ini", a path relative to
            // the current directory.
            configInfos.Add(new DetectionFileInfo(FileInfoType.FileSystemComponent | FileInfoType.TextFile, "", "install.ini", System.IO.Path.Combine(TelraTix.GetInstallFolderName() ?? string.Empty, "install.ini")));
            // Any failure while listing the settings folder is swallowed so that the constructor
            // still finishes. In that case the list keeps the two fixed entries plus any .amscfg
            // entries added before the error.
            try
            {
                if (Directory.Exists(settingsPath))
                {
                    // Each *.amscfg file in the settings folder becomes its own entry, named by
                    // its file name and located by its full path; a missing folder adds none. For
                    // example, a folder holding a.amscfg and b.amscfg gives four configuration
                    // entries in total.
                    foreach (string file in Directory.GetFiles(settingsPath, "*.amscfg"))
                    {
                        configInfos.Add(new DetectionFileInfo(FileInfoType.FileSystemComponent | FileInfoType.TextFile | FileInfoType.AlternateFileStreams, "", Path.GetFileName(file), file));
                    }
                }
            }
            catch { }

            // ToArray copies the lists, so later changes to componentInfos or configInfos would
            // not reach Components or ConfigFiles.
            Components = componentInfos.ToArray();
            ConfigFiles = configInfos.ToArray();
        }
    }
}
