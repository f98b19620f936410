/*
 * Hosts child windows that either sit docked inside the MDI parent or float as separate top-level
 * windows, and can switch between the two at runtime. The constructor picks the first mode from
 * the parent handle, builds a per-window menu manager, and wires its toolbar events either to this
 * form or to the MDI parent. ChangeFloating later swaps those handlers, the owner or MDI parent,
 * and the taskbar flag together; OnFormClosed unhooks whichever pair is current. Windows opened
 * from this one are kept in a dependent list, which drives minimize/restore cascading, close
 * confirmation and closing. Navigation state such as address, title and service idents is reported
 * to registered callbacks and written out by Store.
 */
using draderex.Menu.Core.Foundation;
using static draderex.Menu.Core.Foundation.PlugIn;
using draderex.Menu.Core.Properties;
using draderex.Menu.Core.Toolbar;
using DalreRel.Tools.LinkHelper;
using static syneNor.Win32.Interop.User32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Basisklasse für alle MDI-Child-Forms, die auf dem DRADEREX-Menüsystem basieren.
    /// </summary>
    public abstract class MdiChildFormBase : Form, IMdiChildForm, IWin32Window, IMenuContainer, INavigationContainer, INavigationContainerFavorites
    {
        #region Members
        /// <summary>
        /// When true, OnFormClosing and CloseDependingForms skip their OK/Cancel dialog.
        /// OnFormClosed sets it on this form, and a closing parent sets it on each dependent before
        /// closing it.
        /// </summary>
        private bool _doNotAskOnClosing;
        /// <summary>
        /// Backing value for Floating. The constructor and ChangeFloating write it directly, so the
        /// setter's AlwaysFloating check and the FloatingChanged event are bypassed there.
        /// </summary>
        private bool _floating;
        /// <summary>
        /// Native handle of the window this form was opened from, where IntPtr.Zero means no
        /// parent. A non-zero handle that resolves to no IMdiChildForm still forces the form to
        /// float.
        /// </summary>
        private IntPtr _parentWindow;
        private string _serviceIdent;
        private string _serviceIdent2;
        private string _parentIdent;
        private string _linkTable;
        private bool _dynamicLink;
        private bool _autoRefreshLink;
        private Guid _windowId;
        private Guid _parentWindowId;
        /// <summary>
        /// Bounds remembered for floating mode. Rectangle.Empty means none are known yet, and
        /// RestoreWindowPosition then centres the form at PreferredFloatingSize.
        /// </summary>
        private Rectangle _floatingBounds;
        private IToolbarsManager _toolbarsManager;
        /// <summary>
        /// Created lazily by DependingForms. It holds windows registered through
        /// RegisterDependingForm until their Closed event removes them again.
        /// </summary>
        private List<IMdiChildForm> _dependingForms;
        /// <summary>
        /// Set in OnFormClosed so that FocusBrowser stops activating a window that is being torn
        /// down.
        /// </summary>
        private bool _closing;
        protected IContainer components;
        /// <summary>
        /// Window state seen at the previous OnLayout, used to detect state changes. It is updated
        /// only after the state handlers have run, so _Restore can still see the old state.
        /// </summary>
        private FormWindowState _windowState;
        /// <summary>
        /// State a dependent had before its parent minimized it; the parent's _Restore reads it
        /// back.
        /// </summary>
        private FormWindowState _storedWindowState;
        private bool _alwaysFloating;
        private bool _hideMenu;
        private bool _noUserResize;
        private string _address;
        /// <summary>
        /// Navigation listeners. The list is created here, so registration works before any other
        /// setup has run.
        /// </summary>
        private List<INavigationContainerCallback> _callback = new List<INavigationContainerCallback>();
        #endregion

        #region Abstract, Virtual, protected, public, Properties, Methods

        #region Abstract
        /// <summary>
        /// Both resource names are read by InitMenuManager, which runs from the base constructor.
        /// Overrides therefore execute before the derived constructor body and must not rely on
        /// fields that body sets.
        /// </summary>
        protected abstract string StringResourceName { get; }
        protected abstract string XmlMenuResourceName { get; }
        #endregion Abstract

        #region Constructor/Dispose
        /// <summary>
        /// Opens with no parent handle: ParentBrowser is then null and the handle check fails, so
        /// the form stays docked.
        /// </summary>
        public MdiChildFormBase() : this(IntPtr.Zero, false) { }

        public MdiChildFormBase(IntPtr parentWindow, bool floating)
        {
            this.Icon = MdiParentForm.Icon;
            this.FloatingBounds = Rectangle.Empty;
            _floating = floating;
            // WindowId and ParentWindow must be set before ParentBrowser is read, because
            // ParentBrowser resolves the parent form from ParentWindow.
            this.WindowId = Guid.NewGuid();
            this.ParentWindow = parentWindow;
            IMdiChildForm parentBrowser = this.ParentBrowser;
            // Floating is forced in two cases: the parent browser itself floats, or a parent
            // handle exists that belongs to no IMdiChildForm. A docked parent browser, by
            // contrast, keeps the requested mode.
            if (((parentBrowser != null) && parentBrowser.Floating) || ((parentBrowser == null) && (this.ParentWindow != IntPtr.Zero)))
            { _floating = true; }
            // The menu manager is built before any toolbar setting below. It also hooks ToolClick
            // and BeforeToolDropdown according to the mode decided above.
            this.InitMenuManager();
            // Registration overwrites ParentWindow with the parent's own handle and copies the
            // parent's WindowId into ParentWindowId.
            if (parentBrowser != null) { parentBrowser.RegisterDependingForm(this); }
            // _SetOwnerWindow reads Handle, which creates the native window here if it does not
            // exist yet.
            _SetOwnerWindow();
            // Floating windows get their own taskbar entry and their saved or centred bounds;
            // docked ones stay off the taskbar.
            if (this.Floating)
            {
                this.RestoreWindowPosition();
                this.ShowInTaskbar = true;
                MdiManager.RegisterFloatingChildForm(this);
            }
            else { this.ShowInTaskbar = false; }
            // Marks the toolbar as MDI-mergeable and turns off runtime customization.
            // UpdateMenuManager then syncs the WindowDocked tool with the chosen mode.
            this.ToolbarsManager.MdiMergeable = true;
            this.ToolbarsManager.RuntimeCustomizationOptions = RuntimeCustomizationOption.None;
            this.UpdateMenuManager(this.Floating);
        }

        /// <summary>
        /// Drops the toolbar reference first, then disposes the menu manager that supplied it, then
        /// the component container created in InitMenuManager. A later UpdateMenuManager call would
        /// rebuild the manager, because it checks for null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ToolbarsManager = null;
                if (this.MenuManager != null)
                {
                    this.MenuManager.Dispose();
                    this.MenuManager = null;
                }
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion Constructor/Dispose

        #region Properties
        public Form Form { get { return this; } }

        public virtual bool DoNotAskOnClosing
        {
            get { return _doNotAskOnClosing; }
            set { _doNotAskOnClosing = value; }
        }

        public virtual bool Floating
        {
            get { return _floating; }
            set
            {
                // AlwaysFloating blocks only the switch to docked; a request to float still goes
                // through.
                if (_alwaysFloating && !value) { return; }
                // Assigning the unchanged value neither switches the mode nor raises
                // FloatingChanged.
                if (_floating != value)
                {
                    this.ChangeFloating(value);
                    this.OnFloatingChanged(value);
                }
            }
        }

        public virtual bool CanChangeFloating
        {
            get
            {
                // A window that is forced to float can never dock.
                if (this.AlwaysFloating && this.Floating) { return false; }
                // While the active tab group is maximized, a floating window may dock only when
                // the active child belongs to the same tab group, compared case-insensitively. An
                // active child that is not an IMdiChildForm does not block.
                if (MdiManager.NamedTabGroupNavigationEnabled && MdiManager.IsActiveTabGroupMaximized && this.Floating)
                {
                    IMdiChildForm activeChild = MdiParentForm.ActiveMdiChild as IMdiChildForm;
                    if ((activeChild != null) && !string.Equals(activeChild.TabGroupName, this.TabGroupName, StringComparison.OrdinalIgnoreCase))
                    { return false; }
                }
                // Windows that have dependents, and windows whose parent floats or is a foreign
                // handle, are pinned to their current mode. The last two are the same conditions
                // that force floating in the constructor.
                IMdiChildForm parentBrowser = this.ParentBrowser;
                if ((this.DependingForms.Count != 0) ||
                    ((parentBrowser != null) && parentBrowser.Floating) ||
                    ((parentBrowser == null) && (this.ParentWindow != IntPtr.Zero)))
                { return false; }
                // Owned forms whose AccessibleRole is Default, None or Window also block
                // switching; owned forms with any other role do not.
                if (this.OwnedForms.Any(f => (f.AccessibleRole == AccessibleRole.Default) ||
                                             (f.AccessibleRole == AccessibleRole.None) ||
                                             (f.AccessibleRole == AccessibleRole.Window)))
                { return false; }
                return true;
            }
        }

        public virtual bool ParentBrowserControlled { get; set; }

        public virtual bool AlwaysFloating
        {
            get { return _alwaysFloating; }
            set
            {
                _alwaysFloating = value;
                // Greys out the WindowDocked menu tool when docking is not allowed. Setting true
                // also moves a docked window out to floating through the Floating setter.
                if ((this.ToolbarsManager != null) && this.ToolbarsManager.Tools.ContainsKey("WindowDocked"))
                { this.ToolbarsManager.Tools["WindowDocked"].Enabled = !_alwaysFloating; }
                if (_alwaysFloating && !this.Floating) { this.Floating = true; }
            }
        }

        public virtual WorkspaceBoundsInfo GetClientBounds()
        {
            bool isFloating = false;
            string tabGroup = null;
            Rectangle workspaceBounds = Rectangle.Empty;
            Rectangle clientBounds = Rectangle.Empty;
            // A disposed form reports Empty rectangles, not floating, and no tab group.
            if (!this.IsDisposed)
            {
                Size clientSize = this.ClientSize;
                isFloating = this.Floating;
                tabGroup = this.TabGroupName;
                // Floating: both rectangles are the client area placed at origin 0,0. For example,
                // a 640x480 client gives (0,0,640,480) for both.
                if (isFloating)
                {
                    clientBounds = new Rectangle(0, 0, clientSize.Width, clientSize.Height);
                    workspaceBounds = clientBounds;
                }
                else
                {
                    // Docked: the client rectangle is the form location offset by the parent's
                    // client-rectangle location, and the workspace is the whole MDI client area. A
                    // form at (50,30) with parent origin (0,0) yields (50,30,w,h).
                    Point parentLocation = MdiParentForm.Form.ClientRectangle.Location;
                    Point location = this.Location;
                    clientBounds = new Rectangle(location.X - parentLocation.X, location.Y - parentLocation.Y, clientSize.Width, clientSize.Height);
                    workspaceBounds = new Rectangle(new Point(0, 0), MdiParentForm.MdiClientSize);
                }
            }
            return new WorkspaceBoundsInfo
            {
                IsBrowserFloating = isFloating,
                TabGroup = tabGroup,
                WorkspaceBounds = new RectangleWrapper(workspaceBounds),
                ClientBounds = new RectangleWrapper(clientBounds)
            };
        }

        public virtual int MenuHeight
        {
            get
            {
                // The height is taken as the part of the form's client height not covered by the
                // menu manager's client area, so 600 - 560 gives 40. Negative results clamp to 0,
                // and an empty manager size yields 0.
                if (this.HideMenu || (this.MenuManager == null)) { return 0; }
                Size menuSize = this.MenuManager.ClientSize;
                if (!menuSize.IsEmpty) { return Math.Max(0, this.ClientSize.Height - menuSize.Height); }
                return 0;
            }
        }

        public virtual bool HideMenu
        {
            get { return _hideMenu; }
            set
            {
                // Only a real change touches toolbar visibility. InitMenuManager reads the same
                // flag when it creates a toolbar.
                if (value != _hideMenu)
                {
                    _hideMenu = value;
                    if (this.ToolbarsManager != null) { this.ToolbarsManager.Visible = !_hideMenu; }
                }
            }
        }

        public virtual bool NoUserResize
        {
            get { return _noUserResize; }
            set
            {
                _noUserResize = value;
                // Border and boxes change only while floating; for a docked form only the flag is
                // stored. With the flag set, a floating window gets a fixed dialog border and
                // loses both boxes.
                if (this.Floating)
                {
                    this.FormBorderStyle = _noUserResize ? FormBorderStyle.FixedDialog : FormBorderStyle.Sizable;
                    this.MaximizeBox = !_noUserResize;
                    this.MinimizeBox = !_noUserResize;
                }
            }
        }

        public MenuManager MenuManager { get; protected set; }

        /// <summary>
        /// Hides Form.Controls: callers get the menu manager's control collection, the manager
        /// docked into this form through DockWithContainer. Before InitMenuManager has run, the
        /// result is null.
        /// </summary>
        public new Control.ControlCollection Controls
        {
            get
            {
                if (this.MenuManager == null) { return null; }
                return this.MenuManager.Controls;
            }
        }

        public IToolbarsManager ToolbarsManager
        {
            get { return _toolbarsManager; }
            protected set { _toolbarsManager = value; }
        }

        public virtual IntPtr ParentWindow
        {
            get { return _parentWindow; }
            protected set { _parentWindow = value; }
        }

        public virtual string ServiceIdent
        {
            get { return _serviceIdent; }
            protected set { _serviceIdent = value; }
        }

        public virtual string ServiceIdent2
        {
            get { return _serviceIdent2; }
            protected set { _serviceIdent2 = value; }
        }

        public virtual string ParentIdent
        {
            get { return _parentIdent; }
            protected set { _parentIdent = value; }
        }

        public virtual string LinkTable
        {
            get { return _linkTable; }
            protected set { _linkTable = value; }
        }

        public virtual bool DynamicLink
        {
            get { return _dynamicLink; }
            protected set { _dynamicLink = value; }
        }

        public virtual bool AutoRefreshLink
        {
            get { return _autoRefreshLink; }
            protected set { _autoRefreshLink = value; }
        }

        public virtual string ServiceContextIdent
        {
            get
            {
                // Without ParentIdent the context is just ServiceIdent. Otherwise it joins both,
                // so ServiceIdent "S1" with ParentIdent "P2" gives "S1_InfoP2". OnFormClosed uses
                // this value as the key for saved window positions.
                if (string.IsNullOrEmpty(this.ParentIdent)) { return this.ServiceIdent; }
                return string.Format("{0}_Info{1}", this.ServiceIdent, this.ParentIdent);
            }
        }

        public virtual Guid WindowId
        {
            get { return _windowId; }
            protected set { _windowId = value; }
        }

        public virtual Guid ParentWindowId
        {
            get { return _parentWindowId; }
            protected set { _parentWindowId = value; }
        }

        /// <summary>
        /// Size used when no FloatingBounds are known yet. RestoreWindowPosition centres a window
        /// of this size over the main form.
        /// </summary>
        protected virtual Size PreferredFloatingSize { get { return new Size(640, 480); } }

        public Rectangle FloatingBounds
        {
            get { return _floatingBounds; }
            set { _floatingBounds = value; }
        }

        protected virtual List<IMdiChildForm> DependingForms
        {
            get
            {
                // Never returns null: a missing list, including one set to null through the
                // setter, is replaced by an empty list on the next read.
                _dependingForms = _dependingForms ?? new List<IMdiChildForm>();
                return _dependingForms;
            }
            set { _dependingForms = value; }
        }

        public bool IsClosing
        {
            get { return _closing; }
            protected set { _closing = value; }
        }

        public virtual IMdiChildForm ParentBrowser
        {
            get
            {
                if (this.ParentWindow != IntPtr.Zero)
                {
                    // FromChildHandle finds the managed control behind the handle. Walking up
                    // Parent returns the nearest ancestor that is an IMdiChildForm, so a handle of
                    // a control nested in a child form resolves to that form. A handle with no
                    // managed control gives null.
                    for (Control control = Control.FromChildHandle(this.ParentWindow); control != null; control = control.Parent)
                    {
                        IMdiChildForm childForm = control as IMdiChildForm;
                        if (childForm != null) { return childForm; }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Default image lists come from the shared MenuProvider toolbar. Overrides can supply
        /// others; InitMenuManager reads them once.
        /// </summary>
        protected virtual ImageList MenuImageListLarge { get { return MenuProvider.ToolbarsManager.ImageListLarge; } }
        protected virtual ImageList MenuImageListSmall { get { return MenuProvider.ToolbarsManager.ImageListSmall; } }
        #endregion Properties

        #region Virtual

        #region ChangeFloating()
        protected virtual void ChangeFloating(bool floating)
        {
            // Repeats the setter's check for direct calls from derived classes. CanChangeFloating
            // is checked before any state is touched, so a refused switch changes nothing.
            if (floating == this.Floating) { return; }
            if (!this.CanChangeFloating) { return; }

            // Layout stays suspended for the whole switch. It is resumed in finally, where the
            // WindowDocked tool is also resynchronised even if a step throws.
            this.SuspendLayout();
            try
            {
                this.BeforeChangeFloating(floating);
                // _floating is written before _SetOwnerWindow, which branches on it.
                _floating = floating;
                if (_floating)
                {
                    _SetOwnerWindow();
                    MdiManager.RegisterFloatingChildForm(this);
                    // The toolbar events move from the MDI parent's handlers to this form's own.
                    // InitMenuManager and OnFormClosed use the same pairing by mode, so the three
                    // places must stay in step.
                    this.ToolbarsManager.ToolClick -= MdiParentForm.ToolbarsManager_ToolClick;
                    this.ToolbarsManager.BeforeToolDropdown -= MdiParentForm.ToolbarsManager_BeforeToolDropdown;
                    this.ToolbarsManager.ToolClick += this.ToolbarsManager_ToolClick;
                    this.ToolbarsManager.BeforeToolDropdown += this.ToolbarsManager_BeforeToolDropdown;
                    this.RestoreWindowPosition();
                    this.ShowInTaskbar = true;
                    // BeginInvoke needs a native handle, so one is created first. Activation is
                    // queued and runs after this method has returned.
                    if (!this.IsHandleCreated) { this.CreateHandle(); }
                    this.BeginInvoke(new Action(this.Activate));
                }
                else
                {
                    this.ToolbarsManager.ToolClick -= this.ToolbarsManager_ToolClick;
                    this.ToolbarsManager.BeforeToolDropdown -= this.ToolbarsManager_BeforeToolDropdown;
                    this.ToolbarsManager.ToolClick += MdiParentForm.ToolbarsManager_ToolClick;
                    this.ToolbarsManager.BeforeToolDropdown += MdiParentForm.ToolbarsManager_BeforeToolDropdown;
                    MdiManager.ActivateTabGroup(this.TabGroupName);
                    this.ShowInTaskbar = false;
                    // The floating bounds are captured before the form becomes an MDI child again,
                    // so the next switch to floating and Store reuse them.
                    this.FloatingBounds = this.Bounds;
                    _SetOwnerWindow();
                    MdiManager.UnregisterFloatingChildForm(this);
                    // MdiParent was just set by _SetOwnerWindow, so activating the parent can be
                    // queued.
                    this.BeginInvoke(new Action(this.MdiParent.Activate));
                }
                // Hooks run after the switch. The shared toolbar merge is refreshed afterwards,
                // and a form that now docks is moved into its tab group last.
                this.AfterChangeFloating(floating);
                MenuProvider.ToolbarsManager.RefreshMerge();
                if (!floating) { MdiManager.MoveChildFormToTabGroup(this); }
            }
            finally
            {
                this.ResumeLayout();
                this.UpdateMenuManager(_floating);
            }
        }
        #endregion ChangeFloating()

        #region BeforeChangeFloating()/AfterChangeFloating()
        /// <summary>
        /// Empty hooks for derived classes; both receive the target mode, before and after
        /// _floating changes.
        /// </summary>
        protected virtual void BeforeChangeFloating(bool floating) { }
        protected virtual void AfterChangeFloating(bool floating) { }
        #endregion BeforeChangeFloating()/AfterChangeFloating()

        #region _SetOwnerWindow()
        private void _SetOwnerWindow()
        {
            if (_floating)
            {
                // A floating form cannot stay an MDI child. It is owned by its parent browser only
                // when that browser is a top-level form; otherwise any previous owner is cleared.
                Form mdiParent = this.ParentBrowser as Form;
                if (this.MdiParent != null) { this.MdiParent = null; }
                if ((mdiParent != null) && (mdiParent.MdiParent == null)) { this.Owner = mdiParent; }
                else if (this.Owner != null) { this.Owner = null; }

                // With no managed owner but a parent handle, SetWindowLong with the HWNDPARENT
                // index ties the native window to that handle instead.
                if ((this.Owner == null) && (this.ParentWindow != IntPtr.Zero))
                {
                    UnsafeNativeMethods.SetWindowLong(this.Handle,
                        UnsafeNativeMethods.GWL_FLAGS.GCL_HWNDPARENT, this.ParentWindow);
                }
            }
            else
            {
                // Docking clears both the managed owner and the native parent handle before
                // MdiParent is set, so the docked form keeps no link left over from floating.
                if (this.Owner != null) { this.Owner = null; }
                if (UnsafeNativeMethods.GetWindowLong(this.Handle,
                    UnsafeNativeMethods.GWL_FLAGS.GCL_HWNDPARENT) != IntPtr.Zero)
                { UnsafeNativeMethods.SetWindowLong(this.Handle, UnsafeNativeMethods.GWL_FLAGS.GCL_HWNDPARENT, IntPtr.Zero); }
                this.MdiParent = MdiParentForm.Form;
            }
        }
        #endregion _SetOwnerWindow()

        #region RestoreWindowPosition()
        protected virtual void RestoreWindowPosition()
        {
            // Manual start position keeps the form at the bounds set here instead of a
            // system-chosen place.
            this.StartPosition = FormStartPosition.Manual;

            // Without remembered bounds the preferred size is centred over the main form, and the
            // result is remembered. For example, a main form with Left 100 and Width 1200 and a
            // child width of 640 gives Left = 100 + (1200 - 640) / 2 = 380.
            if (this.FloatingBounds == Rectangle.Empty)
            {
                this.Size = this.PreferredFloatingSize;
                this.Left = MdiParentForm.Form.Left + (MdiParentForm.Form.Width - this.Width) / 2;
                this.Top = MdiParentForm.Form.Top + (MdiParentForm.Form.Height - this.Height) / 2;
                this.FloatingBounds = this.Bounds;
            }
            else { this.Bounds = this.FloatingBounds; }
        }
        /// <summary>
        /// True when the rectangle overlaps at least one screen's working area. Rectangle.Intersect
        /// returns Empty when the two do not overlap at all, so the loop stops at the first
        /// overlapping screen.
        /// </summary>
        protected virtual bool WindowPositionIsVisible(int left, int top, int width, int height)
        {
            Rectangle NewWindow = new Rectangle(left, top, width, height);
            foreach (Screen Screen in Screen.AllScreens)
            {
                Rectangle Intersection = Rectangle.Intersect(NewWindow, Screen.WorkingArea);
                if (Intersection != Rectangle.Empty) { return true; /*Hat etwas zu tun*/ }
            }
            return false;
        }
        #endregion RestoreWindowPosition()

        #region Store()/Restore()
        public virtual MdiChildPersistInfo Store()
        {
            // Fills a new persistence record through the protected overload, which derived classes
            // extend with their own keys.
            MdiChildPersistInfo persistInfo = new MdiChildPersistInfo();
            this.Store(persistInfo);
            return persistInfo;
        }

        /// <summary>
        /// Windows are not persistable unless a derived class overrides this.
        /// </summary>
        public virtual bool CanStore { get { return false; } }

        // Diese Methode wird von RestoreWorkspaceSettings nach dem Neuaufbau aller Fenster aufgerufen.
        public virtual void RestoreParentChildRelationship(IMdiChildForm childForm) { }

        protected virtual void Store(MdiChildPersistInfo persistInfo)
        {
            // The type name is recorded first. All values are strings: booleans via ToString, and
            // Guids in "D" format (hyphenated, no braces).
            persistInfo.Type = this.GetType().FullName;
            persistInfo.Add("IsFloating", this.Floating.ToString());
            persistInfo.Add("WindowId", this.WindowId.ToString("D"));
            persistInfo.Add("ParentWindowId", this.ParentWindowId.ToString("D"));
            persistInfo.Add("ServiceIdent", this.ServiceIdent);
            persistInfo.Add("ServiceIdent2", this.ServiceIdent2);
            persistInfo.Add("ParentIdent", this.ParentIdent);
            persistInfo.Add("LinkTable", this.LinkTable);
            persistInfo.Add("DynamicLink", this.DynamicLink.ToString());
            persistInfo.Add("AutoRefreshLink", this.AutoRefreshLink.ToString());
            persistInfo.Add("TabGroupName", this.TabGroupName);
            persistInfo.Add("TabGroupDockPosition", this.TabGroupDockPosition.ToString());
            // Bounds always use the same four keys. A normal floating window records its live
            // bounds, a maximized or minimized one its RestoreBounds, and a docked one the last
            // remembered FloatingBounds.
            if (this.Floating)
            {
                if (this.WindowState == FormWindowState.Normal)
                {
                    persistInfo.Add("FloatingLeft", this.Left.ToString());
                    persistInfo.Add("FloatingTop", this.Top.ToString());
                    persistInfo.Add("FloatingWidth", this.Width.ToString());
                    persistInfo.Add("FloatingHeight", this.Height.ToString());
                }
                else
                {
                    persistInfo.Add("FloatingLeft", this.RestoreBounds.Left.ToString());
                    persistInfo.Add("FloatingTop", this.RestoreBounds.Top.ToString());
                    persistInfo.Add("FloatingWidth", this.RestoreBounds.Width.ToString());
                    persistInfo.Add("FloatingHeight", this.RestoreBounds.Height.ToString());
                }
            }
            else
            {
                persistInfo.Add("FloatingLeft", _floatingBounds.X.ToString());
                persistInfo.Add("FloatingTop", _floatingBounds.Y.ToString());
                persistInfo.Add("FloatingWidth", _floatingBounds.Width.ToString());
                persistInfo.Add("FloatingHeight", _floatingBounds.Height.ToString());
            }
        }
        #endregion Store()/Restore()

        #region Title
        /// <summary>
        /// Ermöglicht die Steuerung des Fokus des Hauptfensters
        /// </summary>
        public virtual void FocusBrowser()
        {
            try
            {
                // Does nothing while closing or disposed. Floating windows are never activated
                // here, and a docked one only when it is not already the active MDI child. Errors
                // are logged rather than thrown, because WndProc calls this on WM_SETFOCUS.
                if (this.IsClosing || this.IsDisposed) { return; }
                if (!this.Floating && (MdiParentForm.ActiveMdiChild != this))
                { this.Activate(); }
            }
            catch (Exception ex)
            {
                DiagnosticsManager.LogError(ex);
            }
        }
        #endregion Title

        #region Perspektive
        public virtual void ResetDocumentStates()
        {
            // Clears all service and link registration, so the next RegisterServiceIdent and
            // RegisterServiceLink calls start from nothing. ServiceContextIdent falls back to null
            // as well.
            this.ServiceIdent = null;
            this.ServiceIdent2 = null;
            this.ParentIdent = null;
            this.LinkTable = null;
            this.DynamicLink = false;
            this.AutoRefreshLink = false;
        }
        #endregion Perspektive

        #region Register/Unregister/State...
        public virtual void RegisterDependingForm(IMdiChildForm childForm)
        {
            // A child of this base is re-pointed at this window's handle and WindowId.
            // ParentBrowser and the persisted ParentWindowId rely on these values.
            if (childForm is MdiChildFormBase)
            {
                MdiChildFormBase _childForm = (MdiChildFormBase) childForm;
                if (_childForm.ParentWindow != this.Handle) { _childForm.ParentWindow = this.Handle; }
                if (!_childForm.ParentWindowId.Equals(this.WindowId)) { _childForm.ParentWindowId = this.WindowId; }
            }
            // A form is added and hooked only once, and its Closed event unregisters it again.
            // TextChanged is raised on every call, duplicates included.
            if (!this.DependingForms.Contains(childForm))
            {
                this.DependingForms.Add(childForm);
                childForm.Closed += this.DependingForm_Closed;
            }
            this.OnTextChanged(new EventArgs());
        }

        public virtual void UnregisterDependingForm(IMdiChildForm childForm)
        {
            // Forms that are not in the list are tolerated; the Closed handler is unhooked either
            // way.
            int i = DependingForms.IndexOf(childForm);
            if (i >= 0) { DependingForms.RemoveAt(i); }
            childForm.Closed -= DependingForm_Closed;
        }
        #endregion Register/Unregister/Window-Relationship

        #region Register/Unregister - automatic Link
        public virtual void RegisterServiceIdent(string serviceIdent, string serviceIdent2)
        {
            // Only stores the values. The Address setter also overwrites ServiceIdent for
            // draderex: and amsdoc: addresses.
            this.ServiceIdent = serviceIdent;
            this.ServiceIdent2 = serviceIdent2;
        }

        public virtual void RegisterServiceLink(string parentIdent, string linkTable, bool dynamicLink, bool autoRefresh)
        {
            // A ParentIdent set here changes ServiceContextIdent, which keys the saved window
            // coordinates.
            this.ParentIdent = parentIdent;
            this.LinkTable = linkTable;
            this.DynamicLink = dynamicLink;
            this.AutoRefreshLink = autoRefresh;
        }
        #endregion Register/Unregister - automatic Link

        #region WndProc()
        protected override bool ProcessDialogChar(char charCode)
        {
            // Docked windows pass dialog characters such as mnemonics to the MDI parent instead of
            // handling them locally.
            if (this.Floating) { return base.ProcessDialogChar(charCode); }
            else { return MdiParentForm.CallProcessDialogChar(charCode); }
        }

        protected override void WndProc(ref Message m)
        {
            // In the designer every message goes straight to the base handler.
            if (this.DesignMode)
            {
                base.WndProc(ref m);
                return;
            }

            UnsafeNativeMethods.WM_FLAGS uMsg = (UnsafeNativeMethods.WM_FLAGS) m.Msg;

            switch (uMsg)
            {
                // A click on a docked child focuses it through MdiManager and answers
                // MA_NOACTIVATE. Windows then does not activate the window itself, while the click
                // is still delivered.
                case UnsafeNativeMethods.WM_FLAGS.WM_MOUSEACTIVATE:
                    if (!this.Floating) {
                        MdiManager.FocusMdiChild(this);
                        m.Result = new IntPtr((int)UnsafeNativeMethods.MA_FLAGS.MA_NOACTIVATE);
                        return;
                    }
                    break;
                case UnsafeNativeMethods.WM_FLAGS.WM_SETFOCUS:
                    // Docked windows route focus through FocusBrowser unless the dockable-pane
                    // workaround flag is set. Returning early skips the default focus handling.
                    if (!this.Floating && !MdiManager.DockableControlPaneWorkaroundActive)
                    {
                        this.FocusBrowser();
                        m.Result = IntPtr.Zero;
                        return;
                    }
                    break;
                case UnsafeNativeMethods.WM_FLAGS.WM_NCLBUTTONDBLCLK:
                    // Title-bar double-clicks go to OnNonClientDoubleClick. When it marks them
                    // handled, the default handling, such as maximizing, is skipped.
                    NonClientDoubleClickEventArgs e = new NonClientDoubleClickEventArgs(MouseButtons.Left);
                    this.OnNonClientDoubleClick(e);
                    if (e.Handled) { return; }
                    break;
            }
            base.WndProc(ref m);
        }
        #endregion WndProc()

        #region OnLayout() und window.state-Emulation
        public virtual FormWindowState StoredWindowState
        {
            get { return _storedWindowState; }
            protected set { _storedWindowState = value; }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // State changes are detected on each layout pass by comparing with the last seen
            // state. For example, Normal to Minimized calls OnMinimize once, and later passes in
            // the same state call nothing.
            if (this.WindowState != _windowState)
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

        protected virtual void OnMinimize(object sender, EventArgs e)
        {
            // Each dependent of this base saves its current state, leaves the taskbar, and is
            // hidden and minimized. The direct OnLayout call makes it run its own OnMinimize, so
            // the cascade also reaches its dependents.
            foreach (IMdiChildForm dependingForm in this.DependingForms)
            {
                Form form = dependingForm as Form;
                if ((form != null) && (form is MdiChildFormBase))
                {
                    ((MdiChildFormBase) form).StoredWindowState = form.WindowState;
                    form.ShowInTaskbar = false;
                    form.Visible = false;
                    form.WindowState = FormWindowState.Minimized;
                    ((MdiChildFormBase)form).OnLayout(new LayoutEventArgs(form, "WindowState"));
                }
            }
            // A minimized window hands the active-child slot to the MDI parent's active child,
            // which may be null.
            if (MdiManager.ActiveMdiChildForm == this) { MdiManager.ActiveMdiChildForm = MdiParentForm.ActiveMdiChild as IMdiChildForm; }
        }

        protected virtual void OnMaximize(object sender, EventArgs e)
        {
            // Maximize and Normal share one path; _Restore acts only when the window comes from
            // Minimized.
            this._Restore();
        }

        protected virtual void OnNormal(object sender, EventArgs e)
        {
            this._Restore();
        }

        private void _Restore()
        {
            // Dependents are only brought back when this window is leaving the minimized state.
            if (_windowState != FormWindowState.Minimized) { return; }
            foreach (IMdiChildForm dependingForm in this.DependingForms)
            {
                Form form = dependingForm as Form;
                if ((form != null) && (form is MdiChildFormBase))
                {
                    // Each dependent gets back the state saved by OnMinimize, returns to the
                    // taskbar and is shown. Its OnLayout call then restores its own dependents.
                    form.WindowState = ((MdiChildFormBase)dependingForm).StoredWindowState;
                    form.ShowInTaskbar = true;
                    form.Visible = true;
                    ((MdiChildFormBase)form).OnLayout(new LayoutEventArgs(form, "WindowState"));
                }
            }
        }
        #endregion OnLayout()-Event

        #region OnNonClientDoubleClick()-Event
        protected virtual void OnNonClientDoubleClick(NonClientDoubleClickEventArgs e)
        {
            // Toggles floating when switching is allowed. The message is always marked handled, so
            // even a refused toggle suppresses the default action.
            if (CanChangeFloating) { Floating = !Floating; }
            e.Handled = true;
        }
        #endregion OnNonClientDoubleClick()-Event

        #region OnActivated()
        protected override void OnActivated(EventArgs e)
        {
            // Only floating windows claim the active slot here; docked ones are set through
            // MdiManager.FocusMdiChild on mouse activation.
            if (this.Floating) { MdiManager.ActiveMdiChildForm = this; }
            base.OnActivated(e);
        }
        #endregion OnActivated()

        #region OnFormClosing()/OnFormClosed()
        /// <summary>
        /// Wird aufgerufen wenn eine Child-Form geschlossen wird. Prüft, ob alle abhängigen Child-Forms geschlossen werden dürfen.
        /// </summary>
        /// <returns></returns>
        public virtual bool QueryClose()
        {
            // Dependents are asked depth-first, since each one runs its own QueryClose over its
            // dependents. The first false stops the walk, and having no dependents gives true.
            foreach (IMdiChildForm childForm in this.DependingForms)
            { if (!childForm.QueryClose()) { return false; } }
            return true;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // FormClosing nur dann, wenn nicht sowieso Anwendung geschlossen wird
            if (!e.Cancel && !DRADEREXSessionProxy.IsExiting && !this.DoNotAskOnClosing &&
                (e.CloseReason == CloseReason.UserClosing))
            {
                // A single OK/Cancel prompt covers all dependents. After OK, each dependent can
                // still veto through QueryClose.
                if ((this.DependingForms.Count > 0) &&
                    (MessageBox.Show(Resources.Close_depending_forms_, Application.ProductName,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel))
                { e.Cancel = true; }
                if (!e.Cancel)
                {
                    if (!this.QueryClose()) { e.Cancel = true; }
                }
            }

            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e) {
            try 
            {
                // Both flags are set before CloseDependingForms runs. That way dependents are
                // closed without a second prompt, and FocusBrowser ignores this window.
                this.IsClosing = true;
                this.DoNotAskOnClosing = true;
                // Geöffnete, query-sensitive Forms schließen
                this.CloseDependingForms();

                // aktive MdiChildForm muß evtl. neu festgelegt werden:
                if (MdiManager.ActiveMdiChildForm == this)
                {
                    MdiManager.ActiveMdiChildForm = MdiParentForm.ActiveMdiChild as IMdiChildForm;
                }

                // Floating windows save their screen position under ServiceContextIdent. The
                // session version chooses between raw coordinates and native window placement;
                // older versions save nothing, and both paths need a live handle.
                if (Floating)
                {
                    string context = this.ServiceContextIdent;
                    if (!string.IsNullOrEmpty(context))
                    {
                        if (DRADEREXSessionProxy.Version >= new Version(9, 5, 0, 0))
                        {
                            if (!this.IsDisposed && this.IsHandleCreated)
                            { DRADEREXSessionProxy.SaveWindowCoordinates(context, this.Left, this.Top, this.Right, this.Bottom); }
                        }
                        else if (DRADEREXSessionProxy.Version >= new Version(4, 0, 0, 0))
                        {
                            if (!this.IsDisposed && this.IsHandleCreated)
                            { DRADEREXSessionProxy.SaveWindowPlacement(context, this.Handle); }
                        }
                    }

                    // After unregistering, focus goes to the MDI parent when there is no parent
                    // handle or it belongs to a docked form of this base. Otherwise the parent
                    // handle is brought to the foreground.
                    MdiManager.UnregisterFloatingChildForm(this);
                    if (Floating)
                    {   // Focus auf Importer:
                        if ((ParentWindow == IntPtr.Zero) || ((Control.FromHandle(ParentWindow) is MdiChildFormBase) && !((MdiChildFormBase) Control.FromHandle(ParentWindow)).Floating))
                        {
                            MdiParentForm.Form.BringToFront();
                        }
                        else { UnsafeNativeMethods.SetForegroundWindow(ParentWindow); }
                    }
                }

                // Unhooks whichever handler pair matches the current mode, mirroring
                // InitMenuManager and ChangeFloating.
                if (this.ToolbarsManager != null)
                {
                    if (Floating)
                    {
                        this.ToolbarsManager.ToolClick -= this.ToolbarsManager_ToolClick;
                        this.ToolbarsManager.BeforeToolDropdown -= this.ToolbarsManager_BeforeToolDropdown;
                    }
                    else
                    {
                        this.ToolbarsManager.ToolClick -= MdiParentForm.ToolbarsManager_ToolClick;
                        this.ToolbarsManager.BeforeToolDropdown -= MdiParentForm.ToolbarsManager_BeforeToolDropdown;
                    }
                }
            }
            catch (Exception ex)
            {
                // During application exit, errors are only logged as warnings. Otherwise they are
                // rethrown, and base.OnFormClosed is not reached.
                if (DRADEREXSessionProxy.IsExiting)
                { DiagnosticsManager.LogWarning(string.Format("Unexpected error on application shutdown.\r\n{0}", ex)); }
                else { throw; }
            }

            base.OnFormClosed(e);
        }

        /// <summary>
        /// Schließt alle abhängigen Forms. Gibt nur dann True zurück, wenn das auch erfolgreich klappt.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CloseDependingForms()
        {
            if (this.DependingForms.Count > 0)
            {
                DialogResult dr;
                // Prompts only while asking is still allowed. When called from OnFormClosed,
                // DoNotAskOnClosing is already true, so the loop runs without a dialog.
                if (!this.DoNotAskOnClosing)
                {
                    dr = MessageBox.Show(Resources.Close_depending_forms_, Application.ProductName,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                    if (dr == DialogResult.Cancel) { return false; }
                }
                else { dr = DialogResult.OK; }

                // Schließen
                for (int i = this.DependingForms.Count - 1; i >= 0; i--)
                {
                    // The loop runs backwards because each Close raises Closed, whose handler
                    // removes the form from this list. Children are flagged first so they do not
                    // prompt when they close.
                    Form dependingForm = this.DependingForms[i] as Form;
                    IMdiChildForm childForm = dependingForm as IMdiChildForm;
                    if (childForm != null) { childForm.DoNotAskOnClosing = true; }
                    dependingForm.Close();
                }
            }
            // Any form still listed refused to close; the first one left is activated and false is
            // returned. For example, with three dependents where one cancels in its own closing,
            // one stays and the result is false.
            if (this.DependingForms.Count > 0)
            {
                Form dependingForm = (Form) _dependingForms[0];
                dependingForm.Activate(); // weil die Child-Form evtl. minimiert war
                return false;
            }
            return true;
        }
        #endregion closing()

        #region Events
        /// <summary>
        /// Eventhandler für Schließen eines Abhängigen Forms.<br/>
        /// Entfernt das Form aus der Liste.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void DependingForm_Closed(object sender, EventArgs e)
        {
            // The sender is cast back to the IMdiChildForm that was registered. Unregistering also
            // unhooks this handler.
            this.UnregisterDependingForm((IMdiChildForm) sender);
        }
        #endregion Events

        #region Menu
        public virtual void ToolbarsManager_ToolClick(IToolbarsManager toolbarsManager, ITool tool)
        {
            if (!this.Enabled) { return; } // Wird auch in MdiParentForm.OnToolClick() und dann per Event hier wieder durchgereicht, wenn MdiChild nicht aktiv ist
            if (MdiManager.ActiveMdiChildForm != this) { return; } // setTimeout feuert weiter, auch wenn Fenster geschlossen bzw. deaktiviert wird
            // Errors from any branch, plug-ins included, are handed to
            // MdiParentForm.OnThreadException instead of escaping the toolbar event.
            try
            {
                // WindowDocked sets Floating to the inverse of the tool's checked state, which
                // UpdateMenuManager keeps as "checked means docked".
                switch (tool.Key)
                {
                    case "FileSaveFavorites":
                        if (this.CanSaveFavorites) { EnvironmentInfo.SaveFavorite(this.FavoritesCaption, this.FavoritesAddress); }
                        break;

                    case "FileClose":
                        this.Close();
                        break;

                    case "WindowDocked":
                        this.Floating = !((IToolState)tool).Checked;
                        break;

                    default:
                        // Unknown keys go to menu plug-ins in order; a plug-in returning false
                        // stops the chain.
                        foreach (IMenuExtension plugIn in PlugIn.GetPlugIns<IMenuExtension>())
                        { if (!plugIn.ProcessMenuClick(this, tool)) { return; } }
                        break;
                }
            }
            catch (Exception ex) { MdiParentForm.OnThreadException(this, new ThreadExceptionEventArgs(ex)); }
        }

        /// <summary>
        /// Wird wird vom ToolbarsManager aufgerufen noch bevor der Tool-Dropdown ausgeführt wird.
        /// </summary>
        /// <param name="toolbarsManager"></param>
        /// <param name="menuTool"></param>
        public virtual void ToolbarsManager_BeforeToolDropdown(IToolbarsManager toolbarsManager, IToolGroup menuTool)
        {
            if (menuTool == null) { return; }

            // A floating window becomes the active form and active MDI child before its menu is
            // rebuilt, so the active-child check in ToolbarsManager_ToolClick passes for it.
            if (this.Floating)
            {
                if (Form.ActiveForm != this) { this.Activate(); }
                if (MdiManager.ActiveMdiChildForm != this) { MdiManager.ActiveMdiChildForm = this; }
            }

            string menuKey = menuTool.Key;
            // Floating: only the listed top-level menus are rebuilt. All non-permanent tools are
            // removed recursively and added again, then the WindowDocked state is refreshed.
            if (Floating)
            {
                // ReSharper disable StringLiteralTypo
                if (new string[]
                {
                    "File",
                    "Edit",
                    "View",
                    "Tools",
                    "Administration",
                    "Development",
                    "Window",
                    "Help"
                }.Contains(menuKey))
                // ReSharper restore StringLiteralTypo
                {
                    toolbarsManager.BeginUpdate();
                    try
                    {
                        _RemoveDynamicMenusRecursive(toolbarsManager, menuTool);
                        _AddDynamicMenusRecursive(toolbarsManager, menuTool, true);
                        this.UpdateMenuManager(this.Floating);
                    }
                    finally { toolbarsManager.EndUpdate(); }
                }
            }
            else
            {
                // Docked: non-permanent items are stripped, one level deep, from this form's own
                // tool with the same key. Dynamic items are then added to the menu that is
                // dropping down.
                if (this.ToolbarsManager.Tools.ContainsKey(menuKey))
                {
                    try
                    {
                        this.ToolbarsManager.BeginUpdate();
                        IToolGroup tool = this.ToolbarsManager.Tools[menuKey] as IToolGroup;
                        if (tool != null)
                        {
                            for (int i = tool.Tools.Count - 1; i >= 0; i--)
                            {
                                ITool subTool = tool.Tools[i];
                                if (!subTool.Permanent) { tool.Tools.Remove(subTool); }
                            }
                        }
                    }
                    finally { this.ToolbarsManager.EndUpdate(); }
                }
                _AddDynamicMenusRecursive(toolbarsManager, menuTool, true);
            }
        }

        private void _RemoveDynamicMenusRecursive(IToolbarsManager toolbarsManager, IToolGroup menuTool)
        {
            // Works bottom-up and backwards, so indices stay valid while items are removed. A
            // permanent tool stays, but its non-permanent children are still removed.
            for (int i = menuTool.Tools.Count - 1; i >= 0; i--)
            {
                ITool subTool = menuTool.Tools[i];
                IToolGroup subMenu = subTool as IToolGroup;
                if (subMenu != null) { _RemoveDynamicMenusRecursive(toolbarsManager, subMenu); }
                if (!subTool.Permanent) { menuTool.Tools.Remove(subTool); }
            }
        }

        private void _AddDynamicMenusRecursive(IToolbarsManager toolbarsManager, IToolGroup menu, bool rootMenu)
        {
            string menuKey = menu.Key;
            // ReSharper disable StringLiteralTypo
            if ((menuKey == "File") && menu.Tools.ContainsKey("FileSaveFavorites"))
            {
                menu.Tools["FileSaveFavorites"].Enabled = this.CanSaveFavorites;
                menu.Tools["FileSaveFavorites"].Visible = this.CanSaveFavorites &&
                                                          (DRADEREXSessionProxy.Parameters.DevelopmentEnabled || DRADEREXSessionProxy.Parameters.PresentationBuild);
            }

            // ProvideMenu runs in both modes; plug-in extension and recursion into submenus happen
            // only while floating.
            this.ProvideMenu(toolbarsManager, menu, this.Floating);
            // ReSharper restore StringLiteralTypo
            if (this.Floating)
            {
                if (!string.IsNullOrEmpty(menuKey))
                {
                    foreach (IMenuExtension plugIn in PlugIn.GetPlugIns<IMenuExtension>())
                    {
                        // A plug-in returning false stops the remaining plug-ins for this menu.
                        if (!plugIn.ExtendMenu(this, menuKey, toolbarsManager, menu.Tools)) { break; }
                    }
                }
                if (menu.Tools != null)
                {
                    foreach (IToolGroup subMenu in menu.Tools.OfType<IToolGroup>())
                    { this._AddDynamicMenusRecursive(toolbarsManager, subMenu, false); }
                }
                // The root menu gets MenuProvider's no-entries placeholder. Submenus are instead
                // hidden when none of their tools is visible.
                if (rootMenu)
                {
                    MenuProvider.AddNoEntriesTool(menu);
                    return;
                }
                menu.Visible = menu.Tools.Any(t => t.Visible);
            }
        }

        /// <summary>
        /// Hook for derived classes to add items to a menu that is dropping down; floating tells
        /// which mode the menu belongs to.
        /// </summary>
        protected virtual void ProvideMenu(IToolbarsManager toolbarsManager, IToolGroup menuTool, bool floating) { }

        protected virtual void InitMenuManager()
        {
            // The component container is created on first use and passed to the menu manager;
            // Dispose releases it.
            if (components == null) { components = new Container(); }
            MenuManager = new MenuManager(this, false, components);
            ((ISupportInitialize)(this.MenuManager)).BeginInit();
            // Configuration is batched between BeginInit and EndInit through ISupportInitialize.
            // The resource names and image lists come from this form's overridable members.
            this.MenuManager.DockWithContainer = this;
            this.MenuManager.XmlResourceAssembly = this.GetType().Assembly;
            this.MenuManager.StringResourceName = this.StringResourceName;
            this.MenuManager.ToolbarStyle = ToolbarStyle.Default;
            this.MenuManager.XmlResourceName = this.XmlMenuResourceName;
            this.MenuManager.ImageListLarge = this.MenuImageListLarge;
            this.MenuManager.ImageListSmall = this.MenuImageListSmall;
            ((ISupportInitialize)(this.MenuManager)).EndInit();
            // Animation and style are copied from the shared MenuProvider toolbar so child menus
            // match it.
            this.ToolbarsManager = this.MenuManager.ToolbarsManager;
            this.ToolbarsManager.MenuAnimationStyle = MenuProvider.ToolbarsManager.MenuAnimationStyle;
            this.ToolbarsManager.Style = MenuProvider.ToolbarsManager.Style;
            this.ToolbarsManager.Visible = (!this.HideMenu);

            // Hooks the handler pair for the current mode, the same pairing ChangeFloating swaps
            // and OnFormClosed removes.
            if (this.Floating)
            {
                this.ToolbarsManager.ToolClick += this.ToolbarsManager_ToolClick;
                this.ToolbarsManager.BeforeToolDropdown += this.ToolbarsManager_BeforeToolDropdown;
            }
            else
            {
                this.ToolbarsManager.ToolClick += MdiParentForm.ToolbarsManager_ToolClick;
                this.ToolbarsManager.BeforeToolDropdown += MdiParentForm.ToolbarsManager_BeforeToolDropdown;
            }
        }

        public virtual void UpdateMenuManager()
        {
            try
            {
                // Public variant that wraps the update in BeginUpdate/EndUpdate.
                this.ToolbarsManager.BeginUpdate();
                this.UpdateMenuManager(this.Floating);
            }
            finally { this.ToolbarsManager.EndUpdate(); }
        }

        protected virtual void UpdateMenuManager(bool floating)
        {
            // Rebuilds the menu manager if Dispose cleared it or it was never created.
            if (this.MenuManager == null) { this.InitMenuManager(); }
            // ToolClick is switched off while the WindowDocked state is written, so setting
            // Checked cannot raise a click that would change Floating again. The previous enabled
            // state is restored in finally.
            bool eventEnabled = this.ToolbarsManager.GetEventEnabled(ToolbarEventId.ToolClick);
            try
            {
                this.ToolbarsManager.SetEventEnabled(ToolbarEventId.ToolClick, false);
                if (floating)
                {
                    // Floating: WindowDocked is enabled only when the window is not always
                    // floating and switching is allowed. Docked: only CanChangeFloating applies.
                    // In both cases Checked means docked.
                    if (this.ToolbarsManager.Tools.ContainsKey("WindowDocked"))
                    {
                        this.ToolbarsManager.Tools["WindowDocked"].Enabled = (!this.AlwaysFloating && this.CanChangeFloating);
                        ((IToolState)this.ToolbarsManager.Tools["WindowDocked"]).Checked = (!this.Floating);
                    }
                }
                else if (this.ToolbarsManager.Tools.ContainsKey("WindowDocked"))
                {
                    this.ToolbarsManager.Tools["WindowDocked"].Enabled = CanChangeFloating;
                    ((IToolState)this.ToolbarsManager.Tools["WindowDocked"]).Checked = (!this.Floating);
                }
            }
            finally { this.ToolbarsManager.SetEventEnabled(ToolbarEventId.ToolClick, eventEnabled); }
        }

        protected virtual void OnFloatingChanged(bool floating)
        {
            // Raised by the Floating setter after ChangeFloating has returned.
            if (FloatingChanged != null) { FloatingChanged(this, floating); }
        }

        public event MdiChildFormFloatingChangedEventHandler FloatingChanged;
        #endregion Menu

        #region Navigation/Favoriten
        /// <summary>
        /// Used by CanChangeFloating, Store, and the tab-group calls in ChangeFloating.
        /// </summary>
        public virtual string TabGroupName { get; set; }
        public virtual TabDockPosition TabGroupDockPosition { get; set; }
        public virtual bool CanSaveFavorites
        {
            // Favourites need a non-empty FavoritesAddress; the system-independent variant applies
            // the same test.
            get { return (!string.IsNullOrEmpty(this.FavoritesAddress)); }
        }
        public virtual bool CanSaveFavoritesSystemIndependent
        {
            get { return (!string.IsNullOrEmpty(this.FavoritesAddress)); }
        }
        public virtual string FavoritesCaption { get { return this.Text; } }
        public virtual string FavoritesAddress
        {
            get
            {
                string address = this.Address;
                if (!string.IsNullOrEmpty(address))
                {
                    // Der Request-Teil (?...) der Adresse wird nicht gespeichert.
                    int requestIndex = address.IndexOf('?');
                    // The part from the first '?' onwards is dropped, so "abc?id=7" becomes "abc".
                    // A '?' at index 0 leaves the address whole.
                    if (requestIndex > 0) { address = address.Substring(0, requestIndex); }
                }
                return address;
            }
        }
        public virtual string SystemIndependentAddress { get { return this.FavoritesAddress; } }

        public string Title
        {
            get { return this.Text; }
            protected set
            {
                // Only a real change updates Text and notifies the callbacks.
                if (this.Text != value)
                {
                    this.Text = value;
                    this.OnTitleChanged(value);
                }
            }
        }
        public virtual string Address
        {
            // Never null: an unset address reads as an empty string.
            get { return _address ?? string.Empty; }
            protected set
            {
                if (_address != value)
                {
                    _address = value;
                    // Resets serviceIdent, if changed on document change. The new ident will be registered later
                    if (!string.IsNullOrEmpty(_address) &&
                        (_address.StartsWith("draderex:", StringComparison.InvariantCultureIgnoreCase) || _address.StartsWith("amsdoc:", StringComparison.InvariantCultureIgnoreCase)))
                    { this.ServiceIdent = DraderexUrl.CreateEx(_address).Service; }
                    // Callbacks hear about the change after ServiceIdent has been updated, so they
                    // already see the new service.
                    OnAddressChanged(value);
                }
            }
        }
        public virtual string AddressCaption { get { return this.Address; } }

        protected List<INavigationContainerCallback> Callback
        {
            get { return _callback; }
            set { _callback = value; }
        }

        public void RegisterCallback(INavigationContainerCallback callback)
        {
            // Duplicate callbacks are ignored, and unregistering an unknown callback does nothing.
            if (!_callback.Contains(callback)) { _callback.Add(callback); }
        }
        public void UnregisterCallback(INavigationContainerCallback callback)
        {
            if (_callback.Contains(callback)) { _callback.Remove(callback); }
        }

        protected virtual void OnTitleChanged(string newTitle)
        {
            // Each notifier iterates over a snapshot, so a callback may register or unregister
            // during notification without breaking the loop.
            foreach (var callback in _callback.ToArray())
            { callback.TitleChanged(this, newTitle); }
        }
        protected virtual void OnAddressChanged(string newAddress)
        {
            foreach (var callback in _callback.ToArray())
            { callback.AddressChanged(this, newAddress); }
        }
        protected virtual void OnBeforeNavigate(string address)
        {
            foreach (var callback in _callback.ToArray())
            { callback.BeforeNavigate(this, address); }
        }
        protected virtual void OnNavigateCompleted(string address)
        {
            foreach (var callback in _callback.ToArray())
            { callback.NavigateCompleted(this, address); }
        }
        protected virtual void OnNavigateError(string address)
        {
            foreach (INavigationContainerCallback callback in _callback.ToArray())
            { callback.NavigateError(this, address); }
        }
        protected virtual void OnDocumentCompleted()
        {
            foreach (var callback in _callback.ToArray())
            { callback.DocumentCompleted(this); }
        }
        protected virtual void OnCommandStateChanged()
        {
            foreach (var callback in _callback.ToArray())
            { callback.CommandStateChanged(this); }
        }
        #endregion Navigation/Favoriten
        #endregion Virtual

        #region Explicit Interface Implementation
        /// <summary>
        /// Maps IMdiChildForm onto the Form members; Show calls base.Show directly.
        /// </summary>
        void IMdiChildForm.Show() { base.Show(); }
        void IMdiChildForm.Close() { this.Close(); }
        void IMdiChildForm.Activate() { this.Activate(); }
        Icon IMdiChildForm.Icon { get { return this.Icon; } set { this.Icon = value; }}

        /// <summary>
        /// The interface events forward to the Form events, so the Closed subscription in
        /// RegisterDependingForm is an ordinary Form.Closed handler.
        /// </summary>
        event EventHandler IMdiChildForm.Closed { add { this.Closed += value;} remove { this.Closed -= value;} }
        event FormClosingEventHandler IMdiChildForm.FormClosing { add { this.FormClosing += value; } remove { this.FormClosing -= value; } }
        event FormClosedEventHandler IMdiChildForm.FormClosed { add { this.FormClosed += value; } remove { this.FormClosed -= value; } }
        #endregion Explicit Interface Implementation

        #endregion Abstract, Virtual, protected, public, Properties, Methods
    }
}
