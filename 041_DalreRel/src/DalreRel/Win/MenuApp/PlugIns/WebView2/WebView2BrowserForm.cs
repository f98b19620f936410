/*
 * Hosts a WebView2 browser control in an MDI child form and adapts it to the host's browser-form
 * contract. A single initialization, started from Load or from the first navigation, creates a
 * WebView2 environment with a per-user cache folder and the session culture, then attaches events,
 * settings and a script host object. Many host queries (history, favorites, closing, addresses)
 * call named JavaScript functions in the page and wait for the result while pumping messages,
 * falling back to defaults. Browser navigation, title and new-window events are forwarded to the
 * host, mostly through posts to the UI synchronization context.
 */
using DalreRel.Win.MenuApp.PlugIns.Properties;
using DRADEREX.Win32;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using WinFormsSynchronizationContext = System.Threading.SynchronizationContext;

namespace DalreRel.Win.MenuApp.PlugIns.WebView2
{
    /// <summary>
    /// Implements the browser-form contract on top of the shared MDI child browser base. Its
    /// toolbar and menu state is refreshed from the control's history and zoom.
    /// </summary>
    public class WebView2BrowserForm : MdiChildBrowserFormBase, IMdiChildBrowserForm
    {
        /// <summary>
        /// Supplies the dev-tools flags and the persisted optical zoom; the OpticalZoom setter
        /// writes back into it.
        /// </summary>
        private WebView2BrowserFormSettingsProvider _settingsProvider;
        /// <summary>
        /// Second guard next to the cached task, so the environment setup body runs at most once
        /// even if InitializeAsync were called again.
        /// </summary>
        private bool _initializeCalled;
        /// <summary>
        /// Frame name of the window.open request that created this form, assigned by the opening
        /// form and passed to BeforeNavigate on every navigation start.
        /// </summary>
        private string _newWindowFrameName;
        private Microsoft.Web.WebView2.WinForms.WebView2 _webView2;
        /// <summary>
        /// Cached initialization task; null until the first call to _EnsureInitializedAsync, then
        /// shared by all later callers.
        /// </summary>
        private Task _initializeTask;

        public WebView2BrowserForm(IntPtr parentWindow, bool floating)
            : base(parentWindow, floating)
        {
            InitializeComponent();

            Text = Resources.New_Window;
            Load += WebView2BrowserForm_Load;

            UpdateMenuManager(floating);

            // First() throws if no WebView2BrowserFormSettingsProvider is registered among the
            // settings plug-ins, so construction needs that plug-in to be loaded.
            _settingsProvider = PlugIn.GetPlugIns<ISettingsSupported>().OfType<WebView2BrowserFormSettingsProvider>().First();
        }

        protected override void Dispose(bool disposing)
        {
            // Everything, including the base dispose, is inside the try, so any failure during
            // teardown is logged and never rethrown to the caller.
            try
            {
                UnregisterEvents();

                if (disposing && (components != null))
                {
                    components.Dispose();
                    components = null;
                }
                base.Dispose(disposing);
            }
            catch (Exception exception)
            {
                PlugIn.DiagnosticsManager.LogError(exception);
            }
        }

        private async void WebView2BrowserForm_Load(object sender, EventArgs e)
        {
            // Unsubscribes itself so initialization is started from Load only once, even if Load
            // is raised again.
            Load -= WebView2BrowserForm_Load;

            if (!PlugIn.DRADEREXSessionProxy.IsExiting)
            {
                // Subscribed before initialization starts so the completion event, which triggers
                // the first toolbar update, is not missed.
                _webView2.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
                await _EnsureInitializedAsync().ConfigureAwait(true);
            }
        }

        private Task _EnsureInitializedAsync()
        {
            // Lazily starts InitializeAsync and caches the task, so Load and any deferred
            // navigation await the same single initialization.
            return _initializeTask ?? (_initializeTask = InitializeAsync());
        }

        /// <summary>
        /// Used when Navigate is called before the control has a CoreWebView2: the URL is applied
        /// only after the custom environment is in place.
        /// </summary>
        private async Task _NavigateAfterInitializeAsync(string url)
        {
            // InitializeAsync logs and swallows its own errors, so this await always completes and
            // the Source is set even if setup failed.
            await _EnsureInitializedAsync().ConfigureAwait(true);
            _webView2.Source = _CreateUri(url);
        }

