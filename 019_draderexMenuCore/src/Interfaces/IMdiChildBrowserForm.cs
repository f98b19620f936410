using DRADEREX.Win32;
using System;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Interface for browser MDI child window.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Extends <see cref="IMdiChildForm"/> with browser specific functionality.
    /// </para>
    /// <para>
    /// Register this interface instance in DRADEREX MDI manager
    /// via <see cref="draderex.Menu.Core.Interfaces.IMdiManager.RegisterFloatingChildForm"/>.
    /// </para>
    /// </remarks>
    public interface IMdiChildBrowserForm : IMdiChildForm
    {
        /// <summary>
        /// Flag indicating whether browsing back (like URL history) is possible.
        /// </summary>
        bool CanNavigateBack { get; }

        /// <summary>
        /// Flag indicating whether browsing forward is possible.
        /// </summary>
        bool CanNavigateForward { get; }

        /// <summary>
        /// Navigate to the specified URL.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="newWindow">if set to <c>true</c> [new window].</param>
        void Navigate(string url, bool newWindow);

        /// <summary>
        /// Navigate to the specified URL.
        /// </summary>
        /// <param name="url">The url.</param>
        void Navigate(string url);

        /// <summary>
        /// Refreshes the current page.
        /// </summary>
        void RefreshBrowser();

        /// <summary>
        /// Gets or sets the size of the text on the current page.
        /// </summary>
        TextSize TextSize { get; set; }

        /// <summary>
        /// Gets a value indicating whether text size setting is available.
        /// </summary>
        bool TextSizeAvailable { get; }

        /// <summary>
        /// Determines the reader's current document.
        /// </summary>
        /// <returns>
        /// The docuemnt of the specific type currently displayed by the reader.
        /// <c>null</c> is returned if the current document is not of the the specified type.
        /// </returns>
        /// <typeparam name="TDocument">The expected document type.</typeparam>
        TDocument GetCurrentDocument<TDocument>() where TDocument : class;

        /// <summary>
        /// Gets the current DRADEREX document.
        /// </summary>
        IAMSDocument CurrentDRADEREXDocument { get; }

        /// <summary>
        /// Navigates back in the history of the browser,
        /// as if the browser's back button was pressed.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Navigates forward in the history of the browser,
        /// as if the browser's forward button was pressed.
        /// </summary>
        void GoForward();

        /// <summary>
        /// Cancels loading of the current document,
        /// as if the browser's stop button was pressed.
        /// </summary>
        void Stop();

        /// <summary>
        /// Increases the text size.
        /// </summary>
        void IncreaseTextSize();

        /// <summary>
        /// Gets the title path.
        /// </summary>
        /// <returns></returns>
        string[] GetTitlePath();

        /// <summary>
        /// Registers/Unregisters the browser Document as OLE drop target for the given window.
        /// </summary>
        /// <param name="hwnd">The window handle, i.e. the OLE drop target.</param>
        /// <param name="register">Register or unregister flag.</param>
        void RegisterDropTarget(IntPtr hwnd, bool register);

        /// <summary>
        /// Switches this window's browser control into browser mode; the existing docs give no more
        /// than the name does.
        /// </summary>
        void RegisterAsBrowser();
    
        /// <summary>
        /// Gets the toolbars manager associated with this form.
        /// </summary>
        /// <value>The toolbars manager.</value>
        IToolbarsManager ToolbarsManager { get; }
    }

    /// <summary>
    /// Raised with both the replaced and the replacing browser form so a listener can detach from
    /// the old instance and attach to the new one.
    /// </summary>
    public delegate void MdiChildBrowserFormInstanceChangedEventHandler(IMdiChildBrowserForm oldInstance, IMdiChildBrowserForm newInstance);

    /// <summary>
    /// Text size of a browser page.
    /// </summary>
    public enum TextSize
    {
        /// <summary>
        /// The values climb from 0 to 4, so code may step TextSize by one; stepping past Largest
        /// (4) leaves the defined range.
        /// </summary>
        Smallest = 0,
        Smaller = 1,
        Medium = 2,
        Larger = 3,
        Largest = 4
    }
}
