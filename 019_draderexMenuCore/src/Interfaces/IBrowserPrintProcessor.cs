namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// This interface defines the functionality draderex supports when asked to print
	/// or print preview the current document.
	/// </summary>
	public interface IBrowserPrintProcessor : IPlugIn
	{
		/// <summary>
		/// Start document printing.
		/// </summary>
		/// <param name="browser">The browser associated with the current document.</param>
		/// <returns>true if the printer's not ready; false otherwise.</returns>
		bool Print(IMdiChildForm browser);

		/// <summary>
		/// Start document print preview.
		/// </summary>
		/// <param name="browser">The browser associated with the current document.</param>
		/// <returns>true if the printer's not ready; false otherwise.</returns>
		bool PrintPreview(IMdiChildForm browser);

		/// <summary>	
		/// Setup default margins for printing.
		/// </summary>
		/// <param name="browser">The browser associated with the current document.</param>
		bool PrintSetup(IMdiChildForm browser);
	}
}
