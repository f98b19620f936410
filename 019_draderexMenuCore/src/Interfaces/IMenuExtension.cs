using DRADEREX.Win32;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Plug-in interface for Additional Menu
    /// </summary>
    /// <remarks>
    /// Plug-ins that implement this interface will be contacted when a menu entry
    /// requests to show an additional menu. After collecting these entries, plug-ins will
    /// be briefed to merge their own additional entries into the toolbar.
    /// </remarks>
    public interface IMenuExtension : IPlugIn
    {
        /// <summary>
        /// Extends the specified menu
        /// </summary>
        /// <param name="child">The MDI child form the specified menu belongs to</param>
        /// <param name="menuName">Name of the menu to extend</param>
        /// <param name="manager">The toolbars manager</param>
        /// <param name="tools">Clear toolbar</param>
        /// <returns><c>true</c> if menu was extended; otherwise <c>false</c></returns>
        bool ExtendMenu(IMdiChildForm child, string menuName, IToolbarsManager manager, IToolbar tools);

        /// <summary>
        /// Processes the menu click.
        /// </summary>
        /// <param name="child">The MDI child form the specified tool belongs to</param>
        /// <param name="tool">The clicked tool</param>
        /// <returns>The result indicates whether the plug-in processed the click</returns>
        bool ProcessMenuClick(IMdiChildForm child, ITool tool);
    }
}