        private void RegisterEvents()
        {
            // No browser events are attached while the session is shutting down.
            if (!PlugIn.DRADEREXSessionProxy.IsExiting)
            {
                _webView2.CoreWebView2.NavigationStarting += CoreWebView2_NavigationStarting;
                _webView2.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
                _webView2.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
                _webView2.CoreWebView2.DocumentTitleChanged += CoreWebView2_DocumentTitleChanged;
                _webView2.CoreWebView2.WindowCloseRequested += CoreWebView2_WindowCloseRequested;
                _webView2.CoreWebView2.ContextMenuRequested += CoreWebView2_ContextMenuRequested;
            }
        }

        private void UnregisterEvents()
        {
            Load -= WebView2BrowserForm_Load;

            // Event detachment is skipped when CoreWebView2 was never created; it is called from
            // both OnFormClosed and Dispose.
            if (_webView2.CoreWebView2 != null)
            {
                _webView2.CoreWebView2InitializationCompleted -= WebView_CoreWebView2InitializationCompleted;
                _webView2.CoreWebView2.NavigationStarting -= CoreWebView2_NavigationStarting;
                _webView2.CoreWebView2.NavigationCompleted -= CoreWebView2_NavigationCompleted;
                _webView2.CoreWebView2.NewWindowRequested -= CoreWebView2_NewWindowRequested;
                _webView2.CoreWebView2.DocumentTitleChanged -= CoreWebView2_DocumentTitleChanged;
                _webView2.CoreWebView2.WindowCloseRequested -= CoreWebView2_WindowCloseRequested;
                _webView2.CoreWebView2.ContextMenuRequested -= CoreWebView2_ContextMenuRequested;
            }
        }

        private async Task InitializeAsync()
        {
            try
            {
                // Skipped when the control already has a Source; in the WebView2 WinForms control,
                // setting Source first makes it initialize itself with its default environment,
                // which is why Navigate defers instead of setting Source early.
                if (!_initializeCalled && (_webView2.Source == null))
                {
                    _initializeCalled = true;

                    // User data folder for WebView2 lives under the user's local profile path in a
                    // WebView2Cache subfolder.
                    var userProfileLocalPath = Path.Combine(PlugIn.EnvironmentInfo.UserProfileLocalPath, "WebView2Cache");
                    var environmentOptions = new CoreWebView2EnvironmentOptions()
                    {
                        Language = PlugIn.DRADEREXSessionProxy.Culture.Name
                    };

                    // ConfigureAwait(true) keeps the continuations on the UI thread, where the
                    // WebView2 control must be accessed.
                    var environment = await CoreWebView2Environment.CreateAsync(browserExecutableFolder: null, userProfileLocalPath, environmentOptions).ConfigureAwait(true);
                    await _webView2.EnsureCoreWebView2Async(environment).ConfigureAwait(true);

                    if ((_webView2 == null) || (_webView2.CoreWebView2 == null))
                    {
                        throw new InvalidOperationException("WebView2 not ready.");
                    }

                    RegisterEvents();

                    // Applies the persisted zoom; the setter also writes it back to the settings
                    // provider.
                    OpticalZoom = _settingsProvider.OpticalZoom;

                    _webView2.CoreWebView2.Settings.IsWebMessageEnabled = true;
                    // Default context menus are off here and also suppressed through
                    // ContextMenuRequested; browser accelerator keys are off so the host's toolbar
                    // keys are not taken over by the browser.
                    _webView2.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                    _webView2.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;

                    // The factory may return null, in which case pages get no "draderex" host
                    // object.
                    var scriptBridge = PlugIn.GetPlugIn<IBrowserScriptBridgeFactory>().CreateBrowserScriptBridge(this);
                    if (scriptBridge != null)
                    {
                        _webView2.CoreWebView2.AddHostObjectToScript("draderex", scriptBridge);
                    }
                }
            }
            catch (Exception exception)
            {
                PlugIn.DiagnosticsManager.LogError(exception);
            }
        }

        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // Dev tools open automatically only when both the enable and the auto-open settings
            // are true.
            if (_settingsProvider.EnableDevToolsWindow && _settingsProvider.AutoOpenDevToolsWindow)
            {
                OpenBrowserDevToolsWindow();
            }

