namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Plug-in interface under which document protocol caption handlers are registered and looked up.
	/// </summary>
	public interface IDocumentProtocolCaptionHandler : IDocumentProtocolCaptionHandlerBase
	{
	}
}
