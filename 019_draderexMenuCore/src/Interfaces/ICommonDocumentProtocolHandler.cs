namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// The client's own protocol handler, used when no other plug-in handles an address.
	/// </summary>
	[PlugInSingleInstance]
	public interface ICommonDocumentProtocolHandler : IDocumentProtocolCaptionHandlerBase
	{
	}
}
