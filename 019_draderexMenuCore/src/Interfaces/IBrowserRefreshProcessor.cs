namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins that support custom refresh behaviour.
	/// </summary>
	public interface IBrowserRefreshProcessor : IPlugIn
	{
		/// <summary>
		/// Check whether the current page can be refreshed by reload or need to be navigated to url again.
		/// </summary>
		/// <param name="browser">The desired browser window.</param>
		/// <returns>
		///	<list type="bullet">
		///		<item>Unknown</item>
		///		<item>CanRefresh</item>
		///		<item>MustNavigate</item>
		///	</list>
		/// </returns>
		BrowserRefreshState GetRefreshState(IMdiChildForm browser);
	}
}
