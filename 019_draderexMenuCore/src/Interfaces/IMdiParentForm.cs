using draderex.Menu.Core.Foundation;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Plugin interface for the DRADEREX MDI parent form.
    /// </summary>
    [PlugInSingleInstance]
    public interface IMdiParentForm : IWin32Window, IMenuContainer, IPlugIn
    {
        #region Navigation

        /// <summary>
        /// Navigates to the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="flags">Navigation options.</param>
        /// <returns>The active child.</returns>
        IMdiChildForm BrowserNavigate(string url, BrowserNavigateFlag flags);

        /// <summary>
        /// Navigates to the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="flags">Navigation options.</param>
        /// <param name="hwndParent">Window handle of the parent window.</param>
        /// <returns>The active child.</returns>
        IMdiChildForm BrowserNavigate(string url, BrowserNavigateFlag flags, IntPtr hwndParent);

        /// <summary>
        /// Navigates to a predefined internal DRADEREX target.
        /// </summary>
        /// <param name="target">The predefined target.</param>
        /// <param name="flags">Navigation options.</param>
        /// <returns>The active child.</returns>
        IMdiChildForm BrowserNavigate(NavigationTarget target, BrowserNavigateFlag flags);

        /// <summary>
        /// Navigates to a predefined internal DRADEREX target or in a new browser window.
        /// </summary>
        /// <param name="target">The predefined target.</param>
        /// <param name="flags">Navigation options.</param>
        /// <param name="hwndParent">Window handle of the parent window.</param>
        /// <returns>The active child. <c>NULL</c> if a new window has been opened.</returns>
        [Obsolete("Method IMdiParentForm.BrowserNavigate will shortly not support this invocation parameter combination anymore.")]
        IMdiChildForm BrowserNavigate(NavigationTarget target, BrowserNavigateFlag flags, IntPtr hwndParent);

        /// <summary>
        /// Gets an existing browser instance for reconfiguration.
        /// </summary>
        /// <param name="url">The URL to set on the returned instance.</param>
        /// <returns>The IMdiChildForm created.</returns>
        /// <remarks>
        /// <para>
        /// This method is only valid within
        /// context of ant DRADEREX OnBeforeNavigateEx callbacks.
        /// When called, DRADEREX expects that the calling code configures the
        /// the browser before DRADEREX initiates its navigation procedure.
        /// </para>
        /// <para>
        /// DRADEREX may recycle an existing browser if the url match some certain
        /// criteria, e.g. the request comes from a startup sequence.
        /// DRADEREX initiates the URL navigation after all navigation plugins have
        /// completed their work, DRADEREX will then navigate the browser to the URL
        /// the plugin specified.
        /// </para>
        /// </remarks>
        /// <exception cref="DRADEREX.Win32.ApplicationException">
        /// The method has not been called within the context of an OnBeforeNavigateEx callback or
        /// the url contains action items that cannot be processed by the recycled instance.
        /// </exception>
        IMdiChildForm GetBrowserForReconfiguration(string url);

        #endregion

        /// <summary>
        /// Updates the window title.
        /// </summary>
        void UpdateWindowTitle();

        /// <summary>
        /// Home-URL
        /// </summary>
        string HomeUrl { get; }

        /// <summary>
        /// Access denied URL
        /// </summary>
        string AccessDeniedUrl { get; }

        #region Browser Refresh State

        /// <summary>
        /// Returns the refresh state the parent keeps for this browser child.
        /// </summary>
        BrowserRefreshState GetBrowserRefreshState(IMdiChildBrowserForm browser);
        /// <summary>
        /// Passes the character to the form's dialog character processing; the return tells whether
        /// it was handled.
        /// </summary>
        bool CallProcessDialogChar(char charCode);
        /// <summary>
        /// Its signature matches ThreadExceptionEventHandler, so it can be hooked to
        /// Application.ThreadException.
        /// </summary>
        void OnThreadException(object sender, ThreadExceptionEventArgs e);
        #endregion

        #region System.Windows.Forms.Form

        /// <summary>
        /// Gets the underlying <see cref="System.Windows.Forms.Form"/> object.
        /// </summary>
        /// <returns>The object this instance encapsulates.</returns>
        Form Form { get; }

        /// <summary>
        /// Retrieves the active child MDI form.
        /// </summary>
        /// <returns>A Form that represents the current active MDI child form, or <c>null</c> if there are no child forms.</returns>
        Form ActiveMdiChild { get; }

        /// <summary>
        /// Gets or sets the icon for the <see cref="Form"/>.
        /// </summary>
        /// <value>The icon shown in the title bar of the <see cref="Form"/>, or
        /// <c>null</c> if none is set.</value>
        /// <remarks>Accessing the Icon can consume large system resources.</remarks>
        Icon Icon { get; set; }

        #endregion

        /// <summary>
        /// Gets the actual size of the MDI client window.
        /// </summary>
        /// <value>The actual size of the MDI client.</value>
        Size MdiClientSize { get; }

        /// <summary>
        /// Gets the Synchronization Context of the main form.
        /// </summary>
        SynchronizationContext SynchronizationContext { get; }
    }
}
