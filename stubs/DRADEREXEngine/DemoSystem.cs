// Stand-in for the native DRADEREX engine (pritatec.dll): the demo system it reads and the plain service
// windows it opens. Holds only what the members of PritaTec and DRADEREXPjCfg that the project calls need.
namespace DRADEREX.Win32
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Windows.Forms;
    using System.Xml.Linq;

    /// <summary>
    /// The started engine: the system folder (current directory at PRITATEC_DllStart), its system.xml,
    /// ../mandant.ini and amspjcfg.ini, the logged-on user and that user's settings file.
    /// </summary>
    internal sealed class DemoSystem
    {
        internal static DemoSystem Current;

        internal readonly string SystemPath;
        internal readonly XElement Root;
        internal readonly Dictionary<string, string> Project;
        internal XElement User;
        internal int Client;
        internal object Callback;

        internal DemoSystem(string systemPath)
        {
            SystemPath = systemPath;
            Root = XDocument.Load(Path.Combine(systemPath, "system.xml")).Root;
            Project = ReadIni(Path.Combine(systemPath, "amspjcfg.ini"), "Project");
        }

        /// <summary>
        /// Reads one section of an INI file; keys compare without case. A missing file or section is empty.
        /// </summary>
        internal static Dictionary<string, string> ReadIni(string file, string section)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(file))
                return values;
            string current = null;
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && line.Contains('=') && !line.StartsWith(";"))
                    values[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return values;
        }

        /// <summary>
        /// A client exists when mandant.ini (system folder, else its parent) has its section "01" (or "1")
        /// and the client is not hidden.
        /// </summary>
        internal bool ClientExists(int client)
        {
            var ini = Path.Combine(SystemPath, "mandant.ini");
            if (!File.Exists(ini))
                ini = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(SystemPath.TrimEnd('/', '\\'))), "mandant.ini");
            if (client <= 0 || !File.Exists(ini))
                return false;
            var lines = File.ReadAllLines(ini).Select(l => l.Trim()).ToList();
            if (!lines.Contains(string.Format("[{0:d2}]", client), StringComparer.OrdinalIgnoreCase) && !lines.Contains("[" + client + "]"))
                return false;
            var section = ReadIni(ini, string.Format("{0:d2}", client));
            string hidden;
            return !(section.TryGetValue("Hidden", out hidden) && (hidden == "1" || hidden.Equals("true", StringComparison.OrdinalIgnoreCase)));
        }

        internal XElement FindUser(string name)
        {
            return Root.Element("users").Elements("user").FirstOrDefault(u => string.Equals((string)u.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        internal bool UserFlag(string name)
        {
            return User != null && (bool?)User.Attribute(name) == true;
        }

        /// <summary>
        /// Services the user may start: all of system.xml, except those whose users attribute names others.
        /// </summary>
        internal IEnumerable<XElement> StartableServices()
        {
            if (User == null)
                return Enumerable.Empty<XElement>();
            var user = (string)User.Attribute("name");
            return Root.Element("services").Elements("service").Where(s => s.Attribute("users") == null
                || ((string)s.Attribute("users")).Split(';').Contains(user, StringComparer.OrdinalIgnoreCase));
        }

        internal XElement FindService(string name)
        {
            return StartableServices().FirstOrDefault(s => string.Equals((string)s.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Splits "draderex:ADRESSEN?id=5", "draderex://DEMO/M1/ADRESSEN?id=5" or "class:X" into the service
        /// name and its parameters.
        /// </summary>
        internal static string ParseLink(string link, List<KeyValuePair<string, string>> parameters)
        {
            var query = link.IndexOf('?');
            var service = query < 0 ? link : link.Substring(0, query);
            foreach (var prefix in new[] { "draderex:", "amsdoc:", "class:" })
                if (service.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    service = service.Substring(prefix.Length);
            service = service.Trim('/');
            if (service.Contains('/'))
                service = service.Substring(service.LastIndexOf('/') + 1);
            if (query >= 0)
            {
                foreach (var pair in link.Substring(query + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var eq = pair.IndexOf('=');
                    parameters.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq)),
                        eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1))));
                }
            }
            return service;
        }

        #region user settings

        /// <summary>
        /// The user's settings file: %LOCALAPPDATA%/DRADEREX/&lt;project&gt;/&lt;client&gt;/&lt;user&gt;.xml.
        /// </summary>
        private string _UserFile
        {
            get
            {
                string project;
                Project.TryGetValue("Project", out project);
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DRADEREX",
                    project ?? "DRADEREX", Client.ToString("d2"), (string)User.Attribute("name") + ".xml");
            }
        }

        private XElement _LoadUserSettings()
        {
            return File.Exists(_UserFile) ? XDocument.Load(_UserFile).Root : new XElement("user");
        }

        internal XElement GetUserSetting(string kind, string section, string name)
        {
            return _LoadUserSettings().Elements(kind).FirstOrDefault(e => string.Equals((string)e.Attribute("section"), section ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                && string.Equals((string)e.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        internal void SetUserSetting(string kind, string section, string name, params object[] content)
        {
            var settings = _LoadUserSettings();
            settings.Elements(kind).Where(e => string.Equals((string)e.Attribute("section"), section ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                && string.Equals((string)e.Attribute("name"), name, StringComparison.OrdinalIgnoreCase)).Remove();
            settings.Add(new XElement(kind, new XAttribute("section", section ?? string.Empty), new XAttribute("name", name), content));
            Directory.CreateDirectory(Path.GetDirectoryName(_UserFile));
            settings.Save(_UserFile);
        }

        #endregion
    }

    /// <summary>
    /// The plain window that stands for a service window: titled with the service name, listing the link's
    /// parameters, the values sent to it, the records of its table (choosing one tells the shell, as the
    /// engine's "rowchanged" event does) and the links the service offers (opened through the shell's
    /// callback, as the engine does).
    /// </summary>
    internal sealed class ServiceForm : Form
    {
        internal readonly string ServiceName;
        internal readonly string Table;
        internal readonly List<KeyValuePair<string, string>> Parameters;
        internal readonly ListBox Lines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        internal readonly ListBox Links = new ListBox { Dock = DockStyle.Bottom, Height = 60 };
        internal readonly ListBox Records = new ListBox { Dock = DockStyle.Top, Height = 60 };
        readonly List<string> _links;
        string _recordId;

        internal ServiceForm(XElement service, string name, List<KeyValuePair<string, string>> parameters)
        {
            ServiceName = name;
            Table = service == null ? null : (string)service.Attribute("table");
            Parameters = parameters;
            Text = name;
            Size = new Size(400, 300);
            foreach (var p in parameters)
                Lines.Items.Add(p.Key + " = " + p.Value);
            _links = service == null ? new List<string>() : service.Elements("link").Select(l => (string)l).ToList();
            _FillLinks();
            foreach (var record in DemoSystem.Current.Root.Elements("record").Where(r => Table != null && string.Equals((string)r.Attribute("table"), Table, StringComparison.OrdinalIgnoreCase)))
                Records.Items.Add((string)record.Attribute("id") + " " + (string)record.Elements("field").Where(f => (string)f.Attribute("name") == "NAME").Select(f => f.Attribute("value")).FirstOrDefault());
            Links.DoubleClick += (s, e) => OpenSelectedLink();
            Records.SelectedIndexChanged += (s, e) => _OnRowChanged();
            Controls.Add(Lines);
            if (Links.Items.Count > 0)
                Controls.Add(Links);
            if (Records.Items.Count > 0)
                Controls.Add(Records);
        }

        /// <summary>
        /// The chosen record, else the link's id parameter.
        /// </summary>
        internal string RecordId
        {
            get { return _recordId ?? Parameters.Where(p => string.Equals(p.Key, "id", StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault(); }
        }

        private void _FillLinks()
        {
            Links.Items.Clear();
            foreach (var link in _links)
                Links.Items.Add(Parameters.Aggregate(RecordId == null ? link : link.Replace("%id%", RecordId), (l, p) => l.Replace("%" + p.Key + "%", p.Value)));
        }

        /// <summary>
        /// A chosen record becomes the window's record; the shell hears of it through
        /// IAMSSessionCallback.ProcessExternalEvent("rowchanged"), with this window's handle.
        /// </summary>
        private void _OnRowChanged()
        {
            var item = Records.SelectedItem as string;
            if (item == null)
                return;
            _recordId = item.Split(' ')[0];
            _FillLinks();
            _Callback("ProcessExternalEvent", "rowchanged", string.Format("<event><parameter name=\"handle\">0x{0}</parameter><parameter name=\"rowid\">{1}</parameter><parameter name=\"table\">{2}</parameter><parameter name=\"refresh\">true</parameter></event>",
                Handle.ToString("X"), SecurityElement.Escape(_recordId), SecurityElement.Escape(Table)));
        }

        /// <summary>
        /// The loaded window tells the shell what it allows, as the engine's "contexteditable" event does, with
        /// this window's handle: a service with a table edits and filters, with records it steps through them.
        /// </summary>
        internal void OnLoaded()
        {
            if (IsDisposed || DemoSystem.Current == null)
                return;
            var table = (Table != null).ToString();
            var records = (Records.Items.Count > 0).ToString();
            _Callback("ProcessExternalEvent", "contexteditable", string.Format("<event><parameter name=\"handle\">0x{0}</parameter>" +
                "<parameter name=\"insertable\">{1}</parameter><parameter name=\"copyable\">{1}</parameter><parameter name=\"updatable\">{1}</parameter>" +
                "<parameter name=\"deletable\">{1}</parameter><parameter name=\"filterable\">{1}</parameter><parameter name=\"printable\">True</parameter>" +
                "<parameter name=\"cannavigatefirst\">{2}</parameter><parameter name=\"cannavigateprevious\">{2}</parameter>" +
                "<parameter name=\"cannavigatenext\">{2}</parameter><parameter name=\"cannavigatelast\">{2}</parameter></event>", Handle.ToString("X"), table, records));
        }

        /// <summary>
        /// Calls the shell's IAMSSessionCallback (or IAMSSessionCallback2); null without a callback.
        /// </summary>
        internal static object _Callback(string method, params object[] args)
        {
            var callback = DemoSystem.Current.Callback;
            var callbackInterface = callback == null ? null : callback.GetType().GetInterfaces().FirstOrDefault(i => i.FullName.StartsWith("DRADEREX.Win32.IAMSSessionCallback") && i.GetMethod(method) != null && i.GetMethod(method).GetParameters().Length == args.Length);
            if (callbackInterface == null)
                return null;
            return callbackInterface.GetMethod(method).Invoke(callback, args) ?? string.Empty;
        }

        /// <summary>
        /// A link chosen in a service window goes to the shell's IAMSSessionCallback.OpenLinkInNewWindow, which
        /// opens the detail window inactive; the engine then links it to this window
        /// (IAMSSessionCallback2.RegisterServiceLink), which shows it. Without a callback the engine opens it itself.
        /// </summary>
        internal void OpenSelectedLink()
        {
            var link = Links.SelectedItem as string;
            if (link == null)
                return;
            var detail = _Callback("OpenLinkInNewWindow", link, Handle);
            if (detail == null)
                PritaTec.PRITATEC_OpenLink(link, Handle);
            else if (detail is IntPtr && (IntPtr)detail != IntPtr.Zero)
                _Callback("RegisterServiceLink", detail, Handle, ServiceName, Table, false, false);
        }
    }
}
