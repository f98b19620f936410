/*
 * Keeps the ordered list of backends and the default backend and client, and stores them in the
 * amsstart.xml settings file and the Windows taskbar jump list. The constructor calls Load, which
 * may first copy a network-provided configuration and client files into the local settings folder,
 * then calls Import to rebuild all state from the XML. Setters and list edits (Add, AddOrUpdate,
 * Remove, Up, Down) set the dirty flag, and Save or Export writes the XML plus a registry mirror
 * of the jump-list flag. Import and Export both clear the flag and rebuild the jump list from the
 * current list order.
 */
namespace DalreRel.Tools.LinkHelper
{
    using DalreRel.Tools.LinkHelper.Properties;
    using Microsoft.Win32;
    using Microsoft.WindowsAPICodePack.Shell;
    using Microsoft.WindowsAPICodePack.Taskbar;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Security.Principal;
    using System.Text;
    using System.Xml;

    public class Configuration
    {
        /// <summary>
        /// Path of the XML that was last imported; Export to another path does not change it.
        /// </summary>
        private string _configPath;
        private Client _defaultClient;
        private Backend _defaultBackend;
        private List<Backend> _backends;
        private bool _isDirty;
        /// <summary>
        /// Set only by Load when a network XML was copied; nothing clears it, so it stays true for
        /// the life of this instance.
        /// </summary>
        private bool _isNetworkConfig;
        private object _lockImport = new object();

        public Configuration()
        {
            this.Load();
        }

        public string ConfigPath
        {
            get { return this._configPath; }
        }

        public Client DefaultClient
        {
            get { return this._defaultClient; }
            // A client can only be default if its Backend is in the list, and choosing one also
            // makes its backend the default. Assigning null clears the client but leaves the
            // default backend as it is.
            set
            {
                if (this._defaultClient != value)
                {
                    if (value != null && !this._backends.Contains(value.Backend))
                        throw new ArgumentException("DefaultClient can only be assigned members of a Backends.Clients collection.", "DefaultClient");
                    this._defaultClient = value;
                    if (this._defaultClient != null)
                        this._defaultBackend = this._defaultClient.Backend;
                    this._isDirty = true;
                }
            }
        }

        public Backend DefaultBackend
        {
            get { return this._defaultBackend; }
            // Any change of default backend drops the default client, since that client belongs to
            // the previous backend. Assigning the current value changes nothing and does not set
            // the dirty flag.
            set
            {
                if (this._defaultBackend != value)
                {
                    if (value != null && !this._backends.Contains(value))
                        throw new ArgumentException("DefaultBackend can only be assigned to members of the Backends collection.", "DefaultBackend");
                    this._defaultBackend = value;
                    this._defaultClient = null;
                    this._isDirty = true;
                }
            }
        }

        public Backend[] Backends
        {
            // Returns a new array on each read, so callers cannot reorder or edit the internal
            // list through it.
            get { return this._backends.ToArray(); }
        }

        public bool DefaultBackendOnlyInJumplist
        {
            get;
            internal set;
        }

        public void Add(params Backend[] backends)
        {
            // Entries already held, by Contains, are skipped, so adding the same backend twice
            // leaves one entry and does not set the dirty flag.
            foreach (Backend backend in backends)
            {
                if (!this._backends.Contains(backend))
                {
                    this._backends.Add(backend);
                    this._isDirty = true;
                }
            }
        }

        public void AddOrUpdate(params Backend[] backends)
        {
            foreach (Backend backend in backends)
            {
                if (!this._backends.Contains(backend))
                {
                    this._backends.Add(backend);
                }
                else
                {
                    // The slot that compares equal is overwritten with the passed instance, so the
                    // list then holds the new object. Unlike Add, the dirty flag is set for every
                    // element, even when nothing differs.
                    for (int i = 0; i < this._backends.Count; i++)
                    {
                        if (this._backends[i] == backend)
                        {
                            this._backends[i] = backend;
                            break;
                        }
                    }
                }
                this._isDirty = true;
            }
        }

