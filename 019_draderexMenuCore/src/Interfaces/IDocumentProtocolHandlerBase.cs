using System.Drawing;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins that support handling of draderex:, DRADEREX:, doc* or draderex_internalscheme protocols.
	/// </summary>
	/// <remarks>For requesting compatible plug ins, an object's IsA() method is used to see whether the plug in supports a certain interface.</remarks>
	/// 

	public interface IDocumentProtocolHandlerBase : IPlugIn
	{
		/// <summary>	
		/// Check whether the current protocol is handled by this provider.
		/// </summary>
		/// 
		/// <param name="url">The url to be checked.</param>
		/// 
		/// <returns>
		///		true if it's handled; otherwise false.
		/// </returns>
		bool CanHandleProtocol(string url);

		/// <summary>	
		/// Check whether a resource can be accessed.
		/// </summary>
		/// 
		/// <param name="url">The url to be checked.</param>
		/// 
		/// <returns>
		///		true if it's can be accessed; otherwise false.
		/// </returns>
		bool CanAccess(string url);

		/// <summary>	
		/// Check whether a resource can be navigated.
		/// </summary>
		/// 
		/// <param name="url">The url to be checked.</param>
		/// 
		/// <returns>
		///		true if it's can be navigated; otherwise false.
		/// </returns>
		bool CanNavigate(string url);

		/// <summary>	
		/// Request a navigation.
		/// </summary>
		/// 
		/// <param name="url">Url to be opened.</param>
		/// <param name="flags">Options for navigation.</param>
		/// <param name="hwndParent"> Window to be used as the owner of the browser window.</param>
		/// 
		/// <returns>The window showing the navigation target.</returns>
		IMdiChildForm Navigate(string url, BrowserNavigateFlag flags, System.IntPtr hwndParent);

		/// <summary>	
		/// Get an image representation for the specified resource.
		/// </summary>
		/// 
		/// <param name="url">The url for which the image should be returned.</param>
		/// <returns>The image.</returns>
		Image GetImage(string url);

	}
}
