/*
 * Turns a parsed command line into launches of a desktop client application. Invoke reads the
 * options, settles on an application file (amsgui.dll) and a client number, and hands addresses to
 * StartDRADEREX: all unqualified addresses in one call, each system-qualified link separately, or
 * row by row from XML link files. StartDRADEREX resolves and rewrites each address, then tries to
 * pass the addresses to a running instance through a COM moniker. It starts a new process,
 * directly or through a ClickOnce or manifest deployment host, only when a new instance is forced
 * or the binding fails with certain errors. _VerifyAppPath and _GetDefaultAppPath find the
 * installation by looking for frontend.mod, falling back to a stored default, an install ini file
 * and a system selection dialog. The fields _appPath, _client, _params and _forceNewInstance are
 * shared: Invoke updates them while parsing and StartDRADEREX reads them, so the command line must
 * be assigned before Invoke runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using DalreRel.Tools.LinkHelper.Properties;
using System.Runtime.InteropServices;
using System.Deployment.Application;
using System.Threading;
using System.ComponentModel;
using System.Resources;
using System.Data;
using System.Reflection;
using System.Security.Permissions;
using System.Xml.Linq;
using System.Linq;
using DalreRel.Interfaces;
using System.Web;

namespace DalreRel.Tools.LinkHelper
{
    /// <summary>
    /// Invoke DRADEREX Client (3.x & 4.x) with given command line
    /// </summary>
    /// <example>
    /// <code>
    /// DalreRel.Tools.LinkHelper.Invoker invoker = new DalreRel.Tools.LinkHelper.Invoker({commandline})
    /// invoker.Invoke();
    /// </code>
    /// </example>
    public class Invoker
    {



        /// <summary>
        /// Raw command line as last assigned through CommandLine; every assignment reparses it into
        /// _commands and _params.
        /// </summary>
        private string _cmdLine;
        /// <summary>
        /// Positional entries from Tools.ParseCmdLine: addresses, or link file paths when the "l"
        /// option is present. Stays null after the parameterless constructor, and Invoke treats
        /// null like an empty list.
        /// </summary>
        private List<string> _commands;
        /// <summary>
        /// Option entries compared without a leading dash, for example "l" or "m=12". Invoke
        /// removes the ones it consumes. Every entry still here except "l" is forwarded to a newly
        /// started process.
        /// </summary>
        private List<string> _params;
        /// <summary>
        /// Set by Invoke when "forcenewinstance" is present. StartDRADEREX then skips the handoff
        /// to a running instance and always takes the new-process path.
        /// </summary>
        private bool _forceNewInstance;
        /// <summary>
        /// Resolved application file, a path ending in amsgui.dll. Null means not yet resolved,
        /// which makes DefaultAppPath run the default lookup once. Invoke and the selection dialog
        /// result also write it directly.
        /// </summary>
        private string _appPath = null;
        /// <summary>
        /// Client number in use. A value of 0 means none was given, which leaves -mand off the
        /// started command line and ?client off the moniker. It is filled from -m, the stored
        /// default system or the selection dialog.
        /// </summary>
        private int _client = 0;

        #region imports


        //external 'kernel32.dll' functions


        // closes an open object handle
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern bool _CloseHandle(IntPtr hObject);

        // creates or opens a file mapping object
        [DllImport("kernel32.dll", EntryPoint = "CreateFileMappingA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern IntPtr _CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        // maps a view of a file into the address space of the calling process
        [DllImport("kernel32.dll", EntryPoint = "MapViewOfFile", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern IntPtr _MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);

        // unmaps a mapped view of a file from the calling process's address space
        [DllImport("kernel32.dll", EntryPoint = "UnmapViewOfFile", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern bool _UnmapViewOfFile(IntPtr lpBaseAddress);

        // external 'user32.dll' functions


        // sends the specified message to a window or windows
        [DllImport("user32.dll", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Ansi)]
        static extern int _SendMessage([In] IntPtr hwnd, [In] uint msg, [In] uint wParam, [In] int lParam);

        // brings the thread that created the specified window into the foreground and activates the window
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", ExactSpelling = true, CharSet = CharSet.Ansi)]
        static extern bool _SetForegroundWindow([In] IntPtr hwnd);

        // external 'kernel32.dll' functions


        // retrieves an integer associated with a key in the specified section of an initialization file
        [DllImport("kernel32.dll", EntryPoint="GetPrivateProfileIntA", ExactSpelling=true, CharSet=CharSet.Ansi)]
        static extern int _GetPrivateProfileInt([In] string lpAppName, [In] string lpKeyName, [In] int lpDefault, [In] string lpFileName);

        // retrieves a string from the specified section in an initialization file
        [DllImport("kernel32.dll", EntryPoint="GetPrivateProfileStringA", ExactSpelling=true, CharSet=CharSet.Ansi)]
        internal static extern uint _GetPrivateProfileString([In] string lpAppName, [In] string lpKeyName, [In] string lpDefault, [In, Out] StringBuilder lpReturnedString, [In] uint nSize, [In] string lpFileName);

        //replaces the string for a single key in the specified section of an initialization file
        [DllImport("kernel32.dll", EntryPoint="WritePrivateProfileStringA", ExactSpelling=true, CharSet=CharSet.Ansi)]
        static extern bool _WritePrivateProfileString([In] string lpAppName, [In] string lpKeyName, [In] string lpString, [In] string lpFileName);

        /// <summary>
        /// Sets the process's explicit application user model ID, which the shell uses for taskbar
        /// grouping. Invoke calls it only on OS version 6.1 or later, inside a try.
        /// </summary>
        [DllImport("shell32.dll")]
        internal static extern void SetCurrentProcessExplicitAppUserModelID([MarshalAs(UnmanagedType.LPWStr)] string AppID);
        #endregion

        #region constructor


        /// <summary>
        /// Ctor
        /// </summary>
        public Invoker()
        {
            // Runs before any resource message is formatted, so localized strings match the
            // formatting culture.
            _InitializeCulture();
            // Only the option list is created here. _commands stays null, so Invoke without a
            // command line starts with no addresses.
            _params = new List<string>();
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="cmdLine">Commandline to process</param>
        public Invoker(string cmdLine)
        {
            // Assigning through the property rather than the field is what parses the line into
            // _commands and _params.
            _InitializeCulture();
            CommandLine = cmdLine;
        }


        /// <summary>
        /// Sets the UI culture, which selects the Resources strings shown in message boxes, to the
        /// thread's current culture. Only the calling thread is changed.
        /// </summary>
        private void _InitializeCulture()
        {
            // Set Culture info into new thread if DRADEREX CultureHelper is not used, see: Q248964
            Thread thread = Thread.CurrentThread;
            if (thread.CurrentUICulture != thread.CurrentCulture)
            {
                thread.CurrentUICulture = thread.CurrentCulture;
            }
        }

        #endregion




        #region prop: AppName


        /// <summary>
        /// Gets the application name
        /// </summary>
        public string AppName
        {
            // Used as the caption of every message box in this class. The value comes from the
            // product attribute of the entry assembly.
            get { return Application.ProductName; }
        }


        #endregion


        #region prop: CommandLine


        /// <summary>
        /// CommandLine to process
        /// </summary>
        public string CommandLine
        {
            get { return _cmdLine; }
            set
            {
                _cmdLine = value;
                // Both lists are replaced on each assignment, which discards any removals made by
                // an earlier Invoke.
                Tools.ParseCmdLine(_cmdLine, out _commands, out _params);
            }
        }

        #endregion


        #region M: Invoke


        /// <summary>
        /// Invokes draderex.Client (3.x &amp; 4.x) with supplied command line
        /// </summary>
        public void Invoke()
        {
            try
            {
                // The call is made only when the version is 6.1 or higher. A failure is only
                // traced, and the launch continues.
                if (Environment.OSVersion.Version >= new Version(6, 1))
                {
                    SetCurrentProcessExplicitAppUserModelID(
                        "DRADEREX++ / draderex.Client 4.x"
                        );
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Set ApplicationId failed.\r\n{0}", ex.ToString());
            }

            try
            {
                // appPath stays null unless -apppath or -basepath is given, and a null value later
                // triggers the default lookup.
                string appPath = null;
                int client = 0;

                IntPtr hwnd = IntPtr.Zero;

                TelraTix.AddSystem(appPath);

                FileInfo fi;
                var appPathFound = false;
                var localStart = false;
                // The loop runs over a copy because matched entries are removed from _params
                // inside it; removing from the list being enumerated would throw.
                foreach (string arg in new List<string>(_params))
                {
                    string param = arg;
                    string value = null;
                    // The first '=' or ':' splits the name from the value. "m=12" gives "m" and
                    // "12". "apppath:X:\dir" gives "apppath" and "X:\dir", because later colons
                    // stay in the value.
                    int i = param.IndexOfAny(new char[] { '=', ':' });
                    if (i >= 0)
                    {
                        param = param.Substring(0, i);
                        value = arg.Substring(i + 1).Trim();
                    }

                    switch (param)
                    {
                        case "apppath":
                        case "basepath":
                            // Surrounding single or double quotes are stripped before the path is
                            // checked.
                            string val = value.Trim(new char[] { '\'', '"' });

                            // With the dialog enabled, an invalid path lets the user pick another
                            // system. fi then points at the frontend.mod that was found.
                            if (!_VerifyAppPath(val, out fi, true))
                            {
                                //error dealing with apppath was reported to the user. let's exit here
                                return;
                            }

                            // The application file is amsgui.dll in the directory that holds
                            // frontend.mod, which is either the given directory or its bin
                            // subfolder.
                            appPath = Path.Combine(fi.DirectoryName, "amsgui.dll");
                            _appPath = appPath;
                            // The entry is removed so it is not forwarded to a started process.
                            // StartDRADEREX adds its own -apppath where one is needed.
                            _params.Remove(arg);
                            appPathFound = true;
                            break;
                        case "localapppath":
                            // Only noted here. The entry stays in _params, where StartDRADEREX
                            // later validates and forwards it.
                            localStart = true;
                            break;
                        case "mand":
                        case "m":
                            // A non-numeric or missing value leaves the entry in _params, so it is
                            // forwarded unchanged. TryParse sets client to 0 in that case.
                            if (Int32.TryParse(value, out client))
                            {
                                _client = client;
                                _params.Remove(arg);
                            }
                            break;
                    }
                }

                // -localapppath without -apppath is rejected unless -nolocalstart is also given.
                if (localStart && !appPathFound)
                {
                    if (!_params.Any(p => p == "nolocalstart"))
                    {
                        // The exception is thrown inside the outer try, so it ends up as a message
                        // box and an event log entry.
                        throw new InvalidOperationException("Parameter '-localapppath' requires parameter '-apppath'.");
                    }
                }

                // Without an explicit path, the default lookup supplies the path and, unless -m
                // gave one, the client as well.
                if (String.IsNullOrEmpty(appPath))
                {
                    // get DRADEREX Client 4.x path
                    int bakMandant = client;
                    // The getter runs _GetDefaultAppPath only while _appPath is null. It can
                    // return null when no installation is found, which later opens the selection
                    // dialog.
                    appPath = DefaultAppPath;
                    _appPath = appPath;
                    // Example: -m=5 keeps 5. Without -m, client is 0, and the client stored by the
                    // default lookup is used.
                    client = (bakMandant != 0 ? bakMandant : this.DefaultClient);
                    _client = client;
                }


                // With the "l" option, each positional entry is an XML link file rather than an
                // address.
                if (_commands != null && _commands.Count > 0 && _params.Contains("l"))
                {
                    // batch processing of multiple links

                    bool wait = false;
                    foreach (string command in _commands)
                    {
                        // Pauses one second before the next start whenever the previous start
                        // reported a process id or a host start (-1). wait also carries over from
                        // one file to the next.
                        if (wait)
                        {
                            System.Threading.Thread.Sleep(1000);
                            wait = false;
                        }

                        FileInfo fileLocation = new FileInfo(command);
                        // A missing file ends the whole batch, including any files not yet
                        // processed.
                        if (!fileLocation.Exists)
                        {
                            MessageBox.Show(string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.The_file__0__does_not_exist_, command), AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }

                        DataSet ds = new DataSet();
                        // The XSD is an embedded resource and is loaded first. ReadXml with
                        // IgnoreSchema then fills its typed columns, such as client, which is cast
                        // to int below.
                        ResourceManager manager = new ResourceManager("DalreRel.Tools.LinkHelper.amslink.xsd", Assembly.GetExecutingAssembly());
                        string schema = manager.GetString("amslink.xsd");

                        ds.ReadXmlSchema(new StringReader(schema));
                        try
                        {
                            ds.ReadXml(fileLocation.FullName, XmlReadMode.IgnoreSchema);
                        }
                        catch (Exception ex)
                        {
                            // A parse failure is shown with the file name and its error message,
                            // and the batch stops.
                            MessageBox.Show(string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.The_file__0__is_not_of_the_correct_format_and_therefore_cannot_be_parsed__nError_Message___1_, fileLocation.FullName, ex.Message), AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }

                        // Each row of the amslink table is one link. address is read
                        // unconditionally, while system and client are optional.
                        DataTable backendConfig = ds.Tables["amslink"];

                        foreach (DataRow row in backendConfig.Rows)
                        {
                            if (wait)
                            {
                                System.Threading.Thread.Sleep(1000);
                                wait = false;
                            }

                            string address = (string)row["address"];
                            if (!row.IsNull("system"))
                            {
                                // system holds a directory, and the application file inside it is
                                // taken to be amsgui.dll.
                                appPath = Path.Combine((string)row["system"], "amsgui.dll");
                            }
                            else
                            {
                                // Rows without system or client fall back to the defaults, not to
                                // the values of the previous row.
                                appPath = DefaultAppPath;
                            }
                            if (!row.IsNull("client"))
                            {
                                client = (int)row["client"];
                            }
                            else
                            {
                                client = DefaultClient;
                            }

                            int processIdCreated;
                            // Each row is started separately, with its own system and client.
                            StartDRADEREX(address, appPath, client, IntPtr.Zero, out processIdCreated, out hwnd);

                            wait = (processIdCreated != 0);

                        }

                    }
                    // Batch mode ends here, so the options handled below (forcenewinstance,
                    // setdefault, selectsystem) have no effect on it.
                    return;
                }

                // The entry is removed so it is not forwarded as an argument. The field keeps the
                // choice for StartDRADEREX.
                if (_params.Contains("forcenewinstance"))
                {
                    _params.Remove("forcenewinstance");
                    _forceNewInstance = true;
                }

                // The path is saved as the default only if it verifies. This check shows no
                // dialog.
                if (_params.Contains("setdefault") && _VerifyAppPath(appPath, out fi, false))
                {
                    // set default system
                    TelraTix.SetDefaultSystem(appPath);
                    _appPath = appPath;
                }

                // The dialog opens when requested, or when no usable path exists. Cancelling ends
                // Invoke without starting anything.
                if (_params.Contains("selectsystem") || (String.IsNullOrEmpty(appPath)  || !_VerifyAppPath(appPath, out fi, false)))
                {
                    // select system dlg
                    SelectSystemDialog ssDlg = new SelectSystemDialog(appPath, client);
                    ssDlg.ShowDialog();
                    if (ssDlg.DialogResult == DialogResult.Cancel)
                    {
                        return;
                    }

                    // If the dialog returns OK but no client is selected, the previous appPath and
                    // client are kept.
                    if (ssDlg.SelectedClient != null)
                    {
                        _appPath = ssDlg.SelectedClient.Backend.BinPath;
                        _client = ssDlg.SelectedClient.Id;

                        // Use the client selected by the user in the select system dialog
                        appPath = DefaultAppPath;
                        // DefaultAppPath and DefaultClient now return the fields written just
                        // above, so appPath becomes the selected backend's BinPath and client
                        // becomes its id.
                        client = DefaultClient;
                    }

                    // The entry is removed so the dialog request is not forwarded to a started
                    // process.
                    _params.Remove("selectsystem");
                }

                // create draderex instance
                if (_commands == null || _commands.Count == 0)
                {

                    int processIdCreated;
                    // An empty array passes no addresses. A running instance is bound but asked to
                    // open nothing, or a new process starts with options only.
                    StartDRADEREX(new string[] { }, appPath, client, IntPtr.Zero, out processIdCreated, out hwnd);
                }
                else
                {

                    bool wait = false;

                    // Addresses without a system part are opened together in one call, using the
                    // resolved default path and client.
                    var commandsNotSystemQualified = _commands.Where(command => !DraderexUrl.CreateEx(command).IsSystemQualified);
                    // Each system-qualified link gets its own call, since each link may name a
                    // different system and client.
                    var commandsSystemQualified = _commands.Where(command => !commandsNotSystemQualified.Contains(command));

                    // links without system or addreses without protocol

                    if (commandsNotSystemQualified.Any())
                    {

                        int processIdCreated;
                        // ToList makes a mutable list because StartDRADEREX removes and rewrites
                        // entries.
                        StartDRADEREX(commandsNotSystemQualified.ToList(), appPath, client, IntPtr.Zero, out processIdCreated, out hwnd);

                        if (processIdCreated != 0)
                        {
                            wait = true;
                        }

                    }

                    // system-qualified links (e.g. entries from openLink.asc)

                    foreach (var command in commandsSystemQualified)
                    {

                        // The same one-second pause as in batch mode, applied only after a call
                        // that reported a start.
                        if (wait)
                        {
                            System.Threading.Thread.Sleep(1000);
                            wait = false;
                        }

                        int processIdCreated;
                        StartDRADEREX(command, appPath, client, IntPtr.Zero, out processIdCreated, out hwnd);

                        if (processIdCreated != 0)
                        {
                            wait = true;
                        }

                    }


                }

            }
            catch (Exception ex)
            {
                // Any exception in Invoke, including those from StartDRADEREX, is shown to the
                // user and logged instead of propagating.
                MessageBox.Show(ex.Message, AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Tools.WriteToDraderexEventLog(EventLogEntryType.Error, string.Format("Error in TelraTix: {0}{1}{1}{2}", ex.Message, Environment.NewLine, ex.ToString()));
            }
        }


        #endregion M: Invoke


        #region prop: DefaultAppPath

        /// <summary>
        /// Retrieve application path and name.
        /// </summary>
        /// <remarks>Only DalreRel Backend 4.x is supported by this helper application.</remarks>
        /// 
        public string DefaultAppPath
        {
            get
            {
                // The lookup runs only while _appPath is null. Once Invoke or the dialog has
                // written _appPath, the getter just returns it.
                if (_appPath == null)
                {
                    _GetDefaultAppPath();
                }

                return _appPath;
            }
        }

        /// <summary>
        /// Returns _client as it is. The value is meaningful only after -m parsing, a default
        /// lookup or a selection has set it.
        /// </summary>
        public int DefaultClient
        {
            get
            {
                return _client;
            }
        }
        #endregion


        #region M: StartDRADEREX


        /// <summary>
        /// Wraps the single address in a List so the list overload can remove and rewrite entries.
        /// </summary>
        public void StartDRADEREX(string address, string appPath, int clientId, IntPtr hwndParent, out int processIdCreated, out IntPtr hwnd)
        {
            StartDRADEREX(new List<string> { address }, appPath, clientId, hwndParent, out processIdCreated, out hwnd);
        }


        /// <summary>
        /// Resolves each address, then either hands the remaining addresses to a running instance
        /// or starts a new process. processIdCreated is 0 when nothing was started, the process id
        /// for a direct start, and -1 when a deployment host performed the start or copy.
        /// </summary>
        public void StartDRADEREX(IList<string> addresses, string appPath, int clientId, IntPtr hwndParent, out int processIdCreated, out IntPtr hwnd)
        {
            // Both outputs are set first, so every early return leaves them defined.
            processIdCreated = 0;
            hwnd = IntPtr.Zero;

            FileInfo fi;

            #region DRADEREX file URL addresses

            if (addresses != null) // addresses can be null or empty (null causes activating dashboard, empty causes no activity)
            {
                for (int i = 0; i < addresses.Count; i++)
                {

                    // If we get an amsfile URI, handle it here directly and remove is so it doesn't get passed to amsgui.
                    if (addresses[i].StartsWith("amsfile:", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Example: "amsfile:a%20b/c.txt" becomes "a b\c.txt" after URL decoding
                        // and slash conversion.
                        string completePath = addresses[i].Substring("amsfile:".Length);
                        completePath = HttpUtility.UrlDecode(completePath).Replace("/", "\\");
                        // A missing target is reported only as a warning. The entry is still
                        // removed below.
                        if (!Directory.Exists(completePath) && !File.Exists(completePath))
                        {
                            MessageBox.Show(string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Address___0___cannot_be_opened__1, completePath, new Win32Exception(2).Message), 
                                AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {

                            using (Process process = new Process())
                            {
                                string processPath = "explorer";
                                // The full path is quoted so explorer receives it as one argument
                                // even when it contains spaces.
                                process.StartInfo = new ProcessStartInfo(processPath, "\"" + Path.GetFullPath(completePath) + "\"");
                                process.StartInfo.UseShellExecute = false;
                                try
                                {
                                    process.Start();
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Error_starting_up_application__Unable_to_create_process_from_executable__0____1_, processPath, ex.Message), 
                                        AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }

                        }

                        // remove URL from list
                        addresses.RemoveAt(i);
                        // Stepping i back keeps the loop on the entry that moved into the removed
                        // slot.
                        i--;

                        // When the removed entry was the last one, nothing remains to open. The
                        // method returns without starting or contacting the application.
                        if (addresses.Count > 0)
                        {
                            continue;
                        }
                        else
                        {
                            return;
                        }

                    }
                    else if (DraderexUrl.IsDraderexUrl(addresses[i]) || !addresses[i].Contains("://"))
                    {

                        var url = DraderexUrl.CreateEx(addresses[i]);
                        if (url.IsSystemQualified)
                        {
                            // A system-qualified link overrides the appPath and clientId arguments
                            // with its own system and client.
                            Backend backend = TelraTix.GetSystem(url.BackendAlias);
                            Client client = null;
                            if (backend != null)
                            {
                                appPath = backend.BinPath;
                                // A client alias, when present, is used instead of the numeric
                                // client id.
                                if (!String.IsNullOrEmpty(url.ClientAlias))
                                {
                                    client = backend.GetClient(url.ClientAlias);
                                }
                                else
                                {
                                    client = backend.GetClient(url.ClientId);
                                }
                                if (client != null)
                                {
                                    clientId = client.Id;
                                }
                            }

                            // Either the system alias or the client is unknown. The user can
                            // cancel, or pick a system, in which case the link is rewritten to the
                            // chosen one.
                            if (backend == null || client == null)
                            {
                                var formattedServiceAlias = url.ToString(DraderexUrlFormat.Protocol | DraderexUrlFormat.BackendAlias | DraderexUrlFormat.ClientAlias | DraderexUrlFormat.Service);
                                var messageString =
                                    backend != null
                                        ? string.Format(Resources.The_link___0___could_not_be_started__The_client_configuration_of_system___1___does_not_contain_a_definition_for_client___2___, formattedServiceAlias, url.BackendAlias, url.ClientAlias)
                                        : string.Format(Resources.The_link___0___could_not_be_started__The_system___1___is_not_present_in_the_startup_configuration_, formattedServiceAlias, url.BackendAlias);
                                var response = MessageBox.Show(messageString, Resources.Unable_to_open_link, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                if (response == DialogResult.Cancel)
                                {
                                    hwnd = IntPtr.Zero;
                                    processIdCreated = 0;
                                    return;
                                }

                                // The dialog starts preselected with the current appPath and
                                // clientId.
                                var ssDlg = new SelectSystemDialog(appPath, clientId);
                                ssDlg.ShowDialog();
                                if (ssDlg.DialogResult == DialogResult.OK && ssDlg.SelectedClient != null)
                                {
                                    backend = ssDlg.SelectedClient.Backend;
                                    client = ssDlg.SelectedClient;
                                    appPath = backend.BinPath;
                                    clientId = client.Id;
                                    url.BackendAlias = backend.Alias;
                                    url.ClientAlias = client.Alias; // might be empty, target system will then select it.
                                }
                                else
                                {
                                    hwnd = IntPtr.Zero;
                                    processIdCreated = 0;
                                    return;
                                }

                            }

                        }
                        
                        // Every handled address is replaced by the URL object's text form,
                        // including any aliases changed by the dialog.
                        addresses[i] = url.ToString();

                    }

                }
            }

            #endregion


            // appPath may be a file, a directory or a missing path. The branches below map all
            // three cases to a frontend.mod check.
            fi = new FileInfo(appPath);
            if (!fi.Exists)
            {
                if (Directory.Exists(appPath))
                {
                    // An existing directory gets amsgui.dll appended, and _VerifyAppPath then
                    // searches that file's directory.
                    appPath = Path.Combine(appPath, "amsgui.dll");
                }
                else
                {
                    // A path that is neither a file nor a directory falls back to its parent
                    // directory.
                    appPath = fi.DirectoryName;
                }

                if (!_VerifyAppPath(appPath, out fi, true))
                {
                    //error dealing with apppath was reported to the user. let's exit here
                    return;
                }
            }
            // From here on, appPath is always amsgui.dll in the directory of the verified file fi.
            appPath = Path.Combine(fi.DirectoryName, "amsgui.dll");

            // If TelraTix.CheckSystemStartable returns false for fi's full path, the call ends
            // with nothing started.
            if (!TelraTix.CheckSystemStartable(fi.FullName))
            {
                return;
            }
            
            #region instance check
            // Stays true when a running instance accepted the addresses, which suppresses the new
            // process below.
            bool createNewInstance = true;
            if (!_forceNewInstance)
            {

                try
                {

                    //DalreRel Menu supports single instance
                    string monikerString = appPath;
                    // Example: with clientId 7 the moniker is "<dir>\amsgui.dll?client=7". With 0
                    // the bare path is used.
                    if (clientId != 0)
                    {
                        monikerString += "?client=" + clientId.ToString();
                    }
                    object obj = Helper.BindToMoniker(monikerString);
                    IAMSApplication app = ((IAMSApplication)(obj));

                    // Each address is opened in the bound instance. hwnd ends as the result of the
                    // last Open2 call.
                    foreach (string address in addresses)
                    {
                        hwnd = app.Open2(address, hwndParent);

                        if (hwnd != IntPtr.Zero)
                        {
                            _SetForegroundWindow(hwnd);
                        }
                    }
                    Marshal.ReleaseComObject(obj);


                }
                catch (COMException ex)
                {
                    // The three codes in the first group clear createNewInstance, and that is what
                    // makes the block below start a process. Every other code leaves the flag set,
                    // so nothing more is started. Only COM exceptions are caught here; others
                    // propagate to the caller.
                    switch (ex.ErrorCode)
                    {
                        case -2147221014:
                        case -2147221018:
                        case unchecked((int)0x80004005): // E_FAIL
                            createNewInstance = false;
                            break;
                        case -2147023170:
                            break;
                        case unchecked((int)0x80010105): // RPC_E_SERVERFAULT
                            MessageBox.Show(string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Address___0___cannot_be_opened__1, string.Join(" ", addresses), ex.ToString()),
                                AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        default:
                            MessageBox.Show(ex.ToString(),
                                AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                    }

                }
            }
            #endregion

            #region new instance creation
            // Reached when a new instance is forced, or after a binding failure in the first error
            // group.
            if (_forceNewInstance || !createNewInstance)
            {
                Configuration configuration = null;
                var draderexDirectory = Path.Combine(fi.DirectoryName, "draderex.exe");
                var frontendDirectory = Path.Combine(fi.DirectoryName, "amsgui.dll");
                // Stays empty unless a deployment manifest is found next to the system. Only a
                // found manifest can enable a deployment host start.
                var installationManifest = String.Empty;
                var useManifestDeploymentHost = false;
                #region append "localapppath" parameter

                // Without -nolocalstart or an explicit local path, a configured local copy of this
                // system is added automatically as localapppath.
                if
                (
                        ! _params.Any(p => p == "nolocalstart" || p.StartsWith("localapppath:") || p.StartsWith("localapppath="))
                )
                {
                    if (configuration == null)
                    {
                        configuration = new Configuration();
                    }
                    var backendNetwork = new Backend(fi.DirectoryName);
                    // The network system is matched against the configured backends with the
                    // Backend == operator.
                    var backendLocal = configuration.Backends.FirstOrDefault(b => b == backendNetwork);
                    if (backendLocal != null && !String.IsNullOrEmpty(backendLocal.LocalPath))
                    {
                        _params.Add(string.Format(@"localapppath=""{0}""", backendLocal.LocalPath)); // *not* "-", because <= Version 5.1 (e.g. 5.1.10.3959) would not interpret it correctly!
                    }
                }
                #endregion
                #region adjust draderex.exe/amsgui.dll search path

                // Evaluated after the possible append above. An automatically added local path
                // therefore leads into the validation branch instead of the manifest search.
                if
                (
                    _params.Any(p => p == "nolocalstart") || 
                    (! _params.Any(p => p.StartsWith("localapppath:") || p.StartsWith("localapppath=")))
                )
                {
                    // Example: for "<root>\bin\amsgui.dll" the manifest looked for is
                    // "<root>\draderex.application". For "<root>\sys1\amsgui.dll" it is
                    // "<root>\sys1.application".
                    if (string.Equals(fi.Directory.Name, "bin", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string applicationPath = Path.Combine(fi.DirectoryName, @"..\draderex.application");
                        if (System.IO.File.Exists(applicationPath))
                        {
                            installationManifest = applicationPath;
                        }
                    }
                    else
                    {
                        string applicationPath = Path.Combine(fi.DirectoryName, string.Format(@"..\{0}.application", fi.Directory.Name));
                        if (System.IO.File.Exists(applicationPath))
                        {
                            installationManifest = applicationPath;
                        }
                    }

                    if (!String.IsNullOrEmpty(installationManifest))
                    {
                        // The manifest path is normalized to a full, lower-case path before being
                        // handed to a host dialog.
                        installationManifest = System.IO.Path.GetFullPath(installationManifest).ToLowerInvariant();

                        var manifestAppDirectoryInfo = new FileInfo(ClickOnceHost.GetApplicationManifestPathFromDeploymentManifest(installationManifest));
                        var appDirectoryInfo = new FileInfo(appPath);
                        // The host is used only when the deployment manifest's application
                        // manifest lies in the same directory as appPath. Otherwise the direct
                        // start below is used.
                        useManifestDeploymentHost = String.Equals(manifestAppDirectoryInfo.Directory.FullName, appDirectoryInfo.Directory.FullName, StringComparison.OrdinalIgnoreCase);
                    }

                }
                else
                {
                    // Verify the local copy given by "localapppath".

                    var localapppath = _params.Where(p => p.StartsWith("localapppath:") || p.StartsWith("localapppath=")).First();
                    // Splitting at the first ':' or '=' only, so "localapppath=X:\local" keeps
                    // "X:\local" intact. Quotes are trimmed next.
                    var localapppathParts = localapppath.Split(new char[] { ':', '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (localapppathParts.Length != 2)
                    {
                        throw new ArgumentException(string.Format("Invalid parameter 'localapppath'. Value '-{0}' contains no valid path.", localapppath));
                    }
                    localapppath = localapppathParts[1].Trim('"');

                    if (!Directory.Exists(localapppath))
                    {
                        throw new DirectoryNotFoundException(string.Format("Invalid parameter 'localapppath'. Directory '{0}' not found.", localapppath));
                    }

                    bool networkLauncherManifestExists = System.IO.File.Exists(Path.Combine(fi.DirectoryName, "draderex.Launcher.exe.manifest"));
                    bool localLauncherManifestExists = System.IO.File.Exists(Path.Combine(localapppath, "draderex.Launcher.exe.manifest"));
                    // A local copy is rejected if mandant.ini exists in it or in its parent
                    // directory.
                    if (System.IO.File.Exists(Path.Combine(localapppath, "mandant.ini")) || System.IO.File.Exists(Path.Combine(localapppath, @"..\mandant.ini")))
                    {
                        throw new InvalidOperationException(string.Format("Invalid parameter 'localapppath'. Local directory '{0}' or parent directory contains 'mandant.ini'.", localapppath));
                    }

                    // When the network system has a launcher manifest, the local copy must have
                    // one whose text is identical, compared ordinally after reading both as UTF-8.
                    if (    networkLauncherManifestExists && ! localLauncherManifestExists)
                    {
                        throw new InvalidOperationException(string.Format("Invalid parameter 'localapppath'. Local directory '{0}' contains no manifest.", localapppath));
                    }

                    if (networkLauncherManifestExists && localLauncherManifestExists)
                    {
                        string networkLauncherManifestContents = System.IO.File.ReadAllText(Path.Combine(fi.DirectoryName, "draderex.Launcher.exe.manifest"), System.Text.Encoding.UTF8);
                        string localLauncherManifestContents = System.IO.File.ReadAllText(Path.Combine(localapppath, "draderex.Launcher.exe.manifest"), System.Text.Encoding.UTF8);
                        if (String.CompareOrdinal(networkLauncherManifestContents, localLauncherManifestContents) != 0)
                        {
                            throw new InvalidOperationException(
                                string.Format(
                                @"Contents of network manifest '{0}' and local manifest '{1}' are different.",
                                Path.Combine(fi.DirectoryName, "draderex.Launcher.exe.manifest"),
                                Path.Combine(localapppath, "draderex.Launcher.exe.manifest")
                                )
                                );
                        }
                    }

                }
                #endregion
                // Example: addresses "a b" and "c", client 3 and the remaining option nolocalstart
                // give "\"a b\" c -mand:03 -nosplash -startfromhtmlapp -nolocalstart".
                string arguments = string.Empty;
                foreach (string address in addresses)
                {
                    // Only addresses containing a space are quoted. A null entry adds just a
                    // space.
                    if (address != null && address.Contains(" "))
                    {
                        arguments += string.Format(@"""{0}"" ", address);
                    }
                    else
                    {
                        arguments += string.Format(@"{0} ", address);
                    }
                }

                if (clientId == 0)
                {
                    arguments = string.Format("{0} -nosplash -startfromhtmlapp", arguments.Trim());
                }
                else
                {
                    // The {1:00} format pads to at least two digits: 5 becomes "05", and 123 stays
                    // "123".
                    arguments = string.Format("{0} -mand:{1:00} -nosplash -startfromhtmlapp", arguments.Trim(), clientId);
                }

                foreach (string param in _params)
                {
                    // All remaining options except "l" are forwarded with a leading dash. An
                    // option containing a space is quoted as a whole, dash included.
                    if (param != "l")
                    {
                        if (param.IndexOf(' ') < 0)
                        {
                            arguments += " -" + param;
                        }
                        else
                        {
                            arguments += string.Format(@" ""-{0}""", param);
                        }
                    }
                }

                bool copyLocalOnly = _params.Any(p => p == "copylocalonly");
                string copyLocalOnlyResultsTo = null;
                string resultsFileParam = _params.FirstOrDefault(p => p.StartsWith("copylocalonlyresultsto:") || p.StartsWith("copylocalonlyresultsto="));
                if (resultsFileParam != null)
                {
                    // Split yields one or two parts. The union with a one-element null array makes
                    // index 1 exist, so an option without a value yields null instead of an index
                    // error.
                    copyLocalOnlyResultsTo = resultsFileParam.Split(new char[] { ':', '=' }, 2, StringSplitOptions.RemoveEmptyEntries).Union(new string[1]).ToArray()[1];
                }

                
                #region application host usage
                
                // Every path inside this branch returns, whether it succeeds or fails.
                if (useManifestDeploymentHost)
                {
                    // A missing key makes GetValue return null, which is treated as 0 and selects
                    // the ClickOnce host instead.
                    if (Convert.ToInt32(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\draderex.erp\ManifestDeployment", "Enabled", 0) ?? 0) != 0)
                    {
                        #region ManifestDeploymentHost usage

                        using (var deploymentHostDlg = new ManifestDeploymentHostDialog(installationManifest))
                        {

                            bool deploymentHostMethodRetVal = false;
                            // In a non-interactive session no dialog can be shown, so installation
                            // runs directly.
                            if (! Environment.UserInteractive)
                            {
                                deploymentHostMethodRetVal = deploymentHostDlg.ManifestDeploymentHost.Install();
                            }
                            else
                            {
                                var dialogResult = deploymentHostDlg.ShowDialog();
                                deploymentHostMethodRetVal = (dialogResult == DialogResult.OK);

                            }

                            // A failure with an exception shows that exception's message. A
                            // failure without one is reported as a cancellation.
                            if (!deploymentHostMethodRetVal)
                            {
                                string errorMessage = null;
                                if (deploymentHostDlg.ManifestDeploymentHost.Exception != null)
                                {
                                    Trace.TraceError(deploymentHostDlg.ManifestDeploymentHost.Exception.ToString());
                                    errorMessage = string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Error_creating_local_copy_of_draderex_backend__0, deploymentHostDlg.ManifestDeploymentHost.Exception.Message);
                                }
                                else
                                {
                                    Trace.TraceWarning(global::DalreRel.Tools.LinkHelper.Properties.Resources.Application_deployment_has_been_cancelled_);
                                    errorMessage = string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Error_creating_local_copy_of_draderex_backend__0, global::DalreRel.Tools.LinkHelper.Properties.Resources.Application_deployment_has_been_cancelled_);
                                }
                                MessageBox.Show(errorMessage, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            if (copyLocalOnly)
                            {
                                // Do not start newly created local copy; just report location.
                                WriteCopyLocalOnlyResultsTo(deploymentHostDlg.ManifestDeploymentHost.TargetApplicationManifestAbsoluteDirectory, copyLocalOnlyResultsTo);

                                // -1 marks a completed host action that has no process id. Callers
                                // treat it as nonzero and pause before the next start.
                                processIdCreated = -1;
                                return;
                            }


                            // The entire argument string is passed as a single array element.
                            if (!deploymentHostDlg.ManifestDeploymentHost.Execute(new[] { arguments }))
                            {
                                Trace.TraceError(deploymentHostDlg.ManifestDeploymentHost.Exception.ToString());
                                string errorMessage = string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Error_executing_local_copy_of_draderex_backend__0, deploymentHostDlg.ManifestDeploymentHost.Exception.Message);
                                MessageBox.Show(errorMessage, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            processIdCreated = -1;
                            return;


                        #endregion
                        }

                    }
                    else
                    {

                        #region ClickOnce Host usage

                        // This dialog is always shown, and only a result of OK continues.
                        using (var clickOnceHostDlg = new ClickOnceHostDialog(installationManifest))
                        {

                            var dialogResult = clickOnceHostDlg.ShowDialog();
                            if (dialogResult != DialogResult.OK)
                            {
                                string errorMessage = null;
                                if (clickOnceHostDlg.ClickOnceHost.Exception != null)
                                {
                                    Trace.TraceError(clickOnceHostDlg.ClickOnceHost.Exception.ToString());
                                    errorMessage = string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Error_creating_local_copy_of_draderex_backend__0, clickOnceHostDlg.ClickOnceHost.Exception.Message);
                                }
                                else
                                {
                                    Trace.TraceWarning(global::DalreRel.Tools.LinkHelper.Properties.Resources.Application_deployment_has_been_cancelled_);
                                    errorMessage = string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Error_creating_local_copy_of_draderex_backend__0, global::DalreRel.Tools.LinkHelper.Properties.Resources.Application_deployment_has_been_cancelled_);
                                }
                                MessageBox.Show(errorMessage, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                                return;
                            }

                            if (copyLocalOnly) // Do not start newly created local copy; just report location.
                            {
                                // Here the reported value is the host's ShortcutAppId rather than
                                // a directory.
                                WriteCopyLocalOnlyResultsTo(clickOnceHostDlg.ClickOnceHost.ShortcutAppId, copyLocalOnlyResultsTo);

                                processIdCreated = -1;
                                return;
                            }


                            bool result = clickOnceHostDlg.ClickOnceHost.Execute(new[] { arguments });

                            if (!result)
                            {
                                Trace.TraceError(clickOnceHostDlg.ClickOnceHost.Exception.ToString());
                                string errorMessage = string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Error_executing_local_copy_of_draderex_backend__0, clickOnceHostDlg.ClickOnceHost.Exception.Message);
                                MessageBox.Show(errorMessage, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            processIdCreated = -1;
                            return;


                        #endregion
                        }

                    }

                }
                #endregion application host usage

                // copylocalonly without a deployment host copies nothing and starts nothing.
                if (copyLocalOnly)
                {
                    return;
                }

                // Both host branches return on every path, so this point is reached only when no
                // host is used.
                if (!useManifestDeploymentHost)
                {
                    using (var process = new Process())
                    {
                        // The default value of this App Paths key names the registered menu
                        // executable. It is used only when amsgui.dll also exists in the system
                        // directory.
                        string processPath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\DRADEREXMenu.exe", null, null) as string;

                        if ((String.IsNullOrEmpty(processPath)) || (!File.Exists(frontendDirectory)))
                        {
                            // Fallback: the system's own draderex.exe runs directly and receives
                            // -forcenetworkstart.
                            processPath = draderexDirectory;
                            arguments = string.Format("{0} -forcenetworkstart", arguments);
                        }
                        else
                        {
                            // The registered menu executable receives the system directory through
                            // -apppath.
                            arguments = string.Format(@"{0} -apppath:""{1}""", arguments, Path.GetDirectoryName(draderexDirectory));
                        }

                        process.StartInfo = new System.Diagnostics.ProcessStartInfo(processPath, arguments);
                        process.StartInfo.UseShellExecute = false;
                        try
                        {
                            process.Start();
                            // Only a successful start reports a process id. A failed start shows a
                            // warning and leaves processIdCreated at 0.
                            processIdCreated = process.Id;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(string.Format(global::DalreRel.Tools.LinkHelper.Properties.Resources.Error_starting_up_application__Unable_to_create_process_from_executable__0____1_, processPath, ex.Message),
                                AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }

            #endregion

        }


        #endregion M: StartDRADEREX 


        #region M: WriteCopyLocalOnlyResultsTo

        /// <summary>
        /// Writes the location of the local copy to the given results file, unless that file exists already.
        /// </summary>
        private void WriteCopyLocalOnlyResultsTo(string localPath, string copyLocalOnlyResultsTo)
        {
            if (!string.IsNullOrEmpty(copyLocalOnlyResultsTo))
            {
                // Write local path to specified file
                try
                {
                    // Quotes are removed and %VAR% references expanded before the path is used.
                    copyLocalOnlyResultsTo = Environment.ExpandEnvironmentVariables(copyLocalOnlyResultsTo.Replace("\"", ""));
                    if (!File.Exists(copyLocalOnlyResultsTo))
                    {
                        // ASCII encoding writes any non-ASCII character of the path as '?'. A null
                        // path produces an empty file.
                        byte[] resultBytes = Encoding.ASCII.GetBytes(localPath ?? string.Empty);
                        // WriteThrough asks the OS to write directly to the file instead of
                        // leaving data in its caches.
                        FileStream stream = File.Create(copyLocalOnlyResultsTo, resultBytes.Length, FileOptions.WriteThrough);
                        stream.Write(resultBytes, 0, resultBytes.Length);
                        stream.Close();
                        Trace.TraceInformation("Information: Created a local copy in '" + localPath + "' and reported to '" + copyLocalOnlyResultsTo + "'");
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only traced. The caller still treats the local copy as done.
                    Trace.TraceError("Error: WriteCopyLocalOnlyResultsTo failed.\r\n" + ex.Message);
                }
            }
        }

        #endregion


        #region M: GetInstallFolderName

        /// <summary>
        /// Get suffix for local installation folder, unless normal installation artifacts are encountered
        /// </summary>
        /// <remarks>If artifacts of normal installations are found, an empty string is returned.</remarks>
        /// <returns></returns>
        [Obsolete("Invoker.GetInstallFolderName() is obsolete. Use TelraTix.GetInstallFolderName() instead.", false)]
        public static string GetInstallFolderName()
        {
            // Forwards unchanged to TelraTix.GetInstallFolderName.
            return TelraTix.GetInstallFolderName();
        }
        #endregion

        /// <summary>
        /// search registry and config files to find the draderex.Client
        /// </summary>
        /// <returns></returns>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, ControlDomainPolicy = true)]
        private bool _GetDefaultAppPath()
        {
            // Fills _appPath and _client. DefaultAppPath reads the field afterwards and ignores
            // the return value.
            string path = "";
            FileInfo install = null;
            bool isSetupConfiguration = false;

            // The stored default system supplies the path and writes _client directly through the
            // out argument.
            path = TelraTix.GetDefaultSystem(out _client);

            // check setup.location configuration
            if (path == null || path == string.Empty)
            {
                // Marks that the path comes from the install ini, which allows its NetworkPath
                // entry to be repaired below.
                isSetupConfiguration = true;

                install = TelraTix.GetInstallIni();

                if (install.Exists)
                {
                    StringBuilder replyPath = new StringBuilder(260);

                    // Keys are tried in the order NetworkPath, InstallationSource, SetupExeDir,
                    // and the first non-blank value wins. Values longer than the 260-character
                    // buffer are cut off.
                    _GetPrivateProfileString("Install", "NetworkPath", "", replyPath, 260, install.FullName);

                    if ((path = replyPath.ToString().TrimEnd()) == "")
                    {
                        _GetPrivateProfileString("Install", "InstallationSource", "", replyPath, 260, install.FullName);
                        if ((path = replyPath.ToString().TrimEnd()) == "")
                        {
                            _GetPrivateProfileString("Install", "SetupExeDir", "", replyPath, 260, install.FullName);
                            path = replyPath.ToString().TrimEnd();
                        }
                    }

                    // Walks up from the configured path to the first directory that holds
                    // mandant.ini directly or in bin. Example: from "<root>\a\b" it checks b, then
                    // a, then root, and ends with "" once the parent is null.
                    while (path != "")
                    {

                        if (File.Exists(path + @"\mandant.ini") || File.Exists(path + @"\bin\mandant.ini"))
                            break;

                        DirectoryInfo pathInfo = new DirectoryInfo(path).Parent;

                        if (pathInfo == null)
                        {
                            path = "";
                        }
                        else
                        {
                            path = pathInfo.FullName;
                        }

                    }


                }

            }

            FileInfo fi;
            // An empty path is checked without a dialog and simply fails, so _appPath stays null.
            if (_VerifyAppPath(path, out fi, false))
            {
                // When the verified directory differs from the configured path, NetworkPath is
                // rewritten, compared case-insensitively. This happens, for example, when
                // frontend.mod was found in a bin subfolder.
                if (isSetupConfiguration && string.Compare(fi.DirectoryName, path, true) != 0)
                {
                    // repair setup location configuration
                    _WritePrivateProfileString("Install", "NetworkPath", fi.DirectoryName, install.FullName);
                }

                // OK
                _appPath = Path.Combine(fi.DirectoryName, "amsgui.dll");
                return true;

            }

            return false;
        }


        /// <summary>
        /// Looks for frontend.mod in a directory or its bin subfolder, and on success frontend is
        /// that file. With showSelectSystemDlg, the user can try other systems until one verifies.
        /// Cancelling, or choosing nothing, yields false.
        /// </summary>
        private bool _VerifyAppPath(string appPath, out FileInfo frontend, bool showSelectSystemDlg)
        {
            DirectoryInfo dir = null;

            frontend = null;

            if (!string.IsNullOrEmpty(appPath))
            {
                // An existing file means its directory is used, and an existing directory is used
                // itself. Anything else is treated as a file path and its parent is taken.
                if (File.Exists(appPath))
                {
                    dir = new FileInfo(appPath).Directory;
                }
                else
                {
                    if (Directory.Exists(appPath))
                    {
                        dir = new DirectoryInfo(appPath);
                    }
                    else
                    {
                        dir = new FileInfo(appPath).Directory;
                    }
                }
            }


            // Without the dialog the loop runs once. With the dialog, each selection is checked
            // again.
            while (true)
            {

                if (dir != null)
                {

                    frontend = new FileInfo(dir.FullName + "\\frontend.mod");
                    if (frontend.Exists)
                    {
                        return true;
                    }
                    else
                    {
                        frontend = new FileInfo(dir.FullName + "\\bin\\frontend.mod");
                        if (frontend.Exists)
                        {
                            return true;
                        }

                    }

                }

                if (showSelectSystemDlg)
                {
                    // The dialog starts at the failing directory, or at none when appPath was
                    // empty, with client 0.
                    SelectSystemDialog ssDlg = new SelectSystemDialog(dir == null ? null : dir.FullName, 0);
                    ssDlg.ShowDialog();
                    if (ssDlg.DialogResult == DialogResult.Cancel)
                    {
                        return false;
                    }

                    if (ssDlg.SelectedClient != null)
                    {
                        dir = new DirectoryInfo(ssDlg.SelectedClient.Backend.BinPath);
                        continue;
                    }

                }

                // Reached when the dialog closes without Cancel but with no selection, or when no
                // dialog is allowed.
                break;

            }

            return false;
        }


    }
}
