/*
 * Hosts the application's main MDI window. It wires up the plug-in framework, menus, toolbars,
 * address bar and tray icon, and routes navigation requests to browser child windows. Requests
 * from menus, the address bar, backend session callbacks and external events are funnelled into
 * the _BrowserNavigate overloads. These resolve open-mode flags and tab groups, then hand the URL
 * to a matching document protocol handler or to this form's own Navigate, which reuses, creates
 * and shows browser windows. OnLoad restores a workspace and opens startup services; closing
 * autosaves the workspace and window geometry. Much shared state is reached through static PlugIn
 * properties, which the constructor sets before any plug-in exists.
 */
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Toolbar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Gdi32 = syneNor.Win32.Interop.Gdi32;
using Ole32 = syneNor.Win32.Interop.Ole32;
using Shell32 = syneNor.Win32.Interop.Shell32;
using User32 = syneNor.Win32.Interop.User32;

namespace DalreRel.Win.MenuApp
{
    #region Constructor, properties and destructor
    /// <summary>
    /// The form is also a plug-in: the constructor puts it first in the plug-in list. It serves as
    /// MDI parent, common document protocol handler, reconfiguration handler, environment info
    /// source, settings page and session callback target, so most members below answer calls from
    /// plug-ins or the backend session rather than from the form itself.
    /// </summary>
    public class MainForm :
                         Form,
                         ICommonDocumentProtocolHandler,
                         IDocumentProtocolReconfigurationHandler,
                         INavigationContainerCallback,
                         IExternalEventProcessor,
                         DRADEREX.Win32.IAMSSessionCallback,
                         DRADEREX.Win32.IAMSSessionCallback2,
                         IAMSSessionCallbackInternal,
                         IMdiParentForm,
                         IMenuContainer,
                         IEnvironmentInfo,
                         ISettingsSupported
    {
        #region Private members
        /// <summary>
        /// Message and command codes that WndProc checks when a close request arrives through the
        /// system menu.
        /// </summary>
        const int WM_QUIT = 0x0012;
        const int WM_SYSCOMMAND = 0x0112;
        const int SC_CLOSE = 0xF060;
        /// <summary>
        /// Cached on first read by _HomeUrl. It stays null until then, and once set it is not
        /// recomputed for the life of the form.
        /// </summary>
        private string _homeUrl;
        /// <summary>
        /// Cached by _AccessDeniedUrl. Unlike _homeUrl, it is recomputed on each read while it is
        /// still empty.
        /// </summary>
        private string _accessDeniedUrl;
        /// <summary>
        /// Serializes icon lookups in _GetAssociatedIconForFile, including lazy creation of the
        /// cache and the wait for the background lookup.
        /// </summary>
        private object _iconCacheLockObject = new object();
        /// <summary>
        /// Guards reads and writes of the address bar combo box: its text, selection, data source
        /// and autocomplete setup.
        /// </summary>
        private object _addressBarLockObject = new object();
        private IContainer components;
        private NotifyIcon notifyIconTray;
        private System.Windows.Forms.Timer timerNotifyMail;
        /// <summary>
        /// Created lazily, under _iconCacheLockObject, on the first icon request.
        /// </summary>
        private IconCache _iconCache;
        /// <summary>
        /// Resolved once from the registry by IEnvironmentInfo.SettingsStoragePath. It is also the
        /// folder where autosave workspaces are written on closing and read on startup.
        /// </summary>
        private string _settingsStoragePath;
        private IEnumerable<string> _registeredDraderexProtocols;
        /// <summary>
        /// Settings page control built on demand by ISettingsSupported.UIControl and rebuilt once
        /// it has been disposed.
        /// </summary>
        private GeneralSettingsControl _generalSettingsControl;
        private VisualizationStyle _visualizationStyle;
        /// <summary>
        /// Window state and bounds saved when full screen is switched on, and put back when it is
        /// switched off.
        /// </summary>
        private FormWindowState _fsSaveWindowState;
        private Rectangle _fsSaveBounds;
        /// <summary>
        /// Unread count from the previous mail check. A balloon tip is shown only when the new
        /// count is higher than this value.
        /// </summary>
        private int _lastUnreadMailCount;
        /// <summary>
        /// Set after the first timer tick that finds a main window handle, so the app model ID and
        /// jump list update run only once.
        /// </summary>
        private bool _jumpListUpdated;
        /// <summary>
        /// Combo box hosted by the AddressBarEdit tool. Its Text shows the active child's caption
        /// and its DataSource holds the navigation history entries.
        /// </summary>
        private ComboBox _addressBarTool;
        /// <summary>
        /// Service URLs from the command line. OnLoad filters them, opens each one in a new window
        /// and then clears the field.
        /// </summary>
        private string[] _startupServices;
        /// <summary>
        /// Tray menu with three items in fixed order: open (index 0), separator (1) and quit (2).
        /// _SetNotifyMailStatus addresses the items by these indexes.
        /// </summary>
        private ContextMenu _notifyIconContextMenu;
        private DRADEREX.Win32.IAMSSession _draderexSession;
        private string _workspacePath;
        /// <summary>
        /// Captured in the constructor on the UI thread and handed out through
        /// IMdiParentForm.SynchronizationContext.
        /// </summary>
        private SynchronizationContext _synchronizationContext;
        /// <summary>
        /// Proxy registered in the running object table by the constructor and unregistered in
        /// Dispose. OnLoad sets its ReadyToNavigate flag as its last step.
        /// </summary>
        private DRADEREXApplicationProxy _applicationProxy;
        private bool disposed;
        /// <summary>
        /// Located in OnLoad. Before that it is null, so MdiClientSize reports Size.Empty.
        /// </summary>
        private MdiClient _mdiClient;
        /// <summary>
        /// Set before the first autocomplete setup attempt, so the setup runs at most once, even
        /// when it fails.
        /// </summary>
        private bool _addressBarAutoCompleteSet;
        /// <summary>
        /// Guards OnLoad so that its body runs only once per form instance.
        /// </summary>
        private bool _loaded;
        #endregion Private members

        #region Constructor
        /// <summary>
        /// Creates the main window, registers the plug-ins and sets up menu, toolbars and tray icon.
        /// </summary>
        /// <param name="sessionFactory">Factory for session related services.</param>
        /// <param name="draderexSession">The backend session.</param>
        /// <param name="workspacePath">Workspace file or startup keyword passed on the command line.</param>
        /// <param name="startupServices">Services to open on startup.</param>
        /// <param name="iconPath">Optional path to the application icon.</param>
        public MainForm(ISessionFactory sessionFactory, DRADEREX.Win32.IAMSSession draderexSession, string workspacePath, string[] startupServices, string iconPath)
        {
            // A missing context, or one that is not a WindowsFormsSynchronizationContext, triggers
            // Debugger.Break. The captured value is later handed to plug-ins through
            // IMdiParentForm.SynchronizationContext.
            _synchronizationContext = SynchronizationContext.Current;
            if (_synchronizationContext == null || !(_synchronizationContext is WindowsFormsSynchronizationContext))
                Debugger.Break();

            // The static PlugIn hooks are set before anything else is created. Plug-ins built
            // below, and code reached from InitializeComponent, can then find this form as MDI
            // parent, document protocol handler and environment info.
            PlugIn.MdiParentForm = this;
            PlugIn.CommonDocumentProtocolHandler = this;
            PlugIn.EnvironmentInfo = this;
            _workspacePath = workspacePath;
            _draderexSession = draderexSession;

            InitializeComponent();
            // Layout stays suspended until the last line of the constructor, so toolbar, icon and
            // geometry changes are laid out once.
            this.SuspendLayout();

            _applicationProxy = DRADEREXApplicationProxy.RegisterInROT();

            // main menu and toolbars
            var menuManager = new MenuManager(this, true, components);
            ((ISupportInitialize)menuManager).BeginInit();
            // The menu structure and string resources are loaded by name from embedded resources.
            // These properties must be set between BeginInit and EndInit.
            menuManager.DockWithContainer = this;
            menuManager.StringResourceName = "Resources.MenuStrings";
            menuManager.ToolbarStyle = ToolbarStyle.Default;
            menuManager.XmlResourceName = "Menu_MainForm.xml";

            // Large images: AddStrip cuts the strip bitmap into as many 24x24 images as its width
            // holds, and AddRange appends 19 single images after them.
            var imageListLarge = new ImageList(components);
            imageListLarge.ColorDepth = ColorDepth.Depth32Bit;
            imageListLarge.ImageSize = new Size(24, 24);
            imageListLarge.TransparentColor = Color.Black;
            imageListLarge.Images.AddStrip(DalreRel.Win.MenuApp.Properties.Resources.Shell32_24x24_bmp204);
            imageListLarge.Images.AddRange(new Image[]
            {
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_24x24_bmp230,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_24x24_newDoc,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_24x24_copyDoc,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_24x24_modifyDoc,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_24x24_deleteDoc,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_Edit_UndoHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_Edit_RedoHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_openHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_saveHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DeleteHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_PrintPreviewHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_PrintSetupHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DataContainer_MoveFirstHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DataContainer_MovePreviousHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DataContainer_MoveNextHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DataContainer_MoveLastHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_CanvasScaleHS,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_AddTable,
                DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_TableMissing,
            });

            var imageListSmall = new ImageList(components);
            imageListSmall.ColorDepth = ColorDepth.Depth32Bit;
            // From backend version 9.5 on, small images are loaded by name and scaled to the
            // display. Older backends use fixed 16x16 bitmaps with black as the transparent
            // colour.
            if (PlugIn.DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
            {
                // DPI aware images
                float scaleFactor = DpiHelper.GetDisplayScaleFactor(IntPtr.Zero);
                // Example: a scale factor of 1.5 gives 24x24; a factor of 1.25 gives 20x20,
                // because 16 * 1.25 = 20 exactly and the cast truncates any fraction.
                imageListSmall.ImageSize = new Size((int)(16f * scaleFactor), (int)(16f * scaleFactor));
                imageListSmall.TransparentColor = Color.Transparent;
                // The suffix selects the bitmap variant for the current scale. It is built from
                // the pixel size DpiHelper reports for the factor, prefixed with an underscore.
                string sizeSuffix = "_" + ((int)DpiHelper.GetImagePixelsByScaleFactor(scaleFactor)).ToString();
                // Images are added in exactly this order, and 'Blank' appears several times to
                // fill positions in the list.
                var imageNames = new[]
                {
                    "WebPrev", "WebNext", "Cancel", "Refresh", "Home", "Search", "Favorites", "Print",
                    "Blank", "Blank", "Blank", "Blank", "Blank", "Blank",
                    "Fullscreen", "Blank", "Blank",
                    "File", "Copy", "Edit", "Delete", "Undo", "Redo", "Blank", "Save", "Delete", "Blank", "Blank",
                    "NavigateFirst", "NavigatePrev", "NavigateNext", "NavigateLast",
                    "WindowMax", "Blank", "Blank"
                };
                foreach (var imageName in imageNames)
                    imageListSmall.Images.Add(DRADEREXHelper.GetBitmapByString(imageName, sizeSuffix));
            }
            else
            {
                // Legacy layout: one 16x16 strip plus the same 19 single images as the large list,
                // with black treated as transparent.
                imageListSmall.ImageSize = new Size(16, 16);
                imageListSmall.TransparentColor = Color.Black;
                imageListSmall.Images.AddStrip(DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_bmp206);
                imageListSmall.Images.AddRange(new Image[]
                {
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_bmp230,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_newDoc,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_copyDoc,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_modifyDoc,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_deleteDoc,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_Edit_UndoHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_Edit_RedoHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_openHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_saveHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DeleteHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_PrintPreviewHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_PrintSetupHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DataContainer_MoveFirstHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DataContainer_MovePreviousHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DataContainer_MoveNextHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_DataContainer_MoveLastHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_CanvasScaleHS,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_AddTable,
                    DalreRel.Win.MenuApp.Properties.Resources.Shell32_16x16_TableMissing,
                });
            }

            // The toolbar small image size follows the display scale for every backend version,
            // even when the small list itself holds fixed 16x16 images.
            var toolbarsManager = menuManager.ToolbarsManager;
            int smallImageSize = (int)(16f * DpiHelper.GetDisplayScaleFactor(IntPtr.Zero));
            toolbarsManager.ImageSizeSmall = new Size(smallImageSize, smallImageSize);
            menuManager.ImageListLarge = imageListLarge;
            menuManager.ImageListSmall = imageListSmall;
            ((ISupportInitialize)menuManager).EndInit();

            // tray icon menu
            _notifyIconContextMenu = new ContextMenu();
            // The open entry reuses the balloon-tip handler. Clicking it restores the window
            // exactly as a double click on the tray icon does.
            _notifyIconContextMenu.MenuItems.Add(DalreRel.Win.MenuApp.Resources.Strings.Open_draderex, new EventHandler(notifyIconTray_BalloonTipClicked));
            // DefaultItem marks the open entry. _SetNotifyMailStatus later switches its text
            // between the plain open text and the inbox text.
            _notifyIconContextMenu.MenuItems[0].DefaultItem = true;
            _notifyIconContextMenu.MenuItems.Add("-");
            _notifyIconContextMenu.MenuItems.Add(DalreRel.Win.MenuApp.Resources.Strings.Quit_draderex, new EventHandler(notifyIconTray_QuitClicked));
            notifyIconTray.ContextMenu = _notifyIconContextMenu;

            // application icon
            bool iconLoaded = false;
            // Any failure while reading the custom icon file is swallowed, and the embedded icon
            // is used instead.
            try
            {
                if (!string.IsNullOrEmpty(iconPath) && File.Exists(iconPath))
                {
                    this.Icon = new Icon(iconPath);
                    iconLoaded = true;
                }
            }
            catch
            {
            }
            if (!iconLoaded)
                this.Icon = DalreRel.Win.MenuApp.Properties.Resources.DRADEREX;

            _startupServices = startupServices;

            // Profile document management is detected only for backend 4.2 or later, when the
            // DOC/DMS_SYSTEM config value equals 'profile' ignoring case. Any error leaves the
            // flag false.
            bool profileDocumentManagement = false;
            try
            {
                if (_draderexSession.Version >= new Version(4, 2, 0, 0))
                    profileDocumentManagement = string.Equals(PlugIn.DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_SYSTEM", "draderex"), "profile", StringComparison.InvariantCultureIgnoreCase);
            }
            catch
            {
            }

            // plug-ins
            var plugIns = new List<IPlugIn>
            {
                (IPlugIn)this,
                new DalreRel.Win.MenuApp.Plugins.SettingsProvider(),
                (IPlugIn)PlugIn.DRADEREXSessionProxy,
                (IPlugIn)sessionFactory.CreateMenuProvider(menuManager.ToolbarsManager),
                new DalreRel.Win.MenuApp.Plugins.ToolWindowManager(),
                new DalreRel.Win.MenuApp.MdiManager.MdiManager(),
                new DalreRel.Win.MenuApp.Plugins.WorkspaceManager(),
                new DalreRel.Win.MenuApp.Plugins.StatusBarProvider(),
                (IPlugIn)PlugIn.DiagnosticsManager,
                new DalreRel.Win.MenuApp.Plugins.TempFileManager(),
                new DalreRel.Win.MenuApp.Plugins.BrowserFormRestoreManager(),
                new DalreRel.Win.MenuApp.Plugins.BrowserScriptBridgeFactory(),
                new MessageSettingsControl(),
                new DalreRel.Win.MenuApp.Plugins.DRADEREXExternalDocumentProtocolHandler(),
                new DalreRel.Win.MenuApp.Plugins.DRADEREXHelpProtocolHandler(_draderexSession),
                new DalreRel.Win.MenuApp.Plugins.HelpRedirectionProvider()
            };
            // The fatal-error shutdown processor is added only for backend version 15 or later.
            if (_draderexSession.Version >= new Version(15, 0, 0, 0))
                plugIns.Add(new DalreRel.Win.MenuApp.Plugins.FatalErrorShutdownProcessor());

            // The new manager is not kept in a local variable; later code uses
            // PlugInManager.Current and the PlugIn lookups. The session version, admin,
            // development and presentation flags and the profile flag are all passed in here.
            new PlugInManager(PlugIn.DRADEREXSessionProxy.Version, PlugIn.DRADEREXSessionProxy.Parameters.AdminUser, PlugIn.DRADEREXSessionProxy.Parameters.DevelopmentEnabled, PlugIn.DRADEREXSessionProxy.Parameters.PresentationBuild, profileDocumentManagement, true, plugIns.ToArray());
            // Settings are loaded right after registration, before anything below reads
            // LocalSettings or CommonSettings.
            PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().Load();

            // A browser factory is registered only when no plug-in provides one, so a plug-in
            // factory takes precedence over the built-in BrowserFormFactory.
            if (PlugIn.GetPlugIn<ICommonDocumentBrowserFactory>() == null)
                PlugInManager.Current.RegisterPlugIn(new DalreRel.Win.MenuApp.Browser.BrowserFormFactory());

            // The session callback is set only after all plug-ins exist. Callbacks such as
            // ProcessExternalEvent forward their work to plug-ins.
            _draderexSession.SetCallback(this);

            // address bar
            if (PlugIn.DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
            {
                // From 9.5 on, the Go button is removed from the AddressBar toolbar.
                // _addressBarTool_KeyDown looks the tool up in the manager's Tools collection
                // instead.
                var addressBarGoTool = menuManager.ToolbarsManager["AddressBar"].Tools["AddressBarGo"];
                if (addressBarGoTool != null)
                    menuManager.ToolbarsManager["AddressBar"].Tools.Remove((ITool)addressBarGoTool);
            }

            // The cast result is used without a null check, so the menu definition must contain
            // AddressBarEdit on the AddressBar toolbar as a container control. Spring lets it take
            // the spare toolbar width.
            var addressBarEditTool = menuManager.ToolbarsManager["AddressBar"].Tools["AddressBarEdit"] as IToolContainerControl;
            addressBarEditTool.Spring = true;
            if (PlugIn.DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
            {
                // Newer backends dock the address bar at row 1, column 0 without filling the row,
                // and lock the toolbars against moving. Older ones let it fill its whole row.
                menuManager.ToolbarsManager["AddressBar"].FillEntireRow = false;
                menuManager.ToolbarsManager["AddressBar"].DockedRow = 1;
                menuManager.ToolbarsManager["AddressBar"].DockedColumn = 0;
                menuManager.ToolbarsManager.Locked = true;
            }
            else
            {
                menuManager.ToolbarsManager["AddressBar"].FillEntireRow = true;
            }

            // The hosted control must be a ComboBox. Most later uses of _addressBarTool, such as
            // _AddressBar_Value and Dispose, do not check it for null.
            _addressBarTool = addressBarEditTool.Control as ComboBox;
            _addressBarTool.ContextMenu = new ContextMenu();

            // Closing any child refreshes the address bar. It then shows the caption of whichever
            // child becomes active, or is cleared when none is left.
            PlugIn.MdiManager.MdiChildClosed += (sender, child) => _UpdateAddressBarText();

            // restore window geometry
            var settings = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>();
            // Saved bounds are used only when a size was stored. If the window would reach outside
            // the working area of its screen, it keeps its size but moves to the area's top-left
            // corner. Example: bounds at (-50, 20) on a screen whose working area starts at (0, 0)
            // move to (0, 0).
            if (settings.LocalSettings.MainForm_SizeSet)
            {
                var bounds = new Rectangle(settings.LocalSettings.MainForm_Location, settings.LocalSettings.MainForm_Size);
                var workingArea = Screen.GetWorkingArea(bounds);
                if (bounds.Left < workingArea.Left || bounds.Top < workingArea.Top || bounds.Right > workingArea.Right || bounds.Bottom > workingArea.Bottom)
                    bounds.Location = workingArea.Location;
                this.Bounds = bounds;
                this.StartPosition = FormStartPosition.Manual;
            }

            // Starting minimized, from either the user setting or a session parameter, wins over
            // the saved window state.
            if (settings.CommonSettings.MainForm_StartupMinimized || PlugIn.DRADEREXSessionProxy.Parameters.StartMinimized)
                this.WindowState = FormWindowState.Minimized;
            else
                this.WindowState = settings.LocalSettings.MainForm_WindowState;

            // The DISPLAY_AS_TERMINAL config value can only switch the terminal display on. It is
            // ORed into a parameter that may already be true.
            if (PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 0, 0, 0))
                PlugIn.DRADEREXSessionProxy.Parameters.DisplayAsTerminal |= PlugIn.DRADEREXSessionProxy.GetConfigParamBool(string.Empty, "DISPLAY_AS_TERMINAL", false);

            // The visualization style is computed only after plug-ins exist, because the style
            // setter pushes the value to every IVisualization plug-in.
            _UpdateVisualizationStyle();
            PlugIn.StatusBarProvider.Reset();

            menuManager.ToolbarsManager.ToolClick += new ToolClickEventHandler(ToolbarsManager_ToolClick);
            menuManager.ToolbarsManager.BeforeToolDropdown += new BeforeToolDropdownEventHandler(ToolbarsManager_BeforeToolDropdown);
            _addressBarTool.KeyDown += new KeyEventHandler(_addressBarTool_KeyDown);

            // The Administration and Development menus are hidden for sessions without the
            // matching rights.
            if (!PlugIn.DRADEREXSessionProxy.Parameters.AdminUser)
                menuManager.ToolbarsManager.Tools["Administration"].Visible = false;
            if (!PlugIn.DRADEREXSessionProxy.Parameters.DevelopmentEnabled)
                menuManager.ToolbarsManager.Tools["Development"].Visible = false;

            menuManager.ToolbarsManager.RuntimeCustomizationOptions = RuntimeCustomizationOption.None;

            // Called with null. At startup no child is active, so the comparison with
            // ActiveMdiChildForm passes and all navigation tools start disabled.
            CommandStateChanged(null);
            this.ResumeLayout();
        }
        #endregion Constructor

        #region Browser Forms
        /// <summary>
        /// Determines, if navigation to the specified URL is permitted by the navigation container.
        /// </summary>
        /// <param name="url">An absolute URL.</param>
        /// <returns><b>true</b> if the access is granted, otherwise <b>false</b>.</returns>
        public bool CanAccess(string url)
        {
            // The home page is always allowed, whatever its scheme.
            if (string.Equals(url, PlugIn.MdiParentForm.HomeUrl, StringComparison.InvariantCultureIgnoreCase))
                return true;
            // URLs with a scheme other than draderex or amsdoc are allowed. For a registered
            // draderex protocol, a system-qualified link is allowed only when it points to another
            // backend, or to another client than the current one.
            if (url.Contains(":") && !url.StartsWith("draderex:", StringComparison.OrdinalIgnoreCase) &&
                !url.StartsWith("amsdoc:", StringComparison.OrdinalIgnoreCase))
            {
                // Example, with the current system on backend alias B and client alias C. A
                // registered-protocol link to backend B and client C is refused. One to backend X
                // is allowed, as is one to B with another client alias and a client id of 0 or one
                // differing from the current id. Links without a system qualification are refused.
                if (PlugIn.EnvironmentInfo.RegisteredDraderexProtocols.Any(p => url.StartsWith(p + ":", StringComparison.InvariantCultureIgnoreCase)))
                {
                    var draderexUrl = DalreRel.Tools.LinkHelper.DraderexUrl.CreateEx(url);
                    if (!draderexUrl.IsSystemQualified)
                        return false;
                    return !string.Equals(draderexUrl.BackendAlias, PlugIn.DRADEREXSessionProxy.Backend.Alias, StringComparison.InvariantCultureIgnoreCase) ||
                        (!string.Equals(draderexUrl.ClientAlias, PlugIn.DRADEREXSessionProxy.Client.Alias, StringComparison.InvariantCultureIgnoreCase) && (draderexUrl.ClientId == 0 || !(draderexUrl.ClientId == PlugIn.DRADEREXSessionProxy.Client.Id)));
                }
                // Any other scheme that is not a registered protocol, such as https:, is allowed
                // without further checks.
                return true;
            }
            // Links without a colon, or with the draderex: or amsdoc: scheme, are allowed only
            // when the trimmed, upper-cased service name is among the session's startable
            // services.
            return PlugIn.DRADEREXSessionProxy.StartableServices.Contains(_TrimDraderexServiceName(url));
        }

        /// <summary>
        /// Gets the service name without schema and parameters.
        /// </summary>
        /// <param name="url">The url containing the DRADEREX service name to trim.</param>
        /// <returns>The trimmed DRADEREX service name</returns>
        private string _TrimDraderexServiceName(string url)
        {
            if (url.StartsWith("draderex://", StringComparison.OrdinalIgnoreCase))
                url = url.Substring(11);
            else if (url.StartsWith("draderex:", StringComparison.OrdinalIgnoreCase))
                url = url.Substring(9);
            else if (url.StartsWith("amsdoc:", StringComparison.OrdinalIgnoreCase))
                url = url.Substring(7);
            int end = url.IndexOfAny(new[] { '.', '?' });
            if (end >= 0)
                url = url.Substring(0, end);
            return url.ToUpperInvariant();
        }

        /// <summary>
        /// Determines, if the navigation container can handle the protocol of the specified URL.
        /// </summary>
        /// <param name="url">An absolute URL.</param>
        /// <returns><b>true</b> if the arguments could be parsed and the protocol is supported, otherwise <b>false</b>.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Due to interface implementation.")]
        public bool CanHandleProtocol(string url)
        {
            // Every URL is accepted, so this form serves as the catch-all handler.
            // _GetAssociatedIconForFileAsync falls back to it when no specialised plug-in claims a
            // protocol.
            return true;
        }

        /// <summary>
        /// Determines, if navigation to the specified URL is possible by this document protocol handler.
        /// </summary>
        /// <param name="url">An absolute URL.</param>
        /// <returns>True, if the arguments could be parsed and the protocol and arguments are supported, otherwise false.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Due to interface implementation.")]
        public bool CanNavigate(string url)
        {
            // Always true. _BrowserNavigate calls this form's Navigate directly when no
            // IDocumentProtocolHandler plug-in accepts the URL.
            return true;
        }

        /// <summary>
        /// Navigates to the specified URL.
        /// </summary>
        /// <param name="url">An absolute URL.</param>
        /// <param name="flags">Determines the type of browser window to create.</param>
        /// <param name="hwndParent">
        /// In case a dependent service window should be opened: The window handle of the parent window.
        /// Otherwise: <see cref="IntPtr.Zero"/>.
        /// </param>
        /// <returns>The MDI child window that provides the requested functionality. Returns <b>null</b> in case the system cannot be opened and a message box has been shown.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "MDI child window is disposed by docking framework.")]
        public IMdiChildForm Navigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            // handle DRADEREX link syntax
            DalreRel.Tools.LinkHelper.DraderexUrl draderexUrl = null;
            bool windowless = false;

            if (!string.IsNullOrEmpty(url) && url.StartsWith("draderex://./", StringComparison.OrdinalIgnoreCase))
                url = PlugIn.DRADEREXSessionProxy.Client.Uri + url.Substring(13);

            if (DRADEREXHelper.IsDRADEREXLink(url))
                draderexUrl = DalreRel.Tools.LinkHelper.DraderexUrl.Create(url);

            // For links that name a system, the system alias is dropped from the URL used below.
            // draderexUrl itself still carries it.
            if (draderexUrl != null && draderexUrl.IsSystemQualified)
                url = draderexUrl.ToString(DalreRel.Tools.LinkHelper.DraderexUrlFormat.EncodedServiceAndParametersExcludeSystemAlias);

            // A 'windowless' parameter counts when its key matches ignoring case and its value is
            // '1' or 'true' in any case. Any other value leaves windowless false.
            if (draderexUrl != null && draderexUrl.Parameters != null)
                windowless = draderexUrl.Parameters.Where(p => p.Key.Equals("windowless", StringComparison.CurrentCultureIgnoreCase) && (p.Value == "1" || p.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase))).Any();

            if (draderexUrl != null)
            {
                try
                {
                    // The ServiceConfig is built only to validate the link and is then discarded.
                    // A parse failure logs a warning, shows an error and ends navigation with
                    // null.
                    DRADEREXHelper.ServiceConfig s = new DRADEREXHelper.ServiceConfig(draderexUrl.ToString(DalreRel.Tools.LinkHelper.DraderexUrlFormat.EncodedServiceAndSortedParametersIncludeSystemAlias));
                }
                catch (Exception ex)
                {
                    PlugIn.DiagnosticsManager.LogWarning(string.Format("Navigation to address '{0}' failed. Invalid url format - please check url encoding.\r\n{1}", url, ex));
                    MessageBox.Show(this, string.Format(DalreRel.Win.MenuApp.Resources.Strings.Navigation_to_address___0___failed__Invalid_address_format__r_nFurther_technical_infomation_was_written_to_application_event_log__draderex__, url), DalreRel.Win.MenuApp.Resources.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
            }

            #region Reuse browser
            IMdiChildBrowserForm reusedBrowser = null;

            // Reuse applies only when all of these hold: the user setting allows it, the flags ask
            // for the current window or the default open action, the link is not windowless, and
            // the backend is 4.2 or later.
            if (PlugIn.EnvironmentInfo.ReuseServiceWindowOnLink)
            {
                if (flags.HasFlag(BrowserNavigateFlag.UseCurrentWindow) ||
                    flags.HasFlag(BrowserNavigateFlag.DefaultOpenAction))
                {
                    if (!windowless && PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 2, 0, 0))
                    {
                        if (draderexUrl != null)
                        {
                            DRADEREXHelper.ServiceConfig context;
                            // An existing top-level window is reused when ReconfigureService
                            // accepts the new service ident for its handle. It is also reused when
                            // the link names no service, in which case context is null.
                            reusedBrowser = _GetBrowserForReconfiguration(draderexUrl, out context);
                            if (reusedBrowser != null && (context == null || 
                                _draderexSession.ReconfigureService(reusedBrowser.Handle, context.ServiceIdent)))
                            {
                                if (reusedBrowser.Floating)
                                    reusedBrowser.Activate();
                                else
                                    PlugIn.MdiManager.FocusMdiChild(reusedBrowser);
                                // With no service in the link there is nothing new to show. The
                                // reused window is focused, the main window is brought to the
                                // foreground and null is returned.
                                if (context == null)
                                {
                                    User32.UnsafeNativeMethods.SetForegroundWindow(Handle);
                                    return null;
                                }
                                else
                                    return reusedBrowser;
                            }
                        }
                        else
                        {
                            // For links that are not backend links, a window already showing the
                            // same URL is reused. The active child is checked first, then all
                            // children in order.
                            IMdiChildBrowserForm browser = null;

                            var activeBrowser = PlugIn.MdiManager.ActiveMdiChildForm as IMdiChildBrowserForm;
                            if (activeBrowser != null && UrlHelper.UrlEquals(url, activeBrowser.Address, false))
                                browser = activeBrowser;
                            
                            if (browser == null)
                            {
                                if (PlugIn.MdiManager.AllChildForms != null)
                                    browser = PlugIn.MdiManager.AllChildForms.OfType<IMdiChildBrowserForm>().FirstOrDefault(ac => UrlHelper.UrlEquals(url, ac.Address, false));
                            }

                            if (browser != null)
                            {
                                if (browser.Floating)
                                    browser.Activate();
                                else
                                    PlugIn.MdiManager.FocusMdiChild(browser);
                                return browser;
                            }
                        }
                    }
                }
            }
            #endregion Reuse browser

            // An empty URL, or a backend link without a service, only brings the main window to
            // the foreground.
            if (string.IsNullOrEmpty(url) || (draderexUrl != null && string.IsNullOrEmpty(draderexUrl.Service)))
            {
                User32.UnsafeNativeMethods.SetForegroundWindow(Handle);
                return null;
            }

            // windowless services are invoked as legacy menu entry
            if (windowless)
                return _BrowserNavigate(new NavigationTarget(NavigationTargetType.Menu, "draderex:" + draderexUrl.ToString(DalreRel.Tools.LinkHelper.DraderexUrlFormat.EncodedBackendClientServiceAndParameters), true), (Control.ModifierKeys & Keys.Shift) == 0 ? BrowserNavigateFlag.DefaultOpenAction : BrowserNavigateFlag.AlternativeOpenAction);
            // With UseCurrentWindow, the active browser is navigated in place, but only if it is
            // not a dependent window (its ParentIdent is empty). Focus then goes back to the MDI
            // child after navigation.
            bool focusParentWindow = false;
            if ((flags & BrowserNavigateFlag.UseCurrentWindow) > 0)
            {
                var activeBrowser = PlugIn.MdiManager.ActiveMdiChildForm as IMdiChildBrowserForm;
                if (activeBrowser != null)
                {
                    if (string.IsNullOrEmpty(activeBrowser.ParentIdent))
                    {
                        reusedBrowser = activeBrowser;
                        focusParentWindow = true;
                    }
                }
            }

            IMdiChildBrowserForm browserInstance = reusedBrowser;
            // _CreateUri falls back to an https: prefix, so most text, such as 'abc', produces a
            // URI. Only strings that are invalid even with that prefix reach the error branch
            // below.
            if (_CreateUri(url) != null)
            {
                if (reusedBrowser == null)
                {
                    // A non-zero parent handle means a dependent service window belonging to that
                    // parent.
                    if (hwndParent != IntPtr.Zero)
                    {
                        var alternativMode = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
                        var createBrowserForm = true;

                        if (PlugIn.DRADEREXSessionProxy.Version >= new Version(5, 0))
                        {
                            // Example: with DependentWindowOpenMode.Automatic and no Shift key,
                            // true != false gives a floating window. Holding Shift turns it
                            // docked, unless the active child is floating or AlwaysFloating is
                            // set. Backends before 5.0 keep createBrowserForm true, so their
                            // dependent windows always float.
                            createBrowserForm = (PlugIn.MdiManager.DependentWindowOpenMode == DependentWindowOpenMode.Automatic) != alternativMode ||
                                (PlugIn.MdiManager.ActiveMdiChildForm != null && PlugIn.MdiManager.ActiveMdiChildForm.Floating) ||
                                flags.HasFlag(BrowserNavigateFlag.AlwaysFloating);
                        }

                        browserInstance = _CreateBrowser(url, _draderexSession, hwndParent, createBrowserForm);
                        if (flags.HasFlag(BrowserNavigateFlag.AlwaysFloating))
                            browserInstance.AlwaysFloating = true;
                    }
                    else
                    {
                        browserInstance = _CreateBrowser(url, _draderexSession, IntPtr.Zero, flags.HasFlag(BrowserNavigateFlag.AlwaysFloating));
                        browserInstance.RegisterAsBrowser();
                    }
                    ((INavigationContainer)browserInstance).RegisterCallback(this);
                    // The callback is registered before Navigate, so events raised by the first
                    // navigation reach this form. With OpenInactive, Show is not called here.
                    if ((flags & BrowserNavigateFlag.OpenInactive) == 0)
                        browserInstance.Show();
                }
                if (!string.IsNullOrEmpty(url))
                {
                    try
                    {
                        browserInstance.Navigate(url);
                    }
                    catch (Exception ex)
                    {
                        // Fatal exceptions are rethrown. Others are logged and reported, and the
                        // browser instance, reused or new, is closed; any error from closing is
                        // ignored.
                        if (ex.IsFatal())
                            throw;
                        PlugIn.DiagnosticsManager.LogWarning(string.Format("Navigation to address '{0}' failed.\r\n{1}", url, ex));
                        MessageBox.Show(this, string.Format(DalreRel.Win.MenuApp.Resources.Strings.Navigation_to_address___0___failed__r_nFurther_technical_infomation_was_written_to_application_event_log__draderex__, url), DalreRel.Win.MenuApp.Resources.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        try
                        {
                            browserInstance.Close();
                        } 
                        catch(Exception) { }

                        return null;
                    }
                }
                if (focusParentWindow)
                    PlugIn.MdiManager.FocusMdiChild();
            }
            else
            {
                // An invalid URI is logged and reported, but browserInstance is still returned. It
                // is null unless the active window was picked for reuse above.
                PlugIn.DiagnosticsManager.LogWarning("Navigation to address '" + url + "' failed. Not a valid URI.");
                MessageBox.Show(this, string.Format(DalreRel.Win.MenuApp.Resources.Strings.Navigation_to_address___0___failed__Invalid_address_format__r_nFurther_technical_infomation_was_written_to_application_event_log__draderex__, url), DalreRel.Win.MenuApp.Resources.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return browserInstance;
        }

        /// <summary>
        /// Creates an instance of a <see cref="IMdiChildBrowserForm"/>.
        /// </summary>
        /// <param name="url">An absolute URL, for instance to determine the correct behavior depending on url.</param>
        /// <param name="draderexSession">The backend session.</param>
        /// <param name="parentWindow">In case a dependent service window should be opened: The window handle of the parent window. Otherwise: <see cref="IntPtr.Zero"/>.</param>
        /// <param name="floating"><b>true</b> to open a floating browser, otherwise <b>false</b>.</param>
        /// <returns>A browser instance.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Disposed by docking framework.")]
        private IMdiChildBrowserForm _CreateBrowser(string url, DRADEREX.Win32.IAMSSession draderexSession, IntPtr parentWindow, bool floating)
        {
            // Legacy cases get the built-in BrowserForm. Everything else goes through the
            // registered ICommonDocumentBrowserFactory, which the constructor registers when no
            // plug-in supplies one.
            if (_LegacyBrowserRequired(url))
                return new BrowserForm(draderexSession, parentWindow, floating);
            else
                return PlugIn.GetPlugIn<ICommonDocumentBrowserFactory>().CreateBrowser(draderexSession, parentWindow, floating);
        }

        /// <summary>
        /// Determines, if a legacy browser instance for the specified URL is required.
        /// </summary>
        /// <param name="url">An absolute URL.</param>
        /// <returns><b>true</b> if a legacy browser is required, otherwise <b>false</b>.</returns>
        private bool _LegacyBrowserRequired(string url)
        {
            // Backend links and the home page always need the legacy browser, with no filters
            // consulted.
            if (DRADEREXHelper.IsDRADEREXLink(url) ||
                string.Equals(url, PlugIn.MdiParentForm.HomeUrl, StringComparison.InvariantCultureIgnoreCase))
                return true;
            try
            {
                int i;
                if ((i = url.IndexOf('?')) > -1)
                    url = url.Substring(0, i);
                Uri uri = _CreateUri(url);
                var result = BrowserLegacyRedirection.NotApplicable;
                // Filters are asked in plug-in order, and the first Yes or No answer decides. If
                // all answer NotApplicable, or there are none, the modern browser is used.
                foreach (IBrowserLegacyRedirectFilter item in PlugIn.GetPlugIns<IBrowserLegacyRedirectFilter>())
                {
                    result = item.CheckRedirection(uri, url);
                    if (result == BrowserLegacyRedirection.Yes)
                        return true;
                    if (result == BrowserLegacyRedirection.No)
                        return false;
                }
            }
            catch (Exception ex)
            {
                // A failing filter or URI is logged and treated as not needing the legacy browser.
                PlugIn.DiagnosticsManager.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// Gets the <see cref="Uri"/> instance for the specified URL.
        /// </summary>
        /// <param name="url">An absolute or relative URL.</param>
        /// <returns>The URI instance or <b>null</b> if the URL is not a valid URI.</returns>
        private Uri _CreateUri(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) ||
                Uri.TryCreate("https://" + url, UriKind.Absolute, out uri))
                return uri;
            return null;
        }

        #region IMdiParentForm - Method GetInstanceForReconfiguration for DRADEREX++ service windows
        /// <summary>
        /// Gets an existing browser instance that can be reconfigured to show the specified URL.
        /// </summary>
        /// <param name="url">An URL.</param>
        /// <returns>An existing browser instance or <b>null</b>.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Validity is checked by runtime.")]
        public IMdiChildForm GetInstanceForReconfiguration(string url)
        {
            // Runs the same link preparation as Navigate and returns the window that
            // _GetBrowserForReconfiguration picks, without reconfiguring it. Links that are not
            // backend links return null.
            DalreRel.Tools.LinkHelper.DraderexUrl draderexUrl = null;
            bool windowless = false;
            if (DRADEREXHelper.IsDRADEREXLink(url))
                draderexUrl = DalreRel.Tools.LinkHelper.DraderexUrl.Create(url);

            if (draderexUrl != null && draderexUrl.IsSystemQualified)
                url = draderexUrl.ToString(DalreRel.Tools.LinkHelper.DraderexUrlFormat.EncodedServiceAndParametersExcludeSystemAlias);

            if (draderexUrl != null && draderexUrl.Parameters != null)
                windowless = draderexUrl.Parameters.Where(p => p.Key.Equals("windowless", StringComparison.CurrentCultureIgnoreCase) && (p.Value == "1" || p.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase))).Any();

            IMdiChildBrowserForm reusedBrowser = null;
            if (draderexUrl != null)
            {
                DRADEREXHelper.ServiceConfig context;
                reusedBrowser = _GetBrowserForReconfiguration(draderexUrl, out context);
            }
            return reusedBrowser;
        }

        /// <summary>
        /// Gets the appropriate browser form for the specified URL to allow reconfiguration of an existing browser.
        /// </summary>
        /// <param name="draderexUrl">An DRADEREX link.</param>
        /// <param name="config">On success returns a <see cref="DRADEREXHelper.ServiceConfig"/> containig the service configuration of the requested URL.</param>
        /// <returns>An existing browser instance that should be reconfigured.</returns>
        private IMdiChildBrowserForm _GetBrowserForReconfiguration(DalreRel.Tools.LinkHelper.DraderexUrl draderexUrl, out DRADEREXHelper.ServiceConfig config)
        {
            IMdiChildBrowserForm reusedBrowser = null;
            config = null;

            if (draderexUrl != null)
            {
                // When the link names no service, config stays null and every top-level window
                // counts as a match.
                if (!string.IsNullOrEmpty(draderexUrl.Service))
                {
                    try
                    {
                        config = new DRADEREXHelper.ServiceConfig(draderexUrl.ToString(DalreRel.Tools.LinkHelper.DraderexUrlFormat.EncodedServiceAndParametersExcludeSystemAlias));
                    }
                    catch (Exception ex)
                    {
                        // Fatal exceptions are rethrown; any other parse failure makes the method
                        // return null.
                        if (ex.IsFatal())
                            throw;
                        return null;    // ignore invalid url format
                    }
                }

                // The active child is preferred when it is top level (no ParentIdent) and its
                // service idents match the requested configuration. It is returned cast to a
                // browser form, which gives null for a non-browser child.
                IMdiChildForm activeBrowser = PlugIn.MdiManager.ActiveMdiChildForm;
                if (activeBrowser != null && string.IsNullOrEmpty(activeBrowser.ParentIdent))
                {
                    if (config == null || DRADEREXHelper.GetServiceConfigMatching(config, activeBrowser.ServiceIdent, activeBrowser.ServiceIdent2))
                    {
                        return activeBrowser as IMdiChildBrowserForm;
                    }
                }

                // Otherwise the first other top-level child whose idents match is taken, in
                // AllChildForms order.
                foreach (IMdiChildForm bf in PlugIn.MdiManager.AllChildForms)
                {
                    if (bf != activeBrowser && string.IsNullOrEmpty(bf.ParentIdent))
                    {
                        if (config == null || DRADEREXHelper.GetServiceConfigMatching(config, bf.ServiceIdent, bf.ServiceIdent2))
                        {
                            reusedBrowser = bf as IMdiChildBrowserForm;
                            break;
                        }
                    }
                }
            }

            return reusedBrowser;
        }
        #endregion IMdiParentForm - Method GetInstanceForReconfiguration for DRADEREX++ service windows

        #region Document Protocol Handling
        /// <summary>
        /// Gets the icon associated with the specified url.
        /// </summary>
        /// <param name="url">A resource identifier or a valid absolute URL.</param>
        /// <returns>
        /// An icon, that represents the content referenced by the URL. Returns <b>null</b> if the url
        /// is <b>null or empty or has an unsupported scheme and hasn't been handled by a specialized
        /// document protocol handler.</b>
        /// </returns>
        public Image GetImage(string url)
        {
            // Null, empty and whitespace-only URLs return null before any image list is touched.
            if (string.IsNullOrWhiteSpace(url))
                return null;

            // Backend links share image index 3, and web links index 2, of the tool window image
            // list. The URL is lower-cased for each prefix test.
            if (url.ToLowerInvariant().StartsWith("draderex:"))
                return PlugIn.ToolWindowManager.ImageList.Images[3];

            if (url.ToLowerInvariant().StartsWith("amsdoc:"))
                return PlugIn.ToolWindowManager.ImageList.Images[3];

            if (url.ToLowerInvariant().StartsWith("http:") || url.ToLowerInvariant().StartsWith("https:"))
                return PlugIn.ToolWindowManager.ImageList.Images[2];

            var path = Environment.ExpandEnvironmentVariables(url);
            if (path.ToLowerInvariant().StartsWith("file:"))
                path = path.Substring(5).TrimStart(' ', '/');

            // The lookup waits at most 1000 ms through the IEnvironmentInfo overload. Index 5 is
            // the fallback when no icon object comes back.
            var icon = PlugIn.EnvironmentInfo.GetAssociatedIconForFile(path, false);
            if (icon != null)
                return icon.ToBitmap();

            return PlugIn.ToolWindowManager.ImageList.Images[5];
        }

        /// <summary>
        /// Formats and returns the content specified by the caption and URL depending on the <see cref="PrettyPrintMode"/> parameter value.
        /// </summary>
        /// <param name="caption">The caption to use.</param>
        /// <param name="url">The identifier of the document.</param>
        /// <param name="mode">Determines the text formatting.</param>
        /// <returns>The caption for the resource specified.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Validity is checked by runtime.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Validity is checked by runtime.")]
        public string PrettyPrintAddressCaption(string caption, string url, PrettyPrintMode mode)
        {
            // Example: caption 'Orders' with url 'draderex:ABC' gives 'Orders (ABC)'. With mode
            // None the caption is returned unchanged.
            if (mode == PrettyPrintMode.None)
                return caption;

            // Only the "draderex:" prefix is cut from the displayed url. Other schemes are shown in
            // full.
            if (url.StartsWith("draderex:", StringComparison.InvariantCultureIgnoreCase))
                url = url.Substring(9);

            return string.Format("{0} ({1})", caption, url);
        }
        #endregion Document Protocol Handling
        #endregion Browser Forms

        #region INavigationContainerCallback Member
        /// <summary>
        /// Indicates that the <see cref="INavigationContainer.Address"/> property has changed.
        /// </summary>
        /// <param name="container">Container that changed the address.</param>
        /// <param name="newAddress">The new value of the <see cref="INavigationContainer.Address"/> property.</param>
        public void AddressChanged(INavigationContainer container, string newAddress)
        {
            if (container != null)
            {
                // Calls from other threads are re-run synchronously on the UI thread through
                // Invoke before the address bar is touched.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action<INavigationContainer, string>(AddressChanged), container, newAddress);
                    return;
                }
                // Containers without an address are ignored, so neither the LRU list nor the
                // address bar changes.
                if (string.IsNullOrEmpty(container.Address))
                    return;

                _UpdateLRUServices(container);
                _UpdateAddressBarText();
            }
        }

        /// <summary>
        /// Indicates that the navigation container will change the address.
        /// </summary>
        /// <param name="container">Container that is going to change the address.</param>
        /// <param name="address">The address to use for navigation.</param>
        public void BeforeNavigate(INavigationContainer container, string address)
        {
            // Stop is enabled for any container, active or not. NavigateCompleted and
            // NavigateError disable it again.
            PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationStop"].Enabled = true;
            PlugIn.StatusBarProvider.Text = string.Format(DalreRel.Win.MenuApp.Resources.Strings.Opening__0____, address);
        }

        /// <summary>
        /// Indicates that the container's navigation state has changed.
        /// </summary>
        /// <param name="container">The sender of the state change notification.</param>
        public void CommandStateChanged(INavigationContainer container)
        {
            bool canGoBack = false;
            bool canGoForward = false;
            bool textSizeAvailable = false;
            bool stopAvailable = false;
            bool refreshAvailable = false;
            string debugHint = "<none>";

            if (container != null)
                debugHint = container.Address;
            // Only the active child drives toolbar state; notifications from background windows
            // are ignored. A null container passes only when no child is active, and then disables
            // every navigation tool.
            if (container != PlugIn.MdiManager.ActiveMdiChildForm)
                return;

            // use command state flags emitted by any IE browser instance
            var browser = container as IMdiChildBrowserForm;
            // Refresh is enabled for any browser form. Stop is always switched off here, so only
            // BeforeNavigate switches it on.
            if (browser != null)
            {
                canGoBack = browser.CanNavigateBack;
                canGoForward = browser.CanNavigateForward;
                textSizeAvailable = browser.TextSizeAvailable;
                refreshAvailable = true;
                stopAvailable = false;
            }

            PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationBack"].Enabled = canGoBack;
            PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationForward"].Enabled = canGoForward;
            PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationRefresh"].Enabled = refreshAvailable;
            PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationStop"].Enabled = stopAvailable;

            // Backends before version 6 show a text-size button tied to the browser. From version
            // 6 on it is disabled and hidden.
            if (PlugIn.DRADEREXSessionProxy.Version.Major < 6)
                PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationSize"].Enabled = textSizeAvailable;
            else
            {
                PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationSize"].Enabled = false;
                PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationSize"].Visible = false;
            }
        }

        /// <summary>
        /// Indicates that a new Internet resource content has been displayed succesfully.
        /// </summary>
        /// <param name="container">The sender of the event.</param>
        public void DocumentCompleted(INavigationContainer container)
        {
            var child = container as IMdiChildForm;
            if (child != null)
            {
                // Processors run in plug-in order until one returns false. The window is focused
                // afterwards either way.
                foreach (IBrowserDocumentProcessor browserDocumentProcessor in PlugIn.GetPlugIns<IBrowserDocumentProcessor>())
                {
                    if (!browserDocumentProcessor.ProcessDocument(child))
                        break;
                }
                PlugIn.MdiManager.FocusMdiChild(child);
            }
        }

        /// <summary>
        /// Indicates that the navigation to a HTML document has been succesfully completed.
        /// </summary>
        /// <param name="container">The sender of the event.</param>
        /// <param name="address">The address to which the browser navigated.</param>
        /// <remarks>If currently navigates to more than one Uri, this event is only raised for last address.</remarks>
        public void NavigateCompleted(INavigationContainer container, string address)
        {
            var child = container as IMdiChildForm;
            var floating = child != null ? child.Floating : false;

            // Only docked windows add their address to the address bar history and the LRU list.
            // Stop is reset and the status bar cleared for every container.
            if (container != null && !floating)
            {
                AddressBar_InsertOrUpdateDocument(container.AddressCaption, container.Address);
                _UpdateLRUServices(container);
            }

            PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationStop"].Enabled = false;
            PlugIn.StatusBarProvider.Reset();
        }

        /// <summary>
        /// Indicates that the navigation to a HTML document has failed.
        /// </summary>
        /// <param name="container">The sender of the event.</param>
        /// <param name="address">The address.</param>
        public void NavigateError(INavigationContainer container, string address)
        {
            // Errors in background windows leave the Stop tool and status bar as they are.
            if (container != PlugIn.MdiManager.ActiveMdiChildForm)
                return;

            PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationStop"].Enabled = false;
            PlugIn.StatusBarProvider.Reset();
        }

        /// <summary>
        /// Indicates that a new Internet resource with a new title has been displayed succesfully.
        /// </summary>
        /// <param name="container">The sender of the event.</param>
        /// <param name="newTitle">The new title.</param>
        public void TitleChanged(INavigationContainer container, string newTitle)
        {
            if (container != null)
            {
                if (string.IsNullOrEmpty(container.Address))
                    return;
                
                // Refreshes the LRU entry for the container; containers without an address are
                // skipped.
                _UpdateLRUServices(container);
            }
        }
        #endregion

        #region Administration tasks
        /// <summary>
        /// Processes an external event.
        /// </summary>
        /// <param name="eventData">The event.</param>
        /// <returns><b>true</b> to pass the request to further receivers, otherwise <b>false</b>.</returns>
        bool IExternalEventProcessor.ProcessEvent(ExternalEventData eventData)
        {
            // Only 'openlink' events are handled. Any other event returns true, leaving it to
            // further receivers.
            if (!eventData.Event.Equals("openlink", StringComparison.InvariantCultureIgnoreCase))
                return true;

            IntPtr hwndParent = IntPtr.Zero;

            string open_as_child = (string)eventData["openaschild"];
            string handle = (string)eventData["handle"];
            // 'openaschild' must parse as an integer, and a non-zero value asks for a dependent
            // window. Non-numeric text throws FormatException here.
            if (!string.IsNullOrEmpty(open_as_child) && int.Parse(open_as_child, NumberStyles.Integer) != 0)
            {
                if (handle != null)
                    hwndParent = new IntPtr(int.Parse(handle.Substring(2), NumberStyles.HexNumber));
                if (hwndParent != IntPtr.Zero)
                {
                    // A parent handle that belongs to no control in this process is dropped, so
                    // the link opens as an independent window.
                    if (Control.FromChildHandle(hwndParent) == null && Control.FromHandle(hwndParent) == null)
                        hwndParent = IntPtr.Zero;
                }
            }

            string url = (string)eventData["url"];
            if (!string.IsNullOrEmpty(url))
            {
                var aliasDirectory = PlugIn.GetPlugIn<IAddressAliasDirectory>();
                // An alias known to the address alias directory is replaced by its target address
                // before navigating.
                if (aliasDirectory.CanGetAddress(url))
                    url = aliasDirectory.GetAddress(url);
                _BrowserNavigate(url, BrowserNavigateFlag.OpenNewWindow, hwndParent);
            }
            // Every openlink event returns false, even when it carried no URL.
            return false;
        }

        /// <summary>
        /// Gets the URL to use for the home page.
        /// </summary>
        /// <value>The URL to use for the home page.</value>
        private string _HomeUrl
        {
            get
            {
                if (_homeUrl == null)
                {
                    // STARTPAGE_ADDRESS, expanded with the system environment, is used when the
                    // expansion yields a value. Otherwise the service structure base URL plus
                    // '?tab=detail' is used. The value is cached, so config changes after the
                    // first read have no effect.
                    _homeUrl = PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(PlugIn.DRADEREXSessionProxy.GetConfigParam(null, "STARTPAGE_ADDRESS", null)) ??
                        (PlugIn.DRADEREXSessionProxy.ServiceStructureBaseUrl + "?tab=detail");
                }
                return _homeUrl;
            }
        }

        /// <summary>
        /// Gets the path to the localized access denied page.
        /// </summary>
        /// <value>The path to the localized access denied page.</value>
        private string _AccessDeniedUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_accessDeniedUrl))
                {
                    // The culture's LCID is written as four hex digits. LCID 1033, for example,
                    // gives the folder '0409' under '..\htm', relative to the backend bin path.
                    _accessDeniedUrl = Path.GetFullPath(Path.Combine(PlugIn.DRADEREXSessionProxy.Backend.BinPath, string.Format("..\\htm\\{0:x4}\\AccessDenied.html", PlugIn.DRADEREXSessionProxy.Culture.LCID)));
                    // If the localized page is missing, the language-neutral page is used when it
                    // exists. If neither exists, the missing localized path is kept and returned.
                    if (!File.Exists(_accessDeniedUrl))
                    {
                        string defaultPath = Path.GetFullPath(Path.Combine(PlugIn.DRADEREXSessionProxy.Backend.BinPath, "..\\htm\\AccessDenied.html"));
                        if (File.Exists(defaultPath))
                            _accessDeniedUrl = defaultPath;
                    }
                }
                return _accessDeniedUrl;
            }
        }

