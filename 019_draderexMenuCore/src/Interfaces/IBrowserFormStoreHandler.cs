namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins who support save/clear of user form data for
	/// certain browsers instances.
	/// </summary>

	public interface IBrowserFormStoreHandler : IPlugIn
	{
		/// <summary>	
		/// Check whether the current document can store user data
		/// </summary>
		/// <param name="browser">The desired browser window.</param>
		/// <returns>
		///	<list type="bullet">
		///		<item>Unknown</item>
		///		<item>True/False</item>
		///	</list>
		/// </returns>
		BrowserFormStoreState CanStore(IMdiChildBrowserForm browser);
	}
}
