/*
 * Describes one detected component, which is located through Windows Installer, a registry value
 * that points at a file, or a plain file-system path, and gathers facts about that file for
 * display. GetComponentInformation picks one lookup from the FileInfoType flags. Each lookup
 * resolves a path and passes it to GetFileInformation, which fills the path fields, owner, access
 * rules, attributes, date, size, versions, assembly identity, alternate streams and encoding.
 * GetFileInformation records failures in InstallState and ErrorMessage instead of throwing them.
 * The display methods later read those fields: GetDisplayState chooses the node image, and
 * ToListViewItems builds the name/value rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using static syneNor.Win32.Interop.Msi;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using DalreRel.Tools.Network;
using System.Linq;

namespace DalvaFen
{
    public class DetectionFileInfo
    {
        /// <summary>
        /// Bit flags tested with "&amp; ... &gt; 0", so several can be combined. Win32MSI, Win32REG
        /// and Win32FS choose how the file is found, while EXECUTABLE, ASSEMBLY,
        /// CHECKALTERNATEFILESTREAM and READFILECONTENT choose which extra data is collected and
        /// shown.
        /// </summary>
        public FileInfoType FileInfoType;
        public string ProductCode;
        public string ProductVersion;
        /// <summary>
        /// For MSI lookups this is passed to the installer as the component code. For registry
        /// lookups it holds a hive-prefixed key path that ends in a value name.
        /// </summary>
        public string ComponentCode;
        public string Name;
        public InstallStates InstallState;
        public string Path;
        /// <summary>
        /// The UNC form of Path when GetUNC succeeds, otherwise the same text as Path.
        /// </summary>
        public string NetPath;
        public string FileName;
        public string Version;
        public string AssemblyVersion;
        public string PublicKeyToken;
        /// <summary>
        /// Base64 of the file text read by ToListViewItems; it is filled only for READFILECONTENT.
        /// </summary>
        public string fileContents;
        public bool InGac;
        public DateTime Date;
        public long Size;
        public string ErrorMessage;
        public FileAttributes FileAttrib;
        public string FileOwner;
        /// <summary>
        /// Starts as an empty array in both constructors and is replaced only when the file's ACL
        /// returns at least one rule.
        /// </summary>
        public FileSystemRightsWrapper[] FileSystemRights;
        public AlternateFileStreamsWrapper[] AlternateFileStreams;
        /// <summary>
        /// Holds the ToString of the detected System.Text.Encoding, or null when detection threw.
        /// </summary>
        public string Encoding;
        public bool isDefaultEncoding;
        private ResourceManager rm;

        /// <summary>
        /// Placeholder values for a parameterless object; no lookup flag is set, so
        /// GetComponentInformation does nothing for it.
        /// </summary>
        public DetectionFileInfo() :this(FileInfoType.Unknown, "<ComponentCode>", "<file>")
        {

        }

        public DetectionFileInfo(FileInfoType fileInfoType, string componentCode, string name)
        {
            this.FileInfoType = fileInfoType;
            this.ComponentCode = componentCode;
            this.Name = name;
            // FileName defaults to the display name. The registry and file-system lookups use
            // FileName, not Name, to build the path.
            this.FileName = name;
            // Starting with an empty array lets ToTreeNode and AccessListViewItems run before, or
            // without, a successful security read.
            this.FileSystemRights = new List<FileSystemRightsWrapper>().ToArray();
        }

        public DetectionFileInfo(FileInfoType fileInfoType, string componentCode, string name, string fileName)
        {
            this.FileInfoType = fileInfoType;
            this.ComponentCode = componentCode;
            this.Name = name;
            this.FileName = fileName;
            this.FileSystemRights = new List<FileSystemRightsWrapper>().ToArray();
        }

        /// <summary>
        /// Every exception ends in the outer catch, which sets InstallState to Unknown and
        /// ErrorMessage to the exception's message. Fields that were already filled keep their
        /// values. For example, a native DLL flagged ASSEMBLY fails at ReflectionOnlyLoadFrom after
        /// Date, Size and Version have been set.
        /// </summary>
        public void GetFileInformation(string path)
        {
            try
            {
                // Resolves a relative path against the current directory. An invalid path throws,
                // and the outer catch handles it.
                this.Path = System.IO.Path.GetFullPath(path).ToString();

                string uncPath = "";
                // A result of 0 is taken as success. Any other result, for example for a path on a
                // local drive, keeps the local path as NetPath.
                int netapiresult = (int)GetUniversalName.GetUNC(this.Path, out uncPath);

                if (netapiresult == 0)
                {
                    this.NetPath = uncPath;
                }
                else
                {
                    this.NetPath = this.Path;
                }

                if (File.Exists(this.Path))
                {
                    try
                    {
                        // The security and attribute reads go through NetPath. A failure here is
                        // swallowed, so FileOwner stays null, FileAttrib stays 0 (no attribute
                        // letters shown) and FileSystemRights stays empty.
                        FileSecurity fileSecurity = File.GetAccessControl(this.NetPath);
                        this.FileOwner = fileSecurity.GetOwner(typeof(NTAccount)).ToString();
                        AuthorizationRuleCollection dacls = fileSecurity.GetAccessRules(true, true, typeof(NTAccount));
                        this.FileAttrib = File.GetAttributes(this.NetPath);
                        List<FileSystemRightsWrapper> accessRights = new List<FileSystemRightsWrapper>();
                        if (dacls != null && dacls.Count > 0)
                        {
                            foreach (FileSystemAccessRule accessRule in dacls)
                            {
                                accessRights.Add(new FileSystemRightsWrapper(accessRule.IdentityReference.ToString(), accessRule.FileSystemRights.ToString()));
                            }
                            this.FileSystemRights = accessRights.ToArray();
                        }
                    }
                    catch
                    {

                    }

                    // Path here is the instance field, the full local path.
                    FileInfo fi = new FileInfo(Path);

                    // Date is the creation time, not the last write time.
                    this.Date = fi.CreationTime;
                    this.Size = fi.Length;
                    this.InstallState = InstallStates.LOCAL;

                    if ((this.FileInfoType & FileInfoType.EXECUTABLE) > 0)
                    {
                        FileVersionInfo fv = FileVersionInfo.GetVersionInfo(this.Path);
                        this.Version = new Version(fv.FileMajorPart, fv.FileMinorPart, fv.FileBuildPart, fv.FilePrivatePart).ToString();
                    }
                    if ((this.FileInfoType & FileInfoType.ASSEMBLY) > 0)
                    {
                        // ReflectionOnlyLoadFrom reads metadata without running the assembly's
                        // code. A file that is not a managed assembly throws here.
                        Assembly a = Assembly.ReflectionOnlyLoadFrom(this.Path);
                        this.AssemblyVersion = a.GetName().Version.ToString();
                        byte[] aAssemblyName = a.GetName().GetPublicKeyToken();
                        if (aAssemblyName != null && aAssemblyName.Length > 0)
                        {
                            this.PublicKeyToken = string.Empty;
                            foreach (byte paramByte in aAssemblyName)
                            {
                                // Each byte is written in lowercase hex without padding, so 0x0A
                                // adds "a" and 0xB7 adds "b7". The token text therefore has no
                                // fixed length.
                                this.PublicKeyToken += paramByte.ToString("x");
                            }
                        }
                        string pathGAC = Environment.ExpandEnvironmentVariables(@"%windir%\assembly\GAC\") + a.GetName().Name;
                        string pathGACMSIL = Environment.ExpandEnvironmentVariables(@"%windir%\assembly\GAC_MSIL\") + a.GetName().Name;
                        string pathGAC32 = Environment.ExpandEnvironmentVariables(@"%windir%\assembly\GAC_32\") + a.GetName().Name;
                        // Only a directory named after the simple assembly name is checked, so any
                        // version or culture of a same-named assembly sets InGac. A name "Foo"
                        // tests assembly\GAC\Foo, GAC_MSIL\Foo and GAC_32\Foo under %windir%.
                        this.InGac = Directory.Exists(pathGAC) || Directory.Exists(pathGACMSIL) || Directory.Exists(pathGAC32);
                    }

                    if ((this.FileInfoType & FileInfoType.CHECKALTERNATEFILESTREAM) > 0)
                    {
                        AlternateFileStreams filestreams = new AlternateFileStreams();

                        AlternateFileStreamsWrapper[] afsw = filestreams.Detect(this.NetPath);
                        this.AlternateFileStreams = afsw;
                    }

                    try
                    {
                        // Both sides of the comparison are Encoding.ToString results, so a file
                        // with no recognised leading marker matches Default.
                        this.Encoding = _GetFileEncoding(this.Path);
                        // if default encoding
                        if (System.Text.Encoding.Default.ToString() == this.Encoding)
                        {
                            this.isDefaultEncoding = true;
                        }
                        else
                        {
                            this.isDefaultEncoding = false;
                        }
                    }
                    catch
                    {
                        this.Encoding = null;
                    }
                    // always
                    FileVersionInfo productVersion = FileVersionInfo.GetVersionInfo(this.Path);
                    // This is read for every existing file, whatever the flags. Unlike Version, it
                    // is the raw product version string from the version resource, and a failure
                    // here goes to the outer catch.
                    this.ProductVersion = productVersion.ProductVersion;
                }
                else
                {
                    // A missing file is not an exception; it gets NotInstalled together with a
                    // formatted message that names the full path.
                    this.InstallState = InstallStates.NotInstalled;
                    this.ErrorMessage = string.Format(Properties.Strings.File__0__does_not_exist_, this.Path);
                }
            }
            catch (Exception ex)
            {
                this.InstallState = InstallStates.Unknown;
                this.ErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Reads the first four bytes and tests them in sequence, so a later match overrides an
        /// earlier one. A file shorter than four bytes leaves the rest of the buffer zero. When
        /// nothing matches, the result is Encoding.Default. Failing to open the file throws to the
        /// caller, which catches it.
        /// </summary>
        private static string _GetFileEncoding(string filename)
        {
            System.Text.Encoding result = System.Text.Encoding.Default;
            byte[] buff = new byte[4];
            using (FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                fs.Read(buff, 0, 4);
            }
            if (buff[0] == 0x2b && buff[1] == 0x2f && buff[2] == 0x76)
                result = System.Text.Encoding.UTF7;
            if (buff[0] == 0xef && buff[1] == 0xbb && buff[2] == 0xbf)
                result = System.Text.Encoding.UTF8;
            // A file that starts FF FE lands here. A later test that also matched would replace
            // this result.
            if (buff[0] == 0xff && buff[1] == 0xfe)
                result = System.Text.Encoding.Unicode;
            if (buff[0] == 0xfe && buff[1] == 0xff)
                result = System.Text.Encoding.BigEndianUnicode;
            if (buff[0] == 0 && buff[1] == 0 && buff[2] == 0xfe && buff[3] == 0xff)
                result = System.Text.Encoding.UTF32;

            // The result is returned as text, so callers compare strings, never Encoding objects.
            return result.ToString();
        }

        /// <summary>
        /// Only the first matching source flag runs, in the order MSI, registry, file system. For
        /// example, Win32MSI|Win32REG performs only the MSI lookup. With no source flag set,
        /// nothing changes.
        /// </summary>
        public void GetComponentInformation()
        {
            if ((this.FileInfoType & FileInfoType.Win32MSI) > 0)
            {
                // MSI Component check
                GetMsiComponentInformation();
                return;
            }
            if ((this.FileInfoType & FileInfoType.Win32REG) > 0)
            {
                //  Registry Component check
                GetRegistryComponentInformation();
                return;
            }
            if ((this.FileInfoType & FileInfoType.Win32FS) > 0)
            {
                // FileSystem Component check
                GetFileSystemComponentInformation();
            }
        }

        protected void GetMsiComponentInformation()
        {
            StringBuilder component_Path = new StringBuilder(1024);
            int component_Path_DataSize = 512;

            // The native result is turned into text and parsed by name or number. TryParse accepts
            // any numeric text, so IsDefined rejects numbers that have no InstallStates member.
            // Both kinds of failure give NotAvailable.
            if (!Enum.TryParse(UnsafeNativeMethods.MsiGetComponentPath(this.ProductCode, this.ComponentCode, component_Path, ref component_Path_DataSize).ToString(), out this.InstallState) || !Enum.IsDefined(typeof(InstallStates), this.InstallState))
                this.InstallState = InstallStates.NotAvailable;

            // Only a LOCAL component has its file inspected. Any other state leaves Path null, so
            // GetDisplayState reports NotAvailable.
            if (this.InstallState == InstallStates.LOCAL)
            {
                GetFileInformation(component_Path.ToString());
            }
        }

        protected void GetRegistryComponentInformation()
        {
            // This stays the result when the hive, the key or a string value is missing.
            this.InstallState = InstallStates.NotInstalled;

            RegistryHive rKey;
            RegistryKey regKey = null;
            // The text before the first backslash must be a RegistryHive member name or number,
            // such as "LocalMachine". A ComponentCode without a backslash makes Substring(0, -1)
            // throw out of this method.
            if (Enum.TryParse(this.ComponentCode.Substring(0, this.ComponentCode.IndexOf("\\")), out rKey))
            {
                string pKey = this.ComponentCode.Remove(0, this.ComponentCode.IndexOf("\\") + 1);
                string value = null;
                // "LocalMachine\SOFTWARE\App\InstallPath" gives key "SOFTWARE\App" and value
                // "InstallPath". A trailing backslash leaves value null, which reads the key's
                // default value.
                if (!pKey.EndsWith("\\"))
                {
                    value = pKey.Substring(pKey.LastIndexOf("\\") + 1);
                    pKey = pKey.Substring(0, pKey.LastIndexOf("\\"));
                }
                regKey = RegistryKey.OpenBaseKey(rKey, RegistryView.Default).OpenSubKey(pKey, false);
                if (regKey != null)
                {
                    // A value that is not a string gives null, and the state stays NotInstalled.
                    string regValue = regKey.GetValue(value) as string;
                    if (regValue != null)
                    {
                        // A registry value "C:\App\app.exe" with FileName "helper.dll" yields
                        // "C:\App\helper.dll". With no FileName, the path is rebuilt unchanged.
                        if (this.FileName != null && this.FileName != string.Empty)
                            regValue = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(regValue), this.FileName);
                        else
                            regValue = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(regValue), System.IO.Path.GetFileName(regValue)); // if FileName is not defined, use regValue Filename

                        // LOCAL is provisional. GetFileInformation replaces it with NotInstalled
                        // if the file is missing, or with Unknown if inspection throws.
                        this.InstallState = InstallStates.LOCAL;
                        this.GetFileInformation(regValue);
                    }
                    regKey.Close();
                }
            }
        }

        protected void GetFileSystemComponentInformation()
        {
            this.InstallState = InstallStates.NotInstalled;

            // Environment variables are expanded, so a value such as "%windir%\x.dll" resolves
            // against the current process environment.
            string formattedFileName = Environment.ExpandEnvironmentVariables(this.FileName);

            // As in the registry lookup, GetFileInformation sets the final state.
            this.InstallState = InstallStates.LOCAL;
            this.GetFileInformation(formattedFileName);
        }

        /// <summary>
        /// Non-null fields are XORed together, so two fields that hold the same string cancel each
        /// other. With the first constructor, Name and FileName are equal and together contribute
        /// 0.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            if (this.ProductCode != null)
            {
                hash ^= this.ProductCode.GetHashCode();
            }
            if (this.ComponentCode != null)
            {
                hash ^= this.ComponentCode.GetHashCode();
            }
            if (this.Name != null)
            {
                hash ^= this.Name.GetHashCode();
            }
            // A NotAvailable state contributes nothing, so it hashes the same as leaving the state
            // out.
            if (this.InstallState != InstallStates.NotAvailable)
            {
                hash ^= this.InstallState.GetHashCode();
            }
            if (this.Path != null)
            {
                hash ^= this.Path.GetHashCode();
            }
            if (this.NetPath != null)
            {
                hash ^= this.NetPath.GetHashCode();
            }
            if (this.FileName != null)
            {
                hash ^= this.FileName.GetHashCode();
            }
            if (this.Version != null)
            {
                hash ^= this.Version.GetHashCode();
            }
            if (this.AssemblyVersion != null)
            {
                hash ^= this.AssemblyVersion.GetHashCode();
            }
            if (this.PublicKeyToken != null)
            {
                hash ^= this.PublicKeyToken.GetHashCode();
            }
            // The value-type fields always take part, even before GetFileInformation has run.
            hash ^= this.InGac.GetHashCode();
            hash ^= this.Date.GetHashCode();
            hash ^= this.Size.GetHashCode();
            return hash;
        }

        public TreeNode ToTreeNode()
        {
            // The DisplayState value is used directly as the node's image index.
            TreeNodeEx wrapperNode = new TreeNodeEx(this.Name, (int)GetDisplayState(), this.ToListViewItems());
            if (GetDisplayState() == DisplayState.Ok)
            {
                // The attribute child appears only for a node in the Ok state; the rights and
                // stream children depend only on their arrays having entries.
                wrapperNode.Nodes.Add(new TreeNodeEx(Properties.Strings.File_Properties, PropertiesListViewItems()));
            }
            if (this.FileSystemRights != null && this.FileSystemRights.Length > 0)
            {
                wrapperNode.Nodes.Add(new TreeNodeEx(Properties.Strings.Access_Rights, AccessListViewItems()));
            }
            if (this.AlternateFileStreams != null && this.AlternateFileStreams.Length > 0)
            {
                wrapperNode.Nodes.Add(new TreeNodeEx(Properties.Strings.Alternate_filestreams, StreamListViewItems()));
            }
            return wrapperNode;
        }

        public ListViewItem[] PropertiesListViewItems()
        {
            List<ListViewItem> items = new List<ListViewItem>();
            string fileAttr = "";

            foreach (var item in new string[] { "ReadOnly", "Archive", "System", "Hidden" })
            {
                // Each name is parsed to its FileAttributes flag. A set flag adds its first letter
                // and a clear flag adds "-", so ReadOnly plus Hidden gives "R--H".
                if ((this.FileAttrib & (FileAttributes)Enum.Parse(typeof(FileAttributes), item)) == (FileAttributes)Enum.Parse(typeof(FileAttributes), item))
                    fileAttr += item.Substring(0, 1);
                else
                    fileAttr += "-";
            }

            bool isCompressed = false;
            bool isIndexed = true;
            bool isEncrypted = false;
            isCompressed = (this.FileAttrib & FileAttributes.Compressed) == FileAttributes.Compressed;
            // Indexed is the inverse of the NotContentIndexed flag, so it shows Yes when that flag
            // is clear.
            isIndexed = !((this.FileAttrib & FileAttributes.NotContentIndexed) == FileAttributes.NotContentIndexed);
            isEncrypted = (this.FileAttrib & FileAttributes.Encrypted) == FileAttributes.Encrypted;

            items.Add(new ListViewItem(new string[] {Properties.Strings.File_Attributes, fileAttr }));
            items.Add(new ListViewItem(new string[] {Properties.Strings.File_Encrypted, isEncrypted ? Properties.Strings.Yes : Properties.Strings.No }));
            items.Add(new ListViewItem(new string[] {Properties.Strings.File_Compressed, isCompressed ? Properties.Strings.Yes : Properties.Strings.No }));
            items.Add(new ListViewItem(new string[] {Properties.Strings.File_Indexed, isIndexed ? Properties.Strings.Yes : Properties.Strings.No }));

            return items.ToArray();

        }

        public ListViewItem[] AccessListViewItems()
        {
            List<ListViewItem> items = new List<ListViewItem>();

            foreach (var item in this.FileSystemRights)
            {
                // Each rights wrapper may contribute several rows.
                items.AddRange(item.ToListViewItems());
            }
            return items.ToArray();
        }

        public ListViewItem[] StreamListViewItems()
        {
            List<ListViewItem> items = new List<ListViewItem>();

            // AlternateFileStreams stays null unless CHECKALTERNATEFILESTREAM was set; ToTreeNode
            // checks it before calling this.
            foreach (var item in this.AlternateFileStreams)
            {
                items.Add(item.ToListViewItem());
            }

            return items.ToArray();
        }

        /// <summary>
        /// Virtual, so derived types can replace the rows shown for the node.
        /// </summary>
        public virtual ListViewItem[] ToListViewItems()
        {
            List<ListViewItem> items = new List<ListViewItem>();
            items.Add(new ListViewItem(new string[] { Properties.Strings.Component_name, this.Name }));
            if (!string.IsNullOrEmpty(this.ComponentCode))
            {
                // The same field is labelled as a component code for MSI lookups and as a registry
                // key for registry lookups. Other types show no row for it.
                if ((this.FileInfoType & FileInfoType.Win32MSI) > 0)
                    items.Add(new ListViewItem(new string[] { Properties.Strings.Component_code, this.ComponentCode }));
                else if ((this.FileInfoType & FileInfoType.Win32REG) > 0)
                    items.Add(new ListViewItem(new string[] { Properties.Strings.Registry_key, this.ComponentCode }));
            }
            if (this.InstallState != InstallStates.NotAvailable)
            {
                // The label is looked up by key, for example "InstallStates_LOCAL", in the
                // resources at DetectionInfo.StringResourcesPath.
                rm = new ResourceManager(DetectionInfo.StringResourcesPath, this.GetType().Assembly); // translate
                items.Add(new ListViewItem(new string[] { Properties.Strings.Install_state, rm.GetString("InstallStates_" + this.InstallState.ToString()) }));

            }
            // An Unknown state with a Path set still shows the file rows, so facts collected
            // before a failure remain visible.
            if (!string.IsNullOrEmpty(this.Path) && this.InstallState != InstallStates.NotInstalled && this.InstallState != InstallStates.NotAvailable)
            {
                items.Add(new ListViewItem(new string[] { Properties.Strings.Path, this.Path }));
                items.Add(new ListViewItem(new string[] { Properties.Strings.Net_Path, this.NetPath }));
                if ((this.FileInfoType & FileInfoType.EXECUTABLE) > 0)
                {
                    if (this.Version != null)
                    {
                        items.Add(new ListViewItem(new string[] { Properties.Strings.File_Version, this.Version.ToString() }));
                    }
                    if (this.ProductVersion != null)
                    {
                        items.Add(new ListViewItem(new string[] { Properties.Strings.Product_Version, this.ProductVersion.ToString() }));
                    }
                }
                if ((this.FileInfoType & FileInfoType.ASSEMBLY) > 0)
                {
                    if (!string.IsNullOrEmpty(this.AssemblyVersion))
                    {
                        items.Add(new ListViewItem(new string[] { Properties.Strings.Assembly_version, this.AssemblyVersion.ToString() }));
                    }
                    if (!string.IsNullOrEmpty(this.PublicKeyToken))
                    {
                        items.Add(new ListViewItem(new string[] { Properties.Strings.Public_key_token, this.PublicKeyToken.ToString() }));
                    }
                    items.Add(new ListViewItem(new string[] { Properties.Strings.Assembly_with_same_name_in_GAC, this.InGac.ToString() }));
                }
                items.Add(new ListViewItem(new string[] { Properties.Strings.Date, this.Date.ToString() }));
                items.Add(new ListViewItem(new string[] { Properties.Strings.Size, this.Size.ToString() }));
                // When the detected encoding is the default, the row shows "Default" instead of
                // the encoding's text.
                items.Add(new ListViewItem(new string[] { Properties.Strings.Character_encoding, (this.Encoding == System.Text.Encoding.Default.ToString()) ? "Default" : this.Encoding }));
            }
            if (!string.IsNullOrEmpty(this.ErrorMessage))
            {
                items.Add(new ListViewItem(new string[] { Properties.Strings.Error, this.ErrorMessage }));
            }
            if ((this.FileInfoType & FileInfoType.READFILECONTENT) > 0)
            {
                if (!string.IsNullOrEmpty(this.Path) && this.InstallState != InstallStates.NotInstalled && this.InstallState != InstallStates.NotAvailable)
                {
                    string textEditorContent = string.Empty;
                    try
                    {
                        StreamReader reader = new StreamReader(this.Path);
                        textEditorContent = reader.ReadToEnd();
                        // The text is stored as Base64 of its Encoding.Default bytes; the row
                        // below decodes it back for the Tag.
                        this.fileContents = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(textEditorContent));
                        reader.Close();
                    }
                    catch
                    {
                        textEditorContent = string.Empty;
                    }

                    if (!string.IsNullOrEmpty(this.fileContents))
                    {
                        // The Tag carries the decoded text with the row; the not-available row
                        // carries an empty string.
                        items.Add(new ListViewItem(new string[] { Properties.Strings.File_contents, Properties.Strings.available }) { Tag = System.Text.Encoding.Default.GetString(Convert.FromBase64String(fileContents)) });
                    }
                    else
                        items.Add(new ListViewItem(new string[] { Properties.Strings.File_contents, Properties.Strings.not_available }) { Tag = string.Empty });
                }
            }
            return items.ToArray();
        }

        public DisplayState GetDisplayState()
        {
            // An error message takes priority, so a file that failed partway shows NotAvailable
            // even though Path is set.
            if (!string.IsNullOrEmpty(this.ErrorMessage))
            {
                return DisplayState.NotAvailable;
            }
            if (!string.IsNullOrEmpty(this.Path))
            {
                return DisplayState.Ok;
            }
            return DisplayState.NotAvailable;
        }

        /// <summary>
        /// Identity is only the type flags, the name and the component code. Path, versions and
        /// state do not affect equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            DetectionFileInfo ffi = obj as DetectionFileInfo;
            if (ffi == null)
                return false;

            if (this.FileInfoType == ffi.FileInfoType
                && this.Name == ffi.Name
                && this.ComponentCode == ffi.ComponentCode)
                return true;

            return false;
        }

        public static bool operator ==(DetectionFileInfo fileInfo1, DetectionFileInfo fileInfo2)
        {
            // A null left side equals only another null, and Equals handles a null right side.
            if (((object)fileInfo1) == null)
                return ((object)fileInfo2) == null;
            return fileInfo1.Equals(fileInfo2);
        }

        public static bool operator !=(DetectionFileInfo fileInfo1, DetectionFileInfo fileInfo2)
        {
            if (((object)fileInfo1) == null)
                return ((object)fileInfo2) != null;
            return !fileInfo1.Equals(fileInfo2);
        }
    }
}
