using DRADEREX.Win32;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Only one menu provider is held by the plug-in manager; ISessionFactory.CreateMenuProvider
    /// gives extra instances bound to a given toolbars manager.
    /// </summary>
    [PlugInSingleInstance]
    public interface IMenuProvider : IPlugIn
    {
        /// <summary>
        /// Invokes the specified menu entry.
        /// </summary>
        /// <param name="entry">The menu entry.</param>
        /// <param name="child">The parent MDI child form.</param>
        /// <returns>
        /// 	<c>true</c> if this entry has been invoked, <c>false</c> otherwise.
        /// </returns>
        bool InvokeMenuEntryCommand(MenuEntry entry, IMdiChildForm child);

        /// <summary>
        /// Same as the two-argument overload, but the navigation options for any navigation the
        /// entry starts can be set.
        /// </summary>
        bool InvokeMenuEntryCommand(MenuEntry entry, IMdiChildForm child, BrowserNavigateFlag flags);

        /// <summary>
        /// Update a toolbar from a menu in the menu tree
        /// </summary>
        /// <param name="menuName">The menu to represent</param>
        /// <param name="cargo">patch to steer menu manager (e.g. PATH_FEVFORM)</param>
        /// <param name="tools">Target toolbar</param>
        /// <param name="insertIndex">Insert index</param>
        /// <param name="seperateBefore">Create a Seperator before entries</param>
        /// <param name="permanent"><c>true</c> if the items are permanent, <c>false</c> otherwise.</param>
        /// <remarks>
        /// <para>
        /// "permanent" parameter determines wether context menus as from f.i. the Explorier view
        /// will be discarded when a new document is shown (permanent=false)
        /// or whether they have to be managed out-of-context by the caller-code (permanent=true)
        /// </para>
        /// </remarks>
        void RefreshDRADEREXMenu(string menuName, string cargo, IToolbar tools, int insertIndex, bool seperateBefore, bool permanent);

        /// <summary>
        /// Same as the simpler overload, but bound to an explicit form and toolbars manager, not
        /// the provider's own ToolbarsManager.
        /// </summary>
        void RefreshDRADEREXMenu(IMdiChildForm form, IToolbarsManager manager, string menuName, string cargo, IToolbar tools, int insertIndex, bool seperateBefore, bool permanent);

        /// <summary>
        /// Adds a placeholder tool to a group that has no entries, so the drop-down does not open
        /// empty.
        /// </summary>
        void AddNoEntriesTool(IToolGroup toolGroup);

        /// <summary>
        /// The toolbars manager this provider builds its tools into.
        /// </summary>
        IToolbarsManager ToolbarsManager { get; }
    }
}
