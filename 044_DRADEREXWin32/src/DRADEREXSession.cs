/*
 * Wraps a native library, pritatec.dll, in a COM-visible session object that loads it, starts it,
 * logs a user on and forwards UI, configuration and window calls to PritaTec entry points. Most
 * session state is static, so every instance in the process shares one opened system, one
 * logged-in user and the culture and version read from the library, while each instance keeps its
 * own opened/loggedIn flags and last error. Open or Open2 must succeed before Logon, and most
 * forwarding calls check that they run on the thread pinned by _ValidateThreadIsMainThread or the
 * first Open2. _openSema counts outstanding opens, and the library is terminated and freed only
 * when the last matching Close runs. Optional entry points are probed when first called, and a
 * missing export switches off a per-instance flag so later calls return a default.
 * CreateDataContainer steps down through contract versions until the native side accepts one.
 */
namespace DRADEREX.Win32
{
    using DalreRel.Tools.LinkHelper;
    using static syneNor.Win32.Interop.Kernel32;
    using static syneNor.Win32.Interop.Ole32;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// COM clients create this class under the fixed class id and reach it only through the
    /// interfaces it implements, because ClassInterfaceType.None generates no class interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("F04C7A4C-90E9-11D2-8A40-00A0C91D1F13")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class DRADEREXSession : IAMSSession, IDisposable
    {
        /// <summary>
        /// Only the first live instance becomes Current; later ones leave it alone. Each instance
        /// starts closed and logged out even when the system is already open, so it must call Open
        /// and Logon itself, which then just join the shared session.
        /// </summary>
        public DRADEREXSession()
        {
            lock (_initLock)
            {
                if (Current == null)
                {
                    Current = this;
                }
            }

            this.lastError = null;
            this.opened = false;
            this.loggedIn = false;
            // Stays Unspecified until Open2 asks the native side, and CreateDataContainer later
            // overwrites it with the version it negotiates.
            this.DataContainerVersion = DataContainerVersion.Unspecified;
        }

        /// <summary>
        /// Runs once before the type is first used. _culture starts as the current culture because
        /// Logon keeps it for older DLLs when it is English or German, and _systemCulture starts as
        /// the installed UI culture until Open2 reads a system language.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static DRADEREXSession()
        {
            _hLib = IntPtr.Zero;
            _openSema = 0;
            _opened = false;
            _systemPath = null;
            _localBinPath = null;
            _loggedIn = false;
            _client = 0;
            _userName = null;
            _systemLogon = false;
            _project = string.Empty;
            _appName = string.Empty;
            _culture = CultureInfo.CurrentCulture;
            _version = null;
            _isDev = false;
            _isPresentation = false;
            _systemCulture = CultureInfo.InstalledUICulture;

            Forms.DataContainer.SetupFactory();
        }

        /// <summary>
        /// Holds the first instance created since the last time Current was cleared; disposing that
        /// instance sets it to null, and the next constructed instance takes its place.
        /// </summary>
        public static DRADEREXSession Current { get; private set; }

        /// <summary>
        /// Dispose(false) skips Close, so the finalizer never tears down the native library and
        /// never runs the thread check, which would throw on the finalizer thread once a thread is
        /// pinned. It still clears Current.
        /// </summary>
        ~DRADEREXSession()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "disposing")]
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Dispose pattern")]
        private void Dispose(bool disposing)
        {
            // Only an explicit Dispose of an instance that is open calls Close, which decrements
            // the shared open count and may shut the library down.
            if (disposing && this.IsOpened)
            {
                this.Close();
            }
            lock (_initLock)
            {
                // The identity check keeps the disposal of a secondary instance from clearing the
                // Current of another one.
                if (ReferenceEquals(Current, this))
                {
                    Current = null;
                }
            }
        }

        /// <summary>
        /// These getters read the static fields, so they report the shared session even for an
        /// instance that never called Open; SystemPath and LocalBinPath are null before the first
        /// successful Open and after the last Close.
        /// </summary>
        public string SystemPath
        {
            get { return _systemPath; }
        }

        public string LocalBinPath
        {
            get { return _localBinPath; }
        }

        public int Client
        {
            get { return _client; }
        }

        public string UserName
        {
            get { return _userName; }
        }

        public bool SystemLogon
        {
            get { return _systemLogon; }
        }

        /// <summary>
        /// Follows Culture, which Logon replaces; before any Logon it is the LCID of the culture
        /// current when the type was initialised.
        /// </summary>
        public int Lcid
        {
            get { return this.Culture.LCID; }
        }

        public CultureInfo Culture
        {
            get { return _culture; }
        }

        public CultureInfo SystemDefaultCulture
        {
            get { return _systemCulture; }
        }

        public string Project
        {
            get { return _project; }
        }

        public string ApplicationName
        {
            get { return _appName; }
        }

        public Version Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Reflects this instance only; the process-wide state is in the static _opened and
        /// _openSema.
        /// </summary>
        public bool IsOpened
        {
            get { return this.opened; }
        }

        public bool IsLoggedIn
        {
            get { return this.loggedIn; }
        }

        /// <summary>
        /// Filled during Logon; when the native name contains a domain, it holds only the user part
        /// and DashboardDomain holds the rest.
        /// </summary>
        public string DashboardUserName { get; private set; }

        public string DashboardDomain { get; private set; }

        /// <summary>
        /// CreateDataContainer treats this HRESULT from the extended entry point as a request to
        /// retry with the next lower contract version; any other failure is thrown.
        /// </summary>
        const int CO_E_NOT_SUPPORTED = unchecked((int)0x80004021);

        /// <summary>
        /// Each flag guards one optional native entry point. It starts true and is set false the
        /// first time that call throws EntryPointNotFoundException; the flags are per instance, so
        /// a new instance probes again.
        /// </summary>
        private bool _clientMgrGetExtendedProperty = true;
        private bool _getStartableServicesCaption = true;
        private bool _getSessionInfo = true;
        private bool _getDisplayName = true;
        private bool _showHelpURL = true;
        private bool _setExternalEventData = true;
        private bool _setExternalEventDataWithResult = true;
        private bool _getConfigParam = true;
        private bool _setUserConfigParam = true;
        private bool _getUserConfigParamRaw = true;
        private bool _setUserConfigParamRaw = true;
        private bool _saveWindowPlacement = true;
        private bool _restoreWindowPlacement = true;
        private bool _getUnreadMailCount = true;
        private bool _saveWindowCoordinates = true;
        private bool _getSavedWindowCoordinates = true;
        private bool _registerBrowserWindowServiceLink = true;
        private bool _reconfigureService = true;
        private bool _getRecordIdentFromCoords = true;
        private bool _getTableAliasFromCoords = true;
        private bool _initiateDragDropOperation = true;
        private bool _getCallStack = true;

        /// <summary>
        /// Uses the system path as the binary path too; Open2 still falls back further when both
        /// are empty.
        /// </summary>
        public bool Open(string systemPath, string cmdLine)
        {
            return this.Open2(systemPath, systemPath, cmdLine);
        }

        /// <summary>
        /// Opening is reference counted: the first successful call loads and starts the library,
        /// later calls only check the path and raise the count. Failures return false with the text
        /// in lastError rather than throwing.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        public bool Open2(string systemPath, string localBinPath, string cmdLine)
        {
            this.lastError = null;
            try
            {
                // Null becomes empty so the IsNullOrEmpty checks below pick the defaults; a path
                // of only spaces trims to empty as well.
                if (systemPath != null)
                    systemPath = systemPath.Trim();
                else
                    systemPath = "";

                if (localBinPath != null)
                    localBinPath = localBinPath.Trim();
                else
                    localBinPath = "";

                // The system is already open in this process, so this call joins it. An empty path
                // joins whatever is open; a different path fails, compared case-insensitively, so
                // "C:\Sys" and "c:\sys" match.
                if (_openSema > 0)
                {
                    _ValidateThreadIsMainThread();
                    if (!string.IsNullOrEmpty(systemPath) && string.Compare(systemPath, _systemPath, true, CultureInfo.InvariantCulture) != 0)
                    {
                        throw new ApplicationException("Open Error. Already opened another system.");
                    }

                    this.opened = true;
                }
                else
                {
                    // The first open pins the calling thread directly, before any validation, so
                    // later calls from other threads are rejected.
                    _draderexThreadId = Thread.CurrentThread.ManagedThreadId;

                    // Without a path, the directory of the file named by Invoker.DefaultAppPath is
                    // used, e.g. "X\app.exe" gives "X"; a null result aborts the open.
                    if (string.IsNullOrEmpty(systemPath))
                    {
                        var invoker = new Invoker();
                        systemPath = invoker.DefaultAppPath;
                        if (systemPath != null)
                        {
                            systemPath = new FileInfo(systemPath).DirectoryName;
                        }
                        else
                        {
                            throw new ApplicationException(string.Format("Error loading library {0}. Module doesn't exist. Please repair the installation.", @"pritatec.dll"));
                        }
                    }

                    // With no separate binary path, the library is loaded from the system
                    // directory.
                    if (string.IsNullOrEmpty(localBinPath))
                    {
                        localBinPath = systemPath;
                    }

                    // Load library to "protect" from unloading: If all clients Open/Close normally, that does not make any difference,
                    // but if one client leaves unclean (e.g. in a script), the path dependent ole stuff would be unloaded from memory and would lead to crashs.
                    _hLib = global::syneNor.Win32.Interop.Ole32.UnsafeNativeMethods.CoLoadLibrary(localBinPath + "\\" + "pritatec.dll", false);
                    // A zero handle means the library could not be loaded; the exception is caught
                    // below and becomes the lastError message.
                    if (_hLib == IntPtr.Zero)
                    {
                        throw new ApplicationException(string.Format("Error loading library {0}.", localBinPath + "\\" + "pritatec.dll"));
                    }

                    // The current directory is switched to the system path before
                    // PRITATEC_DllStart, so the DLL's relative paths resolve there; this changes
                    // the working directory of the whole process.
                    Environment.CurrentDirectory = systemPath;

                    // Only a successful native start sets the shared state. The paths, flags,
                    // version and system language are read once here and kept until the last
                    // Close.
                    if (PritaTec.PRITATEC_DllStart(cmdLine))
                    {
                        this.opened = true;
                        _opened = true;
                        _systemPath = systemPath;
                        _localBinPath = localBinPath;
                        // Cached because IsDevelopmentEnabled and IsPresentationBuild return these
                        // fields without calling native code; the thread check inside passes
                        // because the thread was pinned above.
                        _isDev = _IsDevelopmentEnabledCore();
                        _isPresentation = _IsPresentationBuildCore();
                        FileVersionInfo version = FileVersionInfo.GetVersionInfo(localBinPath + "\\" + "pritatec.dll");
                        // The version comes from the product version of the loaded pritatec.dll
                        // file, not from the file version.
                        _version = new Version(version.ProductMajorPart, version.ProductMinorPart, version.ProductBuildPart, version.ProductPrivatePart);
                        this.DataContainerVersion = _GetActualDataContainerVersion();
                        // A result of 0 keeps the installed UI culture; any other value is taken
                        // as an LCID for the system culture.
                        int systemLanguage = DRADEREXPjCfg.AMSPJCFG_SystemLanguage();
                        if (systemLanguage != 0)
                            _systemCulture = CultureInfo.GetCultureInfo(systemLanguage);
                    }
                    else
                    {
                        // The start failed, so the library handle is freed again and the count is
                        // not raised; the next Open retries the full start. lastError stays null,
                        // so GetLastErrorMessage falls back to the Win32 error code.
                        global::syneNor.Win32.Interop.Ole32.UnsafeNativeMethods.CoFreeLibrary(_hLib);
                        this.lastError = null;
                        return false;
                    }
                }

                // Reached on both the joining and the starting path, so every true result needs
                // one matching Close.
                _openSema++;
                return true;
            }
            catch (Exception e)
            {
                // Shows only the message for the ApplicationException cases raised above, and the
                // full exception text for anything else.
                this.lastError = DRADEREXSession._ErrorMessageFromException(e);

                return false;
            }
        }


        /// <summary>
        /// Undoes Open for this instance. The instance flags are cleared at once, but the shared
        /// login and the native library are torn down only when the open count drops to zero.
        /// </summary>
        public void Close()
        {
            _ValidateThreadIsMainThread();

            // A second Close on the same instance returns here and does not decrement the shared
            // count again.
            if (!this.opened)
                return;

            this.opened = false;
            this.loggedIn = false;

            // Example: two instances opened, count 2; the first Close leaves 1 and returns with
            // the library running and the user still logged in; the second Close reaches 0 and
            // continues.
            if (--_openSema > 0)
                return;


            // The shared login is dropped before the library stops, so a later Logon has to
            // authenticate again.
            if (_loggedIn)
            {
                _loggedIn = false;
                _client = 0;
                _userName = null;
                _systemLogon = false;
            }
            
            // Only true when a native start succeeded, so a failed first Open never reaches the
            // terminate call.
            if (_opened)
            {
                _opened = false;
                _systemPath = null;
                _localBinPath = null;

                // Only Win32Exception is caught here; any other exception leaves Close before
                // CoFreeLibrary runs.
                try
                {
                    PritaTec.PRITATEC_DllTerminate();
                }
                catch (Win32Exception)
                {
                    // wird im Prozeß eine "FreeLibrary" Welle im Gange sein, erhalten wir bei "PritaTec.PRITATEC_DllTerminate ()" eine
                    // Access Violation Exception. Ubsere einzige Chance ist, diese zu ignorieren. (Win32Exception wird nur bei WOW64 auftreten)
                }

                // The handle is zeroed so the next first Open loads the library again.
                global::syneNor.Win32.Interop.Ole32.UnsafeNativeMethods.CoFreeLibrary(_hLib);
                _hLib = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Requires this instance to be open. If the process is already logged in, a compatible
        /// request just marks this instance logged in; otherwise the native logon runs and fills
        /// the shared user, client, project and culture fields.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        public bool Logon(int client, string userName, bool systemLogon)
        {
            _ValidateThreadIsMainThread();

            this.lastError = null;
            try
            {
                // Null becomes empty, which the match below reads as any user.
                if (userName != null)
                    userName = userName.Trim();
                else
                    userName = "";
                
                if (!this.IsOpened)
                {
                    throw new ApplicationException("Function sequence error. DRADEREXSession.Open was not called. Logon failed.");
                }

                if (_loggedIn)
                {
                    // Client 0 and an empty user name match any existing login, and systemLogon
                    // must equal the stored value. Example: stored client 5, user "admin",
                    // systemLogon false; (0, "ADMIN", false) is accepted, while (6, "admin",
                    // false) throws.
                    if ((client == 0 || client == _client) &&
                        (string.IsNullOrEmpty(userName) || string.Compare(userName, _userName, true, CultureInfo.InvariantCulture) == 0) &&
                        (systemLogon == _systemLogon))
                    {
                        this.loggedIn = true;
                        return true;
                    }
                    throw new ApplicationException("Logon failed. Already logged in another user or to another client.");
                }

                // The buffer holds at least 21 characters, more if the name is longer. The native
                // logon can write the name back into it, and _userName is taken from the buffer
                // afterwards, not from the argument.
                var sbuserName = new StringBuilder(userName, 21);

                // Auto logon is requested when no client is given or Windows authentication is
                // off. The client is passed by reference, so the number the native side returns is
                // what gets stored.
                bool autoLogon = client == 0 || !DRADEREXPjCfg.AMSPJCFG_WindowsAuthentication();

                if (PritaTec.PRITATEC_Logon(autoLogon, sbuserName, ref client))
                {
                    this.loggedIn = true;
                    _loggedIn = true;
                    _client = client;
                    _userName = sbuserName.ToString();
                    _systemLogon = systemLogon;
                    // Both values come back as pointers to ANSI strings and are copied into
                    // managed strings here.
                    _project = Marshal.PtrToStringAnsi(DRADEREXPjCfg.AMSPJCFG_Project());
                    _appName = Marshal.PtrToStringAnsi(DRADEREXPjCfg.AMSPJCFG_ApplicationName());
                    try
                    {
                        // A missing entry point leaves DashboardUserName and DashboardDomain
                        // unchanged; a name without a separator, or one that starts with a
                        // separator, is kept whole.
                        this.DashboardUserName = PritaTec.PRITATEC_GetDashboardUserName();
                        if (!string.IsNullOrEmpty(this.DashboardUserName))
                        {
                            int domSep = this.DashboardUserName.IndexOfAny(new[] { '\\', '@' });
                            if (domSep > 0)
                            {
                                // Split stops after the first separator of either kind.
                                // RemoveEmptyEntries means a value such as "dom\" yields one part
                                // and stays unsplit.
                                string[] u = this.DashboardUserName.Split(new[] { '\\', '@' }, 2, StringSplitOptions.RemoveEmptyEntries);
                                if (u != null && u.Length == 2)
                                {
                                    if (this.DashboardUserName[domSep] == '\\')
                                    {
                                        this.DashboardUserName = u[1];
                                        this.DashboardDomain = u[0];
                                    }
                                    else
                                    {
                                        this.DashboardUserName = u[0];
                                        this.DashboardDomain = u[1];
                                    }
                                }
                            }
                        }
                    }
                    catch (EntryPointNotFoundException)
                    { }

                    // Older DLLs do not export PRITATEC_GetUserLcid; then the current culture is
                    // kept only if it is English or German, and anything else becomes en-US.
                    try
                    {
                        int lcid;
                        PritaTec.PRITATEC_GetUserLcid(out lcid);
                        // The culture built from the native LCID then drives Culture and Lcid for
                        // every instance.
                        _culture = new CultureInfo(lcid);
                    }
                    catch (EntryPointNotFoundException)
                    {
                        // Kompatibilität mit alten PRITATEC.DLLs..
                        // Es sind nur deutsch oder englisch erlaubt

                        var avVersions = new ArrayList(
                            new string[]
                            {
                                "en", "de"
                            });

                        // Example: a current culture of fr-FR becomes en-US, while de-AT is kept
                        // because its two-letter name is "de".
                        if (!avVersions.Contains(_culture.TwoLetterISOLanguageName))
                        {
                            _culture = new CultureInfo(1033); // 1033 = en-US
                        }
                    }
                    // Return value: the flags above are set only when the native logon succeeds.
                    return true;                                                
                }
                this.loggedIn = false;
                return true;
            }
            catch (Exception e)
            {
                this.lastError = DRADEREXSession._ErrorMessageFromException(e);

                return false;
            }
        }

        /// <summary>
        /// With client 0, no user and no system logon, this joins any existing non-system login or
        /// requests an auto logon.
        /// </summary>
        public bool Logon()
        {
            return this.Logon(0, null, false);
        }

        /// <summary>
        /// Prefers this instance's stored message. Otherwise it formats the Win32 last error code,
        /// which is the code left by the most recent P/Invoke that records it, and returns null
        /// when that code is 0.
        /// </summary>
        public string GetLastErrorMessage()
        {
            if (this.lastError != null)
                return this.lastError;

            int lastErr = Marshal.GetLastWin32Error();
            if (lastErr == 0)
            {
                return null;
            }

            // The 1024 capacity matches the size passed to FormatMessage; if formatting fails, the
            // new error code is reported instead.
            var sb = new StringBuilder(1024);

            if (global::syneNor.Win32.Interop.Kernel32.UnsafeNativeMethods.FormatMessage(
                 FormatMessageOptions.FORMAT_MESSAGE_IGNORE_INSERTS
                 | FormatMessageOptions.FORMAT_MESSAGE_FROM_SYSTEM,
                 IntPtr.Zero,
                 lastErr,
                 0,
                 sb,
                 1024,
                 IntPtr.Zero) == 0)
            {
                return string.Format("Error calling FormatMessage. Error code: {0}", Marshal.GetLastWin32Error());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Needs a non-empty link after trimming and a logged-in instance. The out handle is
        /// whatever the native call returns, or zero when false is returned with lastError set.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        public bool OpenLink(string link, IntPtr hwndParent, out IntPtr hwnd)
        {
            _ValidateThreadIsMainThread();
            this.lastError = null;
            try
            {
                if (link != null)
                    link = link.Trim();
                if (string.IsNullOrEmpty(link))
                {
                    throw new System.ApplicationException(
                        string.Format("Cannot open empty link. Specifiy service to open."));
                }

                if (!this.IsLoggedIn)
                {
                    throw new ApplicationException("Function sequence error. DRADEREXSession.Open or DRADEREXSession.Logon was not called. OpenLink failed.");
                }

                hwnd = PritaTec.PRITATEC_OpenLink(link, hwndParent);
                return true;
            }
            catch (Exception e)
            {
                this.lastError = DRADEREXSession._ErrorMessageFromException(e);
                hwnd = IntPtr.Zero;
                return false;
            }
        }

        /// <summary>
        /// Before this instance is logged in, this returns false without calling native code; the
        /// same holds for PreFilterMessage.
        /// </summary>
        public bool PreTranslateAccelerator([In] IntPtr hwnd, [In] ref MSG msg)
        {
            _ValidateThreadIsMainThread();
            if (!this.IsLoggedIn)
            {
                return false;
            }

            return PritaTec.PRITATEC_PreTranslateAccelerator(hwnd, ref msg);
        }

        public bool PreFilterMessage([In] ref MSG msg)
        {
            _ValidateThreadIsMainThread();
            if (!this.IsLoggedIn)
            {
                return false;
            }

            return PritaTec.PRITATEC_PreFilterMessage(ref msg);
        }

        /// <summary>
        /// No open or logon state is checked here, only the thread.
        /// </summary>
        public void SetCallback([In] IAMSSessionCallback callback)
        {
            _ValidateThreadIsMainThread();
            PritaTec.PRITATEC_SetDRADEREXSessionCallback(callback);
        }

        public bool IsAdminUser()
        {
            _ValidateThreadIsMainThread();
            return PritaTec.PRITATEC_IsAdminUser();
        }

        /// <summary>
        /// Returns the value cached by the first successful Open2: false before it, and still the
        /// last value after Close, which does not reset it.
        /// </summary>
        public bool IsDevelopmentEnabled()
        {
            return _isDev;
        }

        private static bool _IsDevelopmentEnabledCore()
        {
            _ValidateThreadIsMainThread();
            return PritaTec.PRITATEC_IsDevelopmentEnabled();
        }

        public bool IsPresentationBuild()
        {
            return _isPresentation;
        }

        private static bool _IsPresentationBuildCore()
        {
            _ValidateThreadIsMainThread();
            return PritaTec.PRITATEC_IsPresentationBuild();
        }

        /// <summary>
        /// The pattern used by the optional entry points: call the native function while the flag
        /// is set, and return a default (null here) once the export is known to be missing.
        /// </summary>
        public string ClientMgrGetExtendedProperty(int mandant, string pszClass, string entry, string property)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_clientMgrGetExtendedProperty)
                {
                    return PritaTec.PRITATEC_ClientMgrGetExtendedProperty(mandant, pszClass, entry, property);
                }
            }
            catch (EntryPointNotFoundException)
            {
                // Entry point is missing in this PRITATEC.DLL version. Disable call to it.
                _clientMgrGetExtendedProperty = false;
            }
            return null;
        }

        /// <summary>
        /// The caller supplies the array and its length in pcEntries; SizeParamIndex ties the
        /// marshalled array length to that in/out count.
        /// </summary>
        public int GetMenus([In, MarshalAs(UnmanagedType.LPStr)] string pszMenuName, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] MenuEntry[] pvMenu,
            [In, Out] ref int pcEntries)
        {
            _ValidateThreadIsMainThread();
            return PritaTec.PRITATEC_GetMenus(pszMenuName, pvMenu, ref pcEntries);
        }

        /// <summary>
        /// Not guarded by a flag, so a missing export surfaces as EntryPointNotFoundException to
        /// the caller.
        /// </summary>
        public string[] GetStartableServices()
        {
            _ValidateThreadIsMainThread();
            string[] sl;
            PritaTec.PRITATEC_GetStartableServices(out sl);
            return sl;
        }

        /// <summary>
        /// The thread check is inside the try, but only EntryPointNotFoundException is caught, so a
        /// wrong-thread call still throws.
        /// </summary>
        public string[] GetStartableServicesCaption()
        {
            try
            {
                _ValidateThreadIsMainThread();
                if (_getStartableServicesCaption)
                {
                    string[] sl;
                    PritaTec.PRITATEC_GetStartableServicesCaption(out sl);
                    return sl;
                }
            }
            catch (EntryPointNotFoundException)
            {
                // Entry point is missing in this PRITATEC.DLL version. Disable call to it.
                _getStartableServicesCaption = false;
            }
            return null;
        }

        /// <summary>
        /// defaultValue is never passed to native code; it is returned only when the entry point is
        /// missing.
        /// </summary>
        public string GetSessionInfo(string type, string name, string id, string defaultValue)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_getSessionInfo)
                {
                    return PritaTec.PRITATEC_GetSessionInfo(type, name, id);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _getSessionInfo = false;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns null once the entry point is known to be missing.
        /// </summary>
        public string GetDisplayName(int type, string address)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_getDisplayName)
                {
                    return PritaTec.PRITATEC_GetDisplayName(type, address);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _getDisplayName = false;
            }
            return null;
        }

        public void ShowHelpContents(IntPtr hwndParent)
        {
            _ValidateThreadIsMainThread();
            PritaTec.PRITATEC_ShowHelpContents(hwndParent);
        }

        /// <summary>
        /// Does nothing once the entry point is known to be missing.
        /// </summary>
        public void ShowHelpURL(IntPtr hwndParent, string url)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_showHelpURL)
                {
                    PritaTec.PRITATEC_ShowHelpURL(hwndParent, url);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _showHelpURL = false;
            }
        }

        public void SendServiceValue(IntPtr pHandle, string cData)
        {
            _ValidateThreadIsMainThread();
            PritaTec.PRITATEC_SendServiceValue(pHandle, cData);
        }

        /// <summary>
        /// True means the native call was made; false means the entry point is missing.
        /// </summary>
        public bool SetExternalEventData(IntPtr pHandle, DRADEREXGui.SetExternalEventDataCommand nCommand, string pAttribute, string pValue)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_setExternalEventData)
                {
                    PritaTec.PRITATEC_SetExternalEventData(pHandle, (int)nCommand, pAttribute, pValue);
                    return true;
                }
            }
            catch (EntryPointNotFoundException)
            {
                _setExternalEventData = false;
            }
            return false;
        }

        /// <summary>
        /// On the missing-entry-point path, result is null and false is returned.
        /// </summary>
        public bool SetExternalEventDataWithResult(IntPtr pHandle, DRADEREXGui.SetExternalEventDataCommand nCommand, string pAttribute, string pValue, out string result)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_setExternalEventDataWithResult)
                {
                    result = PritaTec.PRITATEC_SetExternalEventDataWithResult(pHandle, (int)nCommand, pAttribute, pValue);
                    return true;
                }
            }
            catch (EntryPointNotFoundException)
            {
                _setExternalEventDataWithResult = false;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Unlike GetSessionInfo, the default is passed to the native side and is also returned
        /// when the entry point is missing.
        /// </summary>
        public string GetConfigParam(string section, string param, string defaultValue)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_getConfigParam)
                {
                    return PritaTec.PRITATEC_GetConfigParam(section, param, defaultValue);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _getConfigParam = false;
            }
            return defaultValue;
        }

        public bool SetUserConfigParam(string section, string param, string value)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_setUserConfigParam)
                {
                    PritaTec.PRITATEC_SetUserConfigParam(section, param, value);
                    return true;
                }
            }
            catch (EntryPointNotFoundException)
            {
                _setUserConfigParam = false;
            }
            return false;
        }

        /// <summary>
        /// The Raw pair maps to the native blob config functions; the getter returns null and the
        /// setter false when they are missing.
        /// </summary>
        public string GetUserConfigParamRaw(string section, string param)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_getUserConfigParamRaw)
                {
                    return PritaTec.PRITATEC_GetUserBlobConfigParam(section, param);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _getUserConfigParamRaw = false;
            }
            return null;
        }

        public bool SetUserConfigParamRaw(string section, string param, string value, string descript)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_setUserConfigParamRaw)
                {
                    PritaTec.PRITATEC_SetUserBlobConfigParam(section, param, value, descript);
                    return true;
                }
            }
            catch (EntryPointNotFoundException)
            {
                _setUserConfigParamRaw = false;
            }
            return false;
        }

        /// <summary>
        /// Does nothing once the entry point is known to be missing.
        /// </summary>
        public void SaveWindowPlacement(string ident, IntPtr windowhandle)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_saveWindowPlacement)
                {
                    PritaTec.PRITATEC_SaveWindowPlacement(ident, windowhandle);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _saveWindowPlacement = false;
            }
        }

        public bool RestoreWindowPlacement(string ident, IntPtr windowhandle, bool allowMinimize)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_restoreWindowPlacement)
                {
                    return PritaTec.PRITATEC_RestoreWindowPlacement(ident, windowhandle, allowMinimize);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _restoreWindowPlacement = false;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 when the entry point is missing, the same value as no unread mail.
        /// </summary>
        public int GetUnreadMailCount()
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_getUnreadMailCount)
                {
                    return PritaTec.PRITATEC_GetUnreadMailCount();
                }
            }
            catch (EntryPointNotFoundException)
            {
                _getUnreadMailCount = false;
            }
            return 0;
        }

        /// <summary>
        /// Returns false when the entry point is missing, otherwise the native result.
        /// </summary>
        public bool SaveWindowCoordinates(string ident, int left, int top, int right, int bottom)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_saveWindowCoordinates)
                {
                    return PritaTec.PRITATEC_SaveWindowCoordinates(ident, left, top, right, bottom);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _saveWindowCoordinates = false;
            }
            return false;
        }

        /// <summary>
        /// When the entry point is missing, all four coordinates are set to 0, overwriting what the
        /// caller passed in.
        /// </summary>
        public bool GetSavedWindowCoordinates(string ident, ref int left, ref int top, ref int right, ref int bottom)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_getSavedWindowCoordinates)
                {
                    return PritaTec.PRITATEC_GetSavedWindowCoordinates(ident, ref left, ref top, ref right, ref bottom);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _getSavedWindowCoordinates = false;
            }
            left = top = right = bottom = 0;
            return false;
        }

        /// <summary>
        /// Does nothing once the entry point is known to be missing.
        /// </summary>
        public void RegisterBrowserWindowServiceLink(IntPtr hwndMaster, IntPtr hwndDetail, string linkTable, bool dynamicLink, bool autoRefresh)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_registerBrowserWindowServiceLink)
                {
                    PritaTec.PRITATEC_RegisterBrowserWindowServiceLink(hwndMaster, hwndDetail, linkTable, dynamicLink, autoRefresh);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _registerBrowserWindowServiceLink = false;
            }
        }

        /// <summary>
        /// False either when the native call returns false or when the entry point is missing.
        /// </summary>
        public bool ReconfigureService([In] IntPtr hwnd, [In] string serviceIdent)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_reconfigureService)
                {
                    return PritaTec.PRITATEC_ReconfigureService(hwnd, serviceIdent);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _reconfigureService = false;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the entry point is missing, for this method and for
        /// GetTableAliasFromCoords.
        /// </summary>
        public string GetRecordIdentFromCoords([In] IntPtr hwnd, [In] int x, [In] int y)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_getRecordIdentFromCoords)
                {
                    return PritaTec.PRITATEC_GetRecordIdentFromCoords(hwnd, x, y);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _getRecordIdentFromCoords = false;
            }
            return null;
        }

        public string GetTableAliasFromCoords([In] IntPtr hwnd, [In] int x, [In] int y)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_getTableAliasFromCoords)
                {
                    return PritaTec.PRITATEC_GetTableAliasFromCoords(hwnd, x, y);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _getTableAliasFromCoords = false;
            }
            return null;
        }

        /// <summary>
        /// The array length is passed as the count; a null droppedFiles throws
        /// NullReferenceException, which is not caught here.
        /// </summary>
        public void InitiateDragDropOperation([In] IntPtr hwnd, [In] int x, [In] int y, [In] string[] droppedFiles)
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_initiateDragDropOperation)
                {
                    PritaTec.PRITATEC_InitiateDragDropOperation(hwnd, x, y, droppedFiles.Length, droppedFiles);
                }
            }
            catch (EntryPointNotFoundException)
            {
                _initiateDragDropOperation = false;
            }
        }

        /// <summary>
        /// 0 means no thread is pinned yet; the first Open2, or the first validation on a
        /// foreground thread, sets it.
        /// </summary>
        private static int _draderexThreadId = 0;

        /// <summary>
        /// An unpinned foreground thread pins itself. A background thread cannot pin, so it fails
        /// the comparison with 0 and throws until some foreground thread or Open2 has pinned one.
        /// </summary>
        private static void _ValidateThreadIsMainThread()
        {
            if (_draderexThreadId == 0 && !Thread.CurrentThread.IsBackground)
            {
                _draderexThreadId = Thread.CurrentThread.ManagedThreadId;
            }

            if (Thread.CurrentThread.ManagedThreadId != _draderexThreadId)
            {
                throw new InvalidOperationException("Cross-thread operation not valid: DRADEREXSession accessed from a thread other than the thread it was created on.");
            }
        }

        /// <summary>
        /// Also catches DllNotFoundException, and returns a fixed explanatory text instead of null
        /// when the call is unavailable.
        /// </summary>
        public string GetCallStack()
        {
            _ValidateThreadIsMainThread();
            try
            {
                if (_getCallStack)
                {
                    return PritaTec.PRITATEC_GetCallStack();
                }
            }
            catch (EntryPointNotFoundException)
            {
                _getCallStack = false;
            }
            catch (DllNotFoundException)
            {
                _getCallStack = false;
            }
            return "(Current pritaTec.dll version does not support function GetCallStack.)";
        }

        /// <summary>
        /// After a successful CreateDataContainer this holds the contract version that produced the
        /// container.
        /// </summary>
        public DataContainerVersion DataContainerVersion { get; private set; }

        /// <summary>
        /// Marked obsolete as an error so compiled callers cannot use it; late-bound or COM calls
        /// still reach the throw.
        /// </summary>
        [Obsolete("DRADEREXSession.CreateDataContainer is not supported anymore. Use DataContainer.CreateAsyncServiceProxy instead.", true)]
        public IntPtr CreateDataContainer(IntPtr hwndParent, IntPtr hdpInst, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId)
        {
            throw new NotSupportedException("DRADEREXSession.CreateDataContainer is not supported anymore. Use DataContainer.CreateAsyncServiceProxy instead.");
        }

        /// <summary>
        /// Argument rules: the service name may be zero only when a parent window is given, and the
        /// table alias must be given exactly when the service name is. These checks run before the
        /// thread check.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal IntPtr CreateDataContainer(DataContainerVersion minContractVersion, DataContainerVersion maxContractVersion, IntPtr hwndParent, IntPtr hdpInst, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId)
        {
            if (serviceName == IntPtr.Zero && hwndParent == IntPtr.Zero)
            {
                throw new ArgumentNullException("serviceName", "Service name can only be omitted if parent window is given.");
            }

            if (tableAlias == IntPtr.Zero && serviceName != IntPtr.Zero)
            {
                throw new ArgumentNullException("tableAlias", "Table alias also has to be specified if service name is given.");
            }
            if (tableAlias != IntPtr.Zero && serviceName == IntPtr.Zero)
            {
                throw new ArgumentException("If no service name is specified, table alias has to be omitted.", "tableAlias");
            }

            _ValidateThreadIsMainThread();

            // Unspecified bounds widen to Min and Version13; a maximum below the minimum is
            // rejected.
            if (minContractVersion == DataContainerVersion.Unspecified)
            {
                minContractVersion = DataContainerVersion.Min;
            }
            if (maxContractVersion == DataContainerVersion.Unspecified)
            {
                maxContractVersion = DataContainerVersion.Version13;
            }
            if (maxContractVersion < minContractVersion)
            {
                throw new ArgumentException("Maximum supported DataContainer contract version is less than mimum supported contract version.");
            }

            // Negotiation starts at the maximum and lowers this property as it goes, so it ends at
            // the version that produced the container.
            this.DataContainerVersion = maxContractVersion;

            if (this.DataContainerVersion >= DataContainerVersion.Version12)
            {
                try
                {
                    int hr;
                    IntPtr pDataContainerV12;
                    // The extended entry point is tried from the maximum down to the minimum, one
                    // version per pass. If every pass reports not supported, the version ends one
                    // below the minimum, every later block's check fails and NotSupportedException
                    // is thrown.
                    while (this.DataContainerVersion >= minContractVersion)
                    {
                        hr = PritaTec.PRITATEC_CreateDataContainerEx(this.DataContainerVersion, hwndParent, hdpInst, serviceName, tableAlias, recordId, out pDataContainerV12);
                        if (hr >= 0)
                        {
                            return pDataContainerV12;
                        }

                        // Release because we are not using any more
                        if (pDataContainerV12 != IntPtr.Zero)
                        {
                            Marshal.Release(pDataContainerV12);
                        }

                        // Any failure other than not-supported stops negotiation and propagates as
                        // the exception for that HRESULT.
                        if (hr != CO_E_NOT_SUPPORTED)
                        {
                            throw Marshal.GetExceptionForHR(hr);
                        }

                        this.DataContainerVersion--;
                    }
                }
                catch (EntryPointNotFoundException)
                {
                    // fall back to next-lower interface version below
                }
            }

            // The legacy entry points are reached only when the extended one is missing or the
            // maximum is below Version12. Each block needs the current version at or above its own
            // and the minimum at or below it.
            if (this.DataContainerVersion >= DataContainerVersion.Version11 && minContractVersion <= DataContainerVersion.Version11)
            {
                this.DataContainerVersion = DataContainerVersion.Version11;
                try
                {
                    int hr;
                    IntPtr pDataContainerV11;
                    hr = PritaTec.PRITATEC_CreateDataContainer11(hwndParent, hdpInst, serviceName, tableAlias, recordId, out pDataContainerV11);
                    if (hr >= 0)
                    {
                        return pDataContainerV11;
                    }
                    else
                    {
                        // A failure code from a legacy entry point is thrown, not retried at a
                        // lower version; only a missing export falls through.
                        Exception exc = Marshal.GetExceptionForHR(hr);
                        if (pDataContainerV11 != IntPtr.Zero)
                        {
                            Marshal.Release(pDataContainerV11);
                        }
                        throw exc;
                    }
                }
                catch (EntryPointNotFoundException)
                {
                    // fall back to next-lower interface version below
                }
            }

            if (this.DataContainerVersion >= DataContainerVersion.Version10 && minContractVersion <= DataContainerVersion.Version10)
            {
                this.DataContainerVersion = DataContainerVersion.Version10;
                try
                {
                    int hr;
                    IntPtr pDataContainerV10;
                    hr = PritaTec.PRITATEC_CreateDataContainer10(hwndParent, hdpInst, serviceName, tableAlias, recordId, out pDataContainerV10);
                    if (hr >= 0)
                    {
                        return pDataContainerV10;
                    }
                    else
                    {
                        Exception exc = Marshal.GetExceptionForHR(hr);
                        if (pDataContainerV10 != IntPtr.Zero)
                        {
                            Marshal.Release(pDataContainerV10);
                        }
                        throw exc;
                    }
                }
                catch (EntryPointNotFoundException)
                {
                    // fall back to next-lower interface version below
                }
            }

            if (this.DataContainerVersion >= DataContainerVersion.Version9 && minContractVersion <= DataContainerVersion.Version9)
            {
                this.DataContainerVersion = DataContainerVersion.Version9;
                try
                {
                    int hr;
                    IntPtr pDataContainerV9;
                    hr = PritaTec.PRITATEC_CreateDataContainer9(hwndParent, hdpInst, serviceName, tableAlias, recordId, out pDataContainerV9);
                    if (hr >= 0)
                    {
                        return pDataContainerV9;
                    }
                    else
                    {
                        Exception exc = Marshal.GetExceptionForHR(hr);
                        if (pDataContainerV9 != IntPtr.Zero)
                        {
                            Marshal.Release(pDataContainerV9);
                        }
                        throw exc;
                    }
                }
                catch (EntryPointNotFoundException)
                {
                    // fall back to next-lower interface version below
                }
            }


            // Version8 and Version7 return the pointer directly, with no HRESULT to check.
            if (this.DataContainerVersion >= DataContainerVersion.Version8 && minContractVersion <= DataContainerVersion.Version8)
            {
                this.DataContainerVersion = DataContainerVersion.Version8;
                try
                {
                    return PritaTec.PRITATEC_CreateDataContainer8(hwndParent, hdpInst, serviceName, tableAlias, recordId);
                }
                catch (EntryPointNotFoundException)
                {
                    // fall back to next-lower interface version below
                }
            }

            if (this.DataContainerVersion >= DataContainerVersion.Version7 && minContractVersion <= DataContainerVersion.Version7)
            {
                this.DataContainerVersion = DataContainerVersion.Version7;
                try
                {
                    return PritaTec.PRITATEC_CreateDataContainer7(hwndParent, hdpInst, serviceName, tableAlias, recordId);
                }
                catch (EntryPointNotFoundException)
                {
                    // fall back to next-lower interface version below
                }
            }

            // The last fallback; when its export is missing too, control reaches the throw below.
            if (this.DataContainerVersion >= DataContainerVersion.Version6 && minContractVersion <= DataContainerVersion.Version6)
            {
                this.DataContainerVersion = DataContainerVersion.Min;
                try
                {
                    return PritaTec.PRITATEC_CreateDataContainer6(hwndParent, hdpInst, serviceName, tableAlias, recordId);
                }
                catch (EntryPointNotFoundException)
                {
                    // no lower interface version available, exit
                }
            }

            // Reached when no allowed version had an available entry point, or when the extended
            // loop ran below the minimum.
            throw new NotSupportedException("This version of draderex.erp does not provide the required functionality. " +
                                            "An update of component PRITATEC.dll is required. " +
                                            "In the meantime, configure the system for legacy UI (see draderex.erp configuration or startup parameter -legacyui).");
        }

        /// <summary>
        /// Casts the native number to the enum without a range check; called once from Open2.
        /// </summary>
        private static DataContainerVersion _GetActualDataContainerVersion()
        {
            try
            {
                return (DataContainerVersion)PritaTec.PRITATEC_GetDataContainerVersion();
            }
            catch (EntryPointNotFoundException)
            {
                return DataContainerVersion.Unspecified; // maximum supported version will be determined later in CreateDataContainer
            }
        }

        /// <summary>
        /// The schema name must be non-empty, and a missing export becomes NotImplementedException
        /// rather than a default value.
        /// </summary>
        public string GetSchemaExtensionXml(string schemaName)
        {
            if (string.IsNullOrEmpty(schemaName))
            {
                throw new ArgumentNullException("schemaName");
            }

            _ValidateThreadIsMainThread();

            try
            {
                return PritaTec.PRITATEC_GetSchemaExtensionXml(schemaName);
            }
            catch (EntryPointNotFoundException)
            {
                throw new NotImplementedException(
                    "This version of draderex.erp does not provide the required functionality. " +
                    "An update of component PRITATEC.dll is required. " +
                    "In the meantime, configure the system for legacy UI (see draderex.erp configuration or startup parameter -legacyui).");
            }
        }


        /// <summary>
        /// The ApplicationException texts thrown in this class are shown as they are; any other
        /// exception keeps its type and stack trace through ToString.
        /// </summary>
        private static string _ErrorMessageFromException(Exception e)
        {
            if (e is ApplicationException)
                return e.Message;
            return e.ToString();
        }

        /// <summary>
        /// Guards only the Current property, in the constructor and in Dispose.
        /// </summary>
        private static readonly object _initLock = new object();

        #region inner types

        /// <summary>
        /// Converts configuration strings to and from booleans and lists; not exposed to COM.
        /// </summary>
        [ComVisible(false)]
        public static class ConfigParam
        {
            /// <summary>
            /// Accepted spellings of true. Input is trimmed and lowercased first, so " TRUE " is
            /// true, and anything else, including "0" and "", is false.
            /// </summary>
            static readonly ArrayList boolValues = new ArrayList(new string[] { "t", "y", "j", ".t.", "true", "yes", "ja", "1" });

            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
            public static bool ConvertToBool(string paramValue)
            {
                if (paramValue == null)
                    return false;
                return boolValues.Contains(paramValue.Trim().ToLower());
            }

            /// <summary>
            /// ".t." is in the accepted list, so it reads back as true; ".f." is not, so it reads
            /// back as false.
            /// </summary>
            public static string ConvertFromBool(bool paramValue)
            {
                if (paramValue)
                    return ".t.";
                return ".f.";
            }

            /// <summary>
            /// Splits on commas, semicolons and line breaks, then trims. "a, b;;c\r\n d" gives a,
            /// b, c, d, but "a, ,b" gives a, "", b because empty entries are removed before
            /// trimming.
            /// </summary>
            public static string[] ConvertToArray(string paramValue)
            {
                if (paramValue == null)
                    return null;
                return paramValue.Split(new char[] { ',', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
            }

            /// <summary>
            /// Joins with ';', which ConvertToArray splits again; null or an empty array gives
            /// null, and so reads back as null.
            /// </summary>
            public static string ConvertFromArray(string[] paramValue)
            {
                if (paramValue == null || paramValue.Length == 0)
                    return null;
                return string.Join(";", paramValue); // implode
            }
        }

        #endregion

        #region nativeInterface

        /// <summary>
        /// Per-instance state; the underscore-prefixed statics below hold the shared session.
        /// </summary>
        private string lastError;
        private bool opened;
        private bool loggedIn;

        /// <summary>
        /// Handle from CoLoadLibrary, kept so the library stays loaded until the last Close frees
        /// it.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
        static private IntPtr _hLib;

        /// <summary>
        /// Number of successful Open calls across all instances not yet matched by Close.
        /// </summary>
        static private int _openSema;
        static private bool _opened;
        static private string _systemPath;
        static private string _localBinPath;
        static private int _client;
        static private bool _loggedIn;
        static private string _userName;
        static private bool _systemLogon;
        static private CultureInfo _culture;
        static private string _project;
        static private string _appName;
        static private Version _version;
        static private bool _isDev;
        static private bool _isPresentation;
        static private CultureInfo _systemCulture;

        /// <summary>
        /// Cached per instance after the first read of DashboardPassword.
        /// </summary>
        private string _dashboardPassword;

        /// <summary>
        /// The first get asks the native side on the pinned thread, then decodes the Base64 text
        /// with the default code page and trims it. Later gets return the cached value, even when
        /// it is null.
        /// </summary>
        public string DashboardPassword
        {
            get
            {
                if (!_dashboardPasswordChecked)
                {
                    _ValidateThreadIsMainThread();
                    try
                    {
                        _dashboardPassword = PritaTec.PRITATEC_GetDashboardPassword();
                    }
                    catch (EntryPointNotFoundException)
                    { }

                    if (!string.IsNullOrEmpty(_dashboardPassword))
                    {
                        // Invalid Base64 throws FormatException before the checked flag is set, so
                        // the next get asks the native side again.
                        _dashboardPassword = (Encoding.Default.GetString(Convert.FromBase64String(_dashboardPassword)) ?? string.Empty).Trim();
                    }
                    _dashboardPasswordChecked = true;
                }
                return _dashboardPassword;
            }
        }

        /// <summary>
        /// Set even when the entry point is missing, so the native side is not asked again by this
        /// instance.
        /// </summary>
        private bool _dashboardPasswordChecked = false;

        #endregion
    }
}
