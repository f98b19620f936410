namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// This interface defines the functionality draderex supports when asked to export the current document.
	/// </summary>

	public interface IBrowserExportProcessor : IPlugIn
	{
		/// <summary>
		/// Start the export sequence for a document which is displayed in a browser window.
		/// </summary>
		/// <param name="browser">The browser associated with a MDI document</param>
		/// <param name="exportType">Select a certain export method.</param>
		void Export(IMdiChildForm browser, ExportType exportType);

		/// <summary>
		/// Check whether a given document can be exported through the current export interface implementation.
		/// </summary>
		/// <param name="browser">The browser associated with a MDI document</param>
		/// <returns>true, if the document can be exported according to the exprotType</returns>
		bool CanExport(IMdiChildForm browser);

		/// <summary>
		/// Check whether a given document can be exported through the current export interface implementation.
		/// </summary>
		/// <param name="browser">The browser associated with a MDI document</param>
		/// <param name="exportType">Select a certain export method.</param>
		/// <returns>true, if the document can be exported according to the exprotType</returns>
		bool CanExport(IMdiChildForm browser, ExportType exportType);
	}
}
