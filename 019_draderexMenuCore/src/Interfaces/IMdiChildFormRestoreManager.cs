namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Interface for the restore manager that reestablishes windows using the stored MdiChildPersistInfo.
    /// </summary>
    /// <remarks>
    /// By default, DockForm will use its internal way to restore windows.
    /// When a plugin implements this interface, DockForm will pass the restoration to it.
    /// </remarks>
    public interface IMdiChildFormRestoreManager : IPlugIn
    {
        /// <summary>
        /// Restores an MDI child window via the specified persistance infomation.
        /// </summary>
        /// <param name="persistInfo">the persistance informatino.</param>
        /// <returns>Returns the MDI child or null if not handled.</returns>
        IMdiChildForm Restore(MdiChildPersistInfo persistInfo);
    }
}
