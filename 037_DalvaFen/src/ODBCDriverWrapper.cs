/*
 * Reads one ODBC driver's registry key into fields and inspects the driver's file. Each value is
 * read in its own try block, so a missing or malformed value falls back to null or Unknown without
 * stopping the others. The constructor then builds a file-system DetectionFileInfo for the driver
 * path and runs its lookup. ToTreeNode and ToListViewItems read that object's InstallState to
 * choose the image index and to decide whether the path, version, date and size rows appear. Enum
 * labels are looked up in string resources by prefixed key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using Microsoft.Win32;


namespace DalvaFen
{
    public class ODBCDriverWrapper
    {
        public string DriverName;
        public string DriverFilePath;
        public string DriverVersion;
        public SQLApiLevel APILevel;
        public SQLFileUsage FileUsage;
        public SQLLevel SQLLevel;
        public string ConnectFunctions;
        public DetectionFileInfo DriverFileInfo;

        private ResourceManager rm;

        public ODBCDriverWrapper()
        {
        }

        public ODBCDriverWrapper(RegistryKey inKey)
        {
            // The last segment of the key's full name, so a key named "...\Parent\Child" gives
            // "Child".
            DriverName = inKey.Name.Substring(inKey.Name.LastIndexOf("\\") + 1);
            try
            {
                // A missing value gives null. A failed read is caught and also gives null.
                if (inKey.GetValue("Driver") != null)
                {
                    DriverFilePath = StringHelper.NormalizeAnsi(inKey.GetValue("Driver").ToString());
                }
                else
                {
                    DriverFilePath = null;
                }
            }
            catch
            {
                DriverFilePath = null;
            }

            try
            {
                if (inKey.GetValue("DriverODBCVer") != null)
                {
                    // Parsing normalises the text, so "03.50" becomes "3.50". Text with fewer than
                    // two parts, such as "3", fails to parse and leaves null.
                    DriverVersion = StringHelper.NormalizeAnsi(Version.Parse(inKey.GetValue("DriverODBCVer").ToString()).ToString());
                }
                else
                {
                    DriverVersion = null;
                }
            }
            catch
            {
                DriverVersion = null;
            }

            try
            {
                if (inKey.GetValue("ConnectFunctions") != null)
                {
                    ConnectFunctions = StringHelper.NormalizeAnsi(inKey.GetValue("ConnectFunctions").ToString());
                }
                else
                {
                    ConnectFunctions = null;
                }
            }
            catch
            {
                ConnectFunctions = null;
            }

            try
            {
                if (inKey.GetValue("APILevel") != null)
                {
                    // TryParse accepts member names and numeric text. A number is taken even when
                    // no member has that value.
                    if (!Enum.TryParse(StringHelper.NormalizeAnsi(inKey.GetValue("APILevel").ToString()), out APILevel))
                        APILevel = SQLApiLevel.Unknown;
                }
                else
                {
                    APILevel = SQLApiLevel.Unknown;
                }
            }
            catch
            {
                APILevel = SQLApiLevel.Unknown;
            }

            try
            {
                if (inKey.GetValue("FileUsage") != null)
                {
                    if (!Enum.TryParse(StringHelper.NormalizeAnsi(inKey.GetValue("FileUsage").ToString()), out FileUsage))
                        FileUsage = SQLFileUsage.Unknown;
                }
                else
                {
                    FileUsage = SQLFileUsage.Unknown;
                }
            }
            catch
            {
                FileUsage = SQLFileUsage.Unknown;
            }

            try
            {
                if (inKey.GetValue("SQLLevel") != null)
                {
                    if (!Enum.TryParse(StringHelper.NormalizeAnsi(inKey.GetValue("SQLLevel").ToString()), out SQLLevel))
                        SQLLevel = SQLLevel.Unknown;
                }
                else
                {
                    SQLLevel = SQLLevel.Unknown;
                }
            }
            catch
            {
                SQLLevel = SQLLevel.Unknown;
            }

            // Win32FS makes GetComponentInformation expand environment variables in DriverFilePath
            // and inspect that file. ComponentCode and Name are empty, because this object is
            // shown only through the rows below.
            DriverFileInfo = new DetectionFileInfo(FileInfoType.Win32FS, "", "", DriverFilePath);
            DriverFileInfo.GetComponentInformation();
        }

        /// <summary>
        /// Throws when DriverName is null; DriverFilePath may be null, as a driver key without a
        /// "Driver" value leaves it null.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            hash ^= DriverName.GetHashCode();
            if (DriverFilePath != null)
            {
                hash ^= DriverFilePath.GetHashCode();
            }
            if (DriverVersion != null)
            {
                hash ^= DriverVersion.GetHashCode();
            }
            return hash;
        }

        public TreeNodeEx ToTreeNode()
        {
            // Image 0 is used for a driver file found locally and image 1 for every other state.
            return new TreeNodeEx(DriverName, DriverFileInfo.InstallState == InstallStates.LOCAL ? 0 : 1, ToListViewItems());
        }

        public ListViewItem[] ToListViewItems()
        {
            List<ListViewItem> items = new List<ListViewItem>();
            // A fresh ResourceManager is created on each call.
            rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);

            items.Add(new ListViewItem(new string[] { Properties.Strings.Component_name, DriverName }));
            items.Add(new ListViewItem(new string[] { Properties.Strings.Driver_Version, DriverVersion }));
            // The key is the prefix plus the enum name, so an unparsed level looks up
            // "SQL_APILevel_Unknown".
            items.Add(new ListViewItem(new string[] { "API Level", rm.GetString("SQL_APILevel_" + APILevel.ToString()) }));
            items.Add(new ListViewItem(new string[] { "SQL Level", rm.GetString("SQL_SQLLevel_" + SQLLevel.ToString()) }));
            items.Add(new ListViewItem(new string[] { Properties.Strings.File_Usage, rm.GetString("SQL_FileUsage_" + FileUsage.ToString()) }));
            if (ConnectFunctions != null)
            {
                // The first three characters map to SQLConnect, SQLDriverConnect and
                // SQLBrowseConnect, and "Y" in either case means Yes. "YYN" gives Yes, Yes, No;
                // text shorter than three characters makes Substring throw.
                items.Add(new ListViewItem(new string[] { "Connect Functions: SQLConnect", ConnectFunctions.Substring(0, 1).ToUpper() == "Y" ? Properties.Strings.Yes : Properties.Strings.No }));
                items.Add(new ListViewItem(new string[] { "Connect Functions: SQLDriverConnect", ConnectFunctions.Substring(1, 1).ToUpper() == "Y" ? Properties.Strings.Yes : Properties.Strings.No }));
                items.Add(new ListViewItem(new string[] { "Connect Functions: SQLBrowseConnect", ConnectFunctions.Substring(2, 1).ToUpper() == "Y" ? Properties.Strings.Yes : Properties.Strings.No }));
            }
            items.Add(new ListViewItem(new string[] { Properties.Strings.Install_state, rm.GetString("InstallStates_" + DriverFileInfo.InstallState.ToString()) }));
            // These rows are added only when the driver file was found.
            if (DriverFileInfo.InstallState == InstallStates.LOCAL)
            {
                // Path shows the registry text as read, before environment expansion, while Net
                // Path comes from the inspected file.
                items.Add(new ListViewItem(new string[] { Properties.Strings.Path, DriverFilePath }));
                items.Add(new ListViewItem(new string[] { Properties.Strings.Net_Path, DriverFileInfo.NetPath }));
                items.Add(new ListViewItem(new string[] { Properties.Strings.Version, DriverFileInfo.Version.ToString() }));
                items.Add(new ListViewItem(new string[] { Properties.Strings.Date, DriverFileInfo.Date.ToString() }));
                items.Add(new ListViewItem(new string[] { Properties.Strings.Size, DriverFileInfo.Size.ToString() }));
            }
            return items.ToArray();
        }
    }
}
