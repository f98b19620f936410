using draderex.Menu.Core.Foundation;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Interface for MDI child window.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Register instances of the interface
    /// in DRADEREX MDI manager via <see cref="draderex.Menu.Core.Interfaces.IMdiManager.RegisterFloatingChildForm"/>.
    ///</para>
    /// </remarks>
    public interface IMdiChildForm : IWin32Window
    {
        /// <summary>
        /// Title of the window.
        /// </summary>
        /// <value>The title of the window.</value>
        /// <remarks>
        /// Represents the title of the window as shown in the window's title bar and the taskbar.
        /// </remarks>
        string Text { get; }

        /// <summary>
        /// Address of the window.
        /// </summary>
        /// <value>The address of the window.</value>
        /// <remarks>
        /// <para>
        /// The address is a identifier for the window.
        /// </para>
        /// <para>
        /// If the window is a DRADEREX reader window that displays a document,
        /// the address is <c> "DRADEREX://&lt;draderexHandle&gt;/&lt;client&gt;" </c>
        /// which equals the address of the document.
        /// </para>
        /// <para>
        /// The address of a browser window is the current URL.
        /// </para>
        /// </remarks>
        string Address { get; }

        /// <summary>
        /// Address of the window as shown in the window's address bar.
        /// </summary>
        /// <value>The address caption.</value>
        /// <remarks>
        /// The address caption is a user friendly alternative representation of the window address.
        /// </remarks>
        string AddressCaption { get; }
        /// <summary>
        /// When true, the window closes without asking the user first.
        /// </summary>
        bool DoNotAskOnClosing { get; set; }

        /// <summary>
        /// Gets a value indicating whether this window is currently closing.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the window is currently closing; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This property is intended to be queried by other forms in response to their <see cref="FormClosing"/> event
        /// in order to ensure that this DRADEREX MDI child window's <see cref="FormClosing"/> event
        /// was triggered before their own <see cref="Form.FormClosing"/> event.
        /// </remarks>
        bool IsClosing { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this window is rendered floating.
        /// </summary>
        /// <value><c>true</c> if window is floating; otherwise, <c>false</c>.</value>
        bool Floating { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance can change floating state.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance can change floating state; otherwise, <c>false</c>.
        ///</value>
        /// <remarks>
        /// This window can change it's floating state if it is allowed to be rendered floating.
        /// When this value is <c>false</c>, the <see cref="Floating"/> property cannot be set to <c>true</c>.
        /// </remarks>
        bool CanChangeFloating { get; }

        /// <summary>
        /// Gets or sets a value indicating whether rendering floating is always forced.
        /// </summary>
        /// <value>
        /// <c>true</c> if rendering floating is forced; otherwise, <c>false</c>.
        /// </value>
        bool AlwaysFloating { get; set; }

        /// <summary>
        /// Gets the parent browser window if any.
        /// </summary>
        /// <value>The parent browser.</value>
        IMdiChildForm ParentBrowser { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the contol is browser-controlled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the form is browser-controlled; otherwise, <c>false</c>.
        /// </value>
        bool ParentBrowserControlled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user is allowed to resize the control.
        /// </summary>
        /// <value>
        /// false if the control can be resized by the parent browser, e.g.
        /// </value>
        bool NoUserResize { get; set; }

        /// <summary>
        /// Activates the window and the browser document.
        /// </summary>
        /// <remarks>
        /// This method also performs <see cref="Activate"/>.
        /// </remarks>
        void FocusBrowser();

        /// <summary>
        /// Gets the window's parent window.
        /// </summary>
        /// <value>The window's parent window.</value>
        IntPtr ParentWindow { get; }

        /// <summary>
        /// Resets the titlepath of document hosted by the window.
        /// </summary>
        void ResetDocumentStates();

        /// <summary>
        /// Registers a dependent &amp; embedded form that needs this form's document.
        /// </summary>
        /// <param name="form">The window instance.</param>
        /// <remarks>
        /// The remote-controlled DRADEREX library
        /// might dispose this window if the form has been unregistered by then.
        /// </remarks>
        void RegisterDependingForm(IMdiChildForm form);

        /// <summary>
        /// Gets the service identifier.
        /// </summary>
        /// <value>The service identifier set via <see cref="RegisterServiceIdent(string,string)"/>.</value>
        /// <example>
        /// Used by DRADEREXLink to determin whether highlighting, linking etc. is needed.
        /// </example>
        string ServiceIdent { get; }

        /// <summary>
        /// Gets the service identifier 2.
        /// </summary>
        /// <value>The service identifier 2 set via <see cref="RegisterServiceIdent(string,string)"/>.</value>
        string ServiceIdent2 { get; }

        /// <summary>
        /// Unregisters a dependent &amp; embedded form that formerly needed this form's document.
        /// </summary>
        /// <param name="form">The window instance.</param>
        void UnregisterDependingForm(IMdiChildForm form);

        /// <summary>
        /// Gets service's context identifier.
        /// </summary>
        /// <value>The service context identifier set via <see cref="RegisterServiceLink(string,string,bool,bool)"/> .</value>
        string ServiceContextIdent { get; }

        /// <summary>
        /// Gets the identifier to the window's parent window.
        /// </summary>
        /// <value>The service context identifier set via <see cref="RegisterServiceLink(string,string,bool,bool)"/> .</value>
        string ParentIdent { get; }

        /// <summary>
        /// Guid identifying this window.
        /// </summary>
        Guid WindowId { get; }

        /// <summary>
        /// If embedded, the guid of the parent.
        /// </summary>
        Guid ParentWindowId { get; }

        /// <summary>
        /// The DRADEREXLink linktable;
        /// </summary>
        string LinkTable { get; }

        /// <summary>
        /// <c>true</c> if the link is dynamic, ie supports dynamic expansion lists for dependent fields.
        /// </summary>
        bool DynamicLink { get; }

        /// <summary>
        /// <c>true</c> if the link shall be refreshed after saving
        /// </summary>
        bool AutoRefreshLink { get; }
        /// <summary>
        /// The tab group this window belongs to, together with its dock position;
        /// IMdiManager.MoveChildFormToTabGroup takes the form alone, so these two properties carry
        /// the target.
        /// </summary>
        string TabGroupName { get; set; }
        TabDockPosition TabGroupDockPosition { get; set; }

        /// <summary>
        /// Registers an ident for the document shown. Used to determine whether
        /// the form can act as master form for synchronization. Example: AMSLINK
        /// Use ApplicationServerIdentificationFlag.DontUse as application server
        /// identification flag in NavigationInfo.
        /// </summary>
        /// <param name="serviceIdent">Ident of the application service</param>
        /// <param name="serviceIdent2">Secondary ident of the application service</param>
        /// <seealso cref="DRADEREX.Win32.IAMSSession.CreateDocument(DRADEREX.Win32.ClientInfo, DRADEREX.Win32.NavigationInfo)"/>
        void RegisterServiceIdent(string serviceIdent, string serviceIdent2);

        /// <summary>
        /// Registers window as a sub-window of another window. Used to determine
        /// whether the form can act as slave form for synchronization
        /// </summary>
        /// <param name="parentIdent">Ident of the parent window window</param>
        /// <param name="linkTable">The link table.</param>
        /// <param name="dynamicLink">if set to <c>true</c> [dynamic link].</param>
        void RegisterServiceLink(string parentIdent, string linkTable, bool dynamicLink, bool autoRefresh);

        /// <summary>
        /// Stores current state of this window.
        /// </summary>
        /// <returns>Opaque state</returns>
        MdiChildPersistInfo Store();

        /// <summary>
        /// Store should be called only when this is true; a window that cannot persist its state is
        /// left out when the layout is saved.
        /// </summary>
        bool CanStore { get; }

        /// <summary>
        /// Restores a child form/parent form relationship
        /// </summary>
        /// <param name="childForm">Child form whose parent is this form</param>
        void RestoreParentChildRelationship(IMdiChildForm childForm);


        /// <summary>
        /// Retrieves client bounds used to calculate the actual window boundaries during floating.
        /// </summary>
        /// <returns>Returns the client bounds or <c>NULL</c> if not specified.</returns>
        /// <remarks>Only valid when floating is possible.</remarks>
        WorkspaceBoundsInfo GetClientBounds();
        #region Events

        /// <summary>
        /// Event raised when this window has changed to display floating or docked.
        /// </summary>
        event MdiChildFormFloatingChangedEventHandler FloatingChanged;
        #endregion

        #region System.Windows.Forms.Form

        /// <summary>
        /// Gets the underlying <see cref="Form"/> object.
        /// </summary>
        /// <value>The native <see cref="Form"/> this instance encapsulates.</value>
        /// <remarks>
        /// This <see cref="Form"/> can be used to set properties that reflect the window's
        /// appearance which is rendered by the window manager, f.i. <see cref="Form.WindowState"/>.
        /// </remarks>
        Form Form { get; }

        /// <summary>
        /// Activates the window and allows to set the initial visibility and window state.
        /// </summary>
        void Show();

        /// <summary>
        /// Determines whether the form view can be closed. Checks for
        /// unsaved content, etc.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if form can be closed, otherwise <c>false</c>
        /// </returns>
        bool QueryClose();

        /// <summary>
        /// Initiate a close of the form window.
        /// </summary>
        void Close();

        #region Event handlers

        /// <summary>
        /// Occurs when this window closes, before it cannot be breaked.
        /// </summary>
        /// <seealso cref="Form.Closed"/>
        [Browsable(false)]
        event EventHandler Closed;

        /// <summary>
        /// Occurs when this window is closing, can be breaked.
        /// </summary>
        /// <seealso cref="Form.FormClosing"/>
        [Browsable(false)]
        event FormClosingEventHandler FormClosing;

        /// <summary>
        /// Occurs when after this window has been closed.
        /// </summary>
        /// <seealso cref="Form.FormClosed"/>
        [Browsable(false)]
        event FormClosedEventHandler FormClosed;

        #endregion

        /// <summary>
        /// Activates this form.
        /// </summary>
        /// <remarks>
        /// When the form is rendered floating on another monitor, but can't be activated,
        /// because it's owner is being showen modal.
        /// </remarks>
        void Activate();

        #endregion

        #region System.Drawing.Form

        /// <summary>
        /// Same signature as Form.Icon, so an implementation wrapping a Form can forward to it.
        /// </summary>
        Icon Icon { get; set; }
        #endregion
    }

    /// <summary>
    /// Handler for changes of the floating state of an MDI child window.
    /// </summary>
    /// <param name="form">The MDI child window.</param>
    /// <param name="floating"><c>true</c> if the window is now floating.</param>
    public delegate void MdiChildFormFloatingChangedEventHandler(IMdiChildForm form, bool floating);

    /// <summary>
    /// Dock position of a tab group.
    /// </summary>
    public enum TabDockPosition
    {
        /// <summary>
        /// Auto is 0, the default value of the enum, so a TabGroupDockPosition that was never set
        /// reads as Auto.
        /// </summary>
        Auto = 0,
        Top = 1,
        Left = 2,
        Right = 3,
        Bottom = 4,
        None = Auto
    }
}
