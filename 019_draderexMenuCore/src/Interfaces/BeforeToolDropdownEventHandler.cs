namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Handler called before a tool drops down its tools.
	/// </summary>
	/// <param name="toolbarsManager">The toolbars manager owning the tool.</param>
	/// <param name="tools">The tools of the drop down.</param>
	public delegate void BeforeToolDropdownEventHandler(IToolbarsManager toolbarsManager, IToolGroup tools);
}