        public void Remove(params Backend[] backends)
        {
            foreach (Backend backend in backends)
            {
                if (this._backends.Contains(backend))
                {
                    this._backends.Remove(backend);
                    this._isDirty = true;
                }

                // Checked even when the backend was not in the list. Going through the
                // DefaultBackend property also clears the default client.
                if (backend == this._defaultBackend)
                {
                    this.DefaultBackend = null;
                    this._isDirty = true;
                }
            }
        }

        /// <summary>
        /// Moves each given backend one place toward the front; with ignoreNonExisting it jumps
        /// over backends whose State is not Existing. Indices come from a snapshot and are handled
        /// in ascending order, so earlier moves do not shift later ones. Example: [A,B,C,D] with C
        /// and D gives C to 1 ([A,C,B,D]), then D to 2 ([A,C,D,B]).
        /// </summary>
        internal void Up(bool ignoreNonExisting, params Backend[] backends)
        {
            if (backends.Length == 0)
                return;

            List<Backend> allBackends = new List<Backend>(this._backends);
            SortedList<int, Backend> indices = new SortedList<int, Backend>();
            foreach (Backend backend in backends)
            {
                int idx = allBackends.IndexOf(backend);
                // Duplicate arguments collapse to one key; a backend not in the list gets index
                // -1.
                if (!indices.ContainsKey(idx))
                    indices.Add(idx, backend);
            }

            // Nothing moves if the first selected backend is already at the top, or if any
            // argument was not found (key -1). A block of selections then keeps its place rather
            // than breaking apart.
            if ((indices.Count > 0) && (indices.Keys[0] > 0))
            {
                foreach (int idx in indices.Keys)
                {
                    int pos = 0;
                    if (ignoreNonExisting)
                    {
                        // Looks upward for the nearest Existing backend. If that one is also
                        // selected, insert just below it so the block keeps its order; otherwise
                        // take its slot. Example: [C(existing), X(other state), A(selected)]
                        // places A at 0, giving [A,C,X]. With no Existing backend above, pos stays
                        // 0.
                        for (int i = idx - 1; i >= 0; i--)
                        {
                            if (this._backends[i].State == BackendState.Existing)
                            {
                                if (indices.ContainsValue(this._backends[i]))
                                    pos = i + 1;
                                else
                                    pos = i;
                                break;
                            }
                            else if (i == 0)
                            {
                                pos = 0;
                            }
                        }
                    }
                    else
                        pos = idx - 1;

                    Backend backend = this._backends[idx];
                    this._backends.Remove(backend);
                    this._backends.Insert(pos, backend);
                }

                this._isDirty = true;
            }
        }

        /// <summary>
        /// Mirror of Up toward the end of the list. The selected indices are processed from the
        /// highest down so each move leaves the lower ones in place. Example: [A,B,C,D] with A and
        /// B moves B first ([A,C,B,D]), then A ([C,A,B,D]).
        /// </summary>
        internal void Down(bool ignoreNonExisting, params Backend[] backends)
        {
            if (backends.Length == 0)
                return;

            List<Backend> allBackends = new List<Backend>(this._backends);
            SortedList<int, Backend> indices = new SortedList<int, Backend>();
            foreach (Backend backend in backends)
            {
                int idx = allBackends.IndexOf(backend);
                if (!indices.ContainsKey(idx))
                    indices.Add(idx, backend);
            }

            // Nothing moves if the last selected backend is already at the bottom.
            if ((indices.Count > 0) && (indices.Keys[indices.Count - 1] < this._backends.Count - 1))
            {
                for (int j = indices.Count - 1; j >= 0; j--)
                {
                    int idx = indices.Keys[j];
                    int pos = idx;
                    if (ignoreNonExisting)
                    {
                        // After Remove the following entries shift up by one, so inserting at i
                        // places the backend right after the Existing entry found. Example:
                        // [A(selected), X(other state), C(existing)] gives [X,C,A]. With no
                        // Existing backend below, pos stays idx and the backend does not move.
                        for (int i = idx + 1; i < this._backends.Count; i++)
                        {
                            if (this._backends[i].State == BackendState.Existing)
                            {
                                if (indices.ContainsValue(this._backends[i]))
                                    pos = i - 1;
                                else
                                    pos = i;
                                break;
                            }
                        }
                    }
                    else
                        pos = idx + 1;

                    Backend backend = this._backends[idx];
                    this._backends.Remove(backend);
                    this._backends.Insert(pos, backend);
                }

                this._isDirty = true;
            }
        }

