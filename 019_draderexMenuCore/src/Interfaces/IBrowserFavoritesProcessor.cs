namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins that decide whether a page can be added to the favorites.
	/// </summary>
	public interface IBrowserFavoritesProcessor : IPlugIn
	{
		/// <summary>	
		/// Check whether the current page can be added to the favorites.
		/// </summary>
		/// <param name="browser">The desired browser window.</param>
		/// <returns>
		///	<list type="bullet">
		///		<item>Unknown</item>
		///		<item>Save/DontSave</item>
		///	</list>
		/// </returns>
		BrowserSaveFavoritesState GetSaveFavoritesState(IMdiChildForm browser);
	}
}