            CommandStateChange();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Resizes during teardown must not reach the browser or run script.
            if (Disposing || IsDisposed)
            {
                return;
            }

            if (!PlugIn.DRADEREXSessionProxy.IsExiting)
            {
                // Tells the page its client area changed; the returned value is ignored and true
                // is only the fallback if the script gives nothing.
                _ExecuteScript<bool>("draderexClientBoundsChanged", true);
            }
        }

        #region IMdiChildBrowserForm Members

        public override string AddressCaption
        {
            get
            {
                // Prefers the page title, then the current URI; null when neither exists yet.
                return _webView2.CoreWebView2?.DocumentTitle ?? _webView2.Source?.AbsoluteUri;
            }
        }

        public bool CanNavigateBack
        {
            get
            {
                if (_webView2.CoreWebView2 == null)
                {
                    return false;
                }
                // Both the control's history and the page must agree; if the page lacks
                // draderexCanGoBack or returns null, the script default true leaves the decision
                // to the history.
                return _webView2.CanGoBack && _ExecuteScript<bool>("draderexCanGoBack", true);
            }
        }

        public bool CanNavigateForward
        {
            get
            {
                if (_webView2.CoreWebView2 == null)
                {
                    return false;
                }
                return _webView2.CanGoForward && _ExecuteScript<bool>("draderexCanGoForward", true);
            }
        }

        public void GoBack()
        {
            if (CanNavigateBack)
            {
                _webView2.GoBack();
            }
        }

        public void GoForward()
        {
            if (CanNavigateForward)
            {
                _webView2.GoForward();
            }
        }

        public void Stop()
        {
            if (_webView2.CoreWebView2 == null)
            {
                return;
            }
            // Only meaningful once CoreWebView2 exists; before that the call is skipped.
            _webView2.Stop();
        }

        public override bool CanSaveFavorites
        {
            get
            {
                // Starts true and ANDs every condition: base permission, no ParentIdent, not the
                // home URL, and page consent (true when the page function is absent).
                bool canSaveFavorites = true;

                canSaveFavorites &= base.CanSaveFavorites;
                canSaveFavorites &= string.IsNullOrEmpty(ParentIdent);
                canSaveFavorites &= !UrlHelper.UrlEquals(Address, PlugIn.MdiParentForm.HomeUrl, true);

                canSaveFavorites &= _ExecuteScript<bool>("draderexCanSaveFavorites", true);

                return canSaveFavorites;
            }
        }

        public override bool CanSaveFavoritesSystemIndependent
        {
            get
            {
                // A null result means the page has no opinion, so the answer falls back to
                // CanSaveFavorites.
                bool? canSaveFavoritesSystemIndependent = _ExecuteScript<bool?>("draderexCanSaveFavoritesSystemIndependent", null);
                if (canSaveFavoritesSystemIndependent != null)
                {
                    return (bool)canSaveFavoritesSystemIndependent;
                }

                return CanSaveFavorites;
            }
        }

        public override string FavoritesAddress
        {
            get
            {
                string favoritesAddress = Address;
                return _ExecuteScript<string>("draderexGetFavoritesAddress", favoritesAddress, favoritesAddress);
            }
        }

        public override string SystemIndependentAddress
        {
            get
            {
                string systemIndependentAddress = FavoritesAddress;
                // Null or empty addresses are returned unchanged without calling the page.
                if (string.IsNullOrEmpty(systemIndependentAddress))
                {
                    return systemIndependentAddress;
                }
                return _ExecuteScript<string>("draderexGetSystemIndependentAddress", systemIndependentAddress, systemIndependentAddress);
            }
        }

        public override void Navigate(string url)
        {
            Navigate(url, false);
        }

        public void Navigate(string url, bool newWindow)
        {
            // New-window requests go through the MDI parent, which creates a separate form; this
            // form is not navigated.
            if (newWindow)
            {
                PlugIn.MdiParentForm.BrowserNavigate(url, BrowserNavigateFlag.NewWindow);
            }
            else
            {
                // Null or empty URLs are ignored without resetting document state.
                if (!string.IsNullOrEmpty(url))
                {
                    ResetDocumentStates();

                    // Navigation is deferred only when the control has neither a Source nor a
                    // CoreWebView2; the call is not awaited, so Navigate returns before the page
                    // starts loading.
                    if (_webView2?.Source == null)
                    {
                        if (_webView2?.CoreWebView2 == null)
                        {
                            _ = _NavigateAfterInitializeAsync(url);
                            return;
                        }
                    }
                    _webView2.Source = _CreateUri(url);
                }
            }
        }

