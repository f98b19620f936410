namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Plugin interface for shutting down DRADEREX.
    /// </summary>
    public interface IPlugInShutdown : IPlugIn
    {
        /// <summary>
        /// Shut down the DRADEREX application.
        /// </summary>
        void Shutdown();
    }
}
