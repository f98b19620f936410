/*
 * Hosts a dockable preview pane that shows the current item of a PreviewData list as a thumbnail,
 * a shell preview handler, a web page or a message, with a toolbar to page through the items. Data
 * enters through _ShowPreview, and _ShowPreviewType hides everything with _InvisiblePreview and
 * then dispatches to _ShowWebSite, _ShowHyperlink or _ShowImage. Image previews run
 * asynchronously: a thumbnail provider calls _PrepareShowImage off the UI thread, and that method
 * posts _ShowImageCallback back to the UI thread. Both drop results whose PreviewData or index no
 * longer match the active preview. _currentPreviewData is shared state guarded by _lockObject, and
 * Register must run before visibility changes redisplay anything. Several windows keep the same
 * index through their PreviewIndexChanged events.
 */
using System;
using System.Net;
using System.Web;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinStatusBar;
using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Foundation;
using syneNor.Win32.Interop;
using draderex.PreviewHandlers;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using DalreRel.Win.MenuApp.PlugIns;
using Properties = DalreRel.Win.MenuApp.PlugIns.Properties;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp.Preview
{
    /// <summary>
    /// ToolWindow Form mit Webrowser
    /// </summary>
    public class PreviewToolWindow : ToolWindowBase, IPreviewToolWindow, IPlugIn, IPreviewThumbnailProvider, IVisualization, IPlugInManagerRegister, IMenuExtension, IPlugInShutdown, IDocumentProtocolHandler, IDocumentProtocolHandlerBase
    {
        #region Fields

        /// <summary>
        /// The preview list currently held by this window. _ShowPreview sets it and _Reset clears
        /// it. The toolbar and index handlers change its CurrentLinkIndex under _lockObject, and
        /// that index selects the item on screen.
        /// </summary>
        private PreviewData _currentPreviewData;
        /// <summary>
        /// DMS name read from the DOC/DMS_SYSTEM setting in Register. It is used only for
        /// ForeignStorage links to pick a thumbnail provider, and it stays null until Register has
        /// run.
        /// </summary>
        private string _dms = null;
        /// <summary>
        /// Shows the caption of an item displayed as an image or through a preview handler.
        /// _InvisiblePreview clears and hides it.
        /// </summary>
        private UltraStatusBar _statusBar = null;

        /// <summary>
        /// Holds the last value given to the IVisualization setter, and the getter returns it
        /// unchanged.
        /// </summary>
        private VisualizationStyle _visualizationStyle;

        private IToolbarsManager _toolBarManager = null;
        private TextLinkBox errorMessage;
        /// <summary>
        /// Guards _currentPreviewData and the switch between display controls. Monitor locks are
        /// reentrant, so _ShowImage can take this lock again while a toolbar click handler already
        /// holds it on the same thread.
        /// </summary>
        private Object _lockObject = new Object();
        /// <summary>
        /// Index of the link last put on screen, or -1 after _Reset. PreviewIndexChangedHandler
        /// compares an incoming index against it so that the same item is not redisplayed.
        /// </summary>
        private int _shownLinkIndex = -1;
        /// <summary>
        /// Set once in the constructor. It decides whether InitializeComponent builds the legacy
        /// browser inside a panel or a WebView2, so only one of _webBrowser and _webView is
        /// non-null.
        /// </summary>
        private bool _previewUseLegacyBrowser;
        private WebBrowserControl _webBrowser;
        private Panel _webBrowserPanel;
        private Microsoft.Web.WebView2.WinForms.WebView2         _webView;
        private System.Windows.Forms.PictureBox          previewImage;
        private draderex.PreviewHandlers.PreviewHostControl previewHostControl;
        private System.Windows.Forms.PictureBox waitCursor;
        private System.Windows.Forms.ImageList _imageListToolbar = null;
        /// <summary>
        /// Owns the toolbar manager that the constructor creates, and Shutdown disposes it.
        /// </summary>
        private System.ComponentModel.IContainer _container = new System.ComponentModel.Container();
        /// <summary>
        /// Becomes true in Register. Until then OnVisibleChanged neither resets the window nor
        /// redisplays anything.
        /// </summary>
        private bool _initialized = false;
        /// <summary>
        /// Handle of the window that had focus just before a preview was shown. _RestoreFocus gives
        /// focus back to it if a preview handler took focus.
        /// </summary>
        private IntPtr _hwndFocus = IntPtr.Zero;

        #endregion

        #region .ctor

        #region PreviewToolWindow

        /// <summary>
        /// Konstruktor
        /// </summary>
        public PreviewToolWindow()
        {
            // This flag must be read before InitializeComponent, which creates either the legacy
            // browser panel or the WebView2 depending on it.
            _previewUseLegacyBrowser = DRADEREXSessionProxy.GetConfigParamBool("DOC", "PREVIEW_USE_LEGACY_BROWSER", true);

            InitializeComponent();

            // imagelist with plugin internal images and with images of the used tools
            _imageListToolbar = new ImageList();

            this._imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
            this._imageListToolbar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;

            // From session version 9.5.0 on, icons are loaded as separate DPI-scaled bitmaps. The
            // order of the Add calls fixes the image indices that the tools created below refer
            // to.
            if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
            {
                // Icon size is 16 pixels times the display scale. For example, a scale factor of
                // 1.5 gives 24×24 images and a factor of 1.0 gives 16×16.
                float scaleFactor = DpiHelper.GetDisplayScaleFactor(IntPtr.Zero);
                this._imageListToolbar.ImageSize = new Size((int)(16 * scaleFactor), (int)(16 * scaleFactor));
                this._imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;

                // The pixel count turned into a suffix, such as "_24", selects the resource
                // variant of each named bitmap for this scale.
                string append = "_" + ((int)DpiHelper.GetImagePixelsByScaleFactor(scaleFactor)).ToString();
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("WebPrev", append));
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("WebNext", append));
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("Delete", append));
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("Refresh", append));
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("Home", append));
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("Search", append));
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("Blank", append));
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("Print", append));
                // The eight named images take indices 0–7 and these ten blank fillers take 8–17.
                // As a result Preview lands at index 18 and Options at 19, which are the indices
                // assigned to the Show and Settings tools below.
                for (int i = 0; i < 10; ++i)
                {
                    this._imageListToolbar.Images.Add(Helper.GetBitmapByString("Blank", append));
                }
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("Preview", append));
                this._imageListToolbar.Images.Add(Helper.GetBitmapByString("Options", append));
            }
            else
            {
                // Older session versions use fixed 24×24 images cut from a strip, with black as
                // the transparent color. The comments on the following lines give the position
                // each added image must occupy.
                this._imageListToolbar.ImageSize = new System.Drawing.Size(24, 24);
                this._imageListToolbar.TransparentColor = System.Drawing.Color.Black;
                this._imageListToolbar.Images.AddStrip(Properties.Resources.bmp204);
                this._imageListToolbar.Images.Add(Properties.Resources.ThumbnailLoading); // this must be the 28th image
                this._imageListToolbar.Images.Add(Properties.Resources.AlignTableCellMiddleLeftJust); // this must be the 29th image
                this._imageListToolbar.Images.Add(Properties.Resources.PrintPreview); // this must be the 30th image
                this._imageListToolbar.Images.Add(Properties.Resources.OptionsHS); // this must be the 31th image
            }

            //Create toolbar manager
            this._toolBarManager = new ToolbarsManager(this._container);
            // The toolbar docks inside this window and draws its small icons from the image list
            // built above.
            this._toolBarManager.DockWithinContainer = this;
            this._toolBarManager.ImageListSmall = this._imageListToolbar;
            if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
            {
                // Keeps the tool icon size equal to the DPI-scaled image size, so the icons are
                // not rescaled a second time.
                this._toolBarManager.ImageSizeSmall = this._imageListToolbar.ImageSize;
            }

            // The keys given to the tools here are the strings looked up through Tools[...]
            // throughout the class and matched in _ToolBarManager_ToolClick. Renaming a key means
            // changing every lookup as well.
            IToolbarContainer toolBar = this._toolBarManager.CreateToolbarContainer("PreviewToolWindow");
            toolBar.ShowInToolbarList = false;
            toolBar.AllowCustomize = false;
            toolBar.AllowFloating = false;
            toolBar.AllowHiding = false;
            toolBar.FillEntireRow = true;
            //Neu: Next/Prev mit Zähler 
            ITool toolPrev = toolBar.Tools.CreateTool("PreviewToolWindow_Prev", Properties.Resources.Previous, 0, false);
            toolPrev.SmallImageIndex = 0;
            // The label starts as "0 of 0" through the resource format string. The show methods
            // later rewrite it as the current index plus one, followed by the link count.
            ITool toolCurrent = toolBar.Tools.CreateToolLabel("PreviewToolWindow_Current", string.Format(Properties.Resources._0__of__1_, 0, 0), 0, false);
            toolCurrent.SmallTextHAlign = HAlign.Center;
            ITool toolNext = toolBar.Tools.CreateTool("PreviewToolWindow_Next", Properties.Resources.Next, 0, false);
            toolNext.SmallImageIndex = 1;
            // A two-state button. A click on it goes through _ToolBarManager_ToolClick to
            // _SetShowPreview(null), which flips the per-link override flag.
            IToolState toolSetState = toolBar.Tools.CreateToolState("PreviewToolWindow_Show", Properties.Resources.Show_Preview, false, 0, false);
            toolSetState.Visible = false; // show automatically only in terminal service if preview isn't activated
            toolSetState.SmallImageIndex = 18;
            toolBar.Tools["PreviewToolWindow_Show"].IsFirstInGroup = true;
            ITool toolSettings = toolBar.Tools.CreateTool("PreviewToolWindow_Settings", Properties.Resources.Client_Settings___, 0, false);
            toolSettings.SmallImageIndex = 19;

            //Animation
            this.waitCursor.Image = Properties.Resources.status_anim;

            //Register Event handler
            this._toolBarManager.ToolClick += new ToolClickEventHandler(_ToolBarManager_ToolClick);
            // Double-click and right-click are wired only to the picture box, so items shown in
            // the browser or the preview host control don't open or show the context menu this
            // way.
            this.previewImage.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._Control_DoubleClick);
            this.previewImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this._Control_MouseUp);
            // Clicks on links inside the message text, such as the activate and settings links of
            // the deactivated message, are routed to _LinkClicked.
            this.errorMessage.LinkClicked += new TextLinkBox.LinkClickedEventHandler(_LinkClicked);
        }

        #endregion

        #endregion

        #region Initialization
        #region InitializeComponent
        /// <summary>
        /// Creates the child controls, all docked to fill the same area. The show methods decide
        /// which one is visible, and _InvisiblePreview hides them all. Either the legacy browser
        /// panel or the WebView2 is created and added, never both, depending on
        /// _previewUseLegacyBrowser.
        /// </summary>
        private void InitializeComponent()
        {
            this.previewImage = new System.Windows.Forms.PictureBox();
            this.errorMessage = new TextLinkBox();
            this._webBrowserPanel = _previewUseLegacyBrowser ? new Panel() : null;
            this._webBrowser = _previewUseLegacyBrowser ? new WebBrowserControl() : null;
            this._webView = !_previewUseLegacyBrowser ? new Microsoft.Web.WebView2.WinForms.WebView2() : null;
            this.previewHostControl = new draderex.PreviewHandlers.PreviewHostControl();
            this.waitCursor = new System.Windows.Forms.PictureBox();

            ((System.ComponentModel.ISupportInitialize)(this.previewImage)).BeginInit();
            this.SuspendLayout();

            // 
            // previewImage
            // 
            this.previewImage.BackColor = SystemColors.ButtonHighlight;
            this.previewImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewImage.Location = new System.Drawing.Point(0, 0);
            this.previewImage.Name = "previewImage";
            this.previewImage.Size = new System.Drawing.Size(252, 247);
            this.previewImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.previewImage.TabIndex = 0;
            this.previewImage.TabStop = false;
            this.previewImage.Visible = false;
            // 
            // errorMessage
            // 
            this.errorMessage.BackColor = SystemColors.Window;
            this.errorMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorMessage.Location = new System.Drawing.Point(0, 0);
            this.errorMessage.Name = "errorMessage";
            this.errorMessage.Size = new System.Drawing.Size(252, 247);
            this.errorMessage.TabStop = false;
            this.errorMessage.TabIndex = 1;
            this.errorMessage.Text = "errorMessage";
            this.errorMessage.Padding = new Padding(10);
            this.errorMessage.Visible = false;
            // 
            // webBrowser
            // 
            if (_previewUseLegacyBrowser)
            {
                this._webBrowserPanel.Dock = DockStyle.Fill;
                this._webBrowserPanel.Location = new Point(0, 0);
                this._webBrowserPanel.Name = "_webBrowserPanel";
                this._webBrowserPanel.Size = new Size(252, 247);
                this._webBrowserPanel.TabStop = false;
                this._webBrowserPanel.TabIndex = 1;
                this._webBrowserPanel.Visible = false;
                this._webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
                this._webBrowser.Location = new System.Drawing.Point(0, 0);
                this._webBrowser.Name = "_webBrowser";
                this._webBrowser.Size = new System.Drawing.Size(252, 247);
                this._webBrowser.TabStop = false;
                this._webBrowser.TabIndex = 1;
                this._webBrowser.Padding = new Padding(10);
                this._webBrowser.Visible = false;
                this._webBrowser.ObjectForScripting = true;
                this._webBrowser.ScriptErrorsSuppressed = true;
                this._webBrowser.IsWebBrowserContextMenuEnabled = false;
                this._webBrowser.AllowNavigation = true;
                this._webBrowser.WebBrowserShortcutsEnabled = false;
                this._webBrowser.ScrollBarsEnabled = true;
                this._webBrowserPanel.Controls.Add(this._webBrowser);
            }
            else
            {
                this._webView.Dock = System.Windows.Forms.DockStyle.Fill;
                this._webView.Location = new System.Drawing.Point(0, 0);
                this._webView.Name = "_webView";
                this._webView.Size = new System.Drawing.Size(252, 247);
                this._webView.TabStop = false;
                this._webView.TabIndex = 1;
                this._webView.Padding = new Padding(10);
                this._webView.Visible = false;
            }

            this.previewHostControl.BackColor = SystemColors.Window;
            this.previewHostControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewHostControl.Location = new System.Drawing.Point(0, 0);
            this.previewHostControl.Name = "previewHostControl";
            this.previewHostControl.Size = new System.Drawing.Size(252, 247);
            this.previewHostControl.TabStop = false;
            this.previewHostControl.TabIndex = 1;
            this.previewHostControl.Visible = false;
            // 
            // waitCursor
            // 
            this.waitCursor.BackColor = SystemColors.Window;
            this.waitCursor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.waitCursor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.waitCursor.Location = new System.Drawing.Point(0, 0);
            this.waitCursor.Name = "waitCursor";
            this.waitCursor.Size = new System.Drawing.Size(252, 247);
            this.waitCursor.TabIndex = 1;
            this.waitCursor.Visible = false;
            // 
            // statusbar
            // 
            this._statusBar = new UltraStatusBar
            {
                Location = new Point(100, 100),
                Size = new Size(100, 20)
            };
            this._statusBar.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;
            this._statusBar.Appearance.TextVAlign = Infragistics.Win.VAlign.Middle;
            this._statusBar.Appearance.TextTrimming = Infragistics.Win.TextTrimming.Word;
            base.Controls.Add(_statusBar);

            this.BackColor = SystemColors.Control;
            base.Controls.Add(this.errorMessage);
            if (_previewUseLegacyBrowser)
            {
                base.Controls.Add(this._webBrowserPanel);
            }
            else
            {
                base.Controls.Add(this._webView);
            }

            base.Controls.Add(this.previewImage);
            base.Controls.Add(this.previewHostControl);
            base.Controls.Add(this.waitCursor);
            // 
            // UserControl1
            // 
            base.Name = "PreviewToolWindow";
            base.Size = new System.Drawing.Size(252, 247);

            ((System.ComponentModel.ISupportInitialize)(this.previewImage)).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Prepares the WebView2 runtime with a per-user data folder and locks down its browser
        /// features. Register awaits it only when the legacy browser is not in use.
        /// </summary>
        private async Task InitializeWebViewAsync()
        {
            // Any failure is swallowed, which leaves CoreWebView2 null. _InvisiblePreview checks
            // for that before stopping or blanking the view.
            try
            {
                // Browser cache and profile data go into a WebView2Cache folder under the user's
                // local profile path. The browser language follows the session culture name.
                var dataFolder  = Path.Combine(PlugIn.EnvironmentInfo.UserProfileLocalPath, "WebView2Cache");
                var environment = await CoreWebView2Environment.CreateAsync(null, 
                    dataFolder, new CoreWebView2EnvironmentOptions (null, null, null, false, null) { Language = DRADEREXSessionProxy.Culture.Name});

                // ConfigureAwait(true) resumes on the UI thread, which is required because the
                // event hooks and settings below touch the control.
                await this._webView.EnsureCoreWebView2Async(environment).ConfigureAwait(true);

                // A null CoreWebView2 after the await is turned into an exception, so the catch
                // below skips all of the configuration.
                if (_webView?.CoreWebView2 == null)
                {
                    throw new InvalidOperationException("WebView2 not ready.");
                }

                // Marking a new-window request as handled keeps pages that call window.open from
                // opening a separate browser window.
                this._webView.CoreWebView2.NewWindowRequested += (sender, e) => // some links uses javascript window.open
                {
                    e.Handled = true;
                };
                // Marking the context menu request as handled suppresses the browser's own
                // right-click menu for the preview.
                this._webView.CoreWebView2.ContextMenuRequested += (sender, e) =>
                {
                    e.Handled = true;
                };
                this._webView.CoreWebView2.DownloadStarting += (sender, e) =>
                {
                    e.Handled = true;
                };
                // Zoom is reset to 100 %. Web messages stay enabled, while default context menus,
                // browser accelerator keys, default script dialogs and host objects are turned off
                // for the preview.
                this._webView.ZoomFactor = 1;
                this._webView.CoreWebView2.Settings.IsWebMessageEnabled = true;
                this._webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                this._webView.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                this._webView.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;
                this._webView.CoreWebView2.Settings.AreHostObjectsAllowed = false;

            }
            catch (Exception)
            {
            }
        }

        #endregion
        #endregion

        #region Plugin Register

        public override string ToolWindowTitle
        {
            get { return Properties.Resources.PreviewWindowTitle; }
        }

        public override string MenuEntry
        {
            get { return Properties.Resources.PreviewMenuEntry; }
        }

        public override int MenuEntryMergeOrder
        {
            // Fixed position of this window's entry when menu entries are merged.
            get { return 21; }
        }

        public override Image ToolWindowTitleImage
        {
            get
            {
                // From session version 9.5.0 on, the title shows no image. Older versions show the
                // print-preview icon.
                if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                {
                    return null;
                }

                return Properties.Resources.PrintPreview;
            }
        }

        /// <summary>
        /// After Register, every visibility change clears the window and redisplays the globally
        /// active preview data. The clearing matters because _ShowPreview returns early when it is
        /// given the instance it already holds.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (_initialized)
            {
                _Reset();
                _ShowPreview(PlugIn.PreviewEventProcessor.ActivePreviewData);
            }
        }

        private void _Control_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a right button release with preview data loaded opens the context menu. Other
            // buttons and an empty window are ignored.
            if (e.Button == MouseButtons.Right && _currentPreviewData != null && _currentPreviewData.Links != null)
            {
                // ForeignStorage links get a menu with all open entries disabled, as set up in
                // _ShowContextMenu.
                bool foreignStorage = _currentPreviewData.CurrentLink.Type == PreviewLinkType.ForeignStorage;
                _ShowContextMenu(_CreateCurrentNavigationTarget(), Cursor.Position, foreignStorage);
            }
        }

        /// <summary>
        /// Handles the four tools created in the constructor by their keys. Prev and Next run under
        /// _lockObject because other windows' index events change the same PreviewData.
        /// </summary>
        private void _ToolBarManager_ToolClick(object sender, ITool tool)
        {
            if (tool != null)
            {
                switch (tool.Key)
                {
                    case "PreviewToolWindow_Prev":
                        lock (_lockObject)
                        {
                            if (_currentPreviewData != null && _currentPreviewData.Links.Length > 0)
                            {
                                // Steps backwards with wrap-around. Adding the length before
                                // subtracting one keeps the value non-negative: with 3 links and
                                // index 0, (0 + 3 - 1) % 3 = 2, so the last link is shown.
                                _currentPreviewData.CurrentLinkIndex =
                                    (_currentPreviewData.CurrentLinkIndex + _currentPreviewData.Links.Length - 1) %
                                    _currentPreviewData.Links.Length;
                                // The new index is announced before the redisplay, so linked
                                // preview windows can follow. Their handlers ignore events whose
                                // sender is themselves.
                                OnPreviewIndexChanged(_currentPreviewData.CurrentLinkIndex);
                                _ShowPreviewType();
                            }
                        }
                        break;

                    case "PreviewToolWindow_Next":
                        lock (_lockObject)
                        {
                            if (_currentPreviewData != null && _currentPreviewData.Links.Length > 0)
                            {
                                // Steps forwards with wrap-around: with 3 links and index 2, (2 +
                                // 1) % 3 = 0 returns to the first link.
                                _currentPreviewData.CurrentLinkIndex =
                                    (_currentPreviewData.CurrentLinkIndex + 1) % _currentPreviewData.Links.Length;
                                OnPreviewIndexChanged(_currentPreviewData.CurrentLinkIndex);
                                _ShowPreviewType();
                            }
                        }
                        break;
                    case "PreviewToolWindow_Show":
                        // Passing null flips the show override on every link of the current list.
                        _SetShowPreview(null);
                        break;
                    case "PreviewToolWindow_Settings":
                        MdiParentForm.BrowserNavigate(new NavigationTarget(NavigationTargetType.Application, "amsconfig://show/PreviewEventProcessor"), BrowserNavigateFlag.None);
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the current item. File-type targets open in a new tab, or in a new window while
        /// Shift is held. Every other target type opens with no flag.
        /// </summary>
        private void _Control_DoubleClick(object sender, MouseEventArgs e)
        {
            if (_currentPreviewData != null && _currentPreviewData.Links != null)
            {
                NavigationTarget actTarget = _CreateCurrentNavigationTarget();
                // _CreateCurrentNavigationTarget has already mapped the link type, so a File
                // target here means an internally openable document, not a File-type preview link.
                if (actTarget.TargetType == NavigationTargetType.File)
                {
                    MdiParentForm.BrowserNavigate(actTarget, ((Control.ModifierKeys & Keys.Shift) == 0) ? BrowserNavigateFlag.NewTab : BrowserNavigateFlag.NewWindow);
                }
                else
                {
                    MdiParentForm.BrowserNavigate(actTarget, BrowserNavigateFlag.None);
                }
            }
        }

        private void _LinkClicked(Object sender, LinkClickedEventArgs e)
        {
            if (e.Hyperlink != null)
            {
                MdiParentForm.BrowserNavigate(new NavigationTarget(NavigationTargetType.Application, e.Hyperlink.ToString()), BrowserNavigateFlag.None);
            }
        }

        /// <summary>
        /// Sets the per-link Tag that overrides a configured preview block. true forces preview on
        /// and false clears the override. null flips each link separately: a link whose Tag is null
        /// or false becomes true, and one with Tag true becomes false. The current item is then
        /// redisplayed.
        /// </summary>
        private void _SetShowPreview(bool? state)
        {
            lock (_lockObject)
            {
                if (_currentPreviewData != null && _currentPreviewData.Links.Length > 0)
                {
                    foreach (PreviewLink link in _currentPreviewData.Links)
                    {
                        if (state == null)
                        {
                            // A null Tag counts as false, so the first toggle on a fresh link
                            // turns the override on.
                            link.Tag = link.Tag == null || !((bool)link.Tag);
                        }
                        else
                        {
                            link.Tag = state.Value;
                        }
                    }

                    // Redisplays under the same lock so the new flag takes effect at once. It does
                    // nothing when there is no data or the list is empty.
                    _ShowPreviewType();
                }
            }
        }

        #endregion

        #region IPreviewToolWindow Members

        void IPreviewToolWindow.ShowPreview(PreviewData previewData)
        {
            // Entry point used by the preview event processor. It forwards to the private method
            // so that the same logic serves OnVisibleChanged and Register.
            _ShowPreview(previewData);
        }

        private void _ShowPreview(PreviewData previewData)
        {
            try
            {
                lock (_lockObject)
                {
                    // Receiving the same PreviewData instance again does nothing. A different
                    // instance, or null, replaces the current data.
                    if (previewData != null && previewData == _currentPreviewData)
                    {
                        // nothing to do
                        return;
                    }

                    _currentPreviewData = previewData;

                    if (previewData != null)
                    {
                        // Only ImageFileName data is displayed. Any other data type is stored but
                        // shows an empty window.
                        switch (_currentPreviewData.Type)
                        {
                            case PreviewDataType.ImageFileName:
                                {
                                    _ShowPreviewType();
                                    break;
                                }
                            default:
                                {
                                    _InvisiblePreview();
                                    break;
                                }
                        }
                    }
                    else
                    {
                        _InvisiblePreview();
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and not rethrown, so a failed preview can't break the
                // caller that delivered the data.
                PlugIn.DiagnosticsManager.LogError(exception);
            }
        }

        #region _IsLinkTypeSupported

        /// <summary>
        /// Link types that _ShowImage will try to preview. Derived classes can override this to
        /// widen or narrow the set. Any other type makes _ShowImage return without showing
        /// anything.
        /// </summary>
        protected virtual bool IsLinkTypeSupported(PreviewLinkType type)
        {
            switch (type)
            {
                case PreviewLinkType.Document:
                case PreviewLinkType.File:
                case PreviewLinkType.ForeignStorage:
                case PreviewLinkType.Website:
                case PreviewLinkType.Hyperlink:
                    return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// True when preview is blocked for the current link: the link's Tag override is not true
        /// and either preview is disabled globally, or this is a terminal service session with
        /// preview disabled for terminal clients. For example, with DisableImagePreview set, a link
        /// with Tag null gives true, while after "show preview" sets Tag true it gives false.
        /// </summary>
        private bool IsTerminalSessionOrPreviewDisabled()
        {
            return !(_currentPreviewData.CurrentLink.Tag != null && (bool)_currentPreviewData.CurrentLink.Tag) && ((PlugIn.PreviewEventProcessor.DisableImagePreview) || ((PlugIn.EnvironmentInfo.TerminalService && PlugIn.PreviewEventProcessor.DisableImagePreviewOnTerminalServiceClient)));
        }

        /// <summary>
        /// Redisplays the current link of _currentPreviewData. Callers must have set data with at
        /// least one link, because CurrentLink is used without a null check.
        /// </summary>
        private void _ShowPreviewType()
        {

            // Layout is suspended while controls are hidden and shown, and the finally block
            // resumes it on every return path.
            this.SuspendLayout();
            try
            {
                // Everything is hidden first, so only the control chosen below becomes visible.
                this._InvisiblePreview();
                // preview of thumbnails not allowed in terminal service
                if (IsTerminalSessionOrPreviewDisabled())
                {

                    // The message gets the escaped caption and two links: one to activate preview
                    // for this list and one to the preview settings page.
                    errorMessage.Text = String.Format(Properties.Resources.Preview_Deactivated_Message,
                        XmlHelper.Escape(_currentPreviewData.CurrentLink.Caption), "amspreview://showpreviewactivate", "amsconfig://show/PreviewEventProcessor");
                    //show text
                    errorMessage.Visible = true;
                    //update shown link index
                    _shownLinkIndex = _currentPreviewData.CurrentLinkIndex;

                    // Paging is enabled only with more than one link. A single link leaves Prev
                    // and Next disabled.
                    _toolBarManager.Tools["PreviewToolWindow_Prev"].Enabled = this._currentPreviewData.Links.Length > 1;
                    _toolBarManager.Tools["PreviewToolWindow_Current"].Enabled = true;
                    _toolBarManager.Tools["PreviewToolWindow_Next"].Enabled = this._currentPreviewData.Links.Length > 1;
                    // The Show button appears only when configuration blocks preview, since only
                    // then can the override change anything.
                    _toolBarManager.Tools["PreviewToolWindow_Show"].Visible = PlugIn.PreviewEventProcessor.DisableImagePreview || 
                        (EnvironmentInfo.TerminalService && PlugIn.PreviewEventProcessor.DisableImagePreviewOnTerminalServiceClient);
                    _toolBarManager.Tools["PreviewToolWindow_Show"].Enabled = true;
                    // Value-changed events are switched off while Checked is set from code, so
                    // this programmatic change is not reported as a user action. They are switched
                    // back on right after.
                    _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, false);
                    (_toolBarManager.Tools["PreviewToolWindow_Show"] as IToolState).Checked = false;
                    _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, true);
                    _toolBarManager.Tools["PreviewToolWindow_Current"].Caption =
                        String.Format(Properties.Resources._0__of__1_, this._currentPreviewData.CurrentLinkIndex + 1, this._currentPreviewData.Links.Length);

                    return;
                }

                // Focus is recorded before any preview control can take it, so that _RestoreFocus
                // can return it later.
                _hwndFocus = User32.UnsafeNativeMethods.GetFocus();

                // preview of webpage content?
                if (_currentPreviewData.CurrentLink.Type == PreviewLinkType.Website)
                {
                    this._ShowWebSite();
                    return;
                }

                // preview of hyperlink?
                else if (_currentPreviewData.CurrentLink.Type == PreviewLinkType.Hyperlink)
                {
                    _ShowHyperlink();
                    return;
                }
                else // preview of image?
                {
                    // All other link types go to _ShowImage, which filters them again through
                    // IsLinkTypeSupported.
                    _ShowImage();
                    return;
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Downloads the link to a temp file, then either shows it as a web page or treats it as a
        /// local file to preview. The download runs asynchronously and its continuation may run off
        /// the UI thread.
        /// </summary>
        private void _ShowHyperlink()
        {
            try
            {
                var localFileName = Path.Combine(Path.GetTempPath(), $@"{Guid.NewGuid():N}");
                var extension = Path.GetExtension(new Uri(_currentPreviewData.CurrentLink.Link).AbsolutePath);
                // The data and index are captured now, so the result can later be checked against
                // what is active when the download ends.
                var requestPreviewData = _currentPreviewData;
                var requestLinkIndex = _currentPreviewData.CurrentLinkIndex;
                localFileName = Path.ChangeExtension(localFileName, extension);
                var client = new WebClient();
                // The request sends the current Windows user's credentials, so links on
                // authenticated intranet servers can be fetched.
                client.UseDefaultCredentials = true;
                client.DownloadFileTaskAsync(new Uri(_currentPreviewData.CurrentLink.Link), localFileName).ContinueWith(
                    t =>
                    {
                        try
                        {
                            // A finished task with response headers takes this branch. Otherwise
                            // only a faulted task shows an error, and anything else leaves the
                            // window as it is.
                            if (t.IsCompleted && client.ResponseHeaders != null)
                            {
                                // Parameters after ';' are dropped. For example, "text/html;
                                // charset=utf-8" becomes "text/html".
                                var contentType = client.ResponseHeaders[HttpResponseHeader.ContentType]?.Split(new[] { ';' }).FirstOrDefault();
                                if (!string.IsNullOrEmpty(contentType))
                                {
                                    // When the header maps to a known extension, the file is
                                    // renamed to it, so a URL without an extension still gets the
                                    // right file type for previewing.
                                    var contentExtension = FileHelper.ExtensionFromContentType(contentType);
                                    if (!string.IsNullOrEmpty(contentExtension))
                                    {
                                        var localFileNameWithExtension = Path.ChangeExtension(localFileName, contentExtension);
                                        try
                                        {
                                            // If the rename fails, the file keeps its URL-derived
                                            // name and extension.
                                            File.Move(localFileName, localFileNameWithExtension);
                                            localFileName = localFileNameWithExtension;
                                            extension = contentExtension;
                                        }
                                        catch (Exception)
                                        {
                                            // keep old value
                                        }
                                    }
                                }
                                // The file is registered with the temp file manager so that it is
                                // tracked for removal.
                                TempFileManager.Register(localFileName);
                                // An HTML response is not previewed from the file. The file is
                                // deleted and the original URL is shown in the browser instead.
                                if (string.Equals(contentType, "text/html", StringComparison.OrdinalIgnoreCase))
                                {
                                    TempFileManager.Delete(localFileName);
                                    // InvokeRequired is checked on a child control, and
                                    // _ShowWebSite is marshaled to the UI thread when the
                                    // continuation runs elsewhere.
                                    if (previewHostControl.InvokeRequired)
                                    {
                                        BeginInvoke((Action)this._ShowWebSite);
                                    }
                                    else
                                    {
                                        _ShowWebSite();
                                    }
                                }
                                else
                                {
                                    if (previewHostControl.InvokeRequired)
                                    {
                                        // The current data and index are captured when the download starts.
                                        // _PrepareShowImage drops the result if the user has paged
                                        // on in the meantime.
                                        BeginInvoke(new ShowImageFromFileDelegate(this._PrepareShowImage), requestPreviewData, localFileName, requestLinkIndex);
                                    }
                                    else
                                    {
                                        _PrepareShowImage(requestPreviewData, localFileName, requestLinkIndex);
                                    }
                                }
                            }
                            else if (t.IsFaulted)
                            {
                                // Download errors show the generic error text. _ShowErrorMessage
                                // marshals to the UI thread itself.
                                _ShowErrorMessage(t.Exception);
                            }
                        }
                        finally
                        {
                            // The client is disposed whatever the outcome, including when the UI
                            // dispatch above throws.
                            client.Dispose();
                        }
                    });
                // The shown index is updated as soon as the download starts, not when it finishes.
                _shownLinkIndex = _currentPreviewData.CurrentLinkIndex;
            }
            catch (Exception exception)
            {
                _ShowErrorMessage(exception);
            }
        }

        /// <summary>
        /// Shows the current link in whichever browser control was created and brings the toolbar
        /// up to date.
        /// </summary>
        private void _ShowWebSite()
        {
            try
            {
                // Only absolute URIs are shown. A relative link such as "docs/page.html" fails
                // here and its HTML-encoded text appears in an error message.
                if (!Uri.TryCreate(_currentPreviewData.CurrentLink.Link, UriKind.Absolute, out Uri cannotOpenInFrameUri))
                {
                    errorMessage.Text = string.Format(Properties.Resources.An_error_occured_on_creating_document_preview_Invalid_Uri__0__, HttpUtility.HtmlEncode(_currentPreviewData.CurrentLink.Link));
                    errorMessage.Visible = true;
                }
                else
                {
                    //show webpage
                    if (_previewUseLegacyBrowser)
                    {
                        // The legacy browser sits inside a panel, so both the panel and the
                        // browser must be made visible.
                        _webBrowserPanel.Enabled = true;
                        _webBrowserPanel.Visible = true;
                        if (_webBrowser != null && !_webBrowser.IsDisposed)
                        {
                            _webBrowser.Visible = true;
                            _webBrowser.Navigate(_currentPreviewData.CurrentLink.Link);
                        }
                    }
                    else
                    {
                        if (_webView != null && !_webView.IsDisposed)
                        {
                            _webView.Visible = true;
                            // The WebView2 is navigated by setting Source to the parsed URI, while
                            // the legacy browser above navigates with the raw string.
                            _webView.Source = cannotOpenInFrameUri;
                        }
                    }

                    //update shown link index
                    _shownLinkIndex = _currentPreviewData.CurrentLinkIndex;

                    _toolBarManager.Tools["PreviewToolWindow_Prev"].Enabled = this._currentPreviewData.Links.Length > 1;
                    _toolBarManager.Tools["PreviewToolWindow_Current"].Enabled = true;
                    _toolBarManager.Tools["PreviewToolWindow_Next"].Enabled = this._currentPreviewData.Links.Length > 1;
                    _toolBarManager.Tools["PreviewToolWindow_Show"].Visible = PlugIn.PreviewEventProcessor.DisableImagePreview
                        || (EnvironmentInfo.TerminalService && PlugIn.PreviewEventProcessor.DisableImagePreviewOnTerminalServiceClient);
                    _toolBarManager.Tools["PreviewToolWindow_Show"].Enabled = true;
                    //Re-Sync Show-Button
                    _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, false);
                    (_toolBarManager.Tools["PreviewToolWindow_Show"] as IToolState).Checked = _currentPreviewData.Links[_currentPreviewData.CurrentLinkIndex].Tag!=null 
                        && ((bool)_currentPreviewData.Links[_currentPreviewData.CurrentLinkIndex].Tag);
                    _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, true);
                    _toolBarManager.Tools["PreviewToolWindow_Current"].Caption =
                        String.Format(Properties.Resources._0__of__1_, this._currentPreviewData.CurrentLinkIndex + 1, this._currentPreviewData.Links.Length);

                    // Focus goes back to where it was if the browser took it, as decided in
                    // _RestoreFocus.
                    _RestoreFocus();
                }
            }
            catch (Exception exception)
            {
                _ShowErrorMessage(exception);
            }
        }

        /// <summary>
        /// Shows the current link as an image. DMS folder and parent entries get fixed icons. Other
        /// links go to a thumbnail provider that completes asynchronously through _PrepareShowImage
        /// and _ShowImageCallback.
        /// </summary>
        private void _ShowImage()
        {
            string dms;
            try
            {
                lock (_lockObject)
                {
                    // The window is hidden again inside the lock, because this method can also be
                    // reached from paths that did not hide it first.
                    this._InvisiblePreview();

                    // A hidden window loads nothing. OnVisibleChanged redisplays the current data
                    // once the window becomes visible again.
                    if (!this.Visible)
                        return;

                    if (_currentPreviewData == null)
                        return;

                    // Unsupported link types leave the window empty and show no message.
                    if (!this.IsLinkTypeSupported(_currentPreviewData.CurrentLink.Type))
                        return;

                    // preview of thumbnails not allowed in terminal service
                    if (IsTerminalSessionOrPreviewDisabled())
                    {
                        errorMessage.Text = String.Format(Properties.Resources.Preview_Deactivated_Message,
                            XmlHelper.Escape(_currentPreviewData.CurrentLink.Caption), "amspreview://showpreviewactivate", "amsconfig://show/PreviewEventProcessor");
                        //show text
                        errorMessage.Visible = true;
                        //update shown link index
                        _shownLinkIndex = _currentPreviewData.CurrentLinkIndex;

                        _toolBarManager.Tools["PreviewToolWindow_Prev"].Enabled = this._currentPreviewData.Links.Length > 1;
                        _toolBarManager.Tools["PreviewToolWindow_Current"].Enabled = true;
                        _toolBarManager.Tools["PreviewToolWindow_Next"].Enabled = this._currentPreviewData.Links.Length > 1;
                        _toolBarManager.Tools["PreviewToolWindow_Show"].Visible = true;
                        _toolBarManager.Tools["PreviewToolWindow_Show"].Enabled = true;
                        _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, false);
                        (_toolBarManager.Tools["PreviewToolWindow_Show"] as IToolState).Checked = false;
                        _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, true);
                        _toolBarManager.Tools["PreviewToolWindow_Current"].Caption =
                            String.Format(Properties.Resources._0__of__1_, this._currentPreviewData.CurrentLinkIndex + 1, this._currentPreviewData.Links.Length);

                        return;
                    }

                    //Show image
                    dms = _currentPreviewData.CurrentLink.Type == PreviewLinkType.ForeignStorage ? _dms : "draderex";

                    bool error = false;
                    try
                    {
                        var currentLink = _currentPreviewData.CurrentLink;
                        if (!string.IsNullOrEmpty(currentLink.Link) && currentLink.Link.StartsWith(@"amsdms://"))
                        {
                            if (string.Equals(currentLink.Link, @"amsdms://searchfolder", StringComparison.InvariantCulture) ||
                                currentLink.Link.StartsWith(@"amsdms://searchfolder/", StringComparison.InvariantCulture) ||
                                currentLink.Link.StartsWith(@"amsdms://searchfolder?", StringComparison.InvariantCulture))
                            {
                                _ShowImageCallback(_currentPreviewData, _currentPreviewData.CurrentLinkIndex, Properties.Resources.Search.ToBitmap(), System.Windows.Forms.PictureBoxSizeMode.CenterImage, currentLink.Caption, currentLink.Link, false, null);
                            }
                            else if (string.Equals(currentLink.Link, @"amsdms://searchfolderparent", StringComparison.InvariantCulture) ||
                                     currentLink.Link.StartsWith(@"amsdms://searchfolderparent/", StringComparison.InvariantCulture) ||
                                     currentLink.Link.StartsWith(@"amsdms://searchfolderparent?", StringComparison.InvariantCulture))
                            {
                                _ShowImageCallback(_currentPreviewData, _currentPreviewData.CurrentLinkIndex, Properties.Resources.GoToParentFolderHSIcon.ToBitmap(), System.Windows.Forms.PictureBoxSizeMode.CenterImage, Properties.Resources.Back_to_parent_document_list, currentLink.Link, false, null);
                            }
                            else
                            {
                                _ShowImageCallback(_currentPreviewData, _currentPreviewData.CurrentLinkIndex, Properties.Resources.Folder.ToBitmap(), System.Windows.Forms.PictureBoxSizeMode.CenterImage, currentLink.Caption, currentLink.Link, false, null);
                            }

                            return;
                        }

                        // A ".." entry of a File link is shown as the parent-folder icon with the
                        // "back to parent list" caption, and no file is read.
                        if (currentLink.Caption == ".." && currentLink.Type == PreviewLinkType.File)
                        {
                            _ShowImageCallback(_currentPreviewData, _currentPreviewData.CurrentLinkIndex, Properties.Resources.GoToParentFolderHSIcon.ToBitmap(), System.Windows.Forms.PictureBoxSizeMode.CenterImage, Properties.Resources.Back_to_parent_document_list, currentLink.Link, false, null);
                            return;
                        }

                        // The window itself is the default provider only when the DMS name is
                        // "draderex".
                        IPreviewThumbnailProvider previewThumbnailProvider = String.Equals(dms, "draderex", StringComparison.OrdinalIgnoreCase) ? (IPreviewThumbnailProvider)this : null;

                        if (currentLink.Type == PreviewLinkType.ForeignStorage)
                        {
                            // For foreign storage, the first other plug-in that supports the
                            // configured DMS is used. Without one, the fallback is this window,
                            // but only if the DMS is "draderex". Otherwise the fallback is null,
                            // which shows the external-DMS message.
                            previewThumbnailProvider =
                                PlugIn.GetPlugIns<IPreviewThumbnailProvider>().FirstOrDefault(
                                    prov => (prov != this && prov.DmsIsSupported(dms))) ??
                                previewThumbnailProvider;
                        }
                        else
                        {
                            // Non-foreign links always use this window's own ProvideThumbnail,
                            // whatever the configured DMS name.
                            previewThumbnailProvider = this;
                        }

                        //Try preview 
                        if (previewThumbnailProvider != null)
                        {
                            //we will begin loading. Show the animation-image
                            this.waitCursor.Visible = true;

                            //update shown link index
                            _shownLinkIndex = _currentPreviewData.CurrentLinkIndex;

                            //Invoke preview thumbnail creation in async mode:
                            previewThumbnailProvider.ProvideThumbnail(_currentPreviewData, _currentPreviewData.CurrentLinkIndex, this.ClientSize, this._PrepareShowImage, this._ShowImageCallback);
                            // Here the flag records that a provider was started. While it stays
                            // false, whether because no provider was found or because an exception
                            // was thrown before this line, the external-DMS message is shown
                            // below.
                            error = true;
                        }
                    }
                    catch (Exception exExc)
                    {
                        // Provider exceptions are only traced. The flag is still false, so the
                        // external-DMS message follows.
                        Trace.WriteLine(exExc);
                    }

                    if (!error)
                    {
                        // The message includes the escaped caption of the link that can't be
                        // previewed.
                        errorMessage.Text = string.Format(Properties.Resources.The_object___0___is_managed_by_an_external_DMS_and_cannot_be_previewed_, XmlHelper.Escape(_currentPreviewData.CurrentLink.Caption));
                        errorMessage.Visible = true;

                        //update shown link index
                        _shownLinkIndex = _currentPreviewData.CurrentLinkIndex;
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                _ShowErrorMessage(exception);
            }
        }

        /// <summary>
        /// Shows the generic error text and traces the full exception. When it is called off the UI
        /// thread, it re-posts itself through BeginInvoke and returns.
        /// </summary>
        private void _ShowErrorMessage(Exception error)
        {
            if (previewHostControl.InvokeRequired)
            {
                BeginInvoke((Action<Exception>)_ShowErrorMessage, error);
                return;
            }
            Trace.TraceInformation(error.ToString());
            string errorMessageText = Properties.Resources.Error_displaying_preview_;
            errorMessage.Text = errorMessageText;
            errorMessage.Visible = true;
        }



        /// <summary>
        /// Turns a local path into display data. A thumbnail is made when the extension is on the
        /// preview list, a shell preview handler is attached when enabled, and otherwise the
        /// associated file icon is used. The result is posted to _ShowImageCallback. Providers call
        /// this from a worker thread, so stale requests are dropped first.
        /// </summary>
        private void _PrepareShowImage(PreviewData previewData, string link, int currentLink)
        {
            IntPtr pThumbNail = IntPtr.Zero;
            IntPtr hIcon = IntPtr.Zero;
            try
            {
                // The data is compared against the globally active preview data, not
                // _currentPreviewData. A result for an older list is dropped.
                if (!ReferenceEquals(previewData, PlugIn.PreviewEventProcessor.ActivePreviewData))
                {
                    // abort preview because it is invalid yet
                    return;
                }

                // A result for a link the user has paged away from is dropped as well.
                if (currentLink != previewData.CurrentLinkIndex)
                {
                    // abort preview because it is invalid yet
                    return;
                }

                Image thumbnail = null;
                // StretchImage is only the starting value. Every branch that produces output sets
                // its own mode.
                PictureBoxSizeMode thumbnailSizeMode = PictureBoxSizeMode.StretchImage;
                string caption = previewData.Links[currentLink].Caption;

                bool error = false;
                string errorMsg = null;
                // A path that is neither a file nor a directory is reported with no message, so
                // the callback shows the "file does not exist" text.
                if (!File.Exists(link) && !Directory.Exists(link))
                {
                    // no file than exit
                    error = true;
                }
                else
                {
                    try
                    {
                        // The checks run in order: thumbnail extension list first, then
                        // preview-handler extensions, then the associated icon. A directory fails
                        // both File.Exists checks and falls through to the icon branch.
                        if (File.Exists(link) && this._LinkPreviewIsSupported(link))
                        {
                            bool isBitmapOrIcon = false;
                            // The native call returns either a GDI bitmap handle or an icon
                            // handle, and tells whether the file itself is a bitmap or icon.
                            ImageProvider.GetImageFromFile(Path.GetFullPath(link), this.ClientSize, ref isBitmapOrIcon, ref pThumbNail, ref hIcon);
                            try
                            {
                                if (pThumbNail != IntPtr.Zero)
                                {
                                    thumbnail = Image.FromHbitmap(pThumbNail);
                                }
                                else if (hIcon != IntPtr.Zero)
                                {
                                    thumbnail = System.Drawing.Icon.FromHandle(hIcon).ToBitmap();
                                }
                                // Real bitmaps and icons are zoomed to fit. Other thumbnails are
                                // centered at their own size.
                                thumbnailSizeMode = isBitmapOrIcon ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.CenterImage;
                            }
                            finally
                            {
                                // The native handles are released once managed images have been
                                // made from them, whether or not that conversion succeeded.
                                if (pThumbNail != IntPtr.Zero)
                                {
                                    Gdi32.UnsafeNativeMethods.DeleteObject(pThumbNail);
                                }
                                if (hIcon != IntPtr.Zero)
                                {
                                    User32.UnsafeNativeMethods.DestroyIcon(hIcon);
                                }
                            }
                        }
                        else if (File.Exists(link) && this._PreviewHandlerIsSupported(link))
                        {
                            // The preview handler must be attached on the UI thread, so the method
                            // re-posts itself there and returns. The staleness checks run again
                            // when it is re-posted.
                            if (InvokeRequired)
                            {
                                var callback = new ShowImageFromFileDelegate(_PrepareShowImage);
                                BeginInvoke(callback, new object[] { previewData, link, previewData.CurrentLinkIndex });
                                return;
                            }
                            // The previous handler is detached before the new file is attached, so
                            // only one document is hosted at a time.
                            previewHostControl.DetachPreview();
                            previewHostControl.AttachPreview(link);
                            // A null thumbnail with Zoom is the combination that makes
                            // _ShowImageCallback show the preview host control rather than the
                            // picture box.
                            thumbnailSizeMode = PictureBoxSizeMode.Zoom;
                        }
                        else
                        {
                            // icon from associated file
                            System.Drawing.Icon icon = (System.Drawing.Icon)PlugIn.EnvironmentInfo.GetAssociatedIconForFile(link, true);
                            // Without an associated icon the picture box stays empty, but the
                            // caption is still shown.
                            if (icon != null)
                                thumbnail = icon.ToBitmap();
                            else
                                thumbnail = null;
                            thumbnailSizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
                        }
                    }
                    catch (PreviewHandlerFailedException exc)
                    {
                        // In the DEV project the full exception text is shown, and elsewhere only
                        // its message.
                        error = true;
                        errorMsg = string.Format(Properties.Resources.An_error_occured_on_running_an_external_document_preview_handler____Error_message____0_,
                            DRADEREXSessionProxy.Project == "DEV" ? exc.ToString() : exc.Message);
                    }
                    catch (Exception ex)
                    {
                        error = true;
                        errorMsg = string.Format(Properties.Resources.An_error_occured_on_creating_document_preview_0,
                            DRADEREXSessionProxy.Project == "DEV" ? ex.ToString() : ex.Message);
                    }
                }

                // call ShowImage function to display the image in the document preview area
                base.BeginInvoke(new draderex.Menu.Core.Interfaces.ShowImageDelegate(this._ShowImageCallback), new object[] { previewData, currentLink, thumbnail, thumbnailSizeMode, caption, link, error, errorMsg });
            }
            catch (Exception exception)
            {
                PlugIn.DiagnosticsManager.LogError(exception);
            }
        }

        /// <summary>
        /// Applies a result on the UI thread: it brings the toolbar up to date, hides the wait
        /// animation, and shows the error text, the preview host control or the image. Stale
        /// results are dropped before anything is touched.
        /// </summary>
        private void _ShowImageCallback(PreviewData previewData, int currentLink, Image image, PictureBoxSizeMode sizeMode, string caption, string link, bool error, string errorMsg)
        {
            try
            {
                if (!ReferenceEquals(previewData, PlugIn.PreviewEventProcessor.ActivePreviewData))
                {
                    // abort preview because it is invalid yet
                    return;
                }

                if (currentLink != previewData.CurrentLinkIndex)
                {
                    // abort preview because it is invalid yet
                    return;
                }

                // After the staleness checks, calls from other threads are marshaled synchronously
                // with Invoke. The checks then run again on the UI thread.
                if (this.InvokeRequired)
                {
                    base.Invoke(new draderex.Menu.Core.Interfaces.ShowImageDelegate(this._ShowImageCallback), new object[] { previewData, currentLink, image, sizeMode, caption, link, error, errorMsg });
                    return;
                }

                lock (_lockObject)
                {
                    this.SuspendLayout();
                    try
                    {
                        _toolBarManager.Tools["PreviewToolWindow_Prev"].Enabled = previewData.Links.Length > 1;
                        _toolBarManager.Tools["PreviewToolWindow_Current"].Enabled = true;
                        _toolBarManager.Tools["PreviewToolWindow_Next"].Enabled = previewData.Links.Length > 1;
                        _toolBarManager.Tools["PreviewToolWindow_Show"].Visible = PlugIn.PreviewEventProcessor.DisableImagePreview
                            || (EnvironmentInfo.TerminalService && PlugIn.PreviewEventProcessor.DisableImagePreviewOnTerminalServiceClient);
                        _toolBarManager.Tools["PreviewToolWindow_Show"].Enabled = true;
                        //Re-Sync Show-Button
                        _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, false);
                        (_toolBarManager.Tools["PreviewToolWindow_Show"] as IToolState).Checked = previewData.Links[currentLink].Tag != null 
                            && ((bool)previewData.Links[currentLink].Tag);
                        _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, true);

                        //we finished loading. Hide the animation-image
                        this.waitCursor.Visible = false;

                        // An explicit error message wins. Otherwise the "file does not exist" text
                        // uses the link's caption, or the link itself when the caption is null.
                        if (error)
                        {
                            errorMessage.Text = !string.IsNullOrEmpty(errorMsg) ? errorMsg :
                                string.Format(Properties.Resources.The_file__0__does_not_exist_, 
                                XmlHelper.Escape((previewData.Links[currentLink].Caption ?? previewData.Links[currentLink].Link)));
                            errorMessage.Visible = true;
                        }
                        else if (PlugIn.PreviewEventProcessor.EnableVistaPreviewHandlers && image == null &&
                                 sizeMode == PictureBoxSizeMode.Zoom)
                        {
                            // if vista preview handler is activated and no thumbnail exists, then take the preview handler
                            _statusBar.Text = caption;
                            // Only the caption goes to the status bar. The preview handler
                            // attached in _PrepareShowImage draws the content.
                            _statusBar.Visible = true;
                            this.previewHostControl.Visible = true;
                        }
                        else
                        {
                            // The picture box takes the size mode chosen by the producer, such as
                            // Zoom for bitmaps or CenterImage for icons.
                            this.previewImage.SizeMode = sizeMode;
                            this.previewImage.Image = image;
                            this.previewImage.Visible = true;
                            _statusBar.Text = caption;
                            _statusBar.Visible = true;
                        }

                        // The counter uses the callback's index, so it matches the item that was
                        // actually displayed.
                        _toolBarManager.Tools["PreviewToolWindow_Current"].Caption =
                            String.Format(Properties.Resources._0__of__1_, currentLink + 1, previewData.Links.Length);
                    }
                    finally
                    {
                        this.ResumeLayout();
                    }
                }
            }
            catch (Exception exception)
            {
                PlugIn.DiagnosticsManager.LogError(exception);
            }

            // Focus is restored outside the try block, so this still runs after an error has been
            // logged.
            _RestoreFocus();
        }

        /// <summary>
        /// If focus moved into a window inside the preview host control since _ShowPreviewType
        /// recorded it, focus goes back to the recorded window. Focus elsewhere is left alone.
        /// </summary>
        private void _RestoreFocus()
        {
            IntPtr focus = User32.UnsafeNativeMethods.GetFocus();
            // Nothing happens when focus hasn't changed or when no window was recorded.
            if (focus != _hwndFocus && _hwndFocus != IntPtr.Zero)
            {
                Control hwWndCurrent = Control.FromChildHandle(focus);
                // FromChildHandle maps the native focus handle to the managed control that owns
                // it, or to null for foreign windows.
                if (hwWndCurrent != null && _IsChildOf(previewHostControl, hwWndCurrent))
                {
                    // restore focus
                    IntPtr res = User32.UnsafeNativeMethods.SetFocus(_hwndFocus);
                }
            }
        }

        /// <summary>
        /// Walks up the child's parent chain. The parent itself doesn't count, so a control is a
        /// child only of its ancestors. For example, a control inside a panel inside parent P gives
        /// true, while P compared with itself gives false.
        /// </summary>
        private bool _IsChildOf(Control parent, Control child)
        {
            if (parent == null || child == null) return false;

            while (child.Parent != null)
            {
                if (child.Parent == parent) return true;

                child = child.Parent;
            }
            return false;
        }

        void IPreviewToolWindow.Reset()
        {
            // Explicit interface entry that the plug-in framework can call. It shares the reset
            // logic with OnVisibleChanged.
            _Reset();
        }

        /// <summary>
        /// Forgets the data and the shown index, so the next _ShowPreview call is never skipped as
        /// a repeat, and hides everything.
        /// </summary>
        private void _Reset()
        {
            _currentPreviewData = null;
            _shownLinkIndex = -1;
            _InvisiblePreview();
        }

        void IPreviewToolWindow.InvisiblePreview()
        {
            // Explicit interface entry that hides the preview but, unlike Reset, keeps the current
            // data.
            _InvisiblePreview();
        }

        /// <summary>
        /// Returns every display control and toolbar tool to the empty state. Every show path calls
        /// it first, so that at most one display control is visible afterwards.
        /// </summary>
        private void _InvisiblePreview()
        {
            _toolBarManager.Tools["PreviewToolWindow_Prev"].Enabled = false;
            _toolBarManager.Tools["PreviewToolWindow_Current"].Enabled = false;
            _toolBarManager.Tools["PreviewToolWindow_Current"].Caption = string.Format(Properties.Resources._0__of__1_, 0, 0);
            _toolBarManager.Tools["PreviewToolWindow_Next"].Enabled = false;
            _toolBarManager.Tools["PreviewToolWindow_Show"].Visible = PlugIn.PreviewEventProcessor.DisableImagePreview ||
                                                                  (EnvironmentInfo.TerminalService &&
                                                                   PlugIn.PreviewEventProcessor.
                                                                       DisableImagePreviewOnTerminalServiceClient);
            _toolBarManager.Tools["PreviewToolWindow_Show"].Enabled = false;
            //Re-Sync Show-Button
            _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, false);
            (_toolBarManager.Tools["PreviewToolWindow_Show"] as IToolState).Checked = false;
            _toolBarManager.SetEventEnabled(ToolbarEventId.ToolValueChanged, true);

            previewImage.Visible = false;
            previewImage.Image = null;
            previewHostControl.Visible = false;
            // Detaching releases any attached preview handler document while the host control is
            // hidden.
            previewHostControl.DetachPreview();
            waitCursor.Visible = false;
            errorMessage.Visible = false;
            errorMessage.Text = string.Empty;

            // preview of website is done in webrowser
            if (_previewUseLegacyBrowser)
            {
                // The legacy browser is stopped and its Url cleared, so a hidden page doesn't keep
                // loading.
                if (_webBrowser != null && !_webBrowser.IsDisposed)
                {
                    _webBrowser.Visible = false;
                    _webBrowser.Stop();
                    _webBrowser.Url = null;
                }
                _webBrowserPanel.Visible = false;
            }
            else
            {
                if (_webView != null && !_webView.IsDisposed)
                {
                    _webView.Visible = false;

                    // The WebView2 is stopped and blanked only after its core has been created by
                    // InitializeWebViewAsync. Before that it is only hidden.
                    if (_webView.CoreWebView2 != null)
                    {
                        _webView.Stop();
                        _webView.Source = new Uri("about:blank");
                    }
                }
            }

            _statusBar.Text = string.Empty;
            _statusBar.Visible = false;
        }

        #region _ShowContextMenu

        /// <summary>
        /// Configures the shared context menu tools for the current link and pops the menu up at
        /// the screen point. Each tool's Tag receives the navigation target that ProcessMenuClick
        /// later opens.
        /// </summary>
        private void _ShowContextMenu(NavigationTarget target, Point screenPoint, bool foreignStorage)
        {
            // Open and Open in new window apply to non-File links. Open folder applies only to
            // File links other than "..", and foreign storage hides all three.
            MenuProvider.ToolbarsManager.Tools["PreviewOpen"].Visible =
                !foreignStorage && !(_currentPreviewData.CurrentLink.Type == PreviewLinkType.File);
            MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].Visible =
                !foreignStorage && !(_currentPreviewData.CurrentLink.Type == PreviewLinkType.File);
            MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].Visible =
                !foreignStorage &&
                _currentPreviewData.CurrentLink.Type == PreviewLinkType.File &&
                _currentPreviewData.CurrentLink.Caption != "..";

            if (foreignStorage)
            {
                MenuProvider.ToolbarsManager.Tools["PreviewOpen"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpen"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].DisplayHighlighted = false;
            }
            else if (target.TargetType == NavigationTargetType.File)
            {
                MenuProvider.ToolbarsManager.Tools["PreviewOpen"].Enabled = true;
                MenuProvider.ToolbarsManager.Tools["PreviewOpen"].DisplayHighlighted = EnvironmentInfo.DefaultClickBehavior == ClickBehavior.OpenDoc;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].Enabled = true;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].DisplayHighlighted = EnvironmentInfo.DefaultClickBehavior == ClickBehavior.ShowPreview;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].DisplayHighlighted = false;
            }
            else if (target.TargetType == NavigationTargetType.Folder)
            {
                MenuProvider.ToolbarsManager.Tools["PreviewOpen"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpen"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].Enabled = _currentPreviewData.CurrentLink.Caption != "..";
                MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].DisplayHighlighted = true;
            }
            else
            {
                MenuProvider.ToolbarsManager.Tools["PreviewOpen"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpen"].DisplayHighlighted = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].Enabled = true;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].DisplayHighlighted = true;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].Enabled = false;
                MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].DisplayHighlighted = false;
            }
            MenuProvider.ToolbarsManager.Tools["PreviewOpen"].Tag = target;
            MenuProvider.ToolbarsManager.Tools["PreviewOpenInNewWindow"].Tag = target;
            MenuProvider.ToolbarsManager.Tools["PreviewOpenFolderInNewWindow"].Tag = target;

            // The popup is shown only if the group has at least one visible tool, so an empty menu
            // never appears.
            if (MenuProvider.ToolbarsManager.Tools["PreviewContextFile"] is IToolGroup toolMenu)
            {
                if (toolMenu.Tools.Any(t => t.Visible))
                {
                    MenuProvider.ToolbarsManager.ShowPopup("PreviewContextFile", screenPoint);
                }
            }
        }
        #endregion

        /// <summary>
        /// This window serves an empty or null DMS name and, case-insensitively, "draderex"; every
        /// other name is refused.
        /// </summary>
        bool IPreviewThumbnailProvider.DmsIsSupported(string dmsName)
        {
            if (String.IsNullOrEmpty(dmsName)) return true;

            return String.Equals(dmsName, "draderex", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Resolves a link with a foreign ID to a document path through the session, then hands the
        /// path to the file callback asynchronously. Without a file callback, the image callback is
        /// invoked with the error flag set and no message.
        /// </summary>
        void IPreviewThumbnailProvider.ProvideThumbnail(PreviewData previewData, int currentLink,
            Size displaySize, ShowImageFromFileDelegate fromFileCallback, ShowImageDelegate imageCallback)
        {
            try
            {
                if (fromFileCallback != null)
                {
                    var link = previewData.Links[currentLink].Link;
                    var foreignId = previewData.Links[currentLink].ForeignId;
                    if (!string.IsNullOrEmpty(foreignId) && DRADEREXSessionProxy.Version >= new Version(4, 2, 14, 0))
                    {
                        var gForeignId = Guid.Empty;
                        try
                        {
                            // An ID that isn't a valid GUID leaves Guid.Empty, and the resolution
                            // step is skipped.
                            gForeignId = new Guid(foreignId);
                        }
                        // ReSharper disable once EmptyGeneralCatchClause
                        catch (FormatException) { }
                        // ReSharper disable once EmptyGeneralCatchClause
                        catch (OverflowException) { }
                        if (gForeignId != Guid.Empty)
                        {
                            //Resolve path to document
                            ExternalEventData request = new ExternalEventData("preview.getdocumentpath",
                                gForeignId.ToString("D"));
                            // The GUID goes out in "D" format, for example with hyphens and no
                            // braces, in a "preview.getdocumentpath" request. A failed request or
                            // a null result keeps the original link.
                            if (DRADEREXSessionProxy.SendExternalMessageWithResult(IntPtr.Zero, request, out var result) &&
                                result != null)
                            {
                                var resultLink = (string)result["documentpath"];
                                if (!string.IsNullOrEmpty(resultLink))
                                {
                                    link = resultLink;
                                    // The resolved path is written back into the shared
                                    // PreviewData and its ForeignId is cleared, so later displays
                                    // of this link skip the resolution step.
                                    previewData.Links[currentLink].Link = link;
                                    previewData.Links[currentLink].ForeignId = null;
                                    if (File.Exists(link))
                                    {
                                        // When the result says "removeafteruse" is "true"
                                        // (compared case-insensitively), the existing file is
                                        // registered with the temp file manager.
                                        var removeAfterUse = (string)result["removeafteruse"];
                                        if (removeAfterUse != null && removeAfterUse.Equals("true", StringComparison.OrdinalIgnoreCase))
                                        {
                                            TempFileManager.Register(link);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The delegate is invoked asynchronously, so _PrepareShowImage runs off the
                    // calling thread and does its own UI marshaling.
                    fromFileCallback.BeginInvoke(previewData, link, currentLink, null, null);
                }
                else
                {
                    imageCallback.BeginInvoke(previewData, currentLink, null, PictureBoxSizeMode.CenterImage, null, null, true, null, null, null);
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
            }
        }

        #region Event hooks

        /// <summary>
        /// Private backing delegate. OnPreviewIndexChanged raises it with this window as the
        /// sender.
        /// </summary>
        private event EventHandler<PreviewIndexChangedArgs> _previewIndexChanged;
        /// <summary>
        /// Other preview windows subscribe to this event in their Register method to follow paging
        /// in this window.
        /// </summary>
        public event EventHandler<PreviewIndexChangedArgs> PreviewIndexChanged
        {
            add { this._previewIndexChanged += value; }
            remove { this._previewIndexChanged -= value; }
        }

        /// <summary>
        /// Follows paging in another preview window. Events from this window itself, events
        /// arriving while the window is hidden, and empty lists are ignored.
        /// </summary>
        private void PreviewIndexChangedHandler(object sender, PreviewIndexChangedArgs e)
        {
            lock (this._lockObject)
            {
                if (!this.Visible)
                {
                    return;
                }

                if (!ReferenceEquals(sender, this) && _currentPreviewData != null && _currentPreviewData.Links.Length > 0)
                {
                    int newIndex = e.NewIndex;
                    // A negative index is raised to 0 before use.
                    if (newIndex < 0)
                    {
                        newIndex = 0;
                    }

                    // The comparison with _shownLinkIndex uses the index before the modulo below
                    // is applied.
                    if (_shownLinkIndex != newIndex)
                    {
                        // The modulo keeps the index in range: with 3 links an incoming 5 becomes
                        // 2.
                        _currentPreviewData.CurrentLinkIndex = newIndex % _currentPreviewData.Links.Length;
                        _ShowPreviewType();
                    }
                }
            }
        }

        protected void OnPreviewIndexChanged(int newIndex)
        {
            // Handlers run synchronously on the caller's thread while the caller still holds
            // _lockObject.
            if (this._previewIndexChanged != null)
                this._previewIndexChanged(this, new PreviewIndexChangedArgs(newIndex));
        }

        #endregion

        #region _CreateCurrentNavigationTarget

        /// <summary>
        /// Maps the current link to a navigation target. File links become Folder targets.
        /// Non-foreign links with an internally openable extension become File targets. Everything
        /// else becomes ExternalFile, and no data gives Undefined.
        /// </summary>
        private NavigationTarget _CreateCurrentNavigationTarget()
        {
            if (_currentPreviewData != null && _currentPreviewData.Links != null)
            {
                string link = _currentPreviewData.CurrentLink.Link;

                // Paths that can't be made absolute, such as URLs or invalid characters, keep
                // their original text.
                try
                {
                    // convert to full path
                    link = Path.GetFullPath(link);
                }
                catch { }
                if (_currentPreviewData.CurrentLink.Type == PreviewLinkType.File)
                {
                    return new NavigationTarget(NavigationTargetType.Folder, link, false);
                }
                else if (_currentPreviewData.CurrentLink.Type != PreviewLinkType.ForeignStorage && _LinkOpenInternalIsSupported(link))
                {
                    return new NavigationTarget(NavigationTargetType.File, link, false);
                }
                else
                {
                    return new NavigationTarget(NavigationTargetType.ExternalFile, link, false);
                }
            }
            else // no navigation possible
            {
                return new NavigationTarget(NavigationTargetType.Undefined);
            }
        }

        #endregion

        #region _LinkPreviewIsSupported

        /// <summary>
        /// True only for a file whose size is within the configured limit (when that limit is
        /// active) and whose extension is on the thumbnail list. Callers check File.Exists first,
        /// because reading Length needs an existing file.
        /// </summary>
        private bool _LinkPreviewIsSupported(string link)
        {
            FileInfo fi = null;
            try
            {
                // An invalid path makes the FileInfo constructor throw. The exception is
                // swallowed, and fi staying null means "not supported".
                fi = new FileInfo(link);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            // no existing file then not supported
            if (fi == null)
                return false;

            // check the maximum file size of files to show
            if (PlugIn.PreviewEventProcessor.MaximumPreviewFileSizeActive
                &&
                fi.Length > PlugIn.PreviewEventProcessor.MaximumPreviewFileSize)
            {
                // Files larger than the configured maximum get the associated icon or preview
                // handler path instead.
                return false;
            }

            // extract file type
            string extension = fi.Extension;
            if (String.IsNullOrEmpty(extension))
                return false;

            // remove leading '.'
            extension = extension[0] == '.' ? extension.Substring(1) : extension;
            // check list
            foreach (var type in PlugIn.PreviewEventProcessor.FileTypesPreview)
            {
                // Extensions are compared case-insensitively without the dot: "report.PNG" yields
                // "PNG", which matches a list entry of "png".
                if (type.Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        #endregion

        #region _PreviewHandlerIsSupported

        /// <summary>
        /// Same extension test against the preview-handler list. It returns false at once when
        /// preview handlers are disabled, and it has no size limit.
        /// </summary>
        private bool _PreviewHandlerIsSupported(string link)
        {
            if (!PlugIn.PreviewEventProcessor.EnableVistaPreviewHandlers)
                return false;

            FileInfo fi = null;
            try
            {
                fi = new FileInfo(link);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            // no existing file then not supported
            if (fi == null)
                return false;

            // extract file type
            string extension = fi.Extension;
            if (String.IsNullOrEmpty(extension))
                return false;

            // remove leading '.'
            extension = extension[0] == '.' ? extension.Substring(1) : extension;
            // check list
            foreach (var type in PlugIn.PreviewEventProcessor.FileTypesPreviewHandler)
            {
                if (type.Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        #endregion

        #region _LinkOpenInternalIsSupported

        /// <summary>
        /// Same extension test against the list of file types that open inside the application.
        /// _CreateCurrentNavigationTarget uses it to choose between File and ExternalFile.
        /// </summary>
        private bool _LinkOpenInternalIsSupported(string link)
        {
            FileInfo fi = null;
            try
            {
                fi = new FileInfo(link);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            // no existing file then not supported
            if (fi == null)
                return false;

            // extract file type
            string extension = fi.Extension;
            if (String.IsNullOrEmpty(extension))
                return false;

            // remove leading '.'
            extension = extension[0] == '.' ? extension.Substring(1) : extension;
            // check list
            foreach (var type in PlugIn.PreviewEventProcessor.FileTypesOpenInternal)
            {
                if (type.Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        #endregion

        #endregion

        #region IDocumentProtocolHandlerBase Members

        bool IDocumentProtocolHandlerBase.CanAccess(string url)
        {
            return ((IDocumentProtocolHandlerBase)this).CanHandleProtocol(url);
        }

        bool IDocumentProtocolHandlerBase.CanHandleProtocol(string url)
        {
            // The prefix is matched case-insensitively and null or empty URLs are rejected.
            return !String.IsNullOrEmpty(url) && url.StartsWith(@"amspreview://", StringComparison.InvariantCultureIgnoreCase);
        }

        bool IDocumentProtocolHandlerBase.CanNavigate(string url)
        {
            return ((IDocumentProtocolHandlerBase)this).CanHandleProtocol(url);
        }

        Image IDocumentProtocolHandlerBase.GetImage(string url)
        {
            // Returns the same image as the window title, which is null from session version 9.5.0
            // on.
            return ToolWindowTitleImage;
        }

        IMdiChildForm IDocumentProtocolHandlerBase.Navigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent)
        {
            if (((IDocumentProtocolHandlerBase)this).CanHandleProtocol(url))
            {
                string rest = url.Substring(@"amspreview://".Length);
                if (!String.IsNullOrEmpty(rest))
                {
                    // remove parameters
                    if (rest.Contains(@"/"))
                    {
                        rest = rest.Substring(0, rest.IndexOf(@"/"));
                    }
                    switch (rest.ToLowerInvariant())
                    {
                        case @"showpreviewactivate":
                            _SetShowPreview(true);
                            break;
                        case @"showpreviewdeactivate":
                            _SetShowPreview(false);
                            break;
                        case @"showpreviewtoggle":
                            _SetShowPreview(null);
                            break;
                    }
                }
            }
            // No child form is ever opened. The commands only change the override flags of this
            // window's current links.
            return null;
        }

        #endregion

        #region IMenuExtension Members

        bool IMenuExtension.ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools)
        {
            // not supported
            return true;
        }

        /// <summary>
        /// Handles the three context menu tools using the navigation target stored in their Tag by
        /// _ShowContextMenu. It returns false for a handled tool and true for every other tool.
        /// </summary>
        bool IMenuExtension.ProcessMenuClick(IMdiChildForm child, ITool tool)
        {
            switch (tool.Key)
            {
                case @"PreviewOpen":
                    // Open navigates with the Reload flag. The two new-window entries use no flag.
                    MdiParentForm.BrowserNavigate((NavigationTarget)tool.Tag, BrowserNavigateFlag.Reload);
                    break;
                case @"PreviewOpenInNewWindow":
                case @"PreviewOpenFolderInNewWindow":
                    MdiParentForm.BrowserNavigate((NavigationTarget)tool.Tag, BrowserNavigateFlag.None);
                    break;
                default:
                    return true;
            }
            return false;
        }
        #endregion

        #region IPlugInShutdown Members

        void IPlugInShutdown.Shutdown()
        {
            // Disposing the container also disposes the toolbar manager that was created with it.
            if (_container != null)
                _container.Dispose();
        }

        #endregion

        #region IVisualization Members

        VisualizationStyle IVisualization.VisualizationStyle
        {
            // The setter maps each style to a toolbar look. Perpetual32 gets Recycle32Out24 and
            // Perpetual24 gets Recycle24. Only Unchanged and unknown values keep the system menu
            // animation.
            get
            {
                return _visualizationStyle;
            }
            set
            {
                switch (value)
                {
                    case VisualizationStyle.Perpetual32:
                        _toolBarManager.Style = ToolbarStyle.Recycle32Out24;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.None;
                        break;
                    case VisualizationStyle.Persistent24:
                        _toolBarManager.Style = ToolbarStyle.Persistent24;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.None;
                        break;
                    case VisualizationStyle.Recycle32:
                        _toolBarManager.Style = ToolbarStyle.Recycle32;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.None;
                        break;
                    case VisualizationStyle.Persistent32:
                        _toolBarManager.Style = ToolbarStyle.Persistent32;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.None;
                        break;
                    case VisualizationStyle.Perpetual24:
                        _toolBarManager.Style = ToolbarStyle.Recycle24;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.None;
                        break;
                    case VisualizationStyle.Unchanged:
                        _toolBarManager.Style = ToolbarStyle.Persistent24;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.System;
                        break;
                    default:
                        _toolBarManager.Style = ToolbarStyle.Persistent32;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.System;
                        break;
                }
                _visualizationStyle = value;
            }
        }

        #endregion

        #region IPlugInManagerRegister Members

        /// <summary>
        /// Links this window to every other preview window, reads the DMS name, marks the window as
        /// initialized and shows an empty preview. The WebView2 runtime is prepared last. As an
        /// async void method, its exceptions are not observed by the caller.
        /// </summary>
        public async void Register(IPlugInManager plugInManager)
        {
            // connect preview window with each other (support more then one window)
            foreach (IPreviewToolWindow window in plugInManager.GetPlugIns<IPreviewToolWindow>())
            {
                // Only other windows are subscribed to. This window's own events are also filtered
                // out by the sender check in PreviewIndexChangedHandler.
                if (!ReferenceEquals(window, this))
                {
                    window.PreviewIndexChanged += new EventHandler<PreviewIndexChangedArgs>(PreviewIndexChangedHandler);
                }
            }

            // The DMS name is read here rather than in the constructor, so _ShowImage sees null
            // for ForeignStorage links until Register has run.
            _dms = DRADEREXSessionProxy.GetConfigParam("DOC", "DMS_SYSTEM", null);

            _initialized = true;
            // _initialized is set first, so visibility changes from now on redisplay data. Passing
            // null clears the window and the toolbar.
            this._ShowPreview(null);

            if (!_previewUseLegacyBrowser)
            {
                // Resumes on the UI thread. The WebView2 stays uninitialized until this completes,
                // and _InvisiblePreview only hides it until then.
                await InitializeWebViewAsync().ConfigureAwait(true);
            }
        }

        #endregion
    }
}
