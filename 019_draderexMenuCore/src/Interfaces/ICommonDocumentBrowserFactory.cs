using DRADEREX.Win32;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins that create a type of document browser that is able to properly deal
	/// with all commonly known document protocols.
	/// </summary>
	/// <remarks>
	/// Only one instance plugged in at any time.
	/// </remarks>
	[PlugInSingleInstance]
	public interface ICommonDocumentBrowserFactory : IPlugIn
	{
		/// <summary>
		/// Create a new document browser.
		/// </summary>
		/// <param name="draderexSession">draderex COM session.</param>
		/// <param name="parentWindow">The function will use this window as parent for the browser.</param>
		/// <param name="floating">When true a floating browser is requested.</param>
		/// <returns>The created instance of the document browser implementation</returns>
		IMdiChildBrowserForm CreateBrowser(IAMSSession draderexSession, System.IntPtr parentWindow, bool floating);
	}
}
