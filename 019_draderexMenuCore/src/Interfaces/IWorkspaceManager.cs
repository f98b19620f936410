using System.Xml;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Manager for DRADEREX Workspaces
    /// </summary>
    [PlugInSingleInstance]
    public interface IWorkspaceManager : IPlugIn
    {
        /// <summary>
        /// Gets the name of the current workspace.
        /// </summary>
        string CurrentWorkspaceName { get; }

        /// <summary>
        /// Restores the specified workspace from file.
        /// </summary>
        /// <param name="workspaceFile">The workspace file name.</param>
        void RestoreWorkspace(string workspaceFile);

        /// <summary>
        /// Restores the specified workspace from the XML document.
        /// </summary>
        /// <param name="workspaceName">Name of the workspace.</param>
        /// <param name="xmlWorkspace">the XML document provides the configuration for this workspace.</param>
        void RestoreWorkspace(string workspaceName, XmlElement xmlWorkspace);

        /// <summary>
        /// Stores the specified workspace in a XML document.
        /// </summary>
        /// <param name="workspaceName">Name of the workspace.</param>
        /// <param name="xmlDoc">the XML document that builds the XML structure.</param>
        /// <returns>the XML document containing the configuration data.</returns>
        XmlElement StoreWorkspace(string workspaceName, XmlDocument xmlDoc);

        /// <summary>
        /// Gets or sets a value indicating whether state restoration is currently in progress.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if state restoration is currently in progress; otherwise, <c>false</c>.
        /// </value>
        bool StartupMode { get; set; }
    }
}