        /// <summary>
        /// Navigates a Browser Form.
        /// </summary>
        /// <param name="url">An absolute URL.</param>
        /// <param name="flags">Determines the type of browser window to create.</param>
        /// <returns>The MDI child window that provides the requested functionality. Returns <b>null</b> in case the system cannot be opened and a message box has been shown.</returns>
        private IMdiChildForm _BrowserNavigate(string url, BrowserNavigateFlag flags)
        {
            // Navigates without a parent handle, so the result is never a dependent window.
            return _BrowserNavigate(url, flags, IntPtr.Zero);
        }

        /// <summary>
        /// Navigates a Browser Form.
        /// </summary>
        /// <param name="target">Navigation target.</param>
        /// <param name="flags">Determines the type of browser window to create.</param>
        /// <returns>The MDI child window that provides the requested functionality. Returns <b>null</b> in case the system cannot be opened and a message box has been shown.</returns>
        private IMdiChildForm _BrowserNavigate(NavigationTarget target, BrowserNavigateFlag flags)
        {
            // An empty target does nothing and returns null.
            if (target.IsEmpty)
                return null;

            // Menu targets invoke a menu entry command against the active child, or its managing
            // parent, and return null because no browser window results.
            if (target.TargetType == NavigationTargetType.Menu)
            {
                if (!target.MenuEntry.IsEmpty)
                {
                    PlugIn.MenuProvider.InvokeMenuEntryCommand(target.MenuEntry, MdiChildFormHelper.GetSelfOrManagingParent(PlugIn.MdiManager.ActiveMdiChildForm), flags);
                    return null;
                }
                else if (target.WindowLess)
                {
                    // A windowless link is turned into a service menu entry built by hand.
                    var menuEntry = new DRADEREX.Win32.MenuEntry();
                    // The "draderex:" prefix added by the caller is assumed and removed to leave the
                    // service item.
                    menuEntry.cItem = target.Link.Substring(9).TrimStart();
                    menuEntry.nClass = DRADEREX.Win32.MenuClass.Service;
                    menuEntry.nCargo = 1;
                    PlugIn.MenuProvider.InvokeMenuEntryCommand(menuEntry, MdiChildFormHelper.GetSelfOrManagingParent(PlugIn.MdiManager.ActiveMdiChildForm), flags);
                    return null;
                }
                else
                    return _BrowserNavigate(target.Link, flags);
            }
            else if (target.TargetType == NavigationTargetType.DocumentProtocol)
                return _BrowserNavigate(target.Link, flags);

            // Any other target is started as a process when it is an executable command or an
            // existing file or directory; otherwise nothing happens. The AppStarting cursor is
            // reset in finally.
            Cursor.Current = Cursors.AppStarting;
            try
            {
                if (target.TargetType == NavigationTargetType.ExecutableCommand ||
                    File.Exists(target.Link) || Directory.Exists(target.Link))
                {
                    // The using block only releases the Process object; the started program keeps
                    // running.
                    using (System.Diagnostics.Process.Start(target.Link)) { }
                }
            }
            catch (Win32Exception ex)
            {
                // Only a Win32Exception, such as a program that cannot be started, is caught and
                // shown. Other exceptions reach the caller.
                PlugIn.DiagnosticsManager.LogError(ex);
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return null;
        }

        /// <summary>
        /// Navigates a Browser Form.
        /// </summary>
        /// <param name="url">An absolute or relative URL.</param>
        /// <param name="flags">Determines the type of browser window to create.</param>
        /// <param name="hwndParent">
        /// In case a dependent service window should be opened: The window handle of the parent window.
        /// Otherwise: <see cref="IntPtr.Zero"/>.
        /// </param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "MDI child window is disposed by docking framework.")]
        private IMdiChildForm _BrowserNavigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            // Within the navigation mask, the four open-mode flags exclude each other. Example:
            // OpenNewWindow | UseCurrentWindow throws ArgumentException. OpenNewWindow alone, or
            // with bits outside NavigateFlagsMask, passes.
            var combinationFlags = flags & BrowserNavigateFlag.NavigateFlagsMask;
            if ((combinationFlags & BrowserNavigateFlag.OpenNewWindow) != 0 && (combinationFlags & ~(BrowserNavigateFlag.OpenNewWindow)) != 0 ||
                (combinationFlags & BrowserNavigateFlag.UseCurrentWindow) != 0 && (combinationFlags & ~(BrowserNavigateFlag.UseCurrentWindow)) != 0 ||
                (combinationFlags & BrowserNavigateFlag.DefaultOpenAction) != 0 && (combinationFlags & ~(BrowserNavigateFlag.DefaultOpenAction)) != 0 ||
                (combinationFlags & BrowserNavigateFlag.AlternativeOpenAction) != 0 && (combinationFlags & ~(BrowserNavigateFlag.AlternativeOpenAction)) != 0)
            {
                throw new ArgumentException("BrowserNavigateFlag.OpenNewWindow, UseCurrentWindow, DefaultOpenAction and AlternativeOpenAction have to be used exclusively.", "flags");
            }

            if ((combinationFlags & BrowserNavigateFlag.DefaultOpenAction) != 0)
            {
                // resolve default behavior
                flags &= ~(BrowserNavigateFlag.DefaultOpenAction);
                // DefaultOpenAction becomes OpenNewWindow when the default click behaviour setting
                // is OpenNewWindow, and UseCurrentWindow otherwise. AlternativeOpenAction below
                // becomes the opposite choice.
                flags |= (PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_DefaultClickBehavior == ClickBehavior.OpenNewWindow) ? BrowserNavigateFlag.OpenNewWindow : BrowserNavigateFlag.UseCurrentWindow;
            } 
            else if ((combinationFlags & BrowserNavigateFlag.AlternativeOpenAction) != 0)
            {
                // resolve alternative behavior
                flags &= ~(BrowserNavigateFlag.AlternativeOpenAction);
                flags |= (PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_DefaultClickBehavior == ClickBehavior.OpenNewWindow) ? BrowserNavigateFlag.UseCurrentWindow : BrowserNavigateFlag.OpenNewWindow;
            }

            // Startup mode is set when navigating to the home URL while every open child already
            // shows the home URL, or no child is open.
            PlugIn.WorkspaceManager.StartupMode = UrlHelper.UrlEquals(url, this._HomeUrl, true) && !PlugIn.MdiManager.AllChildForms.Any(child => !UrlHelper.UrlEquals(child.Address, PlugIn.MdiParentForm.HomeUrl, true));
            IMdiChildForm browser = null;
            // Snapshot of the children before navigation. A returned window missing from it is new
            // and gets moved to its tab group below.
            var formsBeforeNavigation = PlugIn.MdiManager.AllChildForms;
            PlugIn.MdiManager.CheckAutoDetailWidth();

            #region Determine target navigation window (tab group)
            bool redirected = false;
            string tabGroupName = null;
            TabDockPosition tabGroupDockPosition = TabDockPosition.None;

            // URL parameters drive the floating and tab group choices. Example: 'alwaysfloat=true'
            // forces AlwaysFloating, while values Boolean.TryParse rejects, such as
            // 'alwaysfloat=1', are ignored.
            IDictionary<string, string> parameters = UrlHelper.GetParameters(url);

            // check for 'alwaysfloat' parameter
            bool alwaysFloating;
            bool result;
            if (parameters.ContainsKey("alwaysfloat") && Boolean.TryParse(parameters["alwaysfloat"], out result))
                alwaysFloating = result;
            else
                alwaysFloating = false;

            if (alwaysFloating && !flags.HasFlag(BrowserNavigateFlag.AlwaysFloating))
                flags |= BrowserNavigateFlag.AlwaysFloating;

            // Check if url contains the custom container parameter with another value than the native containers names
            if (PlugIn.MdiManager.NamedTabGroupNavigationEnabled && !flags.HasFlag(BrowserNavigateFlag.AlwaysFloating))
            {
                tabGroupName = parameters.ContainsKey("tab") ? parameters["tab"] : null;

                // 'tabpos' must name a TabDockPosition member; a missing or unknown value gives
                // None. The well-known group names below override it.
                if (parameters.ContainsKey("tabpos") == false || !Enum.TryParse(parameters["tabpos"], out tabGroupDockPosition))
                    tabGroupDockPosition = TabDockPosition.None;

                // With the facelift UI, 'detail' docks right and 'overview' left; without it they
                // dock top and bottom.
                if (string.Equals(tabGroupName, "detail", StringComparison.InvariantCultureIgnoreCase))
                    tabGroupDockPosition = PlugIn.MdiManager.FaceliftUIEnabled ? TabDockPosition.Right : TabDockPosition.Top;
                else if (string.Equals(tabGroupName, "overview", StringComparison.InvariantCultureIgnoreCase))
                    tabGroupDockPosition = PlugIn.MdiManager.FaceliftUIEnabled ? TabDockPosition.Left : TabDockPosition.Bottom;
                else if (string.Equals(tabGroupName, "dependants", StringComparison.InvariantCultureIgnoreCase))
                {
                    // 'dependants' docks at the bottom when dependent windows open docked at the
                    // right, or tabbed under the facelift UI. Otherwise it docks at the right.
                    if (PlugIn.MdiManager.DependentWindowOpenMode.HasFlag(DependentWindowOpenMode.DockedAtRight) || 
                        (PlugIn.MdiManager.FaceliftUIEnabled && PlugIn.MdiManager.DependentWindowOpenMode.HasFlag(DependentWindowOpenMode.ShowTabbed)))
                        tabGroupDockPosition = TabDockPosition.Bottom;
                    else
                        tabGroupDockPosition = TabDockPosition.Right;
                }
                else if (string.IsNullOrEmpty(tabGroupName))
                {   
                    // URLs without a tab name go to 'overview' for the two backend schemes and to
                    // 'detail' for everything else.
                    if (url.StartsWith("draderex:", StringComparison.InvariantCultureIgnoreCase) || url.StartsWith("amsdoc:", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // override to overview tab group
                        tabGroupName = "overview";
                        tabGroupDockPosition = PlugIn.MdiManager.FaceliftUIEnabled ? TabDockPosition.Left : TabDockPosition.Bottom;
                    }
                    else
                    {
                        // override to detail tab group
                        tabGroupName = "detail";
                        tabGroupDockPosition = PlugIn.MdiManager.FaceliftUIEnabled ? TabDockPosition.Right : TabDockPosition.Top;
                    }

                    // The redirection is only traced when a debugger is attached and development
                    // mode is on.
                    if (Debugger.IsAttached && PlugIn.DRADEREXSessionProxy.Parameters.DevelopmentEnabled)
                    {
                        Trace.TraceWarning("Navigation to '{0}' contains no target tab group name. Redirected to '{1}'.", url, tabGroupName);
                    }
                }
            }
            #endregion

            // The first protocol handler plug-in that accepts the URL navigates it; this form's
            // Navigate is the fallback. Both receive the resolved flags together with the original
            // combination bits.
            var browserProtocolHandler = PlugIn.GetPlugIns<IDocumentProtocolHandler>().FirstOrDefault(p => p.CanNavigate(url));
            if (browserProtocolHandler != null)
            {
                try
                {
                    browser = browserProtocolHandler.Navigate(url, flags | combinationFlags, hwndParent);
                }
                catch (Exception ex)
                {
                    if (ex.IsFatal())
                        throw;
                    PlugIn.DiagnosticsManager.LogWarning(string.Format("Navigation to address '{0}' failed.\r\n{1}", url, ex));
                    MessageBox.Show(this, string.Format(DalreRel.Win.MenuApp.Resources.Strings.Navigation_to_address___0___failed__r_nFurther_technical_infomation_was_written_to_application_event_log__draderex__, url), DalreRel.Win.MenuApp.Resources.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                var container = browser as INavigationContainer;
                // Windows from plug-in handlers get this form as navigation callback here. Windows
                // created by Navigate register it themselves.
                if (container != null)
                    container.RegisterCallback(this);
                redirected = true;
            }
            if (!redirected)
            {
                try
                {
                    browser = PlugIn.CommonDocumentProtocolHandler.Navigate(url, flags | combinationFlags, hwndParent);
                }
                catch (Exception ex)
                {
                    if (ex.IsFatal())
                        throw;
                    PlugIn.DiagnosticsManager.LogWarning(string.Format("Navigation to address '{0}' failed.\r\n{1}", url, ex));
                    MessageBox.Show(this, string.Format(DalreRel.Win.MenuApp.Resources.Strings.Navigation_to_address___0___failed__r_nFurther_technical_infomation_was_written_to_application_event_log__draderex__, url), DalreRel.Win.MenuApp.Resources.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
            }

            #region Move correct child window to target container
            if (browser != null)
            {
                // Tab group name and position are set on every returned window, including reused
                // ones.
                browser.TabGroupName = tabGroupName;
                browser.TabGroupDockPosition = tabGroupDockPosition;
                if (PlugIn.MdiManager.NamedTabGroupNavigationEnabled)
                {
                    #region Check if a redirected window should be floating - e.g. maximized active tab group
                    // While a tab group is maximized, a window meant for a different group than
                    // the active child's is made floating.
                    if (PlugIn.MdiManager.IsActiveTabGroupMaximized)
                    {
                        if (PlugIn.MdiManager.ActiveMdiChildForm != null &&
                            !string.Equals(PlugIn.MdiManager.ActiveMdiChildForm.TabGroupName, browser.TabGroupName, StringComparison.OrdinalIgnoreCase))
                        {
                            browser.Floating = true;
                        }
                    }
                    #endregion

                    #region Move browser to tab group
                    // Only new, docked windows are moved. A window that is not yet visible because
                    // its show is deferred is moved later, by a one-shot VisibleChanged handler.
                    if (!browser.Floating && !formsBeforeNavigation.Any(old => old == browser))
                    {
                        if (browser.Form.Visible)
                        {
                            PlugIn.MdiManager.MoveChildFormToTabGroup(browser);
                            PlugIn.MdiManager.ActivateTabGroup(tabGroupName);
                        }
                        else
                            browser.Form.VisibleChanged += new EventHandler(_Browser_VisibleChangedInCaseOfDeferredShow);
                    }
                    #endregion
                }
            }
            #endregion Move correct child window to target container

            return browser;
        }

        /// <summary>
        /// Called in case the VisibleChanged event of a browser is raised.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>
        /// Browser forms delay their show to prevent empty windows at first showing.
        /// In this case target tab group activation doesn't work. So this method is used to setup things when the browser form is really getting visible.
        /// </remarks>
        private void _Browser_VisibleChangedInCaseOfDeferredShow(object sender, EventArgs e)
        {
            var browser = sender as MdiChildFormBase;
            if (browser == null)
                return;

            // The handler removes itself first so it runs once. Removal works with a new delegate
            // because delegates for the same method and target compare equal.
            browser.Form.VisibleChanged -= new EventHandler(_Browser_VisibleChangedInCaseOfDeferredShow);
            // The form is moved only if it actually became visible. Its tab group is activated in
            // both cases.
            if (browser.Visible)
                PlugIn.MdiManager.MoveChildFormToTabGroup(browser);
            PlugIn.MdiManager.ActivateTabGroup(browser.TabGroupName);
        }

        /// <summary>
        /// Updates the LRU list of recently used services.
        /// </summary>
        /// <param name="container">Container that provides the service.</param>
        private void _UpdateLRUServices(INavigationContainer container)
        {
            if (container == null)
                return;

            string address = container.Address;
            string caption = container.AddressCaption;
            if (string.IsNullOrEmpty(address))
                return;

            // Browser forms record only backend links with a case-sensitive 'amsdoc:' or
            // 'draderex:' prefix, and never a blank page.
            if (container is IMdiChildBrowserForm)
            {
                if (caption == "about:blank" ||
                    (!address.StartsWith("amsdoc:") && !address.StartsWith("draderex:")))
                    return;
            }
            // Services the session does not allow are never recorded.
            if (!PlugIn.DRADEREXSessionProxy.IsServiceAllowed(address))
                return;

            var favoritesContainer = container as INavigationContainerFavorites;
            if (favoritesContainer != null)
            {
                // Containers offering favorites data supply caption and system-independent address
                // themselves, or are skipped when they cannot.
                if (!favoritesContainer.CanSaveFavoritesSystemIndependent)
                    return;
                caption = favoritesContainer.FavoritesCaption;
                address = favoritesContainer.SystemIndependentAddress;
            }
            else
            {
                // The address is normalized to lower case with query and extension removed.
                // Example: "draderex:Abc.x?p=1" becomes "draderex:abc".
                address = address.ToLowerInvariant();
                if (address.LastIndexOf('?') > -1)
                    address = address.Substring(0, address.LastIndexOf('?'));
                if (address.LastIndexOf('.') > -1)
                    address = address.Substring(0, address.LastIndexOf('.'));
                caption = PlugIn.DRADEREXSessionProxy.GetDisplayName(address);
            }
            // An entry is recorded only when caption and address differ ignoring case, so an
            // address without a display name is left out. Removing before inserting at index 0
            // moves a matching entry to the front instead of duplicating it.
            if (string.Compare(caption, address, true /* ignoreCase */) != 0)
            {
                var entry = new LRUServiceEntry(caption, address);
                PlugIn.DRADEREXSessionProxy.LastRecentUsedServicesRemove(entry);
                PlugIn.DRADEREXSessionProxy.LastRecentUsedServicesInsert(0, entry);
            }
        }
        #endregion Administration tasks

        #region Main Menu
        /// <summary>
        /// Creates the component container, tray icon and mail timer and applies form resources.
        /// The constructor calls it before menus and plug-ins are built, and every component
        /// created here is owned by components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.notifyIconTray = new System.Windows.Forms.NotifyIcon(this.components);
            this.timerNotifyMail = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // notifyIconTray
            // 
            resources.ApplyResources(this.notifyIconTray, "notifyIconTray");
            this.notifyIconTray.BalloonTipClicked += new System.EventHandler(this.notifyIconTray_BalloonTipClicked);
            this.notifyIconTray.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIconTray_MouseDoubleClick);
            // 
            // timerNotifyMail
            // 
            this.timerNotifyMail.Interval = 60000;
            this.timerNotifyMail.Tick += new System.EventHandler(this.timerNotifyMail_Tick);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.IsMdiContainer = true;
            this.Name = "MainForm";
            this.ResumeLayout(false);

        }
        #endregion Main Menu

        #region DRADEREX Callback
        /// <summary>
        /// Shows a link in a browser form.
        /// </summary>
        /// <param name="link">The link to show.</param>
        /// <param name="hwndParent">The window handle of the parent window.</param>
        /// <returns>DRADEREX Document window handle or <see cref="IntPtr.Zero"/> in case of failure.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Interop code. Error is logged and returned in message box.")]
        IntPtr DRADEREX.Win32.IAMSSessionCallback.OpenLinkInNewWindow(string link, IntPtr hwndParent)
        {
            // Calls from other threads are replayed on the UI thread, and their result is
            // returned.
            if (this.InvokeRequired)
            {
                return (IntPtr)this.Invoke(new OpenLinkInNewWindowDelegate(((DRADEREX.Win32.IAMSSessionCallback)this).OpenLinkInNewWindow), link, hwndParent);
            }

            // A minimized main window is restored before the new window opens.
            if (this.WindowState == FormWindowState.Minimized)
                this.WindowState = FormWindowState.Normal;

            // A parent handle requests a new dependent window, which opens inactive on backend 4.0
            // or later. Without one, the default open action applies.
            var flags = hwndParent != IntPtr.Zero ? BrowserNavigateFlag.OpenNewWindow : BrowserNavigateFlag.DefaultOpenAction;
            if (hwndParent != IntPtr.Zero && PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 0, 0, 0))
                flags |= BrowserNavigateFlag.OpenInactive;

            // The window is also forced to float when the parent handle belongs to no control in
            // this process.
            if (hwndParent != IntPtr.Zero && Control.FromChildHandle(hwndParent) == null)      //Child window used to find the browser form as dependent form
                flags = flags | BrowserNavigateFlag.AlwaysFloating;

            var child = this._BrowserNavigate(link, flags, hwndParent) as IMdiChildBrowserForm;
            if (child != null)
            {
                // DoEvents lets pending messages run, so the new window can create its document
                // before it is queried.
                Application.DoEvents();
                var document = child.CurrentDRADEREXDocument;
                if (document != null)
                {
                    try
                    {
                        var draderexDocumentWindowHandle = document.GetWindowHandle();
                        // A zero document handle closes the new window, and zero is returned as
                        // the failure value.
                        if(draderexDocumentWindowHandle == IntPtr.Zero)
                            child.Form.Close();

                        return draderexDocumentWindowHandle;
                    }
                    catch (COMException ex)
                    {
                        PlugIn.DiagnosticsManager.LogError(ex);
                        MessageBox.Show(this, ex.ToString(), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // Reached when there is no document or GetWindowHandle threw a COMException. The
                // window is closed and zero is returned.
                child.Form.Close();
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Forwards external events to plug-ins.
        /// </summary>
        /// <param name="pszEvent">The event.</param>
        /// <param name="pszParams">The event parameters.</param>
        /// <returns>
        /// <see cref="IntPtr.Zero"/> in case of success. Non-zero value in case of failure.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Managed-to-native interop code.")]
        IntPtr DRADEREX.Win32.IAMSSessionCallback.ProcessExternalEvent(string pszEvent, string pszParams)
        {
            try
            {
                // A null event name returns 1, the failure value. The name is lower-cased before
                // plug-ins see it.
                if (pszEvent == null) return new IntPtr(1);
                pszEvent = pszEvent.ToLower();
                XmlDocument d = new XmlDocument();
                // The XmlResolver is cleared, so loading the parameter XML does not resolve
                // external resources.
                d.XmlResolver = null;
                // Parameters are optional; an empty string leaves an empty document.
                if (!string.IsNullOrEmpty(pszParams)) d.LoadXml(pszParams);
                var data = new ExternalEventData(pszEvent, d);

                var plugIns = PlugIn.GetPlugIns<IExternalEventProcessor>();
                // Every processor is called; their return values are not checked here.
                foreach (var plugIn in plugIns)
                {
                    plugIn.ProcessEvent(data);
                }

                return IntPtr.Zero;
            }
            catch (Exception ex)
            {
                // Any exception, including malformed parameter XML, is logged and reported as 1.
                PlugIn.DiagnosticsManager.LogError(ex);
                return new IntPtr(1);
            }
        }

        /// <summary>
        /// Forwards internal messages to plug-ins.
        /// </summary>
        /// <param name="pszEvent">The event.</param>
        /// <param name="data">Message data.</param>
        /// <returns>
        /// <see cref="IntPtr.Zero"/> in case of success. Non-zero value in case of failure.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Managed-to-native interop code.")]
        IntPtr IAMSSessionCallbackInternal.ProcessExternalEventInternal(string pszEvent, ExternalEventData data)
        {
            try
            {
                // Same dispatch as ProcessExternalEvent, but the caller supplies the event data
                // already built.
                if (pszEvent == null) return new IntPtr(1);
                pszEvent = pszEvent.ToLower();
                XmlDocument d = new XmlDocument();
                var plugIns = PlugIn.GetPlugIns<IExternalEventProcessor>();
                foreach (var plugIn in plugIns)
                {
                    plugIn.ProcessEvent(data);
                }

                return IntPtr.Zero;
            }
            catch (Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
                return new IntPtr(1);
            }
        }
        
        /// <summary>
        /// Connects a service window to a physical service.
        /// </summary>
        /// <param name="hwnd">The service window.</param>
        /// <param name="pszIdent">The physical service ident.</param>
        /// <param name="hwndParent">The parent window.</param>
        /// <param name="pszIdentParent">The service ident of the parent.</param>
        void DRADEREX.Win32.IAMSSessionCallback.RegisterServiceLink(IntPtr hwnd, string pszIdent, IntPtr hwndParent, string pszIdentParent)
        {
            ((DRADEREX.Win32.IAMSSessionCallback2)this).RegisterServiceIdent(hwnd, pszIdent, null);
            ((DRADEREX.Win32.IAMSSessionCallback2)this).RegisterServiceLink(hwnd, hwnd, pszIdentParent, null, false, false);
        }

        /// <summary>
        /// Registers the physical service.
        /// </summary>
        /// <param name="hwnd">The service window.</param>
        /// <param name="pszIdent">The physical service ident.</param>
        /// <param name="pszIdent2">The service ident 2.</param>
        void DRADEREX.Win32.IAMSSessionCallback2.RegisterServiceIdent(IntPtr hwnd, string pszIdent, string pszIdent2)
        {
            // Handles that do not lie inside a browser form are ignored. Otherwise the idents are
            // stored and the form is shown.
            var b = _GetBrowserFormFromChildHandle(hwnd);
            if (b != null)
            {
                b.RegisterServiceIdent(pszIdent, pszIdent2);
                b.Show();
            }
        }

        /// <summary>
        /// Registers the service window for the parent service structure.
        /// </summary>
        /// <param name="hwnd">The service window.</param>
        /// <param name="hwndParent">The hwnd parent.</param>
        /// <param name="pszIdentParent">The PSZ ident parent.</param>
        /// <param name="pszLinkTable">The PSZ link table.</param>
        /// <param name="dynamicLink">if set to <c>true</c> [dynamic link].</param>
        /// <param name="autoRefresh">if set to <c>true</c> [auto refresh].</param>
        void DRADEREX.Win32.IAMSSessionCallback2.RegisterServiceLink(IntPtr hwnd, IntPtr hwndParent, string pszIdentParent, string pszLinkTable, bool dynamicLink, bool autoRefresh)
        {
            var b = _GetBrowserFormFromChildHandle(hwnd);
            if (b != null)
            {
                b.RegisterServiceLink(pszIdentParent, pszLinkTable, dynamicLink, autoRefresh);
                b.Show();

                // No dependent-window notification is sent while the MDI manager restores a
                // workspace. Otherwise a docked window with a parent handle is reported to the
                // manager as an opened dependent child.
                if (!PlugIn.MdiManager.IsRestoring)
                {
                    if (b.ParentWindow != IntPtr.Zero && !b.Floating)
                        PlugIn.MdiManager.DependentMdiChildOpened(b);
                }
            }
        }

        /// <summary>
        /// Registers service window for Drag&amp;Drop operations.
        /// </summary>
        /// <param name="hwnd">The service window.</param>
        /// <param name="register">Enable /Disable Drag&amp;Drop</param>
        void DRADEREX.Win32.IAMSSessionCallback2.RegisterDropTarget(IntPtr hwnd, bool register)
        {
            // Handles outside any browser form are ignored.
            var browserForm = _GetBrowserFormFromChildHandle(hwnd);
            if (browserForm != null)
            {
                browserForm.RegisterDropTarget(hwnd, register);
            }
        }

        /// <summary>
        /// Shows a date picker for the specified date at the specified position.
        /// </summary>
        /// <param name="hwnd">Handle to the parent window.</param>
        /// <param name="date">The default picker date in "yyyyMMdd" format.</param>
        /// <param name="minDate">The minimum selectable date in "yyyyMMdd" format.</param>
        /// <param name="maxDate">The maximum select date in "yyyyMMdd" format.</param>
        /// <param name="rect">Picker position.</param>
        /// <returns>The selected date in "yyyyMMdd" format.</returns>
        string DRADEREX.Win32.IAMSSessionCallback2.ShowDatePicker(IntPtr hwnd, string date, string minDate, string maxDate, DRADEREX.Win32.Rect rect)
        {
            DatePickerDialog picker = new DatePickerDialog();
            picker.Icon = PlugIn.MdiParentForm.Icon;
            picker.ShowInTaskbar = false;
            // A native owner handle is set through GWL_HWNDPARENT, so the dialog is owned by the
            // calling window. Without one, the main form owns it.
            if (hwnd != System.IntPtr.Zero)
                User32.UnsafeNativeMethods.SetWindowLong(picker.Handle, User32.UnsafeNativeMethods.GWL_FLAGS.GWL_HWNDPARENT, hwnd);
            else
                picker.Owner = PlugIn.MdiParentForm.Form;

            if (rect != null)
            {
                picker.StartPosition = FormStartPosition.Manual;
                // The picker opens below the given rectangle and moves above it if its bounds
                // leave the working area. Example: rect top 500, bottom 520, picker height 200,
                // working area bottom 700. Placed at (left, 520) it would end at 720, so it moves
                // to (left, 300).
                picker.Location = new Point(rect.Left, rect.Bottom);
                var screenContainingPickerRect = Screen.FromPoint(picker.Location);
                var workingArea = screenContainingPickerRect.WorkingArea;
                if (!workingArea.Contains(picker.Bounds))
                {
                    picker.Location = new Point(rect.Left, rect.Top - picker.Height);
                }
            }

            DateTime d;
            // Dates are parsed as 'yyyyMMdd' with the invariant culture. Empty or invalid text
            // leaves the picker's own default.
            if (!string.IsNullOrEmpty(date) && DateTime.TryParseExact(date, "yyyyMMdd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out d))
                picker.Date = d;
            if (!string.IsNullOrEmpty(minDate) && DateTime.TryParseExact(minDate, "yyyyMMdd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out d))
                picker.MinDate = d;
            if (!string.IsNullOrEmpty(maxDate) && DateTime.TryParseExact(maxDate, "yyyyMMdd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out d))
                picker.MaxDate = d;

            DialogResult result = picker.ShowDialog();
            // OK returns the date in the same 'yyyyMMdd' form; any other result returns null.
            if (result == DialogResult.OK)
                return picker.Date.ToString("yyyyMMdd");
            return null;
        }

        /// <summary>
        /// Copies a tool window's bounds into the caller's rectangle. An empty rectangle, or any
        /// error (which is logged), ends in a COMException carrying error code 1.
        /// </summary>
        void DRADEREX.Win32.IAMSSessionCallback2.GetToolWindowBounds(string pszName, DRADEREX.Win32.Rect pRect)
        {
            try
            {
                var rect = PlugIn.ToolWindowManager.GetToolWindowBounds(pszName);
                if (rect != Rectangle.Empty)
                {
                    pRect.Left = rect.Left;
                    pRect.Top = rect.Top;
                    pRect.Right = rect.Right;
                    pRect.Bottom = rect.Bottom;
                    return;
                }
            }
            catch (Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
            }

            // 1 = ERROR_INVALID_FUNCTION
            throw new COMException("Position not available", 1);
        }

        /// <summary>
        /// Looks up a value for a plug-in named by its type name, compared ignoring case. An empty
        /// name means this form.
        /// </summary>
        string DRADEREX.Win32.IAMSSessionCallback2.GetShellParam(string pszPlugin, string pszParam, string pszDefaultValue)
        {
            if (string.IsNullOrEmpty(pszPlugin))
                pszPlugin = "MainForm";

            var plugIn = PlugInManager.Current.GetPlugIns<IPlugIn>().Where(p => string.Equals(p.GetType().Name, pszPlugin, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (plugIn != null)
            {
                var paramSupported = plugIn as IParamSupported;
                // Lookup order is explicit params, then persisted settings, then the assembly
                // version; otherwise the default is returned. Example: (null, 'version', d) finds
                // MainForm, whose PersistSettingsSupported is false, and returns its assembly
                // version with four parts.
                if (paramSupported != null && paramSupported.ContainsParam(pszParam))
                {
                    return paramSupported.GetParam(pszParam, pszDefaultValue);
                }
                var settingsSupported = plugIn as ISettingsSupported;
                if (settingsSupported != null && settingsSupported.PersistSettingsSupported)
                {
                    // Save is called only when PersistSettingsSupported is true. That keeps this
                    // form's throwing Save from being reached.
                    var settings = settingsSupported.Save();
                    string value;
                    if (settings.TryGetValue(pszParam, out value))
                        return value;
                }
                // An empty parameter name also returns the version.
                if (string.IsNullOrEmpty(pszParam) || string.Equals(pszParam, "version", StringComparison.InvariantCultureIgnoreCase))
                {
                    return plugIn.GetType().Assembly.GetName().Version.ToString(4);
                }
            }

            return pszDefaultValue;
        }

        /// <summary>
        /// Opens a new DRADEREX++ MDI child window.
        /// </summary>
        /// <param name="pszClass">The name of the window class.</param>
        /// <param name="pszTitle">The title of the child window.</param>
        /// <param name="hwndParent">The handle of the parent window.</param>
        /// <param name="hwndContent">The handle of the content window.</param>
        /// <returns>Always <see cref="IntPtr.Zero"/>, this kind of child window is not supported.</returns>
        IntPtr DRADEREX.Win32.IAMSSessionCallback.OpenNewMdiChild(string pszClass, string pszTitle, IntPtr hwndParent, IntPtr hwndContent)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Gets the IMdiChildBrowserForm containing the specified window.
        /// </summary>
        /// <param name="hwndChild">Window handle of the contained window.</param>
        /// <returns>The containing IMdiChildBrowserForm object or <b>null</b> if the window handle doesn't identify a control within a browser form.</returns>
        private IMdiChildBrowserForm _GetBrowserFormFromChildHandle(IntPtr hwndChild)
        {
            IMdiChildBrowserForm r = null;
            if (hwndChild != IntPtr.Zero)
            {
                // Control.FromChildHandle resolves a handle inside any managed control, and the
                // parent chain is walked up to the first browser form. Example: the handle of a
                // text box in a panel inside a browser form yields that form.
                Control child = Control.FromChildHandle(hwndChild);
                if( child != null)
                {
                    do
                    {
                        r = child as IMdiChildBrowserForm;
                        if (r != null)
                            break;
                        child = child.Parent;
                    }
                    while (child != null);
                }
            }
            return r;
        }
        #endregion DRADEREX Callback

        #region IEnvironmentInfo
        #region Configuration
        /// <summary>
        /// Gets a value indicating whether the application is running on a terminal server.
        /// </summary>
        /// <value><b>true</b> if the application is running on a terminal server; otherwise, <b>false</b>.</value>
        bool IEnvironmentInfo.TerminalService
        {
            get
            {
                // Any one of three sources makes the environment count as terminal: detection, the
                // session parameter or the user setting.
                return _RunsOnTerminalServer || PlugIn.DRADEREXSessionProxy.Parameters.DisplayAsTerminal || PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_RunAsTerminal;
            }
        }

        /// <summary>
        /// Gets the behavior of a mouse click.
        /// </summary>
        /// <value>The type of mouse click.</value>
        ClickBehavior IEnvironmentInfo.DefaultClickBehavior
        {
            get
            {
                return PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_DefaultClickBehavior;
            }
        }

        /// <summary>
        /// Gets the behavior of a mouse click.
        /// </summary>
        /// <value>The type of mouse click.</value>
        ClickBehavior IEnvironmentInfo.AlternativeClickBehavior
        {
            get
            {
                // The alternative is the opposite of the default click behaviour; any other
                // default yields None.
                if (PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_DefaultClickBehavior == ClickBehavior.UseCurrentWindow)
                    return ClickBehavior.OpenNewWindow;
                else if (PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_DefaultClickBehavior == ClickBehavior.OpenNewWindow)
                    return ClickBehavior.UseCurrentWindow;
                else
                    return ClickBehavior.None;
            }
        }

        /// <summary>
        /// if set to true, an additional service window will not be opened in case of an DRADEREX link 
        /// that references a service currently displayed
        /// </summary>
        bool IEnvironmentInfo.ReuseServiceWindowOnLink
        {
            get
            {
                return PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_ReuseServiceWindowOnLink;
            }
        }

        /// <summary>
        /// Gets the path to the user favorites directory.
        /// </summary>
        /// <value>The path to the user favorites directory.</value>
        string IEnvironmentInfo.FavoritesPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
            }
        }

        /// <summary>
        /// Gets the path where settings are stored.
        /// </summary>
        /// <value>The path where settings are stored.</value>
        string IEnvironmentInfo.SettingsStoragePath
        {
            get
            {
                // Resolved on first use; later calls return the cached path.
                if (string.IsNullOrEmpty(_settingsStoragePath))
                {
                    // read config from registry
                    bool roamingSettings = false;
                    string keyName = @"Software\draderex.velnevel+quanoto GmbH\draderex.Menu";
                    // The machine-wide registry value SettingsRoaming selects the roaming
                    // application data folder when it is '1' or parses as true. A missing key or
                    // value, other text, or a read error keeps the local application data folder.
                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName, false);
                    if (key != null)
                    {
                        try
                        {
                            {
                                string value = key.GetValue("SettingsRoaming", "false") as string;
                                if (!string.IsNullOrEmpty(value))
                                {
                                    if (value == "1")
                                    {
                                        roamingSettings = true;
                                    }
                                    else
                                    {
                                        bool.TryParse(value, out roamingSettings);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // The key is closed even if reading the value fails.
                            key.Close();
                        }
                    }

                    _settingsStoragePath = Path.Combine(Environment.GetFolderPath(roamingSettings ? Environment.SpecialFolder.ApplicationData : Environment.SpecialFolder.LocalApplicationData), "draderex.velnevel+quanoto GmbH");
                }
                return _settingsStoragePath;
            }
        }

        /// <summary>
        /// Gets the path to the local temporary files.
        /// </summary>
        /// <value>The path to the local temporary files.</value>
        string IEnvironmentInfo.TemporaryFilesPath
        {
            get
            {
                return Path.GetTempPath();
            }
        }

        /// <summary>
        /// Gets the path to the local user profile.
        /// </summary>
        /// <value>The path to the local user profile.</value>
        string IEnvironmentInfo.UserProfileLocalPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "draderex.erp", "draderex.Menu");
            }
        }

        /// <summary>
        /// Saves a favorite link.
        /// </summary>
        /// <param name="caption">The caption to use.</param>
        /// <param name="url">The url to use.</param>
        void IEnvironmentInfo.SaveFavorite(string caption, string url)
        {
            try
            {
                string path = Path.Combine(((IEnvironmentInfo)this).FavoritesPath, "draderex");
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                FileHelper.CreateShortcut(caption, url, new DirectoryInfo(path));
            }
            catch(Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
            }
        }

        /// <summary>
        /// Gets all registered DRADEREX external protocol schemes.
        /// </summary>
        /// <value>The list of registered DRADEREX external protocol schemes.</value>
        IEnumerable<string> IEnvironmentInfo.RegisteredDraderexProtocols
        {
            get
            {
                if (_registeredDraderexProtocols == null)
                {
                    List<string> result = new List<string>();
                    // "draderex" is always in the list. Registry subkey names are added as extra
                    // protocol schemes, and the list is cached after the first read.
                    result.Add("draderex");

                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\draderex.velnevel+quanoto GmbH\draderex.Menu\Protocols", false);
                    if (key != null)
                    {
                        // If the Protocols key is missing, only the base scheme is listed. The
                        // result is cached in both cases.
                        var subKeys = key.GetSubKeyNames();
                        if (subKeys != null)
                        {
                            result.AddRange(subKeys);
                        }
                        // Errors while closing the key are ignored.
                        try
                        {
                            key.Close();
                            key.Dispose();
                        }
                        catch
                        {
                        }
                    }
                    _registeredDraderexProtocols = result;
                }
                return _registeredDraderexProtocols;
            }
        }
        #endregion Configuration

        #region Icon support
        /// <summary>
        /// Signature used to run _GetAssociatedIconForFileAsync through BeginInvoke, so the caller
        /// can wait with a timeout.
        /// </summary>
        private delegate Icon GetAssociatedIconForFileDelegate(string path, bool largeIcon);

        /// <summary>
        /// Gets the associated icon for the specified document.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="largeIcon">Determines the size of the icon. <b>true</b> for large icons, otherwise <b>false</b>.</param>
        /// <returns>The associated icon.</returns>
        Icon IEnvironmentInfo.GetAssociatedIconForFile(string path, bool largeIcon)
        {
            // One-second default budget. The ref overload lets a caller share one budget across
            // several lookups, because the time spent is subtracted from it.
            var timeOut = 1000;
            return _GetAssociatedIconForFile(path, largeIcon, ref timeOut);
        }

        /// <summary>
        /// Gets the associated icon for the specified document.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="largeIcon">Determines the size of the icon. <b>true</b> for large icons, otherwise <b>false</b>.</param>
        /// <param name="timeout">Time out in Milliseconds to wait for completion.</param>
        /// <returns>The associated icon.</returns>
        Icon IEnvironmentInfo.GetAssociatedIconForFile(string path, bool largeIcon, ref int timeout)
        {
            return _GetAssociatedIconForFile(path, largeIcon, ref timeout);
        }

        private Icon _GetAssociatedIconForFile(string path, bool largeIcon, ref int timeout)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && path.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase))
                    path = "http://localhost";
                else if (!string.IsNullOrEmpty(path) && path.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
                    path = "https://localhost";

                // The lock is held for the whole lookup, including the wait, so concurrent callers
                // are served one after another.
                lock (_iconCacheLockObject)
                {
                    if (_iconCache == null)
                        _iconCache = new IconCache();
                    // The budget never drops below 250 ms. A caller whose shared budget is used up
                    // still gets 250 ms per call, and the raised value is written back through
                    // ref.
                    if (timeout < 250)
                        timeout = 250;

                    if (string.IsNullOrEmpty(path))
                    {
                        return DalreRel.Win.MenuApp.Properties.Resources.Error;
                    }

                    IconCacheItem iconCacheItem = null;
                    // A cached icon of the requested size is returned directly. After three or
                    // more failed lookups of that size, the generic file icon is returned without
                    // another try.
                    if (_iconCache.Contains(path))
                    {
                        iconCacheItem = _iconCache.Get(path);
                        if (iconCacheItem != null)
                        {
                            if (largeIcon && iconCacheItem.LargeIcon != null)
                                return iconCacheItem.LargeIcon;
                            else if (!largeIcon && iconCacheItem.SmallIcon != null)
                                return iconCacheItem.SmallIcon;
                            else if ((largeIcon && iconCacheItem.LargeIconNotFound > 2) || (!largeIcon && iconCacheItem.SmallIconNotFound > 2))
                                return DalreRel.Win.MenuApp.Properties.Resources.File;
                        }
                    }

                    // Async call - if call certainly hangs try final async Invoke
                    GetAssociatedIconForFileDelegate getAssociatedIconForFileDelegate = _GetAssociatedIconForFileAsync;
                    // The lookup runs on another thread through BeginInvoke while this thread
                    // waits up to the budget.
                    IAsyncResult asyncResult = getAssociatedIconForFileDelegate.BeginInvoke(path, largeIcon, null, null);

                    long start = Environment.TickCount;
                    bool success = asyncResult.AsyncWaitHandle.WaitOne(timeout, false);
                    long end = Environment.TickCount;
                    // Example: with a budget of 1000 ms and a wait of 300 ms, the caller's ref
                    // value becomes 700.
                    timeout = timeout - (int)(end - start);
                    // On success the result, possibly null, is cached and returned. On timeout, a
                    // null entry adds one failure for that size and the file icon is returned.
                    if (success && asyncResult.IsCompleted)
                    {
                        Icon result = getAssociatedIconForFileDelegate.EndInvoke(asyncResult);
                        _iconCache.Add(path, largeIcon, result);
                        return result;
                    }

                    _iconCache.Add(path, largeIcon, null);
                    return DalreRel.Win.MenuApp.Properties.Resources.File;
                }
            }
            catch (Exception ex)
            {
                // Any other error is logged and answered with the file icon.
                PlugIn.DiagnosticsManager.LogError(ex);
                return DalreRel.Win.MenuApp.Properties.Resources.File;
            }
        }

        /// <summary>
        /// Gets the associated icon for the specified resource.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="largeIcon">Determines the size of the icon. <b>true</b> for large icons, otherwise <b>false</b>.</param>
        /// <returns>The associated icon.</returns>
        /// <remarks>The file must not exist and may reside on temporary file system such as web or mail server.</remarks>
        private Icon _GetAssociatedIconForFileAsync(string path, bool largeIcon)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    return DalreRel.Win.MenuApp.Properties.Resources.Error;
                }

                // System environment placeholders are expanded before the path is examined.
                path = PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(path);

                if (Uri.IsWellFormedUriString(path, UriKind.RelativeOrAbsolute))
                {
                    var uri = new Uri(path, UriKind.RelativeOrAbsolute);
                    // Well-formed URIs with a scheme other than file: take their image from the
                    // first protocol handler plug-in that claims them, falling back to this form's
                    // handler. A non-bitmap image, or no handler, gives the web icon.
                    if (!string.IsNullOrEmpty(uri.Scheme) && !string.Equals(uri.Scheme, Uri.UriSchemeFile, StringComparison.InvariantCultureIgnoreCase))
                    {
                        IDocumentProtocolHandlerBase protocolHandler = null;
                        protocolHandler = PlugIn.GetPlugIns<IDocumentProtocolHandler>().FirstOrDefault(p => p.CanHandleProtocol(path));
                        if (protocolHandler == null && PlugIn.CommonDocumentProtocolHandler.CanHandleProtocol(path))
                            protocolHandler = PlugIn.CommonDocumentProtocolHandler;

                        Bitmap protocolHandlerIcon = null;
                        if(protocolHandler != null)
                            protocolHandlerIcon = protocolHandler.GetImage(path) as Bitmap;

                        if (protocolHandlerIcon != null)
                            return Icon.FromHandle(protocolHandlerIcon.GetHicon());
                        else
                            return DalreRel.Win.MenuApp.Properties.Resources.Web_HTML;
                    }
                }

                // Paths that exist neither as file nor as directory get the error icon. Existing
                // ones get the shell's associated icon for the full path.
                if (!File.Exists(path) && !Directory.Exists(path))
                {
                    return DalreRel.Win.MenuApp.Properties.Resources.Error;
                }

                return Shell32.Helper.GetAssociatedIconForFile(Path.GetFullPath(path), largeIcon);

            }
            catch
            {
                // Any exception in the lookup is answered with the error icon.
                return DalreRel.Win.MenuApp.Properties.Resources.Error;
            }
        }
        #endregion Icon support
        #endregion IEnvironmentInfo

        #region IMdiParentForm
        string IMdiParentForm.HomeUrl
        {
            get { return _HomeUrl; }
        }

        string IMdiParentForm.AccessDeniedUrl
        {
            get { return new Uri(_AccessDeniedUrl).AbsoluteUri; }
        }

        Form IMdiParentForm.Form
        {
            get { return this; }
        }

        void IMdiParentForm.UpdateWindowTitle()
        {
            this._UpdateWindowTitle();
        }

        BrowserRefreshState IMdiParentForm.GetBrowserRefreshState(IMdiChildBrowserForm browser)
        {
            // The first refresh processor that reports a state other than None decides. If none
            // does, None is returned.
            foreach (IBrowserRefreshProcessor refreshProcessor in PlugIn.GetPlugIns<IBrowserRefreshProcessor>())
            {
                var state = refreshProcessor.GetRefreshState(browser);
                if (state != BrowserRefreshState.None)
                    return state;
            }
            return BrowserRefreshState.None;
        }

        IMdiChildForm IMdiParentForm.BrowserNavigate(string url, BrowserNavigateFlag flags)
        {
            return _BrowserNavigate(url, flags);
        }

        IMdiChildForm IMdiParentForm.BrowserNavigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            return _BrowserNavigate(url, flags, hwndParent);
        }

        /// <summary>
        /// Navigates a Browser Form.
        /// </summary>
        /// <param name="target">Navigation target.</param>
        /// <param name="flags">Determines the type of browser window to create.</param>
        IMdiChildForm IMdiParentForm.BrowserNavigate(NavigationTarget target, BrowserNavigateFlag flags)
        {
            return _BrowserNavigate(target, flags);
        }

        /// <summary>
        /// Navigates a Browser Form.
        /// </summary>
        /// <param name="target">Navigation target, in case of path this parameter is ignored.</param>
        /// <param name="flags">Determines the type of browser window to create.</param>
        /// <param name="hwndParent"><b>Obsolete:</b> Do not use this parameter anymore - use <see cref="IMdiParentForm.BrowserNavigate(string, BrowserNavigateFlag, IntPtr)"/> instead.</param>
        /// <remarks>
        /// To support backward compatibility <paramref name="hwndParent"/> must be zero - calls with a non-zero value will raise a NotSupportedException.
        /// </remarks>
        /// <exception cref="NotSupportedException"><paramref name="hwndParent"/> must be zero - in all other cases a NotSupportedException will be raised</exception>
        [Obsolete("Method IMdiParentForm.BrowserNavigate will shortly not support this invocation parameter combination anymore.")]
        IMdiChildForm IMdiParentForm.BrowserNavigate(NavigationTarget target, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            // A non-zero parent handle throws NotSupportedException instead of being ignored.
            if(hwndParent != IntPtr.Zero)
            {
                throw new NotSupportedException("Unsupported invocation parameter combination (method IMdiParentForm.BrowserNavigate, hwndParent should be zero).");
            }
            return _BrowserNavigate(target, flags);
        }

        /// <summary>
        /// Gets the appropriate browser form for the specified URL to allow reconfiguration of an existing browser.
        /// </summary>
        /// <param name="url">An URL.</param>
        /// <returns>An existing browser instance that should be reconfigured.</returns>
        IMdiChildForm IMdiParentForm.GetBrowserForReconfiguration(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;

            // The first reconfiguration handler plug-in that can navigate the URL supplies the
            // window. Otherwise the common document protocol handler, cast to the reconfiguration
            // interface, answers.
            var documentProtocolReconfigurationProvider =
                PlugIn.GetPlugIns<IDocumentProtocolReconfigurationHandler>().
                    FirstOrDefault(p => p.CanNavigate(url));

            if (documentProtocolReconfigurationProvider != null)
            {
                return documentProtocolReconfigurationProvider.GetInstanceForReconfiguration(url);
            }

            //default
            return ((IDocumentProtocolReconfigurationHandler)PlugIn.GetPlugIn<ICommonDocumentProtocolHandler>()).GetInstanceForReconfiguration(url);
        }

        bool IMdiParentForm.CallProcessDialogChar(char charCode)
        {
            return this.ProcessDialogChar(charCode);
        }

        void IMdiParentForm.OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            PlugIn.DiagnosticsManager.ShowError(e.Exception);
        }

        SynchronizationContext IMdiParentForm.SynchronizationContext { get { return _synchronizationContext; } }

        #endregion IMdiParentForm

        #region Settings
        /// <summary>
        /// False, so GetShellParam never calls Save on this form; Load and Save below throw if
        /// called.
        /// </summary>
        bool ISettingsSupported.PersistSettingsSupported
        {
            get { return false; }
        }

        void ISettingsSupported.Load(Dictionary<string, string> settings)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        Dictionary<string, string> ISettingsSupported.Save()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool ISettingsSupported.UIControlSupported
        {
            get { return true; }
        }

        Control ISettingsSupported.UIControl
        {
            get
            {
                // generate the ui control if neccessary
                if (_generalSettingsControl == null || _generalSettingsControl.IsDisposed)
                {
                    // A missing or disposed control is replaced by a new instance before use.
                    _generalSettingsControl = new GeneralSettingsControl();
                }

                // discard changes to prevent old settings
                this._DiscardUIChanges();

                return _generalSettingsControl;
            }
        }

        string ISettingsSupported.UIControlCaption
        {
            get { return DalreRel.Win.MenuApp.Resources.Strings.General_Settings; }
        }

        int ISettingsSupported.UIControlMergeOrder
        {
            get { return 0; }
        }

        Image ISettingsSupported.UIControlIcon
        {
            get { return this.Icon.ToBitmap(); }
        }

        /// <summary>
        /// Copies the control's values into the common settings. The reuse option is written only
        /// for backend 4.2 or later. The terminal theme is written only while the theme choice is
        /// enabled, which also refreshes the visualization style. Nothing is persisted here.
        /// </summary>
        void ISettingsSupported.ApplyUIChanges()
        {
            if (_generalSettingsControl != null)
            {
                PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_StartupBrowserLoadOptions = _generalSettingsControl.StartupBrowserLoadOptions;

                PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_Workspace_StartupRestoreToolWindows = _generalSettingsControl.StartupRestoreToolWindows;
                PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_Workspace_LoadFromFile = _generalSettingsControl.WorkspaceFromFile;

                PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_DefaultClickBehavior = _generalSettingsControl.DefaultClickBehavior;

                if (PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 2, 0, 0))
                {
                    PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_ReuseServiceWindowOnLink = _generalSettingsControl.ReuseServiceWindowOnLink;
                }
                PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_StartupMinimized = _generalSettingsControl.StartupMinimized;
                // The recently used services count goes to the session proxy, not to the common
                // settings.
                PlugIn.DRADEREXSessionProxy.LastRecentUsedServicesMaxCount = _generalSettingsControl.RecentlyUsedServicesCount;

                if (_generalSettingsControl.ThemeEnabled)
                {
                    PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_RunAsTerminal = _generalSettingsControl.ThemeIsTerminal;
                    this._UpdateVisualizationStyle();
                }

                PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_MinimizeInTray = _generalSettingsControl.WindowMinimizeInTray;
            }
        }

        void ISettingsSupported.DiscardUIChanges()
        {
            this._DiscardUIChanges();
        }

        /// <summary>
        /// Discards UI changes made to settings.
        /// </summary>
        private void _DiscardUIChanges()
        {
            if (_generalSettingsControl != null)
            {
                _generalSettingsControl.StartupBrowserLoadOptions = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_StartupBrowserLoadOptions;

                _generalSettingsControl.StartupRestoreToolWindows = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_Workspace_StartupRestoreToolWindows;
                _generalSettingsControl.WorkspaceFromFile = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_Workspace_LoadFromFile;

                _generalSettingsControl.DefaultClickBehavior = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_DefaultClickBehavior;

                if (PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 2, 0, 0))
                {
                    _generalSettingsControl.ReuseServiceWindowOnLink = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_ReuseServiceWindowOnLink;
                }
                _generalSettingsControl.StartupMinimized = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_StartupMinimized;
                _generalSettingsControl.RecentlyUsedServicesCount = PlugIn.DRADEREXSessionProxy.LastRecentUsedServicesMaxCount;

                // The theme can only be chosen at 16 or more bits per pixel and off a terminal
                // server. When the choice is disabled, the terminal theme is shown as selected.
                _generalSettingsControl.ThemeEnabled = _GetColorDepth() >= 16 && !_RunsOnTerminalServer;
                _generalSettingsControl.ThemeIsTerminal = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_RunAsTerminal || !_generalSettingsControl.ThemeEnabled;

                _generalSettingsControl.WindowMinimizeInTray = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_MinimizeInTray;

                // A disposed control is dropped, so UIControl creates a new one next time.
                if (_generalSettingsControl.IsDisposed)
                    _generalSettingsControl = null;
            }
        }
        #endregion Settings

        #region IMenuContainer
        /// <summary>
        /// Updates the menu manager's tools list depending on the current container control.
        /// </summary>
        public void ToolbarsManager_BeforeToolDropdown(IToolbarsManager toolbarsManager, IToolGroup menuTool)
        {
            // ensure active form of MDI so main menu is shown
            if (Form.ActiveForm != this)
                this.Activate();

            // A null group does nothing beyond the activation above.
            if (menuTool == null)
                return;

            string key = menuTool.Key;

            // Only the eight top-level menus are rebuilt. On every opening their dynamic entries
            // are removed and regenerated inside BeginUpdate/EndUpdate, and then the active child
            // may adjust the menu.
            if (new[] { "File", "Edit", "View", "Tools", "Administration", "Development", "Window", "Help" }.Contains(key))
            {
                toolbarsManager.BeginUpdate();
                try
                {
                    _RemoveDynamicMenusRecursive(toolbarsManager, menuTool);
                    _AddDynamicMenusRecursive(toolbarsManager, menuTool);

                    // call menu for current container
                    var menuContainer = this.ActiveMdiChild as IMenuContainer;
                    if (menuContainer != null)
                        menuContainer.UpdateMenuManager();
                }
                finally
                {
                    toolbarsManager.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Removes standard menu entries recursively.
        /// </summary>
        /// <param name="toolbarsManager">Instance of the <see cref="Infragistics2.Win.UltraWinToolbars.UltraToolbarsManager"/> class that manages the tools for a particular form.</param>
        /// <param name="menuTool">Tool object for draderex.Menu.</param>
        private void _RemoveDynamicMenusRecursive(IToolbarsManager toolbarsManager, IToolGroup menuTool)
        {
            // Walks backwards so removing a tool does not shift indexes still to be visited.
            // Non-permanent tools are removed; permanent groups are searched recursively.
            for (int i = menuTool.Tools.Count - 1; i >= 0; i--)
            {
                var item = menuTool.Tools[i];
                if (!item.Permanent)
                {
                    menuTool.Tools.Remove(item);
                }
                else
                {
                    var toolButton = item as IToolGroup;
                    if (toolButton != null)
                    {
                        _RemoveDynamicMenusRecursive(toolbarsManager, toolButton);
                    }
                }
            }
        }

        /// <summary>
        /// Adds standard menu entries recursively.
        /// </summary>
        /// <param name="toolbarsManager">Instance of the <see cref="Infragistics2.Win.UltraWinToolbars.UltraToolbarsManager"/> class that manages the tools for a particular form.</param>
        /// <param name="menuTool">Tool object for draderex.Menu.</param>
        private void _AddDynamicMenusRecursive(IToolbarsManager toolbarsManager, IToolGroup menuTool)
        {
            string key = menuTool.Key;
            bool isMenuRefreshed = false;

            // 'FileOpen', 'Administration' and 'Development' load backend menus only while empty,
            // and 'FileSetup' while it has at most one tool. These four set isMenuRefreshed so
            // their children are not walked again. The recently used list reloads on every
            // opening.
            switch (key)
            {
                case "FileOpen":
                    if (menuTool.Tools.Count == 0)
                    {
                        PlugIn.MenuProvider.RefreshDRADEREXMenu("#AMSMODULE", null, menuTool.Tools, -1, true /* resetTools */, true /* showRefreshButton */);
                    }
                    isMenuRefreshed = true;
                    break;
                case "FileRecentlyUsed":
                    PlugIn.MenuProvider.RefreshDRADEREXMenu("#LRUSERVICES", null, menuTool.Tools, -1, true /* resetTools */, true /* showRefreshButton */);
                    break;
                case "FileSetup":
                    if (menuTool.Tools.Count <= 1)
                    {
                        PlugIn.MenuProvider.RefreshDRADEREXMenu("#AMSSETUP", null, menuTool.Tools, -1, true /* resetTools */, true /* showRefreshButton */);
                    }
                    isMenuRefreshed = true;
                    break;
                case "Administration":
                    if (menuTool.Tools.Count == 0)
                    {
                        PlugIn.MenuProvider.RefreshDRADEREXMenu("#AMSVERWALTUNG", null, menuTool.Tools, -1, true /* resetTools */, true /* showRefreshButton */);
                    }
                    isMenuRefreshed = true;
                    break;
                case "Development":
                    if (menuTool.Tools.Count == 0)
                    {
                        PlugIn.MenuProvider.RefreshDRADEREXMenu("#AMSENTWICKLUNG", null, menuTool.Tools, -1, true /* resetTools */, true /* showRefreshButton */);
                    }
                    isMenuRefreshed = true;
                    break;
                case "Window":
                    ((IMdiManagerInternal)PlugIn.MdiManager).UpdateMaximizeActiveTabGroupState();

                    // 'WindowCloseAll' is shown only while windows are open. 'WindowCloseInactive'
                    // also needs inactive windows to be enabled.
                    int windowCount = PlugIn.MdiManager.AllChildForms.Length;
                    if (menuTool.Tools.ContainsKey("WindowCloseAll"))
                    {
                        var toolInstance = menuTool.Tools["WindowCloseAll"];
                        if (toolInstance != null)
                            toolInstance.Visible = windowCount > 0;
                    }

                    if (menuTool.Tools.ContainsKey("WindowCloseInactive"))
                    {
                        var toolInstance = menuTool.Tools["WindowCloseInactive"];
                        if (toolInstance != null)
                        {
                            toolInstance.Visible = windowCount > 0;
                            toolInstance.Enabled = windowCount > 0 && ((IMdiManagerInternal)PlugIn.MdiManager).HasInactiveWindows;
                        }
                    }
                    break;
                default:
                    // Any other group tagged with a backend menu entry of class Menu loads its
                    // submenu on each opening, without a refresh button.
                    if (menuTool.Tag is DRADEREX.Win32.MenuEntry)
                    {
                        DRADEREX.Win32.MenuEntry m = (DRADEREX.Win32.MenuEntry)menuTool.Tag;

                        if (!m.IsEmpty && m.nClass == DRADEREX.Win32.MenuClass.Menu)
                        {
                            PlugIn.MenuProvider.RefreshDRADEREXMenu(m.cItem, m.pCargo, menuTool.Tools, -1, true /* resetTools */, false /* showRefreshButton */);
                        }
                    }
                    break;
            }

            // update LRU menu state
            if (menuTool.Key == "File")
                PlugIn.MenuProvider.ToolbarsManager.Tools["FileRecentlyUsed"].Enabled = PlugIn.DRADEREXSessionProxy.LastRecentUsedServices.Length != 0;

            // The active child gets the dropdown hook for every group visited, before menu
            // extensions run.
            IMenuContainer menuContainer = this.ActiveMdiChild as IMenuContainer;
            if (menuContainer != null)
                menuContainer.ToolbarsManager_BeforeToolDropdown(toolbarsManager, menuTool);

            var toolsManager = PlugIn.MenuProvider.ToolbarsManager;

            if (!string.IsNullOrEmpty(key))
            {
                var mdiForm = menuContainer as IMdiChildForm;
                // Menu extensions run in plug-in order until one returns false.
                foreach (IMenuExtension item in PlugIn.GetPlugIns<IMenuExtension>())
                {
                    if (!item.ExtendMenu(mdiForm, key, toolsManager, menuTool.Tools))
                        break;
                }
            }

            // Groups whose content was loaded above are not descended into. Other groups are
            // processed recursively, one child group at a time.
            if (!isMenuRefreshed)
            {
                // Recursive handling of child elements
                if (menuTool.Tools != null)
                {
                    foreach (var item in menuTool.Tools.OfType<IToolGroup>())
                    {
                        _AddDynamicMenusRecursive(toolbarsManager, item);
                    }
                }
            }

            // add 'no entries' menu item
            if (new[] { "File", "Edit", "View", "Tools", "Administration", "Development", "Window", "Help" }.Contains(key))
                PlugIn.MenuProvider.AddNoEntriesTool(menuTool);
        }

        /// <summary>
        /// Handles menu entries created by draderex.Menu.
        /// </summary>
        /// <param name="toolbarsManager">Instance of the <see cref="Infragistics2.Win.UltraWinToolbars.UltraToolbarsManager"/> class that manages the tools for a particular form.</param>
        /// <param name="tool">Clicked tool.</param>
        public void ToolbarsManager_ToolClick(IToolbarsManager toolbarsManager, ITool tool)
        {
            // Clicks are ignored while the form is disabled.
            if (!this.Enabled)
                return;

            try
            {
                // Ensure the correct container control is used for handling
                IMenuContainer mc = PlugIn.MdiManager.AllChildForms.OfType<IMenuContainer>().Where(mc2 => toolbarsManager.Equals(mc2.ToolbarsManager)).FirstOrDefault();
                // When the click came from a non-active child's own toolbars manager, that child
                // is made active before handling.
                if (mc != null && !object.ReferenceEquals(mc, PlugIn.MdiManager.ActiveMdiChildForm))
                {
                    // shortcuts must not change the active MDI child
                    if (((Tool)tool).IsShortcutTool)
                        return;
                    PlugIn.MdiManager.ActiveMdiChildForm = mc as IMdiChildForm;
                }

                // Clicks from the main toolbars manager act on the active child.
                if (mc == null && toolbarsManager.Equals(PlugIn.MenuProvider.ToolbarsManager))
                    mc = PlugIn.MdiManager.ActiveMdiChildForm as IMenuContainer;

                var currentForm = mc as IMdiChildForm;
                var currentBrowser = currentForm as IMdiChildBrowserForm;
                // handled stays true for the built-in keys below. Any other key, or FileNewWindow
                // while a browser is active, falls through to extensions and tags.
                bool handled = true;
                switch (tool.Key)
                {
                    case "AddressBarEdit":
                        if (_addressBarTool != null)
                            _addressBarTool.Focus();
                        break;
                    case "AddressBarGo":
                        // Shift selects the alternative open action; the address bar is then reset
                        // to the active child's caption.
                        _BrowserNavigate(this._RetrieveAddressBarValue(), (Control.ModifierKeys & Keys.Shift) == 0 ? BrowserNavigateFlag.DefaultOpenAction : BrowserNavigateFlag.AlternativeOpenAction);
                        // Refresh URL to current content if open fails.
                        _UpdateAddressBarText();
                        break;
                    case "FileNewWindow":
                        if (currentBrowser == null)
                        {
                            _BrowserNavigate(this._HomeUrl, BrowserNavigateFlag.OpenNewWindow);
                        }
                        else
                        {
                            handled = false;
                        }
                        break;
                    case "FileExit":
                        // IsExiting is set before Close. OnFormClosing clears it again if closing
                        // is cancelled.
                        PlugIn.DRADEREXSessionProxy.IsExiting = true;
                        this.Close();
                        break;
                    case "NavigationHome":
                        _BrowserNavigate(this._HomeUrl, (Control.ModifierKeys & Keys.Shift) == 0 ? BrowserNavigateFlag.DefaultOpenAction : BrowserNavigateFlag.AlternativeOpenAction);
                        break;
                    case "NavigationBack":
                        try
                        {
                            if (currentBrowser != null)
                                currentBrowser.GoBack();
                        }
                        catch (Exception ex)
                        {
                            PlugIn.DiagnosticsManager.LogError(ex);
                        }
                        break;
                    case "NavigationForward":
                        try
                        {
                            if (currentBrowser != null)
                                currentBrowser.GoForward();
                        }
                        catch (Exception ex)
                        {
                            PlugIn.DiagnosticsManager.LogError(ex);
                        }
                        break;
                    case "NavigationStop":
                        try
                        {
                            if (currentBrowser != null)
                                currentBrowser.Stop();
                        }
                        catch (Exception ex)
                        {
                            PlugIn.DiagnosticsManager.LogError(ex);
                        }
                        break;
                    case "NavigationRefresh":
                        if (currentBrowser != null)
                            currentBrowser.RefreshBrowser();
                        break;
                    case "NavigationSize":
                        if (currentBrowser != null)
                            currentBrowser.IncreaseTextSize();
                        break;
                    case "ViewFullScreen":
                    case "NavigationFullScreen":
                        // Both full-screen tools pass their own new Checked state.
                        this._ShowFullScreen(((IToolState)tool).Checked);
                        break;
                    case "FileSetupClientOptions":
                        this._ShowOptionsDialog();
                        break;
                    case "WindowMaximizeActiveTabGroup":
                        // Maximizing needs more than one tab group; with a single group the state
                        // is set to false.
                        PlugIn.MdiManager.IsActiveTabGroupMaximized = (((IToolState)tool).Checked && PlugIn.MdiManager.HasMultipleTabGroups);
                        ((IMdiManagerInternal)PlugIn.MdiManager).UpdateMaximizeActiveTabGroupState();
                        break;
                    case "WindowCloseAll":
                        PlugIn.MdiManager.CloseAllWindows();
                        break;
                    case "WindowCloseInactive":
                        ((IMdiManagerInternal)PlugIn.MdiManager).CloseInactiveWindows();
                        break;
                    case "HelpOnline":
                        // Help and About pass the main window handle, so they open as dependent
                        // windows of the main form.
                        _BrowserNavigate("amshelp://contents", BrowserNavigateFlag.DefaultOpenAction, this.Handle);
                        break;
                    case "HelpRemoteSession":
                        _StartRemoteSession();
                        break;
                    case "HelpAbout":
                        _BrowserNavigate("amshelp://about", BrowserNavigateFlag.DefaultOpenAction, this.Handle);
                        break;
                    default:
                        handled = false;
                        break;
                }

                // Unhandled clicks go, in order, to menu extensions (a false return ends
                // processing) and to backend menu entry tags (a false return ends processing).
                // Next come navigation target tags, which always end processing, and finally the
                // child's own handler.
                if (!handled)
                {
                    foreach (var item in PlugIn.GetPlugIns<IMenuExtension>())
                    {
                        if (!item.ProcessMenuClick(currentForm, tool))
                            return;
                    }

                    // Take care of generic DRADEREX menu entries
                    if (tool.Tag is DRADEREX.Win32.MenuEntry)
                    {
                        if (!PlugIn.MenuProvider.InvokeMenuEntryCommand((DRADEREX.Win32.MenuEntry)tool.Tag, currentForm)) return;
                    }

                    // Take care of tool link
                    if (tool.Tag is NavigationTarget)
                    {
                        _BrowserNavigate((NavigationTarget)tool.Tag, (Control.ModifierKeys & Keys.Shift) == 0 ? BrowserNavigateFlag.DefaultOpenAction : BrowserNavigateFlag.AlternativeOpenAction);
                        return;
                    }

                    if (mc != null)
                        mc.ToolbarsManager_ToolClick(toolbarsManager, tool);
                }
            }
            catch (Exception ex)
            {
                // Any exception from a click is shown to the user instead of leaving the event
                // handler.
                PlugIn.DiagnosticsManager.ShowError(ex);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the main menu should be hidden.
        /// </summary>
        /// <value>
        /// <b>true</b> if the menu should be hidden, otherwise <b>false</b>.
        /// </value>
        /// <remarks>The value is allways returning <b>false</b>, because the menu is anchored for top MDI container.</remarks>
        public bool HideMenu
        {
            get { return false; }
            set {}
        }

        /// <summary>
        /// Gets the menu manager instance.
        /// </summary>
        /// <value>Always <b>null</b> for the main window.</value>
        public MenuManager MenuManager
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the toolbars manager for the current menu container.
        /// </summary>
        /// <value>The toolbars manager for current state.</value>
        public IToolbarsManager ToolbarsManager
        {
            [DebuggerStepThrough]
            get { return PlugIn.MenuProvider.ToolbarsManager; }
        }

        /// <summary>
        /// Updates the menu to refresh it also for UI culture changes.
        /// </summary>
        public void UpdateMenuManager()
        {
            // Do nothing - Main menu of window.
        }
        #endregion IMenuContainer

        #region Other
        /// <summary>
        /// Processes window messages.
        /// </summary>
        /// <param name="m">The <see cref="System.Windows.Forms.Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            const int WM_SETFOCUS = 0x0007;
            switch (m.Msg)
            {
                case WM_SETFOCUS:
                    // Focus given to the MDI parent is passed on to the active child, and the
                    // message is marked handled. Without an active child, default handling runs.
                    if (ActiveMdiChild != null)
                    {
                        // this piece is needed for proper mdi container focus handling
                        ActiveMdiChild.Focus();

                        // Indicate the message has been handled.
                        m.Result = new IntPtr(0);
                        return;
                    }
                    break;
                case WM_SYSCOMMAND:
                    // A close from the system menu sets both exit flags. OnFormClosing clears
                    // ApplicationExitRequestedButNotYetConfirmed again.
                    if (m.WParam == (IntPtr)SC_CLOSE || m.Msg == WM_QUIT || m.Msg == (int)User32.UnsafeNativeMethods.WindowMessages.WM_CLOSE)
                    {
                        // This is the raw closing of the application. No prior messages will be send
                        // because this procedure will get invoked outside the context of windows
                        // Let us store some variables which will be handled in the FormClosing procedure
                        PlugIn.DRADEREXSessionProxy.IsExiting = true;
                        PlugIn.DRADEREXSessionProxy.ApplicationExitRequestedButNotYetConfirmed = true;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Hides or shows the title bar and draderex.Menu tool windows in order to visualize full screen.
        /// </summary>
        /// <param name="enable">Determines if full screen appearance is enabled (<b>true</b>) or disabled (<b>false</b>).</param>
        private void _ShowFullScreen(bool enable)
        {
            // ToolClick events are off while the two full-screen tools get their Checked state, so
            // any ToolClick raised by those assignments does not re-enter this method. The earlier
            // enabled state is restored in finally.
            bool eventEnabled = PlugIn.MenuProvider.ToolbarsManager.GetEventEnabled(ToolbarEventId.ToolClick);
            PlugIn.MenuProvider.ToolbarsManager.SetEventEnabled(ToolbarEventId.ToolClick, false);
            try
            {
                if (enable)
                {
                    // Bounds and state are saved before any change, so leaving full screen can
                    // restore them.
                    _fsSaveBounds = this.Bounds;
                    this.ControlBox = false;
                    int style = User32.UnsafeNativeMethods.GetWindowLong(this.Handle, User32.UnsafeNativeMethods.GWL_FLAGS.GWL_STYLE).ToInt32();
                    // Clearing WS_CAPTION hides the title bar. The style is read and written back
                    // through the native window long.
                    style &= ~(User32.UnsafeNativeMethods.WindowStyles.WS_CAPTION);
                    User32.UnsafeNativeMethods.SetWindowLong(this.Handle, User32.UnsafeNativeMethods.GWL_FLAGS.GWL_STYLE, new IntPtr(style));
                    _fsSaveWindowState = this.WindowState;
                    // A window that is already maximized is set to Normal first, so the following
                    // Maximized assignment takes effect again with the changed style.
                    if (_fsSaveWindowState == FormWindowState.Maximized)
                        WindowState = FormWindowState.Normal;
                    WindowState = FormWindowState.Maximized;
                    PlugIn.ToolWindowManager.FullScreen = true;
                    ((IToolState)PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationFullScreen"]).Checked = true;
                    ((IToolState)PlugIn.MenuProvider.ToolbarsManager.Tools["ViewFullScreen"]).Checked = true;
                }
                else
                {
                    int style = User32.UnsafeNativeMethods.GetWindowLong(this.Handle, User32.UnsafeNativeMethods.GWL_FLAGS.GWL_STYLE).ToInt32();
                    style |= (User32.UnsafeNativeMethods.WindowStyles.WS_CAPTION);
                    User32.UnsafeNativeMethods.SetWindowLong(this.Handle, User32.UnsafeNativeMethods.GWL_FLAGS.GWL_STYLE, new IntPtr(style));
                    this.ControlBox = true;
                    // State is restored before bounds, so a window that was Normal gets its old
                    // size and position back.
                    WindowState = _fsSaveWindowState;
                    this.Bounds = _fsSaveBounds;
                    PlugIn.ToolWindowManager.FullScreen = false;
                    ((IToolState)PlugIn.MenuProvider.ToolbarsManager.Tools["NavigationFullScreen"]).Checked = false;
                    ((IToolState)PlugIn.MenuProvider.ToolbarsManager.Tools["ViewFullScreen"]).Checked = false;
                }
            } 
            finally
            {
                PlugIn.MenuProvider.ToolbarsManager.SetEventEnabled(ToolbarEventId.ToolClick, eventEnabled);
            }
        }

        /// <summary>
        /// Gets the color depth for the current screen.
        /// </summary>
        /// <returns>The number of bits per pixel.</returns>
        private int _GetColorDepth()
        {
            // Get device context of application desktop
            IntPtr hdc = User32.UnsafeNativeMethods.GetDC(IntPtr.Zero);
            // Bits per pixel of the screen device context, for example 32 on a true-colour
            // display. The DC from GetDC(IntPtr.Zero) is released right after.
            int colorDepth = Gdi32.UnsafeNativeMethods.GetDeviceCaps(hdc, Gdi32.UnsafeNativeMethods.DEVICE_CAPS_FLAGS.BITSPIXEL);
            User32.UnsafeNativeMethods.ReleaseDC(IntPtr.Zero, hdc);
            return colorDepth;
        }

        /// <summary>
        /// Gets a value indicating whether this instance runs on a terminal server.
        /// </summary>
        /// <value><b>true</b> if this instance runs on a terminal server; otherwise, <b>false</b>.</value>
        private bool _RunsOnTerminalServer
        {
            get
            {
                if (_GetColorDepth() < 16)
                {
                    // This is a terminal station
                    return true;
                }
                else
                {
                    // An unset CLIENTNAME stays as the literal '%CLIENTNAME%' after expansion.
                    // Like an empty value or 'console', that means local; any other name, for
                    // example 'PC42', means terminal server.
                    string clientName = Environment.ExpandEnvironmentVariables("%CLIENTNAME%");
                    return !(clientName == string.Empty || clientName.ToLower(CultureInfo.InvariantCulture) == "console" || clientName == "%CLIENTNAME%");
                }
            }
        }

        /// <summary>
        /// Updates the visualization style.
        /// </summary>
        private void _UpdateVisualizationStyle()
        {
            // Below 16 bits per pixel the plain terminal style is used regardless of any setting.
            if (_GetColorDepth() < 16)
            {
                _VisualizationStyle = VisualizationStyle.TerminalNoAdvancedColorAndTransparency;
            }
            else
            {
                if (_RunsOnTerminalServer || PlugIn.DRADEREXSessionProxy.Parameters.DisplayAsTerminal ||
                    PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_RunAsTerminal)
                {
                    if (Environment.OSVersion.Version < new Version(5, 1, 0, 0))
                    {
                        // non XP
                        _VisualizationStyle = VisualizationStyle.TerminalNoAdvancedColorAndTransparency;
                    }
                    else
                    {
                        // XP or higher
                        _VisualizationStyle = VisualizationStyle.TerminalWithAdvancedColorsAndTransparency;
                    }
                }
                else
                {
                    _VisualizationStyle = VisualizationStyle.NonTerminalWithAdvancedColorsAndTransparency;
                }
            }
        }

        /// <summary>
        /// Gets or sets the visualization style.
        /// </summary>
        /// <value>The visualization style.</value>
        private VisualizationStyle _VisualizationStyle
        {
            get
            {
                return _visualizationStyle;
            }
            set
            {
                // Each IVisualization plug-in receives the value before it is stored, on every
                // assignment, even if the value is unchanged.
                foreach (IVisualization visualizer in PlugIn.GetPlugIns<IVisualization>())
                {
                    visualizer.VisualizationStyle = value;
                }
                _visualizationStyle = value;
            }
        }

        /// <summary>
        /// Sets the notify mail status.
        /// </summary>
        private void _SetNotifyMailStatus()
        {
            try
            {
                // With unread mail and tray notification on, the icon shows a message. Otherwise
                // the icon shows only while minimized with minimize-to-tray, and is hidden in
                // every other case.
                var unreadMailCount = PlugIn.DRADEREXSessionProxy.GetUnreadMailCount();

                if (unreadMailCount > 0 && PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_MessageShowNotificationInTray)
                {
                    if (notifyIconTray.Icon != this.Icon)
                        notifyIconTray.Icon = this.Icon;
                    notifyIconTray.Visible = true;

                    // Singular text for exactly one message; otherwise the count is formatted into
                    // the plural text.
                    string mailNotifyMsg = unreadMailCount == 1 ? DalreRel.Win.MenuApp.Resources.Strings.You_have_1_new_message_in_your_inbox_ : string.Format(DalreRel.Win.MenuApp.Resources.Strings.You_have__0__new_messages_in_your_inbox_, unreadMailCount);

                    _SetNotifyIconTrayText(mailNotifyMsg);

                    this._notifyIconContextMenu.MenuItems[0].Text = DalreRel.Win.MenuApp.Resources.Strings.Open_draderex_inbox;
                    // The separator (1) and quit (2) items are visible only while the main window
                    // is minimized.
                    this._notifyIconContextMenu.MenuItems[1].Visible = this.WindowState == FormWindowState.Minimized;
                    this._notifyIconContextMenu.MenuItems[2].Visible = this.WindowState == FormWindowState.Minimized;

                    // Example: last check 2, now 3 shows a 15-second balloon. A further check that
                    // still finds 3 shows none.
                    if (unreadMailCount > this._lastUnreadMailCount)
                        notifyIconTray.ShowBalloonTip(15000, DalreRel.Win.MenuApp.Resources.Strings.New_Messages, mailNotifyMsg, ToolTipIcon.Info);
                }
                else
                {
                    this._notifyIconContextMenu.MenuItems[0].Text = DalreRel.Win.MenuApp.Resources.Strings.Open_draderex;

                    if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized && PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_MinimizeInTray)
                    {
                        if (notifyIconTray.Icon != this.Icon)
                            notifyIconTray.Icon = this.Icon;
                        notifyIconTray.Visible = true;
                        _SetNotifyIconTrayText("draderex");
                        this._notifyIconContextMenu.MenuItems[1].Visible = true;
                        this._notifyIconContextMenu.MenuItems[2].Visible = true;
                    }
                    else
                    {
                        notifyIconTray.Visible = false;
                        _SetNotifyIconTrayText(DalreRel.Win.MenuApp.Resources.Strings.You_have_no_new_messages_in_your_inbox_);
                        this._notifyIconContextMenu.MenuItems[1].Visible = false;
                        this._notifyIconContextMenu.MenuItems[2].Visible = false;
                    }
                }
                _lastUnreadMailCount = unreadMailCount;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the tray icon hidden, ignoring errors from
                // hiding it.
                PlugIn.DiagnosticsManager.LogError(ex);

                try
                {
                    notifyIconTray.Visible = false;
                }
                catch { }
            }
        }


        /// <summary>
        /// Sets the notify icon tray text, checks the string for illegal character count
        /// </summary>
        /// <param name="message">Notification text</param>
        private void _SetNotifyIconTrayText(string message)
        {
            // Example: a 70-character message is cut to its first 63 characters; null passes
            // through unchanged.
            const int LENGTH_MAX_NOTIFY_ICON_TRAY_TEXT = 63;
            // Check length of string
            if (message != null && message.Length > LENGTH_MAX_NOTIFY_ICON_TRAY_TEXT)
            {
                // Illegal, shrink string
                message = message.Substring(0, LENGTH_MAX_NOTIFY_ICON_TRAY_TEXT);
            }
            notifyIconTray.Text = message;
        }

        /// <summary>
        /// Handles mail service notification.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void timerNotifyMail_Tick(object sender, EventArgs e)
        {
            try
            {
                // The model ID and jump list step runs once, on the first tick after the process
                // has a main window handle.
                if (!_jumpListUpdated && System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle != IntPtr.Zero)
                {
                    // Windows 7 jump lists need an explicitly set AppUserModelID.
                    // Otherwise the task bar icons of the window forms would not
                    // be able to use our application's jump list.
                    try
                    {
                        // On OS version 6.1 or later, the explicit model ID is read, set when it
                        // differs, and read again to confirm. A failing HRESULT throws through
                        // Marshal.ThrowExceptionForHR.
                        if (Environment.OSVersion.Version >= new Version(6, 1))
                        {
                            int r;
                            IntPtr pAppUserModelID;
                            r = App.GetCurrentProcessExplicitAppUserModelID(out pAppUserModelID);
                            if (r < 0) Marshal.ThrowExceptionForHR(r);
                            string assignedAppUserModelID = Marshal.PtrToStringUni(pAppUserModelID);
                            // The string returned by GetCurrentProcessExplicitAppUserModelID
                            // belongs to the caller and is freed with FreeCoTaskMem.
                            Marshal.FreeCoTaskMem(pAppUserModelID);

                            if (!string.Equals(assignedAppUserModelID, "DRADEREX++ / draderex.Client 4.x"))
                            {
                                r = App.SetCurrentProcessExplicitAppUserModelID("DRADEREX++ / draderex.Client 4.x");
                                if (r < 0) Marshal.ThrowExceptionForHR(r);
                                r = App.GetCurrentProcessExplicitAppUserModelID(out pAppUserModelID);
                                if (r < 0) Marshal.ThrowExceptionForHR(r);
                                string newAppUserModelID = Marshal.PtrToStringUni(pAppUserModelID);
                                Marshal.FreeCoTaskMem(pAppUserModelID);

                                if (!string.Equals(newAppUserModelID, "DRADEREX++ / draderex.Client 4.x"))
                                    throw new InvalidOperationException("Application user model ID could not be set. Returned value '" + newAppUserModelID + "' is unexpected. The expected value is 'DRADEREX++ / draderex.Client 4.x'.");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Model ID failures are only traced; the jump list update below still
                        // runs.
                        string msg = string.Format("Call to SetCurrentProcessExplicitAppUserModelID failed.{0}{1}", Environment.NewLine, ex);
                        System.Diagnostics.Trace.WriteLine(msg);
                    }

                    _jumpListUpdated = true;
                    DalreRel.Tools.LinkHelper.TelraTix.UpdateJumpList();
                }


                // Mail status is checked only when the WFLP210 service is allowed for this
                // session.
                if (PlugIn.DRADEREXSessionProxy.IsServiceAllowed("WFLP210"))
                    _SetNotifyMailStatus();
            }
            catch (Exception ex)
            {
                // Errors from a tick are logged, and the timer keeps running.
                PlugIn.DiagnosticsManager.LogError(ex);
            }
        }
        #endregion Other
        #endregion Constructor, properties and destructor

        #region Iconcache

        /// <summary>
        /// Per-path cache entry holding small and large icons separately, each with its own count
        /// of failed lookups.
        /// </summary>
        internal class IconCacheItem
        {
            internal string Path;
            internal int LargeIconNotFound = 0;
            internal Icon LargeIcon = null;
            internal int SmallIconNotFound = 0;
            internal Icon SmallIcon = null;

            internal IconCacheItem(string path)
            {
                this.Path = path;
            }

            public override int GetHashCode()
            {
                int result = base.GetHashCode();
                if (this.Path != null) result ^= Path.GetHashCode();
                result ^= LargeIconNotFound;
                if (LargeIcon != null) result ^= LargeIcon.GetHashCode();
                result ^= SmallIconNotFound;
                if (SmallIcon != null) result ^= SmallIcon.GetHashCode();
                return result;
            }

            /// <summary>
            /// Equality compares Path ignoring case with the current culture. This is how
            /// SortedList IndexOfValue and ContainsValue find an item.
            /// </summary>
            public override bool Equals(object obj)
            {
                return this == obj as IconCacheItem;
            }

            public static bool operator ==(IconCacheItem item1, IconCacheItem item2)
            {
                // Comparing with null on either side gives false for == and true for !=, including
                // null against null.
                if ((Object)item1 == null || (Object)item2 == null) return false;

                if ((Object)item1 == null && (Object)item2 == null) return true;

                return string.Compare(item1.Path, item2.Path, StringComparison.CurrentCultureIgnoreCase) == 0;
            }

            public static bool operator !=(IconCacheItem item1, IconCacheItem item2)
            {
                if ((Object)item1 == null || (Object)item2 == null) return true;
                else if ((Object)item1 == null && (Object)item2 == null) return false;

                return 0 != string.Compare(item1.Path, item2.Path, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Least-recently-used cache. _itemsByPath finds entries; _itemsByLastAccess orders them by
        /// an ever-growing access counter, so index 0 is the oldest.
        /// </summary>
        private class IconCache
        {
            /// <summary>
            /// Incremented on every Add and on every Touch of a listed item, so each value is used
            /// as a key only once.
            /// </summary>
            private long _lastAccessCount;
            private Dictionary<string, IconCacheItem> _itemsByPath;
            private SortedList<long, IconCacheItem> _itemsByLastAccess;

            internal IconCache()
            {
                _lastAccessCount = 0;
                _itemsByPath = new Dictionary<string, IconCacheItem>();
                _itemsByLastAccess = new SortedList<long, IconCacheItem>();
            }

            internal void Add(string path, bool largeIcon, Icon icon)
            {
                _lastAccessCount++;

                IconCacheItem item;
                // An existing entry is taken out of the access order and re-added with the new
                // counter, which makes it the newest.
                if (_itemsByPath.ContainsKey(path))
                {
                    item = _itemsByPath[path];
                    int index = _itemsByLastAccess.IndexOfValue(item);
                    if (index >= 0)
                        _itemsByLastAccess.RemoveAt(index);
                }
                else
                {
                    item = new IconCacheItem(path);
                    _itemsByPath.Add(path, item);
                }

                // Storing null raises that size's failure count. A found icon replaces the stored
                // one without resetting the count.
                if (largeIcon)
                {
                    item.LargeIcon = icon;
                    item.LargeIconNotFound += (icon == null) ? 1 : 0;
                }
                else
                {
                    item.SmallIcon = icon;
                    item.SmallIconNotFound += (icon == null) ? 1 : 0;
                }

                // When more than 2000 entries are ordered, the 200 oldest are dropped from both
                // collections before the new entry is added. Example: with 2001 entries, the add
                // leaves 1802.
                if (_itemsByLastAccess.Count > 2000)
                {
                    for (int i = 0; i < 200; i++)
                    {
                        try
                        {
                            // Errors in a single eviction step are ignored, and the loop goes on.
                            var oldestKey = _itemsByLastAccess.Keys[0];
                            var oldestItem = _itemsByLastAccess[oldestKey];
                            _itemsByPath.Remove(oldestItem.Path);
                            _itemsByLastAccess.Remove(oldestKey);
                        }
                        catch { }
                    }
                }

                _itemsByLastAccess.Add(_lastAccessCount, item);
            }

            internal bool Contains(string path)
            {
                return _itemsByPath.ContainsKey(path);
            }

            internal IconCacheItem Get(string path)
            {
                // Get also touches the entry, so reading it counts as use.
                if (_itemsByPath.ContainsKey(path))
                {
                    var item = _itemsByPath[path];
                    Touch(item);
                    return item;
                }

                return null;
            }

            internal void Touch(IconCacheItem item)
            {
                // Only items in the access list are moved. The counter is raised to give them the
                // newest key.
                if (_itemsByLastAccess.ContainsValue(item))
                {
                    _lastAccessCount++;
                    _itemsByLastAccess.RemoveAt(_itemsByLastAccess.IndexOfValue(item));
                    _itemsByLastAccess.Add(_lastAccessCount, item);
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the active child form.
        /// </summary>
        /// <value>A <b>Form</b> that represents the active child form, or a null reference (<b>Nothing</b> in Visual Basic) if there are no child forms.</value>
        Form IMdiParentForm.ActiveMdiChild
        {
            get { return this.ActiveMdiChild; }
        }

        /// <summary>
        /// Gets or sets the icon for the form.
        /// </summary>
        /// <value>The <b>System.Drawing.Icon</b> for the form. The default is null.</value>
        Icon IMdiParentForm.Icon
        {
            get { return this.Icon; }
            set { this.Icon = value; }
        }

        Size IMdiParentForm.MdiClientSize
        {
            get 
            {
                // Empty until OnLoad has located the MdiClient.
                return _mdiClient == null ? Size.Empty : _mdiClient.Size;
            }
        }

        #region Lifetime control
        /// <summary>
        /// Cleans up the MainForm instance.
        /// </summary>
        /// <param name="disposing">Determines if disposal should be done.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The guard makes the cleanup run once even if Dispose is called again.
                // base.Dispose runs every time in finally.
                if (!disposed)
                {   // Not disposed yet.
                    // Unregistering from the running object table and clearing autocomplete also
                    // happen when disposing is false.
                    DRADEREXApplicationProxy.UnregisterFromROT();
                    _addressBarTool.AutoCompleteMode = AutoCompleteMode.None;
                    _addressBarTool.AutoCompleteCustomSource = null;

                    // Plug-ins are shut down before the components are disposed.
                    if (PlugInManager.Current != null)
                        ((IPlugInShutdown)PlugInManager.Current).Shutdown();
                    if (disposing && components != null)
                    {   // Must be disposed manually
                        // The tray icon by name as well: Mono's NotifyIcon(IContainer) does not add it to the container.
                        notifyIconTray.Dispose();
                        components.Dispose();
                        components = null;
                    }

                    disposed = true;
                }
            }
            catch (Exception ex)
            {
                // Cleanup errors are logged, and base.Dispose still runs.
                PlugIn.DiagnosticsManager.LogError(ex);
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion Lifetime control

        #region Overrides

        /// <summary>
        /// Raises the <see cref="Form.Load"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Mono raises Load again when the handle is recreated (ShowInTaskbar below); the form loads once.
            if (_loaded)
                return;
            _loaded = true;
            base.OnLoad(e);

            // Get access to MDI child window handling
            _mdiClient = this.Controls.OfType<MdiClient>().FirstOrDefault();

            try
            {
                // Hide window otherwise window cannot be restored out of maximized size
                try { this.Opacity = 0; } catch (Exception ex) { PlugIn.DiagnosticsManager.LogError(ex); }
                ShowInTaskbar = false;
                this.SuspendLayout();

                // Check system configuration
                var backend = PlugIn.DRADEREXSessionProxy.Backend;
                // If the backend encoding differs from the system default, a warning names the
                // MandantIni file and its encoding; startup continues.
                if (backend.Encoding != Encoding.Default)
                {
                    MessageBox.Show(this, string.Format(DalreRel.Win.MenuApp.Resources.Strings.The_file___0___contains_invalid_text_encoding___1____Some_information_concerning_this_system_may_not_be_read_correctly___Please_contact_your_system_administrator_to_change_encoding_to_ANSI_, backend.MandantIni, backend.Encoding.EncodingName), DalreRel.Win.MenuApp.Resources.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                var startupLoadOptions = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.BrowserForm_StartupBrowserLoadOptions;
                var startupRestoreTools = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_Workspace_StartupRestoreToolWindows;

                // Backends before 4.2 ignore command-line workspaces. A workspace path or the
                // workspace-file option falls back to the start page without tool windows, 'last
                // service' becomes the start page with tool windows, and _workspacePath is
                // cleared.
                if (PlugIn.DRADEREXSessionProxy.Version < new Version(4, 2, 0, 0))
                {
                    // Overrule startup navigation by command line
                    if (!string.IsNullOrEmpty(_workspacePath) || startupLoadOptions == StartupBrowserLoadOptions.WorkspaceFromFile)
                    {
                        startupLoadOptions = StartupBrowserLoadOptions.StartPage;
                        startupRestoreTools = false;
                    }
                    else if (startupLoadOptions == StartupBrowserLoadOptions.LastService)
                    {
                        startupLoadOptions = StartupBrowserLoadOptions.StartPage;
                        startupRestoreTools = true;
                    }
                    _workspacePath = null;
                }

                bool workspaceRestored = false;

                // workspace file or startup keyword from command line
                if (!string.IsNullOrEmpty(_workspacePath))
                {
                    // A command-line value naming an existing file is restored as the workspace.
                    // 'none'/'empty' and 'home'/'start' are keywords, and any other value is
                    // ignored.
                    if (File.Exists(_workspacePath))
                    {
                        PlugIn.WorkspaceManager.RestoreWorkspace(_workspacePath);
                        workspaceRestored = true;
                    }
                    else if (_workspacePath.Equals("none", StringComparison.InvariantCultureIgnoreCase) || _workspacePath.Equals("empty", StringComparison.InvariantCultureIgnoreCase))
                    {
                        startupLoadOptions = StartupBrowserLoadOptions.None;
                        startupRestoreTools = false;
                    }
                    else if (_workspacePath.Equals("home", StringComparison.InvariantCultureIgnoreCase) || _workspacePath.Equals("start", StringComparison.InvariantCultureIgnoreCase))
                    {
                        startupLoadOptions = StartupBrowserLoadOptions.StartPage;
                        startupRestoreTools = false;
                    }
                }

                if (!workspaceRestored)
                {
                    // ignore startup services that only address the client itself
                    if (_startupServices != null && _startupServices.Length != 0)
                        _startupServices = _startupServices.Where(url => !string.Equals(url.TrimEnd('/') + "/", PlugIn.DRADEREXSessionProxy.Client.Uri, StringComparison.OrdinalIgnoreCase)).ToArray();

                    // services found on command line override the startup options
                    if (_startupServices != null && _startupServices.Length != 0 && startupLoadOptions != StartupBrowserLoadOptions.WorkspaceFromFile)
                    {
                        // Startup services change the restore options. 'Last service' keeps tool
                        // windows, and any option other than the start page under named tab groups
                        // becomes None.
                        if (startupLoadOptions == StartupBrowserLoadOptions.LastService)
                            startupRestoreTools = true;
                        if (startupLoadOptions != StartupBrowserLoadOptions.StartPage || !PlugIn.MdiManager.NamedTabGroupNavigationEnabled)
                            startupLoadOptions = StartupBrowserLoadOptions.None;
                    }

                    // A configured workspace file that is missing or fails to load falls back to
                    // the start page.
                    if (startupLoadOptions == StartupBrowserLoadOptions.WorkspaceFromFile)
                    {
                        try
                        {
                            if (File.Exists(PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_Workspace_LoadFromFile))
                            {
                                PlugIn.WorkspaceManager.RestoreWorkspace(PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_Workspace_LoadFromFile);
                                workspaceRestored = true;
                            }
                        }
                        catch { }
                        if (!workspaceRestored)
                            startupLoadOptions = StartupBrowserLoadOptions.StartPage;
                    }
                }

                if (!workspaceRestored)
                {
                    // The autosave document is read once. It serves both the 'last service'
                    // restore and the tool window layout below.
                    var document = _GetAutoSaveWorkspace();
                    if (startupLoadOptions == StartupBrowserLoadOptions.LastService)
                    {
                        if (document != null)
                        {
                            try
                            {
                                // The autosave root must be an 'amsws' element; otherwise, or on
                                // any error, the start page is used.
                                var workspace = document.SelectSingleNode("/amsws") as XmlElement;
                                if (workspace != null)
                                {
                                    PlugIn.WorkspaceManager.RestoreWorkspace("Autorestore", workspace);
                                    workspaceRestored = true;
                                }
                            }
                            catch { }
                        }
                        if (!workspaceRestored)
                            startupLoadOptions = StartupBrowserLoadOptions.StartPage;
                    }

                    // The embedded default workspace is used for the start page and for None. With
                    // tool window restore on, its DockManager content is replaced by the one from
                    // the autosave file.
                    if (!workspaceRestored && (startupLoadOptions == StartupBrowserLoadOptions.StartPage || startupLoadOptions == StartupBrowserLoadOptions.None))    // default startup workspace
                    {
                        try
                        {
                            XmlDocument workspaceDocument = new XmlDocument();
                            workspaceDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("DalreRel.Win.MenuApp.Resources.Workspaces.None.amsws"));
                            var workspaceElement = workspaceDocument.SelectSingleNode("/amsws") as XmlElement;
                            if (workspaceElement != null)
                            {
                                if (startupRestoreTools && document != null)
                                {
                                    var savedDockManagerElement = document.SelectSingleNode("/amsws/DockManager") as XmlElement;
                                    if (savedDockManagerElement != null)
                                    {
                                        var defaultDockManagerElement = workspaceElement.SelectSingleNode("/amsws/DockManager") as XmlElement;
                                        if (defaultDockManagerElement != null)
                                            defaultDockManagerElement.InnerXml = savedDockManagerElement.InnerXml;
                                    }
                                }

                                // The workspace name is the option wrapped in underscores, for
                                // example '_StartPage_'.
                                PlugIn.WorkspaceManager.RestoreWorkspace(string.Format("_{0}_", startupLoadOptions), workspaceElement);
                            }
                            // The home page is opened for the start page option, and startup mode
                            // is set, unless startup services were given while named tab group
                            // navigation is off.
                            if (_startupServices == null || _startupServices.Length == 0 || PlugIn.MdiManager.NamedTabGroupNavigationEnabled)
                            {
                                if (startupLoadOptions == StartupBrowserLoadOptions.StartPage)
                                    this._BrowserNavigate(this._HomeUrl, BrowserNavigateFlag.DefaultOpenAction);

                                PlugIn.WorkspaceManager.StartupMode = true;
                            }
                        }
                        catch { }
                    }
                }

                // Open service windows from WorkbenchHost settings
                if (_startupServices != null)
                    foreach (string amsurl in _startupServices)
                        this._BrowserNavigate(amsurl, BrowserNavigateFlag.OpenNewWindow);

                // Release memory used
                _startupServices = null;

                // The window becomes opaque before the address bar is sized and the post-load work
                // runs. The finally block repeats this in case an earlier step threw.
                try { this.Opacity = 1; } catch (Exception ex) { PlugIn.DiagnosticsManager.LogError(ex); }

                this._ResizeAddressBar();

                OnPostLoad();
            }
            finally
            {
                try { this.Opacity = 1; } catch (Exception ex) { PlugIn.DiagnosticsManager.LogError(ex); }
                this.ShowInTaskbar = true; this.ResumeLayout();
            }

            ((IMdiManagerInternal)PlugIn.MdiManager).UpdateMaximizeActiveTabGroupState();

            // Set as the very last step, after the startup windows exist and OnPostLoad has run.
            _applicationProxy.ReadyToNavigate = true;
        }

        private XmlDocument _GetAutoSaveWorkspace()
        {
            // The autosave for the current backend major and minor version, for example
            // 'Autosave.9.5.amsws', is preferred. Otherwise the highest name in string order among
            // all 'Autosave.*.*.amsws' files is used.
            var filePath = Path.Combine(PlugIn.EnvironmentInfo.SettingsStoragePath, string.Format("Autosave.{0}.{1}.amsws", PlugIn.DRADEREXSessionProxy.Version.Major, PlugIn.DRADEREXSessionProxy.Version.Minor));
            if (!File.Exists(filePath) && Directory.Exists(PlugIn.EnvironmentInfo.SettingsStoragePath))
            {
                var availableAutoSaveFiles = new List<string>(Directory.GetFiles(PlugIn.EnvironmentInfo.SettingsStoragePath, "Autosave.*.*.amsws"));
                if (availableAutoSaveFiles.Count == 0)
                    return null;
                if (availableAutoSaveFiles.Count > 1)
                {
                    availableAutoSaveFiles.Sort();
                    availableAutoSaveFiles.Reverse();
                }
                filePath = availableAutoSaveFiles[0];
            }

            // A file that fails to load is logged and treated as absent.
            if (File.Exists(filePath))
            {
                try
                {
                    XmlDocument autoSaveDocument = new XmlDocument();
                    autoSaveDocument.Load(filePath);
                    return autoSaveDocument;
                }
                catch (Exception ex)
                {
                    PlugIn.DiagnosticsManager.LogError(ex);
                }
            }
            return null;
        }
        /// <summary>
        /// Performs initialisation that needs to be done after the form is loaded.
        /// </summary>
        private void OnPostLoad()
        {
            // Trigger notify mail event manually
            timerNotifyMail_Tick(null, null);

            // Start mail notification
            timerNotifyMail.Enabled = true;

            _CheckAddressBarAutoComplete();

            // The main window is activated first and then each floating child, so the floating
            // windows end up in front.
            Activate();
            foreach (IMdiChildForm form in PlugIn.MdiManager.FloatingChildForms)
                ((Form)form).Activate();
        }

        /// <summary>
        /// Updates the window title.
        /// </summary>
        private void _UpdateWindowTitle()
        {
            string windowTitle = null;
            // From backend 4.2 on, a non-blank TITELLEISTE_SYSTEM_INFO value, expanded with the
            // system environment, replaces the whole title.
            if (PlugIn.DRADEREXSessionProxy.Version >= new Version(4, 2, 0, 0))
            {
                windowTitle = (PlugIn.DRADEREXSessionProxy.GetConfigParam(string.Empty, "TITELLEISTE_SYSTEM_INFO", string.Empty) ?? string.Empty).Trim();
            }

            if (!string.IsNullOrEmpty(windowTitle))
            {
                var backend = PlugIn.DRADEREXSessionProxy.Backend;
                var client = PlugIn.DRADEREXSessionProxy.Client;
                if (!string.IsNullOrEmpty(windowTitle))
                {
                    windowTitle = PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(windowTitle);
                    this.Text = windowTitle;
                }
            }
            else
            {
                // Otherwise MANDANT_IN_TITELLEISTE places the client id, formatted with two
                // digits, on the left ('L') or right ('R'). Example: id 5 with application name
                // 'App' gives '[05] App' for L and 'App [05]' for R.
                string sMandIdDisp = PlugIn.DRADEREXSessionProxy.GetConfigParam(string.Empty, "MANDANT_IN_TITELLEISTE", string.Empty);
                sMandIdDisp = sMandIdDisp != null ? sMandIdDisp.ToUpper().Trim() : string.Empty;
                if (sMandIdDisp == "L")
                {
                    if (PlugIn.DRADEREXSessionProxy.ApplicationName != string.Empty)
                        this.Text = string.Format("[{0:00}] {1}", PlugIn.DRADEREXSessionProxy.Client.Id, PlugIn.DRADEREXSessionProxy.ApplicationName);
                    else if (PlugIn.DRADEREXSessionProxy.Project != string.Empty)
                        this.Text = string.Format("[{0:00}] {1} {2}", PlugIn.DRADEREXSessionProxy.Client.Id, this.Text, PlugIn.DRADEREXSessionProxy.Project);
                    else
                        this.Text = string.Format("[{0:00}] {1}", PlugIn.DRADEREXSessionProxy.Client.Id, this.Text);
                }
                else if (sMandIdDisp == "R")
                {
                    if (PlugIn.DRADEREXSessionProxy.ApplicationName != string.Empty)
                        this.Text = string.Format("{0} [{1:00}]", PlugIn.DRADEREXSessionProxy.ApplicationName, PlugIn.DRADEREXSessionProxy.Client.Id);
                    else if (PlugIn.DRADEREXSessionProxy.Project != string.Empty)
                        this.Text = string.Format("{0} {1} [{2:00}]", this.Text, PlugIn.DRADEREXSessionProxy.Project, PlugIn.DRADEREXSessionProxy.Client.Id);
                    else
                        this.Text = string.Format("[{0:00}] ", PlugIn.DRADEREXSessionProxy.Client.Id);
                }
                else
                {   // Standard without client identification
                    // Without client display, the application name replaces the title, or the
                    // project is appended to the current title.
                    if (PlugIn.DRADEREXSessionProxy.ApplicationName != string.Empty)
                        this.Text = string.Format("{0}", PlugIn.DRADEREXSessionProxy.ApplicationName);
                    else if (PlugIn.DRADEREXSessionProxy.Project != string.Empty)
                        this.Text = string.Format("{0} {1}", this.Text, PlugIn.DRADEREXSessionProxy.Project);
                    else
                        this.Text = string.Format("{0}", this.Text);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.Resize"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _ResizeAddressBar();
        }

        /// <summary>
        /// Resize the Address edit control.
        /// </summary>
        private void _ResizeAddressBar()
        {
            if (_addressBarTool != null)
            {
                // From backend 9.5 on, the width is fixed at 500. Before that, it fills the client
                // width minus 180 units scaled by AutoScaleDimensions. Example: a client width of
                // 1200 with a dimension width of 6 gives 1020.
                if (PlugIn.DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                {
                    _addressBarTool.Width = 500;
                    return;
                }
                _addressBarTool.Width = ClientSize.Width - (int)(180 * (this.AutoScaleDimensions.Width / 6));
            }
        }

        /// <summary>
        /// Raises the <see cref="Form.FormClosing"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A cancel already requested, such as by failed validation, is logged together with
            // the offending control. The control is read through reflection from
            // ContainerControl's private 'unvalidatedControl' field, and the cancel is then
            // overridden.
            if (e.Cancel)
            {
                try
                {
                    // log controls that failed validation and therefore cancelled closing
                    var unvalidatedControl = typeof(ContainerControl).GetField("unvalidatedControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
                    if (unvalidatedControl != null)
                        PlugIn.DiagnosticsManager.LogError(string.Format("Unvalidated control of type '{0}' on closing:\r\n:{1}", unvalidatedControl.GetType(), unvalidatedControl));
                }
                catch { }
                finally
                {
                    e.Cancel = false;
                }
            }

            PlugIn.DRADEREXSessionProxy.ApplicationExitRequestedButNotYetConfirmed = false;

            // Outside a Windows shutdown, the user confirms unless CONFIRM_TERMINATE is false, and
            // each top-level child is asked. A No or a refusal cancels closing and clears
            // IsExiting.
            if (e.CloseReason != CloseReason.WindowsShutDown)
            {
                DialogResult result = DialogResult.Yes;
                if (PlugIn.DRADEREXSessionProxy.GetConfigParamBool(string.Empty, "CONFIRM_TERMINATE", true))
                {
                    result = MessageBox.Show(string.Format(DalreRel.Win.MenuApp.Resources.Strings.Do_you_really_want_to_quit__0__, Application.ProductName), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }
                if (result == DialogResult.No || !_QueryClose())
                {
                    e.Cancel = true;
                    PlugIn.DRADEREXSessionProxy.IsExiting = false;
                    base.OnFormClosing(e);
                    return;
                }
            }

            timerNotifyMail.Enabled = false;

            try
            {
                // The workspace is autosaved under a name built from the backend major and minor
                // version; failures are only logged.
                var doc = new XmlDocument();
                var sessionAutosaveWorkspace = PlugIn.WorkspaceManager.StoreWorkspace("Autosave", doc);
                if (sessionAutosaveWorkspace != null)
                {
                    doc.AppendChild(sessionAutosaveWorkspace);
                    if (!Directory.Exists(PlugIn.EnvironmentInfo.SettingsStoragePath))
                        Directory.CreateDirectory(PlugIn.EnvironmentInfo.SettingsStoragePath);
                    doc.Save(Path.Combine(PlugIn.EnvironmentInfo.SettingsStoragePath, string.Format("Autosave.{0}.{1}.amsws", PlugIn.DRADEREXSessionProxy.Version.Major, PlugIn.DRADEREXSessionProxy.Version.Minor)));
                }
            }
            catch (Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
            }

            PlugIn.DRADEREXSessionProxy.IsExiting = true;

            try
            {
                // Docked windows are closed before floating ones.
                foreach (Form item in PlugIn.MdiManager.DockedChildForms)
                    item.Close();
                foreach (Form item in PlugIn.MdiManager.FloatingChildForms)
                    item.Close();
            }
            finally
            {
                #region Cancellation if active windows remain
                // A child that is still visible and not disposed refused to close. Closing is then
                // cancelled, except during a Windows shutdown.
                if (e.CloseReason != CloseReason.WindowsShutDown && PlugIn.MdiManager.AllChildForms.Where(c => !c.Form.IsDisposed && c.Form.Visible).Any())
                {
                    e.Cancel = true;
                    PlugIn.DRADEREXSessionProxy.IsExiting = false;
                }
                #endregion Cancellation if active windows remain
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Asks all independent child windows whether they may be closed.
        /// </summary>
        /// <returns><b>true</b> if all child windows agree to be closed, otherwise <b>false</b>.</returns>
        private bool _QueryClose()
        {
            if (PlugIn.MdiManager.AllChildForms != null)
            {
                // Only children without a parent window are asked. The first refusal stops the
                // loop and returns false.
                foreach (IMdiChildForm child in PlugIn.MdiManager.AllChildForms.Where(cf => cf.ParentWindow == IntPtr.Zero))
                {
                    if (!child.QueryClose())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Raises the <see cref="Form.FormClosed"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The MDI manager is detached from this form before the settings are written.
            PlugIn.MdiManager.MdiParent = null;

            // preserve own window geometry
            var settings = PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>();
            // For a maximized or minimized window, RestoreBounds is stored so the next start gets
            // the normal-size geometry. The state is stored separately.
            if (this.WindowState == FormWindowState.Normal)
            {
                settings.LocalSettings.MainForm_Location = this.Location;
                settings.LocalSettings.MainForm_Size = this.Size;
            }
            else
            {
                settings.LocalSettings.MainForm_Location = this.RestoreBounds.Location;
                settings.LocalSettings.MainForm_Size = this.RestoreBounds.Size;
            }
            settings.LocalSettings.MainForm_WindowState = this.WindowState;
            settings.LocalSettings.MainForm_LocationSet = true;
            settings.LocalSettings.MainForm_SizeSet = true;
            // The recently used services are copied into the settings before Save writes
            // everything.
            settings.CommonSettings.BrowserForm_LastUsedServiceList = new LRUServiceList(PlugIn.DRADEREXSessionProxy.LastRecentUsedServices);
            settings.Save();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Raises the <see cref="Form.MdiChildActivate"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMdiChildActivate(EventArgs e)
        {
            base.OnMdiChildActivate(e);

            // Ignored while exiting, so closing children does not update toolbars or history.
            if (PlugIn.DRADEREXSessionProxy.IsExiting)
                return;

            var child = this.ActiveMdiChild as IMdiChildForm;
            if (child != null)
            {
                // The MDI manager, toolbar state, address bar and LRU list all follow the newly
                // active child.
                PlugIn.MdiManager.ActiveMdiChildForm = child;
                this.CommandStateChanged(child as INavigationContainer);
                this._UpdateAddressBarText(child);

                var browser = child as INavigationContainer;
                if (browser != null)
                    _UpdateLRUServices(browser);

                var browserForm = child as IMdiChildBrowserForm;
                if (browserForm != null)
                {
                    // The document's in-place OLE object is told that its frame window has become
                    // active.
                    var p = browserForm.GetCurrentDocument<Ole32.UnsafeNativeMethods.IOleInPlaceActiveObject>();
                    if (p != null) p.OnFrameWindowActivate(true);
                }
            }
        }

        #endregion Overrides

        #region Address bar combo box handling

        /// <summary>
        /// Updates the address toolbar to contain the address of the currently active child window.
        /// </summary>
        private void _UpdateAddressBarText()
        {
            this._UpdateAddressBarText(this.ActiveMdiChild as IMdiChildForm);
        }

        /// <summary>
        /// Updates the address toolbar to contain the address of the specified child window.
        /// </summary>
        private void _UpdateAddressBarText(IMdiChildForm child)
        {
            // Without an active child the address bar is cleared.
            if (child == null)
            {
                this._AddressBar_Value = string.Empty;
                return;
            }

            var container = child as INavigationContainer;
            string text;
            if (container != null)
            {
                // The home page shows the localized 'Home' text instead of its caption. Children
                // that are not navigation containers show their form text.
                if (!UrlHelper.UrlEquals(this._HomeUrl, container.Address, true))
                    text = container.AddressCaption;
                else
                    text = DalreRel.Win.MenuApp.Resources.Strings.Home;
            }
            else
                text = ((Form)child).Text;

            this._AddressBar_Value = text;
        }
        #endregion

        /// <summary>
        /// Shows a dialog for changing general client settings.
        /// </summary>
        /// <remarks>
        /// The settings are saved and the mail notification is refreshed after the dialog closes.
        /// </remarks>
        private void _ShowOptionsDialog()
        {
            OptionsDialog dlg = new OptionsDialog();
            dlg.ShowDialog(this);
            // Settings are saved whether the dialog was confirmed or cancelled.
            PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().Save();
            this._SetNotifyMailStatus();
        }

        private void _StartRemoteSession()
        {
            string remoteAssistanceTool = null;
            // Three candidate tools under '..\support', relative to the backend bin path, are
            // tried in order. First comes the older file name, then the file for the session
            // language (LCID 1031 picks the '-de' file, others the '-en' file), then the other
            // language.
            var supportTeamviewerClientOldPath = Path.GetFullPath(Path.Combine(PlugIn.DRADEREXSessionProxy.Backend.BinPath, @"..\support\teamviewer\TeamViewerQS.exe"));
            var supportTeamviewerGermanClientPath = Path.GetFullPath(Path.Combine(PlugIn.DRADEREXSessionProxy.Backend.BinPath, @"..\support\teamviewer\draderex.support-de.exe"));
            var supportTeamviewerEnglishClientPath = Path.GetFullPath(Path.Combine(PlugIn.DRADEREXSessionProxy.Backend.BinPath, @"..\support\teamviewer\draderex.support-en.exe"));

            if (File.Exists(supportTeamviewerClientOldPath))
            {
                remoteAssistanceTool = supportTeamviewerClientOldPath;
            }
            else if (File.Exists(PlugIn.DRADEREXSessionProxy.Lcid == 1031 ? supportTeamviewerGermanClientPath : supportTeamviewerEnglishClientPath))
            {
                remoteAssistanceTool = PlugIn.DRADEREXSessionProxy.Lcid == 1031 ? supportTeamviewerGermanClientPath : supportTeamviewerEnglishClientPath;
            }
            else if (File.Exists(PlugIn.DRADEREXSessionProxy.Lcid == 1031 ? supportTeamviewerEnglishClientPath : supportTeamviewerGermanClientPath))
            {
                // Fallback: tool of the other language
                remoteAssistanceTool = PlugIn.DRADEREXSessionProxy.Lcid == 1031 ? supportTeamviewerEnglishClientPath : supportTeamviewerGermanClientPath;
            }

            if (remoteAssistanceTool != null)
            {
                // The tool starts only after the user agrees in a Yes/No prompt. Start errors are
                // logged and shown.
                if ((DialogResult.Yes ==
                    MessageBox.Show(this, DalreRel.Win.MenuApp.Resources.Strings.A_remote_assistance_session_to_the_draderex_Support_will_be_initiated__r_n_r_nPlease_note__The_draderex_Support_will_have_temporary_access_to_your_computer_during_the_session__r_n_r_nDo_you_want_to_start_a_remote_assistance_session_now_, DalreRel.Win.MenuApp.Resources.Strings.Remote_Assistance_Session, MessageBoxButtons.YesNo, MessageBoxIcon.Question)))
                {
                    try
                    {
                        System.Diagnostics.Process.Start(remoteAssistanceTool);
                    }
                    catch (Exception ex)
                    {
                        PlugIn.DiagnosticsManager.LogError(ex);
                        MessageBox.Show(this, string.Format(DalreRel.Win.MenuApp.Resources.Strings.An_error_occured_on_starting_the_remote_assistance_session__r_n_0_, ex.Message), DalreRel.Win.MenuApp.Resources.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                // If no candidate exists, the message names the file for the session language.
                MessageBox.Show(this, string.Format(DalreRel.Win.MenuApp.Resources.Strings.A_remote_assistance_session_could_not_be_started__r_nFile___0___not_found_, PlugIn.DRADEREXSessionProxy.Lcid == 1031 ? supportTeamviewerGermanClientPath : supportTeamviewerEnglishClientPath), DalreRel.Win.MenuApp.Resources.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Address bar combo box handling

        private void _addressBarTool_KeyDown(object sender, KeyEventArgs e)
        {
            // Autocomplete is configured lazily, on the first key press.
            _CheckAddressBarAutoComplete();
            // Enter alone, or with Shift, acts like the Go tool; Shift then picks the alternative
            // open action. Enter with Ctrl or Alt is left to the combo box.
            if (e.KeyCode == Keys.Return && (e.Modifiers & ~Keys.Shift) == 0)
            {
                ToolbarsManager_ToolClick(PlugIn.MenuProvider.ToolbarsManager, PlugIn.MenuProvider.ToolbarsManager.Tools["AddressBarGo"]);
                e.Handled = true;
                return;
            }
            else if (e.KeyData == Keys.Escape || e.KeyData == Keys.Tab)
            {
                // Escape or Tab alone hands focus back to the active MDI child.
                PlugIn.MdiManager.FocusMdiChild();
            }
        }

        /// <summary>
        /// Sets the autocomplete mode of the address bar and its autocomplete source, if not yet done.
        /// The autocomplete feature is not set in the constructor because of performance issues.
        /// The flag is set before the attempt, so a failing attempt is not repeated.
        /// </summary>
        private void _CheckAddressBarAutoComplete()
        {
            //check if the lazy auto complete mode is set
            if (_addressBarAutoCompleteSet == false)
            {
                _addressBarAutoCompleteSet = true;
                try
                {
                    lock (_addressBarLockObject)
                    {
                        // The service names become the suggestion source. A source already set to
                        // CustomSource is left unchanged.
                        if (_addressBarTool.AutoCompleteSource != AutoCompleteSource.CustomSource)
                        {
                            _addressBarTool.AutoCompleteCustomSource = PlugIn.DRADEREXSessionProxy.ServiceNames;
                            _addressBarTool.AutoCompleteMode = AutoCompleteMode.Suggest;
                            _addressBarTool.AutoCompleteSource = AutoCompleteSource.CustomSource;
                        }
                    }
                }
                catch { } //ignore exception
            }
        }

        /// <summary>
        /// Gets or sets the user input of the address ComboBox.
        /// </summary>
        private string _AddressBar_Value
        {
            get
            {
                lock (_addressBarLockObject)
                {
                    // A selected history entry wins over typed text; typed text is trimmed.
                    if (_addressBarTool.SelectedItem != null)
                        return _addressBarTool.SelectedItem.ToString();
                    return _addressBarTool.Text.ToString().Trim();
                }
            }
            set
            {
                lock (_addressBarLockObject)
                {
                    // The selection is cleared before Text is set, so a selected item does not
                    // replace the new text.
                    _addressBarTool.SelectedIndex = -1;
                    _addressBarTool.Text = value;
                }
            }
        }

        /// <summary>
        ///  Gets user input of <see cref="_addressBarTool">address combobox</see>.
        ///  The returned value can be a normal DRADEREX link or a command link or a file system link.
        /// </summary>
        /// <returns>user DRADEREX url input</returns>
        private NavigationTarget _RetrieveAddressBarValue()
        {
            var value = _AddressBar_Value;

            //1. try to match with the services list first, and if not try to match with 
            //   the history list (recent page)
            var ret = PlugIn.DRADEREXSessionProxy.CompleteServiceName(value);

            //2. if any suggestion is found use them (show the most closest match)
            if (ret.Count >= 1) return ret[0];

            //3. if user only types free text then return it as target;
            //   the active window is used if the input matches its caption
            if (String.IsNullOrEmpty(value) == false)
            {
                var f = PlugIn.MdiManager.ActiveMdiChildForm;
                if (f != null)
                {
                    if (string.Equals(value, f.AddressCaption, StringComparison.InvariantCultureIgnoreCase) ||
                        string.Equals(value, f.Text, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Example: typing the active window's caption 'Orders' navigates to that
                        // window's address, not to the text 'Orders'.
                        return new NavigationTarget(NavigationTargetType.Menu, f.Address, false);
                    }
                }
                // Free text becomes a Menu target without the windowless flag.
                // _BrowserNavigate(NavigationTarget) then navigates it as a link.
                return new NavigationTarget(NavigationTargetType.Menu, value, false);
            }

            //4. otherwise return an empty target
            return new NavigationTarget(NavigationTargetType.None);
        }

        /// <summary>
        /// Inserts(or updates) a value into address combobox.
        /// </summary>
        /// <param name="caption">value that will be inserted.</param>
        /// <param name="url">
        /// Website url that will be inserted as hidden.
        /// </param>
        private void AddressBar_InsertOrUpdateDocument(string caption, string url)
        {
            lock (_addressBarLockObject)
            {
                //get all item sources
                var its = new List<LRUServiceEntry>(_addressBarTool.DataSource as LRUServiceEntry[] ?? new LRUServiceEntry[] { });

                // The home URL is stored with the localized 'Home' caption.
                if (UrlHelper.UrlEquals(url, this._HomeUrl, true))
                    caption = DalreRel.Win.MenuApp.Resources.Strings.Home;

                // Matching follows LRUServiceEntry equality. A match is moved to the front, a new
                // entry is inserted there, and the list is rebound as a fresh array.
                var lri = new LRUServiceEntry(caption, url);

                //if item exists, then move it to the top
                if (!its.Contains(lri))
                    its.Insert(0, lri);
                else
                {
                    its.Remove(lri);
                    its.Insert(0, lri);
                 }

                _addressBarTool.DataSource = its.ToArray();
                _addressBarTool.Text = caption;
            }
        }

        #endregion Address bar combo box handling

        #region NotifyIconTray

        private void notifyIconTray_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The window is restored, raised and its address bar resized. With unread mail and
            // tray notification on, the WFLP210 service is also opened.
            if (this.WindowState == FormWindowState.Minimized)
                this.WindowState = FormWindowState.Normal;
            this.BringToFront();
            _ResizeAddressBar();

            if (PlugIn.DRADEREXSessionProxy.GetUnreadMailCount() > 0 && PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_MessageShowNotificationInTray)
                _BrowserNavigate("draderex:WFLP210", BrowserNavigateFlag.DefaultOpenAction);
        }

        /// <summary>
        /// Last window state seen by OnLayout, used to detect state changes.
        /// </summary>
        private FormWindowState _windowState = FormWindowState.Normal;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Each change of WindowState calls exactly one of OnMaximize, OnMinimize or OnNormal,
            // on the next layout pass.
            if (_windowState != this.WindowState)
            {
                switch (this.WindowState)
                {
                    case FormWindowState.Maximized:
                        this.OnMaximize(this, new EventArgs());
                        break;
                    case FormWindowState.Minimized:
                        this.OnMinimize(this, new EventArgs());
                        break;
                    case FormWindowState.Normal:
                        this.OnNormal(this, new EventArgs());
                        break;
                }
                _windowState = this.WindowState;
            }
            base.OnLayout(levent);
        }

        /// <summary>
        /// Handles window minimize and child window visibility state.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnMinimize(object sender, EventArgs e)
        {
            try
            {
                // With minimize-to-tray on, the window leaves the taskbar. Floating children are
                // hidden, and the tray status is refreshed while the mail timer runs.
                ShowInTaskbar = !PlugIn.GetPlugIn<DalreRel.Win.MenuApp.Interfaces.ISettingsProvider>().CommonSettings.MainForm_MinimizeInTray;

                PlugIn.MdiManager.HideFloatingChildForms();

                if (PlugIn.DRADEREXSessionProxy.IsServiceAllowed("WFLP210") && this.timerNotifyMail != null && this.timerNotifyMail.Enabled)
                    _SetNotifyMailStatus();
            }
            catch (Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
            }
        }

        /// <summary>
        /// Handles window maximize event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnMaximize(object sender, EventArgs e)
        {
            _Restore();
        }

        /// <summary>
        /// Handles window normal state.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnNormal(object sender, EventArgs e)
        {
            _Restore();
        }

        private void _Restore()
        {
            try
            {
                // The window returns to the taskbar and floating children reappear. The tray
                // status is refreshed while the mail timer runs.
                this.ShowInTaskbar = true;

                PlugIn.MdiManager.ShowFloatingChildForms();

                if (PlugIn.DRADEREXSessionProxy.IsServiceAllowed("WFLP210") && this.timerNotifyMail != null && this.timerNotifyMail.Enabled)
                    _SetNotifyMailStatus();
            }
            catch (Exception ex)
            {
                PlugIn.DiagnosticsManager.LogError(ex);
            }
        }

        private void notifyIconTray_QuitClicked(object sender, EventArgs e)
        {
            // Same as the FileExit tool: IsExiting is set before Close.
            PlugIn.DRADEREXSessionProxy.IsExiting = true;
            this.Close();
        }

        private void notifyIconTray_BalloonTipClicked(object sender, EventArgs e)
        {
            // Reuses the double-click handler with null mouse arguments, which that handler does
            // not read.
            notifyIconTray_MouseDoubleClick(sender, null);
        }
        #endregion NotifyIconTray

        /// <summary>
        /// Delegate used to replay OpenLinkInNewWindow on the UI thread through Invoke.
        /// </summary>
        private delegate IntPtr OpenLinkInNewWindowDelegate(string link, IntPtr hwndParent);
    }
}
