/*
 * Shows, in a tool window, a tree of the info menu entries that belong to the active browser
 * document, keeping one built node list per browser in a dictionary. _CreateTree has MenuProvider
 * fill a temporary tool group for a browser, turns its nested groups into tree nodes, caches them
 * and subscribes to that browser's floating, closed and navigation notifications. _Show puts a
 * browser's cached nodes into the tree when they differ from what is shown, sets the title and
 * recomputes the expand and collapse buttons, while _Reset clears the tree, title and buttons
 * without touching the cache. A browser controlled by a parent is resolved to its nearest cached
 * ancestor. Cache entries are dropped when the document closes, when the browser closes and before
 * it navigates, so the next activation rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Foundation;
using static draderex.Menu.Core.Foundation.PlugIn;
using static System.Linq.Enumerable;
using Properties = DalreRel.Win.MenuApp.PlugIns.Properties;

namespace DalreRel.Win.MenuApp.InfoPane {
    /// <summary>
    /// Applications InfoPane Main Window
    /// </summary>
    public partial class InfoPaneWindow : ToolTreeWindowBase, IExternalEventProcessor, IPlugIn, IBrowserDocumentProcessor, IVisualization, ISettingsSupported, INavigationContainerCallback
    {
        /// <summary>
        /// Keyed by browser; the value is null when the menu produced no tools, so having the key
        /// means "already built", not "has nodes".
        /// </summary>
        private Dictionary<IMdiChildForm, List<Infragistics.Win.UltraWinTree.UltraTreeNode>> _infoCache; 
        private InfoPaneSettingsControl _infoPaneSettingsControl;
        /// <summary>
        /// Stays false until Load runs; Load sets it to true when the stored value is missing or
        /// unparsable.
        /// </summary>
        private bool _expandAllNodes;
        /// <summary>
        /// Only remembers the last style passed to the setter so the getter can return it.
        /// </summary>
        private VisualizationStyle _visualizationStyle;

        #region CTOR...

        /// <summary>
        /// Creates a new Info Pane Window
        /// </summary>
		public InfoPaneWindow()
		{
            _infoCache = new Dictionary<IMdiChildForm, List<Infragistics.Win.UltraWinTree.UltraTreeNode>>();

            InitializeComponent();
            // The order of the three images matters: the expand, collapse and settings tools refer
            // to them by index 0, 1 and 2.
            _imageListToolbar = new ImageList();
            if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
            {
                // The width is truncated after scaling, so a factor of 1.5 gives 24x24 and 1.25
                // gives 20x20. The switch has no default case, so the list stays empty if the
                // helper returns another size.
                float scaleFactor = DpiHelper.GetDisplayScaleFactor(IntPtr.Zero);
                _imageListToolbar.ImageSize = new System.Drawing.Size((int)(16 * scaleFactor), (int)(16 * scaleFactor));
                _imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
                _imageListToolbar.ColorDepth = ColorDepth.Depth32Bit;
                switch (DpiHelper.GetImagePixelsByScaleFactor(scaleFactor))
                {
                    case DpiHelper.ImagePixelsEnum._16:
                        _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.ExpandAll_16);
                        _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.CollapseAll_16);
                        _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Options_16);
                        break;
                    case DpiHelper.ImagePixelsEnum._24:
                        _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.ExpandAll_24);
                        _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.CollapseAll_24);
                        _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Options_24);
                        break;
                    case DpiHelper.ImagePixelsEnum._32:
                        _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.ExpandAll_32);
                        _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.CollapseAll_32);
                        _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Options_32);
                        break;
                }
            }
            else
            {
                // Older sessions get fixed 24x24, 24-bit images in which magenta pixels are drawn
                // as transparent.
                _imageListToolbar.ImageSize = new System.Drawing.Size(24, 24);
                _imageListToolbar.ColorDepth = ColorDepth.Depth24Bit;
                _imageListToolbar.TransparentColor = System.Drawing.Color.Magenta;
                _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Expand);
                _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.Collapse);
                _imageListToolbar.Images.Add(global::DalreRel.Win.MenuApp.PlugIns.Properties.Resources.OptionsHS);
            }

            // The manager lives in _container and docks its toolbar inside this window.
            _toolBarManager = new ToolbarsManager(_container);
            _toolBarManager.DockWithinContainer = this;
            _toolBarManager.ImageListSmall = _imageListToolbar;
            if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
            {
                // Only newer sessions pass the scaled image size to the manager, matching the
                // DPI-based size chosen above.
                _toolBarManager.ImageSizeSmall = _imageListToolbar.ImageSize;
            }
            // The toolbar is fixed in place: it is not listed, customizable, floatable or
            // hideable, and spans the whole row.
            IToolbarContainer tstrip = _toolBarManager.CreateToolbarContainer("InfoPaneWindow");
            tstrip.ShowInToolbarList = false;
            tstrip.AllowCustomize = false;
            tstrip.AllowFloating = false;
            tstrip.AllowHiding = false;
            tstrip.FillEntireRow = true;
            // These tool keys are looked up again by string in _Show, _Reset, the click handler
            // and the expand handler, so they must stay identical everywhere.
            ITool expandTool = tstrip.Tools.CreateTool("InfoPaneWindow_Expand", Properties.Resources.Expand_All, 0, false);
            expandTool.SmallImageIndex = 0;
            ITool collapseTool = tstrip.Tools.CreateTool("InfoPaneWindow_Collapse", Properties.Resources.Collapse_All, 0, false);
            collapseTool.SmallImageIndex = 1;
            ITool settingsTool = tstrip.Tools.CreateTool("InfoPaneWindow_Settings", Properties.Resources.Client_Settings___, 0, false);
            settingsTool.SmallImageIndex = 2;
            // Starts a new group so the settings button sits apart from the expand and collapse
            // buttons.
            tstrip.Tools["InfoPaneWindow_Settings"].IsFirstInGroup = true;

            // Both events share one handler because either change can alter which of the two
            // buttons is usable.
            TreeControl.AfterCollapse += _TreeControl_ExpandChanged;
            TreeControl.AfterExpand += _TreeControl_ExpandChanged;

            _toolBarManager.ToolClick += _ToolBarManager_ToolClick;
            RegisterEvents();
            // Must come after the tools are created, since it looks them up by key to disable
            // them.
            _Reset();
        }
        #endregion

        #region Public Properties...

        public override string MenuEntry
        {
            get { return Properties.Resources.InfosMenuEntry; }
        }

        public override int MenuEntryMergeOrder
        {
            get
            {
                return 30;
            }
        }

        private string _toolWindowTitle = Properties.Resources.InfosWindowTitle;
        public override string ToolWindowTitle
        {
            get { return _toolWindowTitle; }
        }

        /// <summary>
        /// The field is set before the base notification so anything reading ToolWindowTitle in
        /// response sees the new value.
        /// </summary>
        private void SetToolWindowTitle(string newTitle)
        {
            _toolWindowTitle = newTitle;
            base.OnToolWindowTitleChanged();
        }

        public override Image ToolWindowTitleImage
        {
            get
            {
                return ToolWindowManager.GetImage("DRADEREX"); ;
            }
        }

        protected override Infragistics.Win.UltraWinTree.UltraTree TreeControl
        {
            get
            {
                return mainMenuTree;
            }
        }
        #endregion

        /// <summary>
        /// Becoming visible rebuilds the tree for the active document, or clears the pane when
        /// there is none; while hidden, ActivateDocument keeps the pane cleared.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                IMdiChildForm browser = MdiManager.ActiveMdiChildForm;
                if (browser != null)
                {
                    _CreateTree(browser);
                }
                else
                {
                    _Reset();
                }
            }
        }

        /// <summary>
        /// Only "contexteditable" events are handled, compared case-insensitively; every other
        /// event and every path returns true. The handle string loses its first two characters and
        /// the rest is parsed as hex, so "0x1F" yields 31.
        /// </summary>
        bool IExternalEventProcessor.ProcessEvent(ExternalEventData eventData)
        {
            if (!eventData.Event.Equals("contexteditable", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            IMdiChildForm mdiChild = null;
            if (!string.IsNullOrEmpty((string)eventData["handle"]))
            {
                mdiChild = MdiManager.GetMdiChildFromDraderexHandle(int.Parse(((string)eventData["handle"]).Substring(2), System.Globalization.NumberStyles.HexNumber));

                // An unknown handle leaves the pane as it is; a known one is rebuilt even when
                // already cached, so the info reflects the changed context.
                if (mdiChild != null)
                {
                    if (this.Visible) _CreateTree(mdiChild);
                    else _Reset();
                }


            }
            return true;
        }
        /// <summary>
        /// Always rebuilds the node list for the browser (or its cached managing parent) and shows
        /// it only if that browser is what the active document resolves to.
        /// </summary>
        private void _CreateTree(IMdiChildForm browser)
        {
            // A parent-controlled browser that is not cached itself is swapped for its nearest
            // cached ancestor; if none exists it becomes null and the pane is reset, so such a
            // child never gets its own cache entry here.
            if (browser != null && browser.ParentBrowserControlled)
            {
                browser = _CacheGetSelfOrManagingParent(browser);
            }

            if (browser == null)
            {
                _Reset();
                return;
            }
            
            // A temporary group on the shared toolbars manager collects the menu that MenuProvider
            // builds under the "#AMSINFOS" key for this browser.
            IToolGroup menuGroup = MenuProvider.ToolbarsManager.Tools.CreateToolGroup("#InfoPaneWindow", string.Empty, 0, false);
            MenuProvider.RefreshDRADEREXMenu(browser, MenuProvider.ToolbarsManager, "#AMSINFOS", null, menuGroup.Tools, -1, true, false);
            // Remains null when the menu has no tools; _Show and _NodesChanged treat a null entry
            // as an empty list.
            List<Infragistics.Win.UltraWinTree.UltraTreeNode> infoNodes = null;
            if (menuGroup.Tools.Count > 0)
            {
                infoNodes = new List<Infragistics.Win.UltraWinTree.UltraTreeNode>();

                // Only top-level items that are groups become root nodes; plain tools at the top
                // level are skipped.
                foreach (IToolGroup tt in menuGroup.Tools.OfType<IToolGroup>())
                {
                    FileSystemTreeHelper.CreateMenuTree(tt.Tools, infoNodes, true);
                }

                // The expand setting is applied to the fresh nodes before they are cached, so they
                // start in the configured state.
                if (_expandAllNodes)
                {
                    infoNodes.ForEach(n => n.ExpandAll());
                }
                else
                {
                    infoNodes.ForEach(n => n.CollapseAll());
                }
            }

            // Replacing an existing entry keeps the subscriptions made when it was first added, so
            // repeated rebuilds do not subscribe twice.
            if (_infoCache.ContainsKey(browser))
            {
                _infoCache[browser] = infoNodes;
            }
            else
            {
                _infoCache.Add(browser, infoNodes);
                if (browser != null)
                {
                    browser.FloatingChanged += _BrowserFloatingChanged;
                    browser.Closed += _BrowserClosed;
                    ((INavigationContainer)browser).RegisterCallback(this);
                }
            }

            // Building for a background browser only fills the cache. For example, a rebuild
            // triggered for tab B while tab A is active stores B's nodes but leaves A's tree on
            // screen.
            if (_CacheContainsSelfOrManagingParent(MdiManager.ActiveMdiChildForm) && browser == _CacheGetSelfOrManagingParent(MdiManager.ActiveMdiChildForm))
            {
                _Show(browser);
            }
        }

        /// <summary>
        /// Nothing is built on document load; building happens on activation, visibility changes
        /// and context events.
        /// </summary>
        bool IBrowserDocumentProcessor.ProcessDocument(IMdiChildForm browser)
        {            
            return true;
        }

        /// <summary>
        /// Drops the cached nodes, and clears the pane only when the closed document is the active
        /// one.
        /// </summary>
        bool IBrowserDocumentProcessor.CloseDocument(IMdiChildForm browser)
        {
            if (browser != null && _infoCache.ContainsKey(browser))
            {
                _infoCache.Remove(browser);                
                
                if (MdiManager.ActiveMdiChildForm == browser)
                {
                    _Reset();
                }
            }
            return true;
        }

        /// <summary>
        /// Builds only when neither the browser nor a managing parent is cached, then shows it; a
        /// hidden pane or null browser is reset so no stale nodes stay in the tree.
        /// </summary>
        bool IBrowserDocumentProcessor.ActivateDocument(IMdiChildForm browser)
        {
            if (this.Visible && browser != null)
            {
                
                if (!_CacheContainsSelfOrManagingParent(browser))
                {
                    _CreateTree(browser);
                }

                if (_CacheContainsSelfOrManagingParent(browser))
                {
                    _Show(browser);
                }
                else
                {
                    _Reset();
                }
            }
            else
            {
                _Reset();
            }
            return true;
        }

        /// <summary>
        /// Resolves the browser to its cached self or managing parent, swaps in its nodes when
        /// needed, then updates the title and buttons from whatever the tree now holds.
        /// </summary>
        private void _Show(IMdiChildForm browser)
        {
            if (browser != null)
            {
                if (_CacheContainsSelfOrManagingParent(browser))
                {
                    browser = _CacheGetSelfOrManagingParent(browser);

                    List<Infragistics.Win.UltraWinTree.UltraTreeNode> cachedNodes = _infoCache[browser];
                    
                    // Root nodes are compared by identity and order; when they already match, the
                    // tree is left untouched so the user's expand and collapse state survives
                    // reactivation.
                    if (_NodesChanged(TreeControl.Nodes.All.OfType<Infragistics.Win.UltraWinTree.UltraTreeNode>().ToList(), cachedNodes))   
                    {
                        TreeControl.Nodes.Clear();
                        
                        if (cachedNodes != null && cachedNodes.Count > 0)
                        {
                            // The same node objects stay in the cache and move in and out of the
                            // tree on each switch, so they are not rebuilt just for showing.
                            TreeControl.Nodes.AddRange(cachedNodes.ToArray());
                        }

                        if (_expandAllNodes)
                        {
                            TreeControl.ExpandAll();
                        }
                        else
                        {
                            TreeControl.CollapseAll();
                        }
                    }
                }
                // The title is set even when nothing is cached, using the resolved parent when
                // there is one, otherwise the given browser.
                SetToolWindowTitle(
                    string.Format(Properties.Resources.InfosWindowTitleFormat, ((INavigationContainer)browser).Title)
                    );
                // Button states come from the nodes now in the tree, not from the cached list.
                _toolBarManager.Tools["InfoPaneWindow_Expand"].Enabled = _NodesCanExpand(TreeControl.Nodes.All.Cast<Object>().Select(o => o as Infragistics.Win.UltraWinTree.UltraTreeNode).ToArray());
                _toolBarManager.Tools["InfoPaneWindow_Collapse"].Enabled = _NodesCanCollapse(TreeControl.Nodes.All.Cast<Object>().Select(o => o as Infragistics.Win.UltraWinTree.UltraTreeNode).ToArray());

            }
            else
            {
                _Reset();
            }
        }

        /// <summary>
        /// Leaves _infoCache intact, so a later _Show can put the same nodes back.
        /// </summary>
        private void _Reset()
        {
            TreeControl.Nodes.Clear();
            SetToolWindowTitle(Properties.Resources.InfosWindowTitle);
            _toolBarManager.Tools["InfoPaneWindow_Expand"].Enabled = false;
            _toolBarManager.Tools["InfoPaneWindow_Collapse"].Enabled = false;
        }

        /// <summary>
        /// Returns true unless the shown nodes are the cached node objects in the same order.
        /// </summary>
        private bool _NodesChanged(List<Infragistics.Win.UltraWinTree.UltraTreeNode> shownNodes, List<Infragistics.Win.UltraWinTree.UltraTreeNode> cachedNodes)
        {
            // A null cache entry counts as empty: an empty tree with a null entry yields false, so
            // nothing is cleared or re-added.
            return !shownNodes.SequenceEqual(cachedNodes ?? new List<Infragistics.Win.UltraWinTree.UltraTreeNode>());
        }

        /// <summary>
        /// Returns true as soon as any node with children is collapsed; recursion only enters
        /// expanded nodes, since a collapsed parent already answers true. Example: expanded root A
        /// holding collapsed child B with children gives true; leaves alone give false.
        /// </summary>
        private bool _NodesCanExpand(Infragistics.Win.UltraWinTree.UltraTreeNode[] nodes)
        {
            if (nodes.Length == 0)
            {
                return false;
            }

            foreach (var node in nodes)
            {
                if (node.Nodes.Count > 0)
                {
                    if (!node.Expanded)
                    {
                        return true;
                    }
                    if (_NodesCanExpand(node.Nodes.All.Cast<Object>().Select(o => o as Infragistics.Win.UltraWinTree.UltraTreeNode).ToArray()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any node with children is expanded, and also descends into
        /// collapsed nodes, so an expanded grandchild under a collapsed parent still enables
        /// Collapse All.
        /// </summary>
        private bool _NodesCanCollapse(Infragistics.Win.UltraWinTree.UltraTreeNode[] nodes)
        {
            if (nodes.Length == 0)
            {
                return false;
            }

            foreach (var node in nodes)
            {
                if (node.Nodes.Count > 0)
                {
                    if (node.Expanded)
                    {
                        return true;
                    }
                    if (_NodesCanCollapse(node.Nodes.All.Cast<Object>().Select(o => o as Infragistics.Win.UltraWinTree.UltraTreeNode).ToArray()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Because _Reset empties the tree first, _Show then sees a change and re-adds the active
        /// document's nodes with the configured expand state.
        /// </summary>
        private void _BrowserFloatingChanged(IMdiChildForm browser, bool floating)
        {
            if (_CacheContainsSelfOrManagingParent(browser))
            {
                _Reset();
                _Show(MdiManager.ActiveMdiChildForm);
            }
        }

        /// <summary>
        /// Unsubscribes both handlers added in _CreateTree and removes the cache entry, if still
        /// present.
        /// </summary>
        private void _BrowserClosed(object sender, EventArgs e)
        {
            IMdiChildForm browser = sender as IMdiChildForm;
            if (browser != null)
            {
                browser.FloatingChanged -= _BrowserFloatingChanged;
                browser.Closed -= _BrowserClosed;

                if (_infoCache.ContainsKey(browser))
                {
                    _infoCache.Remove(browser);
                }
            }
        }

        /// <summary>
        /// Walks up ParentBrowser while each browser is parent-controlled and returns the first one
        /// with a cache entry, or null when the chain ends uncached.
        /// </summary>
        private IMdiChildForm _CacheGetSelfOrManagingParent(IMdiChildForm browser)
        {
            if (browser != null)
            {
                if (_infoCache.ContainsKey(browser))
                {
                    return browser;
                }
                else if (browser.ParentBrowserControlled)
                {
                    return _CacheGetSelfOrManagingParent(browser.ParentBrowser);
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk as _CacheGetSelfOrManagingParent, returning whether a cached browser was
        /// found.
        /// </summary>
        private bool _CacheContainsSelfOrManagingParent(IMdiChildForm browser)
        {
            if (browser != null)
            {
                if (_infoCache.ContainsKey(browser))
                {
                    return true;
                }
                else if (browser.ParentBrowserControlled)
                {
                    return _CacheContainsSelfOrManagingParent(browser.ParentBrowser);
                }
            }
            return false;
        }

        private void _ToolBarManager_ToolClick(object sender, ITool tool)
        {
            if (tool.Key == "InfoPaneWindow_Expand")
            {
                TreeControl.ExpandAll();
            }
            else if (tool.Key == "InfoPaneWindow_Collapse")
            {
                TreeControl.CollapseAll();
            }
            else if (tool.Key == "InfoPaneWindow_Settings")
            {
                // Settings opens the configuration page for this window in a new foreground
                // browser tab.
                MdiParentForm.BrowserNavigate(new NavigationTarget(NavigationTargetType.Url, "amsconfig://show/InfoPaneWindow"), BrowserNavigateFlag.NewForegroundTab);
            }
        }

        /// <summary>
        /// Recomputed after every single expand or collapse, since one node changing can switch
        /// either button on or off.
        /// </summary>
        private void _TreeControl_ExpandChanged(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
        {
            _toolBarManager.Tools["InfoPaneWindow_Expand"].Enabled = _NodesCanExpand(TreeControl.Nodes.All.Cast<Object>().Select(o => o as Infragistics.Win.UltraWinTree.UltraTreeNode).ToArray());
            _toolBarManager.Tools["InfoPaneWindow_Collapse"].Enabled = _NodesCanCollapse(TreeControl.Nodes.All.Cast<Object>().Select(o => o as Infragistics.Win.UltraWinTree.UltraTreeNode).ToArray());
        }

        #region ISettingsSupported Members

        bool ISettingsSupported.PersistSettingsSupported
        {
            get { return true; }
        }

        /// <summary>
        /// A null dictionary is treated as empty. A missing key or a value bool.TryParse rejects,
        /// such as "yes", gives true; "False" in any letter case gives false.
        /// </summary>
        void ISettingsSupported.Load(Dictionary<string, string> settings)
        {
            settings = settings ?? new Dictionary<string, string>();
            bool expandAllNodes;
            if (settings.ContainsKey("ExpandAllNodes") && bool.TryParse(settings["ExpandAllNodes"], out expandAllNodes))
            {
                _expandAllNodes = expandAllNodes;
            }
            else
            {
                _expandAllNodes = true;
            }
        }

        /// <summary>
        /// Writes "True" or "False", which Load parses back.
        /// </summary>
        Dictionary<string, string> ISettingsSupported.Save()
        {
            Dictionary<string, string> sett = new Dictionary<string, string>();
            sett.Add("ExpandAllNodes", _expandAllNodes.ToString());
            return sett;
        }

        bool ISettingsSupported.UIControlSupported
        {
            get { return true; }
        }

        /// <summary>
        /// The control is created lazily and recreated once disposed; every access refills it from
        /// the current setting so it shows the saved value, not unapplied edits.
        /// </summary>
        Control ISettingsSupported.UIControl
        {
            get
            {
                if (_infoPaneSettingsControl == null || _infoPaneSettingsControl.IsDisposed)
                {
                    _infoPaneSettingsControl = new InfoPaneSettingsControl();
                }
                _DiscardUIChanges();
                return _infoPaneSettingsControl;
            }
        }

        string ISettingsSupported.UIControlCaption
        {
            get { return Properties.Resources.Info_Window; }
        }

        int ISettingsSupported.UIControlMergeOrder
        {
            get
            {
                return 20;
            }
        }

        Image ISettingsSupported.UIControlIcon
        {
            get
            {
                if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0))
                {
                    return Properties.Resources.Layout_16;
                }
                return Properties.Resources.Windows;
            }
        }

        /// <summary>
        /// After copying the control's value, reset and reshow so the new expand setting is
        /// applied: the cleared tree forces _Show to re-add nodes and expand or collapse them.
        /// </summary>
        void ISettingsSupported.ApplyUIChanges()
        {
            if (_infoPaneSettingsControl != null)
            {
                _expandAllNodes = _infoPaneSettingsControl.ExpandAllNodes;
            }

            _Reset();
            _Show(MdiManager.ActiveMdiChildForm);
        }

        void ISettingsSupported.DiscardUIChanges()
        {
            _DiscardUIChanges();
        }
        /// <summary>
        /// Puts the saved setting back into the control and drops the reference to a disposed
        /// control so UIControl creates a new one.
        /// </summary>
        private void _DiscardUIChanges()
        {
            if (_infoPaneSettingsControl != null)
            {
                _infoPaneSettingsControl.ExpandAllNodes = _expandAllNodes;
                if (_infoPaneSettingsControl.IsDisposed)
                {
                    _infoPaneSettingsControl = null;
                }
            }
        }

        #endregion

        #region IVisualization Members

        /// <summary>
        /// Maps each style to a toolbar style and menu animation; unlisted values fall to the
        /// default case.
        /// </summary>
        VisualizationStyle IVisualization.VisualizationStyle
        {
            get { return _visualizationStyle; }
            set
            {
                switch (value)
                {
                    case VisualizationStyle.VS2013:
                        _toolBarManager.Style = ToolbarStyle.Flat;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.System;
                        break;
                    case VisualizationStyle.VS2012:
                        _toolBarManager.Style = ToolbarStyle.Office12;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.System;
                        break;
                    case VisualizationStyle.VS2010:
                        _toolBarManager.Style = ToolbarStyle.Office2010Blue;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.System;
                        break;
                    case VisualizationStyle.VS2008:
                        _toolBarManager.Style = ToolbarStyle.Office2007Blue;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.System;
                        break;
                    case VisualizationStyle.VS2005:
                        _toolBarManager.Style = ToolbarStyle.VisualStudio2005;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.System;
                        break;
                    case VisualizationStyle.Office2007:
                        _toolBarManager.Style = ToolbarStyle.Office12;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.Default;
                        break;
                    default:
                        _toolBarManager.Style = ToolbarStyle.Office2007Blue;
                        _toolBarManager.MenuAnimationStyle = MenuAnimationStyle.Default;
                        break;
                }
                _visualizationStyle = value;
            }
        }

        #endregion

        #region INavigationContainerCallback members

        public void AddressChanged(INavigationContainer container, string newAddress) { }
        /// <summary>
        /// Navigation makes a browser's cached info stale, so its entry is dropped and the pane
        /// reset; the active document is reshown only if it is cached under its own key, not
        /// through a managing parent.
        /// </summary>
        public void BeforeNavigate(INavigationContainer container, string address) {
            var parent = container as IMdiChildForm;
            if (parent != null && this._infoCache.ContainsKey(parent))
            {
                _infoCache.Remove(parent);
                _Reset();

                if (MdiManager.ActiveMdiChildForm != null && _infoCache.ContainsKey(MdiManager.ActiveMdiChildForm))
                {
                    _Show(MdiManager.ActiveMdiChildForm);
                }
            }
        }
        public void CommandStateChanged(INavigationContainer container) { }
        public void DocumentCompleted(INavigationContainer container) { }
        public void NavigateCompleted(INavigationContainer container, string address) { }
        public void NavigateError(INavigationContainer container, string address) { }
        public void TitleChanged(INavigationContainer container, string newTitle) { }

        #endregion

        #region non public...

        /// <summary>
        /// Disposes the designer components, then lets the base class finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.ImageList _imageListToolbar;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Owns the toolbars manager created in the constructor.
        /// </summary>
        private System.ComponentModel.IContainer _container = new System.ComponentModel.Container();
        private Infragistics.Win.UltraWinTree.UltraTree mainMenuTree;
        private draderex.Menu.Core.Interfaces.IToolbarsManager _toolBarManager;
        /// <summary>
        /// Builds the tree control, docked to fill the window with root lines shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenuTree = new Infragistics.Win.UltraWinTree.UltraTree();
            ((System.ComponentModel.ISupportInitialize)(this.mainMenuTree)).BeginInit();
            this.SuspendLayout();
            this.mainMenuTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainMenuTree.Location = new System.Drawing.Point(0, 0);
            this.mainMenuTree.Name = "mainMenuTree";
            this.mainMenuTree.Size = new System.Drawing.Size(150, 150);
            this.mainMenuTree.TabIndex = 0;
            this.mainMenuTree.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.mainMenuTree.ShowRootLines = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainMenuTree);
            this.Name = "InfoPaneToolWindow";
            ((System.ComponentModel.ISupportInitialize)(this.mainMenuTree)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
