using System.Collections.Generic;
using System.Drawing;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for the provider that gives information about the DRADEREX system.
	/// </summary>
	///
	[PlugInSingleInstance]
	public interface IEnvironmentInfo : IPlugIn
	{
		/// <summary>	
		/// true if client is run as a terminal service client; false otherwise.
		/// </summary>
		bool TerminalService { get; }

		/// <summary>	
		/// The default request type for draderex navigation targets.
		/// </summary>
		ClickBehavior DefaultClickBehavior { get; }

		/// <summary>	
		/// The alternative request type for draderex navigation targets.
		/// </summary>
		ClickBehavior AlternativeClickBehavior { get; }

		/// <summary>	
		/// Gets a value indicating whether to reuse services for link operations.
		/// </summary>
		bool ReuseServiceWindowOnLink { get; }

		/// <summary>	
		/// The base directory for plug ins to save user specific data such as favorites in.
		/// </summary>
		string FavoritesPath { get; }

		/// <summary>	
		/// The directory to store client settings in.
		/// </summary>
		string SettingsStoragePath { get; }

		/// <summary>	
		/// A directory to store temporary data in.
		/// </summary>
		/// <remarks>
		/// No data stored in the <B>temporary files path</B> is removed when the client (or option installation) normally exits.
		/// </remarks>
		string TemporaryFilesPath { get; }

		/// <summary>	
		/// Local user profile directory
		/// </summary>
		string UserProfileLocalPath { get; }

		/// <summary>	
		/// Provide a icon that can be displayed in the UI.
		/// </summary>
		/// <param name="path">Path the file to get the system icon of.</param>
		/// <param name="largeIcon">When true a 32x32 icon is returned, otherwise a 16x16.</param>
		/// <param name="timeout">If the associated system image list does not yet contain the desired icon, the icon needs to be queried by a short timeout in milliseconds. The new timeout is returned here.</param>
		/// <returns>The System.Drawing.Icon value that is associated with the specified file</returns>
		Icon GetAssociatedIconForFile(string path, bool largeIcon, ref int timeout);

		/// <summary>	
		/// Provide a icon that can be displayed in the UI.
		/// </summary>
		/// <param name="path">Path the file to get the system icon of.</param>
		/// <param name="largeIcon">When true a 32x32 icon is returned, otherwise a 16x16.</param>
		/// <returns>The System.Drawing.Icon value that is associated with the specified file</returns>
		Icon GetAssociatedIconForFile(string path, bool largeIcon);

		/// <summary>	
		/// Save a new document FAVORITES entry.
		/// </summary>
		/// <param name="caption">The caption to associate with the new item.</param>
		/// <param name="url">The url for the new FAVORITES entry.</param>
		void SaveFavorite(string caption, string url);

		/// <summary>
		/// enumerates registered draderex protocols.
		/// </summary>
		IEnumerable<string> RegisteredDraderexProtocols { get; }

	}
}
