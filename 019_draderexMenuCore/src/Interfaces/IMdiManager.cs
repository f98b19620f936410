using DRADEREX.Win32;
using draderex.Menu.Core.Toolbar;
using System.Windows.Forms;
using System.Xml;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Plugin interface for providing MDI functionality to sub-windows.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This singleton plugin hosts instances of <see cref="IMdiChildForm"/>.
    /// </para>
    /// <para>
    /// Use of this plugin interface outside DRADEREX main form requires a valid DRADEREX session context.
    /// </para>
    /// </remarks>
    ///
    [PlugInSingleInstance]
    public interface IMdiManager : IPlugIn
    {
        #region Properties

        /// <summary>
        /// Gets or sets the DRADEREX MDI parent form.
        /// </summary>
        Form MdiParent { get; set; }

        /// <summary>
        /// Gets the active MDI child form.
        /// </summary>
        /// <value>The window that is currently maximized or activated when there'no maximized window
        /// or <c>NULL</c> if there's no MDI child window.</value>
        /// <remarks>
        /// Setting this value activates an MdiChild window (.Net restriction) or
        /// one of the floating windows.
        /// </remarks>
        IMdiChildForm ActiveMdiChildForm { get; set; }

        /// <summary>
        /// Gets an array of child forms rendered floating.
        /// </summary>
        /// <value>An array of forms.</value>
        IMdiChildForm[] FloatingChildForms { get; }

        /// <summary>
        /// Gets an array of child forms docked to the DRADEREX window.
        /// </summary>
        /// <value>An array of forms.</value>
        IMdiChildForm[] DockedChildForms { get; }

        /// <summary>
        /// Gets an array of all child forms.
        /// </summary>
        /// <value>An array of forms.</value>
        IMdiChildForm[] AllChildForms { get; }

        /// <summary>
        /// Gets a value indicating whether window state is currently being restored.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if window state is currently being restored; otherwise, <c>false</c>.
        /// </value>
        bool IsRestoring { get; }

        /// <summary>
        /// Gets a value indicating whether the window title shall show the service's hierarchy.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the window title shall show the service's hierarchy; otherwise, <c>false</c>.
        /// </value>
        bool ShowServiceHierarchyOnTitle { get; }

        /// <summary>
        /// Gets a value indicating whether the currently active tabgroup is displayed maximized.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the currently active tabgroup is maximized; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// For this property to have an effect the plugin must discover the availability of the feature via <see cref="HasMultipleTabGroups"/>.
        /// </remarks>
        bool IsActiveTabGroupMaximized { get; set; }

        /// <summary>
        /// Gets a value indicating whether the current layout contains more than one tabgroup.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the current layout contains more then one tabgroup; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// If the value is true, then multiple tabgroup stuff is available (e.g. IsActiveTabGroupMaximized).
        /// </remarks>
        bool HasMultipleTabGroups { get; }

        /// <summary>
        /// Gets how depended DRADEREX windows are opened.
        /// </summary>
        /// <value>How depended DRADEREX windows are opened.</value>
        DependentWindowOpenMode DependentWindowOpenMode { get; }
        #endregion

        /// <summary>
        /// Closes all windows.
        /// </summary>
        void CloseAllWindows();

        /// <summary>
        /// Focus MDI child window.
        /// </summary>
        void FocusMdiChild();

        /// <summary>
        /// Focus MDI child window.
        /// </summary>
        /// <param name="child">The child.</param>
        void FocusMdiChild(IMdiChildForm child);

        /// <summary>
        /// Registers a floating child window.
        /// </summary>
        /// <param name="child">The child.</param>
        void RegisterFloatingChildForm(IMdiChildForm child);

        /// <summary>
        /// Unregisters a floating child window.
        /// </summary>
        /// <param name="child">The child.</param>
        void UnregisterFloatingChildForm(IMdiChildForm child);

        /// <summary>
        /// Hides the floating windows temporarily.
        /// </summary>
        void HideFloatingChildForms();

        /// <summary>
        /// Displays hidden floating windows.
        /// </summary>
        void ShowFloatingChildForms();

        /// <summary>
        /// Check detail width. If it exceedes the given maximum, shrink appropriately.
        /// </summary>
        void CheckAutoDetailWidth();

        /// <summary>
        /// Performs actions after a depended window has been opened
        /// </summary>
        /// <param name="child">The dependend form</param>
        void DependentMdiChildOpened(IMdiChildForm child);

        /// <summary>
        /// Stores the configuration in a XML document.
        /// </summary>
        /// <returns>the XML document containing the configuration data.</returns>
        XmlElement Store(XmlDocument xmlParent);

        /// <summary>
        /// Restores the configuration from a XML document.
        /// </summary>
        /// <param name="xmlConfig">the XML document containing the configuration data.</param>
        void Restore(XmlElement xmlConfig);

        #region Events

        /// <summary>
        /// Both events send the affected child as an explicit argument, so handlers need not cast
        /// the sender.
        /// </summary>
        event MdiChildTabMouseDoubleClickHandler MdiChildTabMouseDoubleClick;
        event MdiChildClosedHandler MdiChildClosed;
        #endregion

        /// <summary>
        /// Tells callers whether the dockable control pane workaround is on, so they can adjust.
        /// </summary>
        bool DockableControlPaneWorkaroundActive { get; }

        /// <summary>
        /// Maps an DRADEREX document handle to the browser child that shows it.
        /// </summary>
        IMdiChildBrowserForm GetMdiChildFromDraderexHandle(int draderexHandle);

        /// <summary>
        /// Named tab groups are addressed through ActivateTabGroup; the flag tells whether that
        /// navigation is on.
        /// </summary>
        bool NamedTabGroupNavigationEnabled { get; }

        /// <summary>
        /// LegacyUIEnabled and FaceliftUIEnabled are separate flags, so callers must test each one
        /// and not infer one from the other.
        /// </summary>
        bool LegacyUIEnabled { get; }

        /// <summary>
        /// Activates the tab group with the given name; it relates to
        /// NamedTabGroupNavigationEnabled.
        /// </summary>
        void ActivateTabGroup(string name);

        /// <summary>
        /// The target group is taken from the form's TabGroupName and TabGroupDockPosition.
        /// </summary>
        void MoveChildFormToTabGroup(IMdiChildForm childForm);
        /// <summary>
        /// When true, tool windows are hidden while the start page shows.
        /// </summary>
        bool HideToolWindowsOnStartPage { get; }
        
        bool FaceliftUIEnabled { get; }

    }

    /// <summary>
    /// Raised after a child has closed; the child is passed in so handlers can drop their
    /// references to it.
    /// </summary>
    public delegate void MdiChildClosedHandler(object sender, IMdiChildForm mdiChild);

    public delegate void MdiChildTabMouseDoubleClickHandler(object sender, IMdiChildForm mdiChild);
}
