namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for specialized processor routing html documents that get loaded into internet browser instances.
	/// </summary>
	public interface IBrowserDocumentProcessor : IPlugIn
	{
		/// <summary>
		/// Method calling the desired processing.
		/// </summary>

		/// <param name="browser">associated browser instance.</param>
		/// <returns>the flag showing wether data has altered or not.
		/// <list type="bullet">
		///		<item><term>true</term><description> data has been altered</description> </item>
		///		<item><term>false</term><description> nothing changed in data</description> </item>
		///	</list>
		/// </returns>
		bool ProcessDocument(IMdiChildForm browser);

		/// <summary>
		/// Method calling before the desired MdiChild is closed
		/// </summary>
		/// <param name="browser">associated browser instance</param>
		/// <returns>false to cancel window close, true to continue window close</returns>
		bool CloseDocument(IMdiChildForm browser);

		/// <summary>
		/// Method calling after the desired MdiChild is activated
		/// </summary>
		/// <param name="browser">associated browser instance</param>
		bool ActivateDocument(IMdiChildForm browser);
	}
}
