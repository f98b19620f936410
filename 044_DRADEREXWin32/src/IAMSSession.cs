/*
 * Declares the COM contract between the shell and the engine. IAMSSession is the engine's session,
 * which the shell opens, logs on and queries. IAMSSessionCallback, passed in through SetCallback,
 * and IAMSSessionCallback2 are shell-side interfaces that the engine calls to open windows and
 * register service windows. IAMSDocument represents one service window. Each GUID and member order
 * fix an interface's native identity and vtable layout, so reordering or inserting members breaks
 * existing callers. Unmarked strings travel as BSTRs and string arrays as SAFEARRAYs.
 */
namespace DRADEREX.Win32
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The COM interface of <see cref="DRADEREXSession"/>: open a system, log on, read the configuration,
    /// menus and services, open links and talk to service windows.
    /// </summary>
    [ComVisible(true)]
    [Guid("F04C7A4D-90E9-11D2-8A40-00A0C91D1F13")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAMSSession
    {
        string SystemPath { get; }
        string LocalBinPath { get; }
        int Client { get; }
        string UserName { get; }
        bool SystemLogon { get; }
        int Lcid { get; }
        CultureInfo Culture { get; }
        CultureInfo SystemDefaultCulture { get; }
        string Project { get; }
        string ApplicationName { get; }
        Version Version { get; }
        bool IsOpened { get; }
        bool IsLoggedIn { get; }
        string DashboardUserName { get; }
        string DashboardDomain { get; }
        string DashboardPassword { get; }
        DataContainerVersion DataContainerVersion { get; }

        bool Open(string systemPath, string cmdLine);
        bool Open2(string systemPath, string localBinPath, string cmdLine);
        void Close();
        bool Logon(int client, string userName, bool systemLogon);
        bool Logon();
        string GetLastErrorMessage();
        bool OpenLink(string link, IntPtr hwndParent, out IntPtr hwnd);
        /// <summary>
        /// The ref MSG reaches the engine as a pointer to the caller's own structure.
        /// </summary>
        bool PreTranslateAccelerator([In] IntPtr hwnd, [In] ref MSG msg);
        bool PreFilterMessage([In] ref MSG msg);
        /// <summary>
        /// The engine receives the shell's callback object as an IAMSSessionCallback interface
        /// pointer.
        /// </summary>
        void SetCallback([In] IAMSSessionCallback callback);
        bool IsAdminUser();
        bool IsDevelopmentEnabled();
        bool IsPresentationBuild();
        string ClientMgrGetExtendedProperty(int mandant, string pszClass, string entry, string property);
        /// <summary>
        /// pszMenuName travels as an ANSI string, not a BSTR. SizeParamIndex = 2 names pcEntries as
        /// the element count for marshaling pvMenu, and pcEntries is both passed in and read back
        /// after the call.
        /// </summary>
        int GetMenus([In, MarshalAs(UnmanagedType.LPStr)] string pszMenuName, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] MenuEntry[] pvMenu, [In, Out] ref int pcEntries);
        string[] GetStartableServices();
        string[] GetStartableServicesCaption();
        string GetSessionInfo(string type, string name, string id, string defaultValue);
        string GetDisplayName(int type, string address);
        void ShowHelpContents(IntPtr hwndParent);
        void ShowHelpURL(IntPtr hwndParent, string url);
        void SendServiceValue(IntPtr pHandle, string cData);
        /// <summary>
        /// The WithResult variant also returns the engine's answer string through result, alongside
        /// the bool.
        /// </summary>
        bool SetExternalEventData(IntPtr pHandle, DRADEREXGui.SetExternalEventDataCommand nCommand, string pAttribute, string pValue);
        bool SetExternalEventDataWithResult(IntPtr pHandle, DRADEREXGui.SetExternalEventDataCommand nCommand, string pAttribute, string pValue, out string result);
        string GetConfigParam(string section, string param, string defaultValue);
        bool SetUserConfigParam(string section, string param, string value);
        string GetUserConfigParamRaw(string section, string param);
        bool SetUserConfigParamRaw(string section, string param, string value, string descript);
        void SaveWindowPlacement(string ident, IntPtr windowhandle);
        bool RestoreWindowPlacement(string ident, IntPtr windowhandle, bool allowMinimize);
        int GetUnreadMailCount();
        bool SaveWindowCoordinates(string ident, int left, int top, int right, int bottom);
        /// <summary>
        /// The coordinates are ref ints, so the caller's values are passed in and read back after
        /// the call.
        /// </summary>
        bool GetSavedWindowCoordinates(string ident, ref int left, ref int top, ref int right, ref int bottom);
        void RegisterBrowserWindowServiceLink(IntPtr hwndMaster, IntPtr hwndDetail, string linkTable, bool dynamicLink, bool autoRefresh);
        bool ReconfigureService([In] IntPtr hwnd, [In] string serviceIdent);
        string GetRecordIdentFromCoords([In] IntPtr hwnd, [In] int x, [In] int y);
        string GetTableAliasFromCoords([In] IntPtr hwnd, [In] int x, [In] int y);
        /// <summary>
        /// droppedFiles is marshaled as a SAFEARRAY of BSTRs.
        /// </summary>
        void InitiateDragDropOperation([In] IntPtr hwnd, [In] int x, [In] int y, [In] string[] droppedFiles);
        string GetCallStack();
        string GetSchemaExtensionXml(string schemaName);
    }

    /// <summary>
    /// Implemented by the shell: the engine calls back to open links in new windows, pass external events
    /// and register its service windows.
    /// </summary>
    [ComVisible(true)]
    [Guid("F04C7A4E-90E9-11D2-8A40-00A0C91D1F13")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAMSSessionCallback
    {
        IntPtr OpenLinkInNewWindow(string link, IntPtr hwndParent);
        IntPtr ProcessExternalEvent(string pszEvent, string pszParams);
        void RegisterServiceLink(IntPtr hwnd, string pszIdent, IntPtr hwndParent, string pszIdentParent);
        IntPtr OpenNewMdiChild(string pszClass, string pszTitle, IntPtr hwndParent, IntPtr hwndContent);
    }

    /// <summary>
    /// This interface does not derive from IAMSSessionCallback. Both declare RegisterServiceLink
    /// with different parameters, so a class implementing both has two distinct overloads.
    /// </summary>
    [ComVisible(true)]
    [Guid("F04C7A4F-90E9-11D2-8A40-00A0C91D1F13")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAMSSessionCallback2
    {
        void RegisterServiceIdent(IntPtr hwnd, string pszIdent, string pszIdent2);
        void RegisterServiceLink(IntPtr hwnd, IntPtr hwndParent, string pszIdentParent, string pszLinkTable, bool dynamicLink, bool autoRefresh);
        void RegisterDropTarget(IntPtr hwnd, bool register);
        string ShowDatePicker(IntPtr hwnd, string date, string minDate, string maxDate, Rect rect);
        void GetToolWindowBounds(string pszName, Rect pRect);
        string GetShellParam(string pszPlugin, string pszParam, string pszDefaultValue);
    }

    /// <summary>
    /// A DRADEREX document (service window) hosted in a browser form.
    /// </summary>
    [ComVisible(true)]
    [Guid("F04C7A4B-90E9-11D2-8A40-00A0C91D1F13")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAMSDocument
    {
        IntPtr GetWindowHandle();
        /// <summary>
        /// pszMenuName and pszCargo are ANSI strings; SizeParamIndex = 3 ties pvMenu's length to
        /// pcEntries, the same pattern as GetMenus.
        /// </summary>
        int GetMdiMenus([In, MarshalAs(UnmanagedType.LPStr)] string pszMenuName, [In, MarshalAs(UnmanagedType.LPStr)] string pszCargo, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] MenuEntry[] pvMenu, [In, Out] ref int pcEntries);
        /// <summary>
        /// cItem and pCargo go as ANSI strings, and nClass marshals as the enum's integer value.
        /// </summary>
        void InvokeCommand(MenuClass nClass, [MarshalAs(UnmanagedType.LPStr)] string cItem, int nCargo, [MarshalAs(UnmanagedType.LPStr)] string pCargo, bool lCheckOnly);
    }
}