        /// <summary>
        /// Returns true as soon as one initialized backend that does not ignore errors has more
        /// than 50 detection errors, was last detected over 30 days ago, or took over 10 seconds to
        /// detect. A network configuration always returns false.
        /// </summary>
        public bool Check()
        {
            if (this.IsNetworkConfig)
                return false;

            bool changed = false;
            foreach (Backend backend in this.Backends)
            {
                if (!backend.IgnoreErrors && (backend.State != BackendState.NotInitialized))
                {
                    if ((backend.DetectionErrors > 50)
                        || ((DateTime.Now - backend.LastDetected) > new TimeSpan(30, 0, 0, 0))
                        || (backend.DetectionTime > new TimeSpan(0, 0, 10)))
                    {
                        changed = true;
                        break;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Flags a backend when another backend has the same alias (case-insensitive) but sits
        /// under a different parent folder of BinPath, so the same install reached twice is not
        /// flagged. Also flags a backend whose client aliases repeat when lowercased, e.g. "Prod"
        /// and "prod" give 1 distinct alias for 2 clients. Backends in state NotFound are not
        /// checked themselves, but still count as the other side of a comparison.
        /// </summary>
        public bool CheckDuplicateAliases(out Backend[] duplicateBackendAliases, out Backend[] duplicateClientAliases)
        {
            List<Backend> listDuplicateBackendAliases = new List<Backend>();
            List<Backend> listDuplicateClientAliases = new List<Backend>();
            foreach (Backend backend in this.Backends)
            {
                if (backend.State != BackendState.NotFound)
                {
                    // Combining with "..\" and normalizing gives the parent folder of BinPath,
                    // with a trailing separator.
                    string path = Path.GetFullPath(Path.Combine(backend.BinPath, @"..\"));
                    if (this.Backends.Any(b => (b != backend) && string.Equals(b.Alias, backend.Alias, StringComparison.InvariantCultureIgnoreCase) && !string.Equals(Path.GetFullPath(Path.Combine(b.BinPath, @"..\")), path, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        listDuplicateBackendAliases.Add(backend);
                    }

                    if (backend.Clients.Select(c => c.Alias.ToLowerInvariant()).GroupBy(grp => grp).Select(grp => grp.First()).Count() != backend.Clients.Length)
                    {
                        listDuplicateClientAliases.Add(backend);
                    }
                }
            }

            duplicateBackendAliases = listDuplicateBackendAliases.ToArray();
            duplicateClientAliases = listDuplicateClientAliases.ToArray();
            return (listDuplicateBackendAliases.Count > 0) || (listDuplicateClientAliases.Count > 0);
        }

        public bool IsNetworkConfig
        {
            get { return this._isNetworkConfig; }
        }

        public bool IsDirty
        {
            get { return this._isDirty; }
        }

        public void MakeDirty()
        {
            this._isDirty = true;
        }

        public void Load()
        {
            // The network folder is read from the Install/NetworkClientConfigPath key of the
            // install ini, with a 260-character buffer.
            var fileNetworkConfigPath = TelraTix.GetInstallIni();
            if ((fileNetworkConfigPath != null) && fileNetworkConfigPath.Exists)
            {
                try
                {
                    StringBuilder path = new StringBuilder(260);
                    Invoker._GetPrivateProfileString("Install", "NetworkClientConfigPath", "", path, 260u, fileNetworkConfigPath.FullName);
                    var networkConfigDir = (path.ToString() ?? string.Empty).Trim();

                    if (!string.IsNullOrEmpty(networkConfigDir) && Directory.Exists(networkConfigDir))
                    {
                        if (!Directory.Exists(TelraTix.SettingsStoragePath))
                            Directory.CreateDirectory(TelraTix.SettingsStoragePath);

                        // A per-user file amsstart.<user>.xml takes precedence over the shared
                        // amsstart.xml. Either one overwrites the local amsstart.xml.
                        if (File.Exists(Path.Combine(networkConfigDir, string.Format("amsstart.{0}.xml", Environment.UserName))))
                        {
                            File.Copy(Path.Combine(networkConfigDir, string.Format("amsstart.{0}.xml", Environment.UserName)), Path.Combine(TelraTix.SettingsStoragePath, "amsstart.xml"), true);
                            _isNetworkConfig = true;
                        }
                        else if (File.Exists(Path.Combine(networkConfigDir, "amsstart.xml")))
                        {
                            File.Copy(Path.Combine(networkConfigDir, "amsstart.xml"), Path.Combine(TelraTix.SettingsStoragePath, "amsstart.xml"), true);
                            _isNetworkConfig = true;
                        }


                        List<string> listUser = new List<string>();
                        // Per-user client files are copied under the user-free name, e.g.
                        // "sap.user1.amscfg" becomes "sap.amscfg". That name is remembered so the
                        // shared file of the same name is skipped below.
                        foreach (string clientConfig in Directory.GetFiles(networkConfigDir, string.Format("*.{0}.amscfg", Environment.UserName)))
                        {
                            var clientFileName = clientConfig.Substring(clientConfig.LastIndexOf('\\') + 1);
                            clientFileName = clientFileName.Substring(0, clientFileName.IndexOf('.')) + ".amscfg";
                            listUser.Add(clientFileName.ToLowerInvariant());
                            File.Copy(clientConfig, Path.Combine(TelraTix.SettingsStoragePath, clientFileName), true);
                        }

                        // This pattern also matches per-user files, so only names with a single
                        // dot (shared files) pass the check. They are copied even when no XML was
                        // found in the network folder.
                        foreach (string clientConfig in Directory.GetFiles(networkConfigDir, "*.amscfg"))
                        {
                            var clientFileName = clientConfig.Substring(clientConfig.LastIndexOf('\\') + 1).ToLowerInvariant();
                            if ((clientFileName.IndexOf('.') == clientFileName.LastIndexOf('.')) && (!listUser.Contains(clientFileName)))
                            {
                                File.Copy(clientConfig, Path.Combine(TelraTix.SettingsStoragePath, Path.GetFileName(clientConfig)), true);
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // The copy step swallows every error, so the local amsstart.xml, old or new, is always
            // imported.
            this.Import(Path.Combine(TelraTix.SettingsStoragePath, "amsstart.xml"));
        }

        public void Import(string path)
        {
            this._configPath = path;
            // Import replaces the whole list; defaults from an earlier load are cleared here.
            this._backends = new List<Backend>();
            this._defaultBackend = null;
            this._defaultClient = null;
            // A null document leaves the list empty with no defaults. DefaultBackendOnlyInJumplist
            // then keeps its earlier value, since Import does not reset it.
            XmlDocument doc = SelectSystemHelper.LoadStore(path);
            if (doc != null)
            {
                foreach (var xmlBackend in doc.SelectNodes("/amsstart/path").Cast<XmlNode>().OfType<XmlElement>().Where(xmlBackend => (xmlBackend != null) && (xmlBackend.InnerText != null)))
                {
                    string localPath = null;
                    if ((xmlBackend.Attributes["local"] != null) && (!string.IsNullOrEmpty(xmlBackend.Attributes["local"].Value)))
                        localPath = xmlBackend.Attributes["local"].Value;

                    string alias = null;
                    if ((xmlBackend.Attributes["alias"] != null) && (!string.IsNullOrEmpty(xmlBackend.Attributes["alias"].Value)))
                        alias = xmlBackend.Attributes["alias"].Value;

                    // Defaults to now when the attribute is absent. If the attribute is present
                    // but not parseable, TryParse sets it to DateTime.MinValue, which Check then
                    // sees as over 30 days old.
                    DateTime last = DateTime.Now;
                    if ((xmlBackend.Attributes["last"] != null) && (!string.IsNullOrEmpty(xmlBackend.Attributes["last"].Value)))
                        DateTime.TryParse(xmlBackend.Attributes["last"].Value, new CultureInfo("en-us"), DateTimeStyles.AssumeLocal, out last);

                    int errors = 0;
                    if ((xmlBackend.Attributes["errors"] != null) && (!string.IsNullOrEmpty(xmlBackend.Attributes["errors"].Value)))
                        int.TryParse(xmlBackend.Attributes["errors"].Value, out errors);

                    bool ignore = false;
                    if ((xmlBackend.Attributes["ignore"] != null) && (!string.IsNullOrEmpty(xmlBackend.Attributes["ignore"].Value)))
                        bool.TryParse(xmlBackend.Attributes["ignore"].Value, out ignore);

                    // Add drops any entry that equals one already read, so repeated path elements
                    // keep only the first.
                    this.Add(new Backend(xmlBackend.InnerText, localPath, alias, last, errors, ignore));
                }

                var xmlDefault = doc.SelectSingleNode("/amsstart/default") as XmlElement;
                var flagNew = false;
                if (xmlDefault != null)
                {
                    // The temporary Backend is built only to find the matching list entry through
                    // IndexOf. The default is then the list's own instance.
                    var tmpBackend = new Backend(xmlDefault.InnerText);
                    int backendPos = this._backends.IndexOf(tmpBackend);
                    if (backendPos >= 0)
                    {
                        this._defaultBackend = this._backends[backendPos];
                        if (xmlDefault.Attributes["client"] != null)
                        {
                            var tmpId = 0;
                            // A client id of 0, or one that does not parse, leaves no default
                            // client, as does an id not found among the clients.
                            if (int.TryParse(xmlDefault.Attributes["client"].Value, out tmpId) && (tmpId != 0))
                            {
                                foreach (var tmpClient in this._defaultBackend.Clients)
                                {
                                    if (tmpClient.Id == tmpId)
                                    {
                                        this._defaultClient = tmpClient;
                                        break;
                                    }
                                }
                            }
                        }

                        if (xmlDefault.Attributes["jumplist"] != null)
                        {
                            var tmpFlag = false;
                            if (bool.TryParse(xmlDefault.Attributes["jumplist"].Value, out tmpFlag))
                            {
                                this.DefaultBackendOnlyInJumplist = tmpFlag;
                                flagNew = true;
                            }
                        }
                    }
                }

                // Used when the default element gives no parseable jumplist attribute. The
                // registry value name is matched case-insensitively; a missing value keeps the
                // current flag, and a non-string or unparseable value sets false.
                if (!flagNew)
                {
                    var keyHKCU = Registry.CurrentUser.OpenSubKey(@"Software\draderex.Example GmbH\draderex.Menu");
                    if (keyHKCU != null)
                    {
                        var name = keyHKCU.GetValueNames().FirstOrDefault(n => n.Equals("DefaultBackendOnlyInJumplist", StringComparison.InvariantCultureIgnoreCase));
                        if (!string.IsNullOrEmpty(name))
                        {
                            var value = keyHKCU.GetValue(name, "false") as string;
                            var tmpFlag = false;
                            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out tmpFlag))
                            {
                                this.DefaultBackendOnlyInJumplist = tmpFlag;
                            }
                            else
                            {
                                this.DefaultBackendOnlyInJumplist = false;
                            }
                        }

                        keyHKCU.Close();
                        keyHKCU = null;
                    }
                }
            }

            // Adding entries above marked the instance dirty; a fresh import matches the file, so
            // the flag is cleared.
            this._isDirty = false;
            this.UpdateJumpList();
        }

        public void Save()
        {
            this.Export(Path.Combine(TelraTix.SettingsStoragePath, "amsstart.xml"), true, true);
        }

        /// <summary>
        /// Writes the full state to path. Statistics and local paths are optional so a reduced copy
        /// can be exported, yet this still clears the dirty flag and writes the registry value.
        /// </summary>
        public void Export(string path, bool includeStatistics, bool includeLocalPath)
        {
            // When nothing is default, the first backend and its first client become default in
            // memory as well, not only in the written file.
            if ((this._defaultBackend == null) && (this._defaultClient == null) && (this._backends != null) && (this._backends.Count > 0))
            {
                this._defaultBackend = this._backends[0];
                if ((this._defaultBackend.Clients != null) && (this._defaultBackend.Clients.Length > 0))
                    this._defaultClient = this._defaultBackend.Clients[0];
            }
            XmlDocument doc = new XmlDocument();
            XmlElement draderexStart = doc.CreateElement("amsstart");
            doc.AppendChild(draderexStart);
            foreach (Backend backend in this._backends)
            {
                XmlElement xmlBackend = doc.CreateElement("path");
                draderexStart.AppendChild(xmlBackend);
                xmlBackend.InnerText = backend.BinPath;

                if (includeLocalPath && !string.IsNullOrEmpty(backend.LocalPath))
                {
                    XmlAttribute xmlLocal = xmlBackend.OwnerDocument.CreateAttribute("local");
                    xmlLocal.Value = backend.LocalPath;
                    xmlBackend.Attributes.Append(xmlLocal);
                }

                // Existing backends write their current Alias. Backends not yet initialized write
                // StoredAlias, so the alias read at import is kept. Other states write no alias.
                if (((backend.State == BackendState.Existing) && !string.IsNullOrEmpty(backend.Alias))
                    || ((backend.State == BackendState.NotInitialized) && !string.IsNullOrEmpty(backend.StoredAlias)))
                {
                    XmlAttribute xmlAlias = xmlBackend.OwnerDocument.CreateAttribute("alias");
                    xmlAlias.Value = (backend.State == BackendState.Existing) ? backend.Alias : backend.StoredAlias;
                    xmlBackend.Attributes.Append(xmlAlias);
                }

                if (includeStatistics)
                {
                    XmlAttribute xmlLast = xmlBackend.OwnerDocument.CreateAttribute("last");
                    // Written in en-US format, matching the culture Import uses to parse it.
                    xmlLast.Value = backend.LastDetected.ToString(new CultureInfo("en-us"));
                    xmlBackend.Attributes.Append(xmlLast);

                    XmlAttribute xmlErrors = xmlBackend.OwnerDocument.CreateAttribute("errors");
                    xmlErrors.Value = backend.DetectionErrors.ToString();
                    xmlBackend.Attributes.Append(xmlErrors);

                    XmlAttribute xmlIgnore = xmlBackend.OwnerDocument.CreateAttribute("ignore");
                    xmlIgnore.Value = backend.IgnoreErrors.ToString();
                    xmlBackend.Attributes.Append(xmlIgnore);
                }

                if (backend == this._defaultBackend)
                {
                    XmlElement defaultBackend = doc.CreateElement("default");
                    // The default element is put first under the root, ahead of all path elements.
                    draderexStart.InsertBefore(defaultBackend, draderexStart.FirstChild);
                    defaultBackend.InnerText = backend.BinPath;
                    if (this._defaultClient != null)
                    {
                        XmlAttribute xmlAttr = doc.CreateAttribute("client");
                        defaultBackend.Attributes.Append(xmlAttr);
                        xmlAttr.Value = this._defaultClient.Id.ToString();
                    }

                    XmlAttribute xmlAttrJumplist = doc.CreateAttribute("jumplist");
                    defaultBackend.Attributes.Append(xmlAttrJumplist);
                    xmlAttrJumplist.Value = this.DefaultBackendOnlyInJumplist.ToString();
                }
            }

            try
            {
                // The jump-list flag is also written to the user's registry, where Import falls
                // back to it. Failures are only traced and do not stop the save.
                var keyHKCU = Registry.CurrentUser.CreateSubKey(@"Software\draderex.Example GmbH\draderex.Menu");
                if (keyHKCU != null)
                {
                    keyHKCU.SetValue("DefaultBackendOnlyInJumplist", this.DefaultBackendOnlyInJumplist.ToString());
                    keyHKCU.Close();
                    keyHKCU = null;
                }
                else
                {
                    System.Diagnostics.Trace.TraceInformation("Cannot open registry key HKCU\\Software\\draderex.Example GmbH\\draderex.Menu@DefaultBackendOnlyInJumplist.");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceInformation("Cannot write registry key HKCU\\Software\\draderex.Example GmbH\\draderex.Menu@DefaultBackendOnlyInJumplist." + "\r\n" + ex);
            }

            SelectSystemHelper.SaveStore(doc, path);

            this._isDirty = false;
            this.UpdateJumpList();
        }

        public void UpdateJumpList()
        {
            var currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            // Runs only on Windows 6.1 or later, and only when the process has a main window;
            // otherwise the jump list is left unchanged.
            if (Environment.OSVersion.Version >= new Version(6, 1) && (currentProcess != null) && (currentProcess.MainWindowHandle != IntPtr.Zero))
            {
                try
                {
                    var jumplist = JumpList.CreateJumpList();
                    jumplist.KnownCategoryToDisplay = JumpListKnownCategoryType.Recent;
                    // Slot budget for entries, e.g. 10 max slots gives 5. Never below 5.
                    long count = Math.Max((int)jumplist.MaxSlotsInList - 5, 5);
                    if ((this.Backends != null) && (this.Backends.Length > 0))
                    {
                        Backend[] backends = this.Backends;
                        if (this.DefaultBackendOnlyInJumplist)
                        {
                            // With the flag set, only the default backend, or the first one if
                            // none is default, is listed.
                            backends = new[] { this.DefaultBackend ?? backends.First() };
                        }
                        foreach (Backend backend in backends)
                        {
                            // Backends not yet initialized are initialized here, which is a side
                            // effect of building the list.
                            if (backend.State == BackendState.NotInitialized)
                                backend.Initialize();
                            if ((backend.State == BackendState.Existing) && (backend.Clients != null) && (backend.Clients.Length > 0))
                            {
                                // The full client count, hidden ones included, is compared against
                                // the slots left. The first backend that does not fit ends the
                                // loop, so later backends are skipped too. Example: budget 5,
                                // first backend with 3 visible clients leaves 5-3-1=1, and a next
                                // backend with 2 clients stops the loop.
                                if (backend.Clients.Length > count)
                                    break;
                                foreach (Client client in backend.Clients)
                                {
                                    if (!client.Hidden)
                                    {
                                        var jlClient = new JumpListLink(client.Uri, client.Name);
                                        jlClient.IconReference = new IconReference(client.ImagePath, 0);
                                        --count;
                                        jumplist.AddUserTasks(jlClient);
                                    }
                                }
                                // Each listed backend ends with a separator, which also takes one
                                // slot.
                                jumplist.AddUserTasks(new JumpListSeparator());
                                --count;
                            }
                        }
                    }
                    jumplist.Refresh();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex);
                }
            }
        }
    }
}
