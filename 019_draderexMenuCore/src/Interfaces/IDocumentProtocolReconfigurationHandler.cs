namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins that support reconfiguring of an already open document.
	/// </summary>
	/// <remarks>This interface is supposed to be used together with the IAdvancedDocumentProtocolHandler interface.
	///  If its functions are implemented you can change an already open document.</remarks>
	/// 
	public interface IDocumentProtocolReconfigurationHandler : IDocumentProtocolHandlerBase
	{
		/// <summary>	
		/// Check whether a document already open can be reconfigured if requesed.
		/// </summary>
		/// 
		/// <param name="url">The url to be checked for reconfiguration</param>
		/// 
		/// <returns>
		///		BrowserChild if reconfiguration is possible otherwise null.
		/// </returns>
		IMdiChildForm GetInstanceForReconfiguration(string url);
	}
}
