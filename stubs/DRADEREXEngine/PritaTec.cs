// Stand-in for the native DRADEREX engine pritatec.dll (PLAN, "The running suite"): the PRITATEC_* calls of
// DRADEREX.Win32.DRADEREXSession (044), with only the members the project calls. It reads the demo system in
// the folder the session starts it in (stubs/DRADEREXEngine/demo-system/bin) and opens plain forms as service
// windows. Parameters whose types the session defines (MenuEntry, MSG, the callback, DataContainerVersion)
// are taken generically: the engine fills and calls them by the names the session gives them.
namespace DRADEREX.Win32
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml.Linq;

    public static class PritaTec
    {
        const int E_NOTFOUND = unchecked((int)0x80070490);
        const uint ERROR_LOGON_FAILURE = 1326;

        // The engine reports a refused logon through the thread's last Win32 error, which the session's
        // GetLastErrorMessage reads; kernel32's stand-in (bin/libkernel32.so) sets it.
        [System.Runtime.InteropServices.DllImport("libkernel32.so", SetLastError = true)]
        private static extern void SetLastError(uint dwErrCode);

        private static DemoSystem Demo
        {
            get
            {
                if (DemoSystem.Current == null)
                    throw new InvalidOperationException("pritatec.dll: PRITATEC_DllStart was not called.");
                return DemoSystem.Current;
            }
        }

        #region start, logon, roles

        public static bool PRITATEC_DllStart(string cmdLine)
        {
            if (!File.Exists(Path.Combine(Environment.CurrentDirectory, "system.xml")))
                return false;
            DemoSystem.Current = new DemoSystem(Environment.CurrentDirectory);
            return true;
        }

        public static void PRITATEC_DllTerminate()
        {
            foreach (var form in Application.OpenForms.OfType<ServiceForm>().ToList())
                form.Close();
            DemoSystem.Current = null;
        }

        /// <summary>
        /// Logs the user on to the client: the user must be one of system.xml and the client a visible one of
        /// mandant.ini that the user may use. Client 0 takes the user's first client; an empty name with
        /// auto logon takes the Windows user, else the default user of the demo system.
        /// </summary>
        public static bool PRITATEC_Logon(bool autoLogon, StringBuilder userName, ref int client)
        {
            var name = userName.ToString();
            if (name.Length == 0 && autoLogon)
                name = (string)(Demo.FindUser(Environment.UserName) ?? Demo.Root.Element("users").Elements("user").FirstOrDefault(u => (bool?)u.Attribute("default") == true))?.Attribute("name");
            var user = Demo.FindUser(name);
            if (user == null)
            {
                SetLastError(ERROR_LOGON_FAILURE);
                return false;
            }
            var clients = ((string)user.Attribute("clients")).Split(';').Select(int.Parse).ToList();
            if (client == 0)
                client = clients.First();
            if (!clients.Contains(client) || !Demo.ClientExists(client))
            {
                SetLastError(ERROR_LOGON_FAILURE);
                return false;
            }
            Demo.User = user;
            Demo.Client = client;
            userName.Length = 0;
            userName.Append((string)user.Attribute("name"));
            return true;
        }

        public static string PRITATEC_GetDashboardUserName()
        {
            return (string)Demo.User?.Attribute("dashboardUser");
        }

        public static string PRITATEC_GetDashboardPassword()
        {
            return (string)Demo.User?.Attribute("dashboardPassword");
        }

        public static void PRITATEC_GetUserLcid(out int lcid)
        {
            lcid = (int?)Demo.User?.Attribute("lcid") ?? DRADEREXPjCfg.AMSPJCFG_SystemLanguage();
        }

        public static bool PRITATEC_IsAdminUser()
        {
            return Demo.UserFlag("admin");
        }

        /// <summary>
        /// Development is enabled for the system (the session asks before anyone logs on): system.xml's
        /// development attribute.
        /// </summary>
        public static bool PRITATEC_IsDevelopmentEnabled()
        {
            return (bool?)Demo.Root.Attribute("development") == true;
        }

        public static bool PRITATEC_IsPresentationBuild()
        {
            return (bool?)Demo.Root.Attribute("presentation") == true;
        }

        #endregion

        #region services and menus

        /// <summary>
        /// Opens the service of the link in a plain window titled with the service name that lists the
        /// link's parameters; a service the user may not start opens nothing (zero handle). Once loaded (after
        /// the caller has taken the window in) it sends the shell its "contexteditable" event.
        /// </summary>
        public static IntPtr PRITATEC_OpenLink(string link, IntPtr hwndParent)
        {
            var parameters = new List<KeyValuePair<string, string>>();
            var name = DemoSystem.ParseLink(link, parameters);
            var service = Demo.FindService(name);
            if (service == null)
                return IntPtr.Zero;
            var form = new ServiceForm(service, (string)service.Attribute("name"), parameters);
            var parent = Control.FromHandle(hwndParent) as Form;
            if (parent != null && !parent.IsMdiContainer)
                form.Owner = parent;
            form.Show();
            form.BeginInvoke(new Action(form.OnLoaded));
            return form.Handle;
        }

        public static void PRITATEC_GetStartableServices(out string[] services)
        {
            services = Demo.StartableServices().Select(s => (string)s.Attribute("name")).ToArray();
        }

        public static void PRITATEC_GetStartableServicesCaption(out string[] captions)
        {
            captions = Demo.StartableServices().Select(s => (string)s.Attribute("caption")).ToArray();
        }

        public static string PRITATEC_GetDisplayName(int type, string address)
        {
            return (string)Demo.FindService(DemoSystem.ParseLink(address ?? string.Empty, new List<KeyValuePair<string, string>>()))?.Attribute("caption");
        }

        /// <summary>
        /// Fills the menu of that name as a flat list in tree order (nLevel = depth) and returns the number of
        /// entries; count gets the number written, at most the buffer's length. Menus marked admin are empty
        /// for users without that role, menus marked development on a system without development.
        /// </summary>
        public static int PRITATEC_GetMenus<TMenuEntry>(string menuName, TMenuEntry[] entries, ref int count) where TMenuEntry : struct
        {
            var menu = Demo.Root.Elements("menu").FirstOrDefault(m => string.Equals((string)m.Attribute("name"), menuName, StringComparison.OrdinalIgnoreCase));
            if (menu == null || ((bool?)menu.Attribute("admin") == true && !Demo.UserFlag("admin"))
                || ((bool?)menu.Attribute("development") == true && !PRITATEC_IsDevelopmentEnabled()))
            {
                count = 0;
                return 0;
            }
            var items = menu.Descendants("entry").ToList();
            count = Math.Min(items.Count, entries == null ? 0 : Math.Min(count, entries.Length));
            var type = typeof(TMenuEntry);
            for (int i = 0; i < count; i++)
            {
                var item = items[i];
                object entry = default(TMenuEntry);
                type.GetField("cItem").SetValue(entry, (string)item.Attribute("item"));
                type.GetField("cCaption").SetValue(entry, (string)item.Attribute("caption"));
                type.GetField("nClass").SetValue(entry, Enum.Parse(type.GetField("nClass").FieldType, (string)item.Attribute("class")));
                type.GetField("nCargo").SetValue(entry, (int?)item.Attribute("cargo") ?? 0);
                type.GetField("pCargo").SetValue(entry, (string)item.Attribute("pcargo"));
                type.GetField("nLevel").SetValue(entry, item.Ancestors("entry").Count());
                type.GetField("hID").SetValue(entry, new IntPtr(i + 1));
                type.GetField("lChecked").SetValue(entry, (bool?)item.Attribute("checked") == true);
                type.GetField("lEnabled").SetValue(entry, (bool?)item.Attribute("enabled") != false);
                entries[i] = (TMenuEntry)entry;
            }
            return items.Count;
        }

        public static bool PRITATEC_PreTranslateAccelerator<TMsg>(IntPtr hwnd, ref TMsg msg)
        {
            // The stand-in opens no native dialogs, so no message is its own.
            return false;
        }

        public static bool PRITATEC_PreFilterMessage<TMsg>(ref TMsg msg)
        {
            return false;
        }

        public static void PRITATEC_SetDRADEREXSessionCallback(object callback)
        {
            Demo.Callback = callback;
        }

        #endregion

        #region configuration and session information

        /// <summary>
        /// The user's value (SetUserConfigParam) wins over the system's; without either the default comes back.
        /// </summary>
        public static string PRITATEC_GetConfigParam(string section, string param, string defaultValue)
        {
            var user = Demo.User == null ? null : Demo.GetUserSetting("param", section, param);
            if (user != null)
                return user.Value;
            var value = Demo.Root.Elements("config").Where(c => string.Equals((string)c.Attribute("section"), section ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                .Elements("param").FirstOrDefault(p => string.Equals((string)p.Attribute("name"), param, StringComparison.OrdinalIgnoreCase));
            return value != null ? value.Value : defaultValue;
        }

        public static void PRITATEC_SetUserConfigParam(string section, string param, string value)
        {
            Demo.SetUserSetting("param", section, param, value);
        }

        public static string PRITATEC_GetUserBlobConfigParam(string section, string param)
        {
            return Demo.GetUserSetting("blob", section, param)?.Value;
        }

        public static void PRITATEC_SetUserBlobConfigParam(string section, string param, string value, string descript)
        {
            Demo.SetUserSetting("blob", section, param, new XAttribute("descript", descript ?? string.Empty), value);
        }

        public static string PRITATEC_GetSessionInfo(string type, string name, string id)
        {
            return (string)Demo.Root.Elements("info").FirstOrDefault(i => string.Equals((string)i.Attribute("type"), type, StringComparison.OrdinalIgnoreCase)
                && string.Equals((string)i.Attribute("name"), name, StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrEmpty(id) || (string)i.Attribute("id") == id))?.Attribute("value");
        }

        public static string PRITATEC_ClientMgrGetExtendedProperty(int client, string cls, string entry, string property)
        {
            return (string)Demo.Root.Elements("property").FirstOrDefault(p => (int)p.Attribute("client") == client
                && string.Equals((string)p.Attribute("class"), cls, StringComparison.OrdinalIgnoreCase)
                && string.Equals((string)p.Attribute("entry"), entry, StringComparison.OrdinalIgnoreCase)
                && string.Equals((string)p.Attribute("name"), property, StringComparison.OrdinalIgnoreCase))?.Attribute("value");
        }

        public static string PRITATEC_GetSchemaExtensionXml(string schema)
        {
            return Demo.Root.Elements("schema").FirstOrDefault(s => string.Equals((string)s.Attribute("name"), schema, StringComparison.OrdinalIgnoreCase))?.Value ?? string.Empty;
        }

        public static int PRITATEC_GetUnreadMailCount()
        {
            return (int?)Demo.User?.Attribute("unreadMail") ?? 0;
        }

        public static string PRITATEC_GetCallStack()
        {
            // The stand-in runs no VO code, so its call stack is empty.
            return string.Empty;
        }

        #endregion

        #region help and service windows

        public static void PRITATEC_ShowHelpContents(IntPtr parent)
        {
            PRITATEC_ShowHelpURL(parent, null);
        }

        public static void PRITATEC_ShowHelpURL(IntPtr parent, string url)
        {
            var parameters = new List<KeyValuePair<string, string>>();
            if (url != null)
                parameters.Add(new KeyValuePair<string, string>("url", url));
            // help files come from the folder the shell's help redirection names, when it is on
            if ((string)ServiceForm._Callback("GetShellParam", "HelpRedirectionProvider", "helpredirectionenabled", "0") == "1")
                parameters.Add(new KeyValuePair<string, string>("directory", (string)ServiceForm._Callback("GetShellParam", "HelpRedirectionProvider", "helpredirectiondirectory", string.Empty)));
            new ServiceForm(null, "Help", parameters).Show();
        }

        public static void PRITATEC_SendServiceValue(IntPtr handle, string data)
        {
            var form = Control.FromHandle(handle) as ServiceForm;
            if (form != null)
                form.Lines.Items.Add(data);
        }

        public static void PRITATEC_SetExternalEventData(IntPtr handle, int command, string attribute, string value)
        {
            PRITATEC_SetExternalEventDataWithResult(handle, command, attribute, value);
        }

        /// <summary>
        /// A service window lists the event it receives (0 head, 1 value, 2 commit) and answers a head or value
        /// with the number of lines it holds; handle zero sends the event to the engine itself. The commit
        /// returns the engine's answer as event XML (_Answer); a handle that is no service window gets null.
        /// </summary>
        public static string PRITATEC_SetExternalEventDataWithResult(IntPtr handle, int command, string attribute, string value)
        {
            var form = Control.FromHandle(handle) as ServiceForm;
            if (form == null && handle != IntPtr.Zero)
                return null;
            if (form != null)
                form.Lines.Items.Add(command == 0 ? "Event " + attribute + " (" + value + ")" : command == 1 ? attribute + " = " + value : "Commit");
            if (command == 0)
                _message = new XElement("event", new XAttribute("name", attribute ?? string.Empty), _Parameter("eventid", value));
            else if (command == 1 && _message != null)
                _message.Add(_Parameter(attribute, value));
            else if (command == 2 && _message != null)
            {
                var answer = _Answer(_message);
                _message = null;
                return answer.ToString();
            }
            return form == null ? null : form.Lines.Items.Count.ToString();
        }

        private static XElement _message;

        private static XElement _Parameter(string name, object value)
        {
            return new XElement("parameter", new XAttribute("name", name ?? string.Empty), value);
        }

        /// <summary>
        /// The engine's answers from the demo system: the address aliases (alias elements), and for its
        /// documents (document elements: id = foreign id, docid, path relative to the system folder, action
        /// children) the document path, the path to drag out (else the link's own existing file, aliases
        /// resolved) and the host actions, each carrying the document's ids. Other events get an empty answer.
        /// </summary>
        private static XElement _Answer(XElement message)
        {
            Func<string, string> value = name => (string)message.Elements("parameter").FirstOrDefault(p => (string)p.Attribute("name") == name);
            var docids = (value("docids") ?? string.Empty).Split(',');
            var document = Demo.Root.Elements("document").FirstOrDefault(d => _SameId((string)d.Attribute("id"), value("foreignid"))
                || (string)d.Attribute("docid") == (value("docid") ?? docids[0])
                || ((string)message.Attribute("name") == "preview.getdocumentpath" && _SameId((string)d.Attribute("id"), value("eventid"))));
            var path = document == null ? null : Path.GetFullPath(Path.Combine(Demo.SystemPath, (string)document.Attribute("path")));
            var answer = new XElement("event", new XAttribute("name", (string)message.Attribute("name") + ".result"));
            switch (((string)message.Attribute("name")).ToLowerInvariant())
            {
                case "frontend.getaddressaliases":
                    foreach (var alias in Demo.Root.Elements("alias"))
                        answer.Add(_Parameter((string)alias.Attribute("name"), _AliasAddress(alias)));
                    break;
                case "preview.getdocumentpath":
                    if (path != null)
                        answer.Add(_Parameter("documentpath", path), _Parameter("removeafteruse", "false"));
                    break;
                case "getdocumentfordragdrop":
                    var url = Demo.Root.Elements("alias").Aggregate(value("url") ?? string.Empty, (u, a) => u.Replace("%" + (string)a.Attribute("name") + "%", _AliasAddress(a)));
                    answer.Add(_Parameter("Path", path ?? (File.Exists(url) ? Path.GetFullPath(url) : string.Empty)));
                    break;
                case "getforeignstorageactions":
                    if (document != null)
                        answer.Add(new XElement("parameters", new XAttribute("name", "actions"), document.Elements("action").Select((a, i) => new XElement("parameters", new XAttribute("name", i + 1),
                            _Parameter("actionid", (string)a.Attribute("id")), a.Attributes().Where(x => x.Name != "id").Select(x => _Parameter(x.Name.LocalName, x.Value)),
                            _Parameter("foreignid", (string)document.Attribute("id")), _Parameter("docid", (string)document.Attribute("docid"))))));
                    break;
            }
            return answer;
        }

        /// <summary>
        /// An alias stands for an absolute address, or for a folder given relative to the system folder.
        /// </summary>
        private static string _AliasAddress(XElement alias)
        {
            var address = (string)alias.Attribute("value");
            return Uri.IsWellFormedUriString(address, UriKind.Absolute) ? address : Path.GetFullPath(Path.Combine(Demo.SystemPath, address));
        }

        private static bool _SameId(string id, string other)
        {
            return !string.IsNullOrEmpty(id) && string.Equals(id.Trim('{', '}'), (other ?? string.Empty).Trim('{', '}'), StringComparison.OrdinalIgnoreCase);
        }

        public static void PRITATEC_SaveWindowPlacement(string ident, IntPtr hwnd)
        {
            var control = Control.FromHandle(hwnd);
            if (control != null)
                PRITATEC_SaveWindowCoordinates(ident, control.Left, control.Top, control.Right, control.Bottom);
        }

        public static bool PRITATEC_RestoreWindowPlacement(string ident, IntPtr hwnd, bool allowMinimize)
        {
            int left = 0, top = 0, right = 0, bottom = 0;
            var control = Control.FromHandle(hwnd);
            if (control == null || !PRITATEC_GetSavedWindowCoordinates(ident, ref left, ref top, ref right, ref bottom))
                return false;
            control.Bounds = Rectangle.FromLTRB(left, top, right, bottom);
            return true;
        }

        public static bool PRITATEC_SaveWindowCoordinates(string ident, int left, int top, int right, int bottom)
        {
            Demo.SetUserSetting("window", null, ident, string.Join(",", left, top, right, bottom));
            return true;
        }

        public static bool PRITATEC_GetSavedWindowCoordinates(string ident, ref int left, ref int top, ref int right, ref int bottom)
        {
            var saved = Demo.GetUserSetting("window", null, ident);
            var c = saved == null ? new int[4] : saved.Value.Split(',').Select(int.Parse).ToArray();
            left = c[0];
            top = c[1];
            right = c[2];
            bottom = c[3];
            return saved != null;
        }

        public static void PRITATEC_RegisterBrowserWindowServiceLink(IntPtr hwndMaster, IntPtr hwndDetail, string linkTable, bool dynamicLink, bool autoRefresh)
        {
            var detail = Control.FromHandle(hwndDetail) as ServiceForm;
            if (detail != null)
                detail.Lines.Items.Add("Link " + linkTable);
        }

        public static bool PRITATEC_ReconfigureService(IntPtr hwnd, string ident)
        {
            var form = Control.FromHandle(hwnd) as ServiceForm;
            if (form == null)
                return false;
            form.Text = form.ServiceName + " (" + ident + ")";
            return true;
        }

        public static string PRITATEC_GetRecordIdentFromCoords(IntPtr hwnd, int x, int y)
        {
            return (Control.FromHandle(hwnd) as ServiceForm)?.RecordId;
        }

        public static string PRITATEC_GetTableAliasFromCoords(IntPtr hwnd, int x, int y)
        {
            return (Control.FromHandle(hwnd) as ServiceForm)?.Table;
        }

        public static void PRITATEC_InitiateDragDropOperation(IntPtr hwnd, int x, int y, int count, string[] files)
        {
            var form = Control.FromHandle(hwnd) as ServiceForm;
            if (form != null)
                form.Lines.Items.AddRange(files.Take(count).ToArray());
        }

        #endregion

        #region DataContainer

        public static int PRITATEC_GetDataContainerVersion()
        {
            return (int?)Demo.Root.Attribute("dataContainerVersion") ?? 0;
        }

        /// <summary>
        /// A data container opens on a record of the demo system; where none is defined for the service,
        /// table and record the engine answers with its failure code (not found).
        /// </summary>
        public static int PRITATEC_CreateDataContainerEx<TVersion>(TVersion version, IntPtr hwndParent, IntPtr hdpInst, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId, out IntPtr dataContainer)
        {
            dataContainer = DemoDataContainer.Create(Convert.ToInt32(version), hwndParent, serviceName, tableAlias, recordId);
            return dataContainer == IntPtr.Zero ? E_NOTFOUND : 0;
        }

        public static int PRITATEC_CreateDataContainer11(IntPtr hwndParent, IntPtr hdpInst, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId, out IntPtr dataContainer)
        {
            return PRITATEC_CreateDataContainerEx(11, hwndParent, hdpInst, serviceName, tableAlias, recordId, out dataContainer);
        }

        public static int PRITATEC_CreateDataContainer10(IntPtr hwndParent, IntPtr hdpInst, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId, out IntPtr dataContainer)
        {
            return PRITATEC_CreateDataContainerEx(10, hwndParent, hdpInst, serviceName, tableAlias, recordId, out dataContainer);
        }

        public static int PRITATEC_CreateDataContainer9(IntPtr hwndParent, IntPtr hdpInst, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId, out IntPtr dataContainer)
        {
            return PRITATEC_CreateDataContainerEx(9, hwndParent, hdpInst, serviceName, tableAlias, recordId, out dataContainer);
        }

        public static IntPtr PRITATEC_CreateDataContainer8(IntPtr hwndParent, IntPtr hdpInst, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId)
        {
            return DemoDataContainer.Create(8, hwndParent, serviceName, tableAlias, recordId);
        }

        public static IntPtr PRITATEC_CreateDataContainer7(IntPtr hwndParent, IntPtr hdpInst, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId)
        {
            return DemoDataContainer.Create(7, hwndParent, serviceName, tableAlias, recordId);
        }

        public static IntPtr PRITATEC_CreateDataContainer6(IntPtr hwndParent, IntPtr hdpInst, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId)
        {
            return DemoDataContainer.Create(6, hwndParent, serviceName, tableAlias, recordId);
        }

        #endregion
    }
}
