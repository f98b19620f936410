#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Result of the check whether a page can be added to the favorites.
	/// </summary>
	public enum BrowserSaveFavoritesState
	{
		/// <summary>
		/// Unknown means this processor makes no decision for the page.
		/// </summary>
		Unknown = 0,
		Save = 1,
		DontSave = 2,
		Default = Unknown,
		Custom = Save
	}
}