        private Uri _CreateUri(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ||
                Uri.TryCreate($"https://{url}", UriKind.Absolute, out uri))
            {
                return uri;
            }

            return null;
        }

        public bool TextSizeAvailable
        {
            get
            {
                // Text size switching is not offered; only optical zoom is.
                return false;
            }
        }

        public TextSize TextSize
        {
            get
            {
                return TextSize.Medium;
            }
            set
            {
                // only MIDDLE textsize available at this time
            }
        }

        public bool OpticalZoomAvailable
        {
            get
            {
                return _webView2.CoreWebView2 != null;
            }
        }

        public int OpticalZoom
        {
            get
            {
                // Converts the control's factor to a percentage, truncating toward zero: a factor
                // of 1.25 reads as 125.
                return (int)(_webView2.ZoomFactor * 100);
            }
            set
            {
                // Percent to factor, 150 becomes 1.5; the value is also stored as the persisted
                // zoom setting.
                _webView2.ZoomFactor = value / 100.0;
                _settingsProvider.OpticalZoom = value;
            }
        }

        private void CoreWebView2_ContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs e)
        {
            // disable default WebView2 context menu
            e.Handled = true;
        }

        private void CoreWebView2_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // BeforeNavigate decides whether this navigation may proceed and gets a callback that
            // cancels it; since no deferral is taken, the cancel only takes effect if the callback
            // runs before this handler returns.
            BeforeNavigate(e.Uri, _newWindowFrameName, BrowserLegacyRedirection.Ok,
                PlugIn.DRADEREXSessionProxy.GetConfigParamBool("", "BROWSER_DENIED_OPEN_EXTERNAL", false), () =>
                {
                    e.Cancel = true;
                });
        }

        private void CommandStateChange()
        {
            // Back and forward are re-evaluated, which runs page script; Stop is disabled because
            // this runs when no navigation is in progress.
            ToolbarsManager.Tools["ViewGoToBack"].Enabled = CanNavigateBack;
            ToolbarsManager.Tools["ViewGoToForward"].Enabled = CanNavigateForward;
            ToolbarsManager.Tools["ViewRefresh"].Enabled = true;
            ToolbarsManager.Tools["ViewStop"].Enabled = false;

            ToolbarsManager.Tools["ViewOpticalZoom"].Enabled = OpticalZoomAvailable;
            ToolbarsManager.Tools["ViewOpticalZoom"].Visible = OpticalZoomAvailable;

            // Host notification is raised only for docked windows; floating windows update their
            // own toolbar only.
            if (!Floating)
            {
                OnCommandStateChanged();
            }
        }

        private void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Work is posted to the UI synchronization context, so it runs after this event
            // handler has returned.
            WinFormsSynchronizationContext.Current.Post((_) =>
            {
                if (e.IsSuccess)
                {
                    if (!Floating)
                    {
                        OnDocumentCompleted();
                    }

                    // Reads the zoom back through the setter so any zoom the user changed inside
                    // the page is persisted.
                    OpticalZoom = (int)(_webView2.ZoomFactor * 100);
                    // Address follows the final URI, including redirects, before toolbar state and
                    // the completion notification use it.
                    Address = _webView2.Source.AbsoluteUri;

                    CommandStateChange();

                    if (!Floating)
                    {
                        OnNavigateCompleted(_webView2.Source.AbsoluteUri);
                    }
                }
                else
                {
                    // On failure Stop is disabled but Address and the other toolbar items keep
                    // their previous values.
                    ToolbarsManager.Tools["ViewStop"].Enabled = false;
                    if (!Floating)
                    {
                        OnNavigateError(_webView2.Source.AbsoluteUri);
                    }
                }
            }, null);
        }

        private void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // The new host form is created in a posted callback; WebView2 only needs Handled set
            // before this handler returns.
            WinFormsSynchronizationContext.Current.Post((_) =>
            {
                var newWindow = PlugIn.MdiParentForm.BrowserNavigate(e.Uri, BrowserNavigateFlag.NewWindow);
                if (newWindow is WebView2BrowserForm webForm)
                {
                    // Only forms of this type get the frame name; other browser form types are
                    // left as they are.
                    webForm._newWindowFrameName = e.Name;
                }
            }, null);

            // Marks the request as handled so WebView2 does not open its own popup window.
            e.Handled = true;
        }

        private void CoreWebView2_DocumentTitleChanged(object sender, object e)
        {
            // The caption is updated at once; the host notification is posted and runs later, only
            // for docked windows.
            Text = _webView2.CoreWebView2.DocumentTitle;

            if (!Floating)
            {
                WinFormsSynchronizationContext.Current.Post((_) =>
                {
                    OnTitleChanged(Text);
                }, null);
            }
        }

        private void CoreWebView2_WindowCloseRequested(object sender, object e)
        {
            // Script calls to window.close() close this form; QueryClose is not consulted on this
            // path.
            Close();
        }

        public async void RefreshBrowser()
        {
            // When the host wants a full document refresh, the current Address is navigated again
            // instead of reloading.
            if (PlugIn.MdiParentForm.GetBrowserRefreshState(this) == BrowserRefreshState.Document)
            {
                Navigate(Address);

                return;
            }

            // The page may veto a reload; a missing function or a null result counts as allowed.
            var refreshAllowed = await _ExecuteScriptAsync<bool>("draderexCanRefresh", true);
            if (!refreshAllowed)
            {
                return;
            }

            _webView2.Reload();
        }

        internal void OpenBrowserDevToolsWindow()
        {
            // Checks only the enable flag; callers must ensure CoreWebView2 exists.
            if (_settingsProvider.EnableDevToolsWindow)
            {
                _webView2.CoreWebView2.OpenDevToolsWindow();
            }
        }

        #endregion

        #region IMdiChildForm Overrides

        protected override string StringResourceName
        {
            get
            {
                return "Resources.MenuStrings";
            }
        }

        protected override string XmlMenuResourceName
        {
            get
            {
                return "WebView2.Menu_WebView2BrowserForm.xml";
            }
        }

        protected override void Store(MdiChildPersistInfo persistInfo)
        {
            base.Store(persistInfo);

            // The stored address is converted to its system-independent alias when the alias
            // directory supports that address.
            string address = Address;
            var aliasDirectory = PlugIn.GetPlugIn<IAddressAliasDirectory>();
            if (aliasDirectory.CanGetSystemIndependentAddress(address))
            {
                address = aliasDirectory.GetSystemIndependentAddress(address);
            }
            persistInfo.Add("Address", address);

            // The persisted type name is fixed to this string, not to the name of this class.
            persistInfo.Type = "DalreRel.Win.MenuApp.BrowserForm";
        }

        public override bool CanStore
        {
            get
            {
                // Handlers are asked in order: the first Allow stops the scan and returns true,
                // the first Disallow returns false, and other results move on. With no handlers,
                // storing is allowed.
                foreach (var browserFormStoreHandler in PlugIn.GetPlugIns<IBrowserFormStoreHandler>())
                {
                    var result = browserFormStoreHandler.CanStore(this);
                    if (result == BrowserFormStoreState.Allow)
                    {
                        break;
                    }
                    else if (result == BrowserFormStoreState.Disallow)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public static IMdiChildForm Restore(MdiChildPersistInfo persistInfo)
        {
            return MdiChildBrowserFormBase.Restore(persistInfo, null);
        }

        protected override void RestoreWindowPosition()
        {
            StartPosition = FormStartPosition.Manual;

            // An empty FloatingBounds means no saved position, so the form is centred over the MDI
            // parent. Example: parent Left 100, Width 1000, form Width 600 gives Left = 100 +
            // (1000 - 600) / 2 = 300.
            if (FloatingBounds == Rectangle.Empty)
            {
                Size = PreferredFloatingSize;

                Left = PlugIn.MdiParentForm.Form.Left + ((PlugIn.MdiParentForm.Form.Width - Width) / 2);
                Top = PlugIn.MdiParentForm.Form.Top + ((PlugIn.MdiParentForm.Form.Height - Height) / 2);
            }
            else
            {
                Bounds = FloatingBounds;
            }
        }

        public override bool CanChangeFloating
        {
            get
            {
                // A docked window showing the home URL may not change its floating state.
                if (!Floating && UrlHelper.UrlEquals(Address, PlugIn.MdiParentForm.HomeUrl, true))
                {
                    // Cannot dock empty Floating Windows
                    return false;
                }
                return base.CanChangeFloating;
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            // Floating windows pass focus straight to the browser on activation.
            if (Floating)
            {
                FocusBrowser();
            }
            base.OnActivated(e);
        }

        public override bool QueryClose()
        {
            // The page reports unsaved changes by returning false; a missing function or a null
            // result means no confirmation is needed.
            if (!_ExecuteScript<bool>("draderexQueryClose", true))
            {
                var result = MessageBox.Show(this, string.Format(Resources.The_window__0__has_unsaved_changes__Do_you_really_want_to_close_, Title), Resources.Close_Window, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.No)
                {
                    // No keeps the form open; Yes still lets the base decide.
                    return false;
                }
            }

            return base.QueryClose();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            UnregisterEvents();
            base.OnFormClosed(e);
        }

        public override void ToolbarsManager_ToolClick(IToolbarsManager toolbarsManager, ITool tool)
        {
            // Clicks are ignored while the form is disabled or not the active MDI child, since
            // toolbars are shared between forms.
            if (!Enabled)
            {
                return;
            }

            if (PlugIn.MdiManager.ActiveMdiChildForm != this)
            {
                return;
            }

            try
            {
                switch (tool.Key)
                {
                    case "FileNewWindow":
                        Navigate(Address, true);
                        return;

                    case "FilePrint":
                        _webView2.CoreWebView2.ShowPrintUI();
                        return;

                    // Unlike GoBack(), this toolbar path calls the control directly without asking
                    // the page, and any exception is only logged.
                    case "ViewGoToBack":
                        {
                            try
                            {
                                _webView2.GoBack();
                            }
                            catch (Exception exception)
                            {
                                PlugIn.DiagnosticsManager.LogError(exception);
                            }
                        }
                        return;

                    case "ViewGoToForward":
                        {
                            try
                            {
                                _webView2.GoForward();
                            }
                            catch (Exception exception)
                            {
                                PlugIn.DiagnosticsManager.LogError(exception);
                            }
                        }
                        return;

                    case "ViewStop":
                        {
                            try
                            {
                                _webView2.Stop();
                            }
                            catch (Exception exception)
                            {
                                PlugIn.DiagnosticsManager.LogError(exception);
                            }
                        }
                        return;

                    case "ViewRefresh":
                        // Not awaited; RefreshBrowser is async void and finishes on its own.
                        RefreshBrowser();
                        return;

                    // Each zoom item sets a fixed percentage, which is also persisted through the
                    // setter.
                    case "OpticalZoom400":
                        OpticalZoom = 400;
                        return;

                    case "OpticalZoom200":
                        OpticalZoom = 200;
                        return;

                    case "OpticalZoom150":
                        OpticalZoom = 150;
                        return;

                    case "OpticalZoom125":
                        OpticalZoom = 125;
                        return;

                    case "OpticalZoom100":
                        OpticalZoom = 100;
                        return;

                    case "OpticalZoom75":
                        OpticalZoom = 75;
                        return;

                    case "OpticalZoom50":
                        OpticalZoom = 50;
                        return;

                    case "ToolsOpenExternal":
                        var address = _webView2?.Source?.AbsoluteUri;
                        if (address != null)
                        {
                            // Opens the current URL through the shell with its registered handler,
                            // outside this application.
                            var startInfo = new ProcessStartInfo(address)
                            {
                                Verb = "open",
                                UseShellExecute = true
                            };
                            Process.Start(startInfo);
                        }
                        return;

                    default:
                        {
                            // A menu entry whose command reports false ends processing here, and
                            // the base handler is not called.
                            if (tool.Tag is MenuEntry menuEntry)
                            {
                                if (!PlugIn.MenuProvider.InvokeMenuEntryCommand(menuEntry, this))
                                {
                                    return;
                                }
                            }
                            if (tool.Tag is NavigationTarget navigationTarget)
                            {
                                // Holding Shift forces the opened target to the foreground.
                                PlugIn.MdiParentForm.BrowserNavigate(navigationTarget, (ModifierKeys & Keys.Shift) == 0 ? BrowserNavigateFlag.None : BrowserNavigateFlag.ForceForeground);
                                return;
                            }
                        }
                        // Unhandled keys and menu entries without a navigation target fall through
                        // to the base handler.
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions go to the parent's thread exception handler, after which the base
                // handler still runs.
                PlugIn.MdiParentForm.OnThreadException(this, new ThreadExceptionEventArgs(e));
            }

            base.ToolbarsManager_ToolClick(toolbarsManager, tool);
        }

        protected override void ProvideMenu(IToolbarsManager toolbarsManager, IToolGroup menuTool, bool floating)
        {
            base.ProvideMenu(toolbarsManager, menuTool, floating);

            if (menuTool != null)
            {
                switch (menuTool.Key)
                {
                    case "File":
                        ToolbarsManager.Tools["FilePrint"].Enabled = true;
                        break;

                    case "Edit":
                        // Edit, View and Tools are filled with entries from the host's named menus
                        // before local items are adjusted.
                        PlugIn.MenuProvider.RefreshDRADEREXMenu(this, toolbarsManager, "#AMSBEARBEITEN", null, menuTool.Tools, -1, true, false);
                        break;

                    case "View":
                        PlugIn.MenuProvider.RefreshDRADEREXMenu(this, toolbarsManager, "#AMSANSICHT", null, menuTool.Tools, -1, true, false);
                        _ProvideViewMenu();
                        break;

                    case "Tools":
                        PlugIn.MenuProvider.RefreshDRADEREXMenu(this, toolbarsManager, "#TOOLS", null, menuTool.Tools, -1, true, false);
                        ToolbarsManager.Tools["ToolsOpenExternal"].Enabled = !string.IsNullOrEmpty(_webView2?.Source?.AbsoluteUri);
                        break;

                    default:
                        // For floating windows, dynamic menu entries are refreshed from their own
                        // item and cargo.
                        if (Floating)
                        {
                            if (menuTool.Tag is MenuEntry menuEntry)
                            {
                                if (!menuEntry.IsEmpty && (menuEntry.nClass == MenuClass.Dynamic))
                                {
                                    PlugIn.MenuProvider.RefreshDRADEREXMenu(this, ToolbarsManager, menuEntry.cItem, menuEntry.pCargo, menuTool.Tools, -1, true, false);
                                }
                            }
                        }
                        break;
                }
            }
        }

        #endregion

        #region Other Methods and Properties

        private void _ProvideViewMenu()
        {
            // Uses only the control's history here, without asking the page as CanNavigateBack
            // does.
            ToolbarsManager.Tools["ViewGoToBack"].Enabled = _webView2.CanGoBack;
            ToolbarsManager.Tools["ViewGoToForward"].Enabled = _webView2.CanGoForward;
            ToolbarsManager.Tools["ViewRefresh"].Enabled = true;
            ToolbarsManager.Tools["ViewStop"].Enabled = false;

            if (OpticalZoomAvailable)
            {
                ToolbarsManager.Tools["ViewOpticalZoom"].Enabled = true;
                ToolbarsManager.Tools["ViewOpticalZoom"].Visible = true;
                int opticalZoom = OpticalZoom;
                // Example: at 110 percent the caption shows 110 and none of the fixed zoom items
                // is checked.
                ToolbarsManager.Tools["ViewOpticalZoom"].Caption = string.Format(Resources.Zoom___0___, opticalZoom);

                // ToolValueChanged is suspended while Checked is set, so setting the check marks
                // does not run zoom handlers; the previous state is restored in finally even on
                // exceptions.
                bool eventEnabled = ToolbarsManager.GetEventEnabled(ToolbarEventId.ToolValueChanged);
                ToolbarsManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, false);
                try
                {
                    (ToolbarsManager.Tools["OpticalZoom400"] as IToolState).Checked = (opticalZoom == 400);
                    (ToolbarsManager.Tools["OpticalZoom200"] as IToolState).Checked = (opticalZoom == 200);
                    (ToolbarsManager.Tools["OpticalZoom150"] as IToolState).Checked = (opticalZoom == 150);
                    (ToolbarsManager.Tools["OpticalZoom125"] as IToolState).Checked = (opticalZoom == 125);
                    (ToolbarsManager.Tools["OpticalZoom100"] as IToolState).Checked = (opticalZoom == 100);
                    (ToolbarsManager.Tools["OpticalZoom75"] as IToolState).Checked = (opticalZoom == 75);
                    (ToolbarsManager.Tools["OpticalZoom50"] as IToolState).Checked = (opticalZoom == 50);
                }
                finally
                {
                    ToolbarsManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, eventEnabled);
                }
            }
            else
            {
                ToolbarsManager.Tools["ViewOpticalZoom"].Enabled = false;
                ToolbarsManager.Tools["ViewOpticalZoom"].Visible = false;
            }
        }
        #endregion

        #region Methods required from host application

        /// <summary>
        /// The host's document queries get no document from this form: null, default values and
        /// empty bodies.
        /// </summary>
        public DRADEREX.Win32.IAMSDocument CurrentDRADEREXDocument
        {
            get
            {
                return null;
            }
        }

        public TDocument GetCurrentDocument<TDocument>() where TDocument : class
        {
            return default(TDocument);
        }

        public string[] GetTitlePath()
        {
            return null;
        }

        public void IncreaseTextSize()
        {
        }

        public void RegisterAsBrowser()
        {
        }

        public void RegisterDropTarget(IntPtr hwnd, bool register)
        {

        }
        #endregion

        #region Script helper methods

        private T _ExecuteScript<T>(string scriptFunction, T defaultValue, params object[] args)
        {
            // Blocks for the script result while pumping messages with DoEvents, so other UI
            // events, including reentrant calls into this form, can run during the wait.
            var task = _ExecuteScriptAsync<T>(scriptFunction, defaultValue, args);

            for (var times = 1; !task.IsCompleted; times++)
            {
                // Gives up on the 1000th check, after 999 waits of at least 1 ms each, logs the
                // script text and returns the default.
                if (times == 1000)
                {
                    PlugIn.DiagnosticsManager.LogWarning("Maximum wait time for async script exceeded. Function: " + BuildScriptFunction(scriptFunction, args));
                    return defaultValue;
                }

                System.Windows.Forms.Application.DoEvents();
                task.Wait(1);
            }

            return task.GetAwaiter().GetResult();
        }

        private async Task<T> _ExecuteScriptAsync<T>(string scriptFunction, T defaultValue, params object[] args)
        {
            // Without a loaded page no script runs and the default is returned.
            if (_webView2?.CoreWebView2?.Source != null)
            {
                try
                {
                    var script = BuildScriptFunction(scriptFunction, args);
                    var result = await _webView2.ExecuteScriptAsync(script).ConfigureAwait(true);
                    // WebView2 returns the result as JSON text; a literal "null" maps to the
                    // default rather than to a deserialized null.
                    if (result == "null")
                    {
                        return defaultValue;
                    }

                    return JsonConvert.DeserializeObject<T>(result);
                }
                catch
                { }
            }

            return defaultValue;
        }

        private string BuildScriptFunction(string scriptFunction, params object[] args)
        {
            string script = scriptFunction + "(";
            if (args != null && args.Length > 0)
            {
                // Each argument is JSON-encoded, so strings get quotes and escaping. Example:
                // ("draderexCanRefresh") gives draderexCanRefresh(); and ("f", "a\"b", true) gives
                // f("a\"b", true);.
                script += string.Join(", ", args.Select(a => JsonConvert.SerializeObject(a)));
            }
            script += ");";

            return script;
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// The control fills the form, has a white background and starts at zoom factor 1.
        /// </summary>
        private void InitializeComponent()
        {
            this._webView2 = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)(this._webView2)).BeginInit();
            this.SuspendLayout();
            // 
            // _webView2
            // 
            this._webView2.AllowExternalDrop = true;
            this._webView2.CreationProperties = null;
            this._webView2.DefaultBackgroundColor = System.Drawing.Color.White;
            this._webView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this._webView2.Location = new System.Drawing.Point(0, 0);
            this._webView2.Name = "_webView2";
            this._webView2.Size = new System.Drawing.Size(800, 450);
            this._webView2.TabIndex = 0;
            this._webView2.ZoomFactor = 1D;
            // 
            // WebView2BrowserForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this._webView2);
            this.Name = "WebView2BrowserForm";
            this.Text = "WebView2BrowserForm";
            ((System.ComponentModel.ISupportInitialize)(this._webView2)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
