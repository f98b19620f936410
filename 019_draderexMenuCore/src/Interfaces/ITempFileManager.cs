namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Being an IPlugInShutdown, it is also given the Shutdown call on exit.
    /// </summary>
    [PlugInSingleInstance]
    public interface ITempFileManager : IPlugIn, IPlugInShutdown
    {
        /// <summary>
        /// Creates a new temporary file with a temporary name and the specifed extension
        /// The extension is ".tmp" if no extension given.
        /// </summary>
        /// <param name="extension">The file extension</param>
        /// <returns>Returns the name of the created file</returns>
        string Create(string extension);

        /// <summary>
        /// Creates a new empty temporary file with the specifed name and extension
        /// The extension is ".tmp" if no extension given.
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <param name="extension">The file extension</param>
        /// <returns>Returns the name of the created file</returns>
        string Create(string fileName, string extension);

        /// <summary>
        /// Registers the specified file in the management.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        void Register(string fileName);

        /// <summary>
        /// Removes the file from management without deleting it, as opposed to Delete.
        /// </summary>
        void Unregister(string fileName);

        /// <summary>
        /// Deletes the specified file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        void Delete(string fileName);
    }
}
