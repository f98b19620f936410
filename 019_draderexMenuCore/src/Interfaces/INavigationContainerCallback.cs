using System.Linq;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Interface for classes that listen to <see cref="INavigationContainer"/> events.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Register instances implementing this interface in INavigationContainer instances
    /// to receive navigation  events. This will allow them to update their own state,
    /// for example by updating the enabled/disabled state of menu items.
    /// </para>
    /// <para>
    /// Don't assign instances you pass to container or retrieved from container.
    /// This could lead to memory leaks. 
    /// </para>
    /// </remarks>
    public interface INavigationContainerCallback
    {
        /// <summary>
        /// Notification event for changes of the navigation title.
        /// </summary>
        /// <param name="container">The container where the event occured.</param>
        /// <param name="newTitle">The new title that has been set.</param>
        void TitleChanged(INavigationContainer container, string newTitle);

        /// <summary>
        /// Notification event for changes of the navigation address.
        /// </summary>
        /// <param name="container">The container where the event occured.</param>
        /// <param name="newAddress">The new address that has been set.</param>
        void AddressChanged(INavigationContainer container, string newAddress);

        /// <summary>
        /// Notification event for navigating to another address, before navigation has started.
        /// </summary>
        /// <param name="container">The container where the event occured.</param>
        void BeforeNavigate(INavigationContainer container, string address);

        /// <summary>
        /// Notification event for navigating to another address, after navigation has completed successfully.
        /// </summary>
        /// <param name="container">The container where the event occured.</param>
        void NavigateCompleted(INavigationContainer container, string address);

        /// <summary>
        /// Notification event for navigating to another address, after navigation has failed.
        /// </summary>
        /// <param name="container">The container where the event occured.</param>
        void NavigateError(INavigationContainer container, string address);

        /// <summary>
        /// Notification event for signling that the browser or viewer document has
        /// completed rendering this time.
        /// </summary>
        /// <param name="container">The container where the event occured.</param>
        void DocumentCompleted(INavigationContainer container);

        /// <summary>
        /// Notification event for signling that the browser or viewer document has
        /// changed availability of commands, f.i. when navigating back and forth
        /// </summary>
        /// <param name="container">The container where the event occured.</param>
        void CommandStateChanged(INavigationContainer container);
    }
}
