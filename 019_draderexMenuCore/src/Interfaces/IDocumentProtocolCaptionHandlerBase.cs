namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins that support handling of draderex:, DRADEREX:, doc* or draderex_internalscheme protocols.
	/// </summary>
	public interface IDocumentProtocolCaptionHandlerBase : IDocumentProtocolHandlerBase
	{
		/// <summary>	
		/// Pretty prints an address
		/// </summary>
		/// 
		/// <param name="caption">The caption to be displayed.</param>
		/// <param name="url">The original URL.</param>
		/// <param name="mode">The desired mode.</param>
		/// 
		/// <returns>
		///		new caption or existing caption in case nothing changed.
		/// </returns>
		string PrettyPrintAddressCaption(string caption, string url, PrettyPrintMode mode);

	}
}
