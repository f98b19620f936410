using draderex.Menu.Core.Toolbar;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Menu container interface.
    /// </summary>
    public interface IMenuContainer
    {
        /// <summary>
        /// Gets the menu manager of this window;
        /// </summary>
        /// <value>The menu controller of this window.</value>
        MenuManager MenuManager { get; }

        /// <summary>
        /// Gets the toolbars manager instance.
        /// </summary>
        IToolbarsManager ToolbarsManager { get; }

        /// <summary>
        /// Show or hide menu
        /// </summary>
        bool HideMenu { get; set; }

        /// <summary>
        /// Named in the sender_Event style, these are handlers the container wires to its toolbars
        /// manager's BeforeToolDropdown and ToolClick events.
        /// </summary>
        void ToolbarsManager_BeforeToolDropdown(IToolbarsManager toolbarsManager, IToolGroup menuTool);
        void ToolbarsManager_ToolClick(IToolbarsManager toolbarsManager, ITool tool);
        /// <summary>
        /// Rebuilds or refreshes the menu manager after the menu content has changed.
        /// </summary>
        void UpdateMenuManager();
    }
}
