namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// The common navigation surface of browsers and readers; listeners register an
    /// INavigationContainerCallback to get title, address and navigation events.
    /// </summary>
    public interface INavigationContainer
    {
        #region Properties

        /// <summary>
        /// Gets the page title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the address of the container document.
        /// </summary>
        /// <remarks>
        /// For DRADEREX readers this is the DRADEREX document address.
        /// For browser containers, this is the address.
        /// </remarks>
        string Address { get; }

        /// <summary>
        /// Gets the displayed address
        /// </summary>
        string AddressCaption { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Registers a callback method.
        /// </summary>
        /// <param name="callback">The callback.</param>
        void RegisterCallback(INavigationContainerCallback callback);

        /// <summary>
        /// Unregisters a callback method.
        /// </summary>
        /// <param name="callback">The callback.</param>
        void UnregisterCallback(INavigationContainerCallback callback);
        #endregion
    }
}
