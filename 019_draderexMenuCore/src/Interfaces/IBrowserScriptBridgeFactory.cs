namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins that support the creation of specific script bridges.
	/// </summary>
	/// <remarks>
	/// Plug ins implementing this interface are called during startup to
	/// create instances of desired script bridges. The instances are then bound to
	/// the global COM object "draderex" of each browser window.
	/// This interface is hence deprecated for use beyond Ruby core functionality.
	/// </remarks>
	/// 
	[PlugInSingleInstance]
	public interface IBrowserScriptBridgeFactory : IPlugIn
	{
		/// <summary>
		/// Creates all script bridge instances desired.
		/// </summary>
		/// <param name="child"> The browser window that will be bound to the bridges.</param>
		/// <returns>An instance of the interface IScriptBridge.</returns>
		object CreateBrowserScriptBridge(IMdiChildForm child);
	}
}
