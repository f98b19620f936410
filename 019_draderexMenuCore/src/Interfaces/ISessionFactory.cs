using DRADEREX.Win32;
using System;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Interface for IAMSSession factory.
    /// </summary>
    /// <remarks>
    /// This interface acts as a factory for for object implementing
    /// the <see cref="DRADEREX.Win32.IAMSSession"/> interface.
    /// Use instances implementing this interface for proper thread-safe DRADEREX session management.
    /// </remarks>
    public interface ISessionFactory
    {
        /// <summary>
        /// Creates a new session object.
        /// </summary>
        /// <remarks>
        /// For each thread, accesssing DRADEREX document/session methods
        /// a new session object should be created.
        /// </remarks>
        /// <returns>
        /// An object implementing the <see cref="DRADEREX.Win32.IAMSSession"/> interface.
        /// </returns>
        IAMSSession CreateSession();

        /// <summary>
        /// Creates an <see cref="IAMSSessionProxy"/> instance.
        /// </summary>
        /// <param name="sessionParameters">
        /// The parameters that shall be used to initialize the DRADEREX session proxy.
        /// </param>
        /// <returns>An <see cref="IAMSSessionProxy"/> instance.</returns>
        IAMSSessionProxy CreateSessionProxy(IAMSSessionParameters sessionParameters);

        /// <summary>
        /// Creates an <see cref="draderex.Menu.Core.Interfaces.IMenuProvider"/> instance for the 
        /// specified toolbars manager.
        /// </summary>
        /// <param name="toolbarsManager">
        /// The toolbars manager for which to attach the menu provider.
        /// </param>
        /// <returns>An <see cref="draderex.Menu.Core.Interfaces.IMenuProvider"/> instance.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="toolbarsManager" /> is null.
        /// </exception>
        IMenuProvider CreateMenuProvider(IToolbarsManager toolbarsManager);
    }
}
